/*
 * End-of-game screen. Awake publishes the instance, and Start finds the Holder child and shows the
 * screen at once. Showing it frees the cursor, makes the Holder visible, writes the stats text and
 * restores normal time scale. FillGameStats builds the text line by line: the starting class, then
 * counters from the stats manager, then a stealth rank picked by how often the player was spotted.
 * MainMenu stops voice-over before loading the main menu scene, and Update keeps the cursor free
 * on every frame.
 */
using UnityEngine;

// singleton code so this only gets created one time
public class C_MenuEndGame : MonoBehaviour
{
	// instance variable
	public static C_MenuEndGame m_Instance { get; private set; }

	public GameObject m_pHolder;
	
	public bool m_ShowMenu = false;

	public SpriteText m_pStatsText;
	
	// Use this for initialization
	void Awake ()
	{
		// Set in Awake so other scripts' Start methods can reach this instance.
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		FindComponents();
		// Unlike the other menus, which hide themselves in Start, this screen opens as soon as it
		// starts.
		ActivateMenu();
	}
	
	void FindComponents()
	{
		m_pHolder = transform.Find("Holder").gameObject;
	}

	void FillGameStats()
	{
		// Without a stats manager the text keeps whatever it held; even the class line is not
		// written.
		if (C_GameStatsManager.m_Instance == null)
		{
			return;
		}

		// Used as an index into m_ClassLoadOuts, so it must fall within that array's range.
		int whichClass = C_SaveManager.m_Instance.m_PlayerData.m_WhichClass;
		// Plain assignment resets the text, so a second ActivateMenu rebuilds it instead of
		// appending duplicates.
		m_pStatsText.Text = "Starting Profession : " + C_PlayerClassLoadOuts.m_Instance.m_ClassLoadOuts[whichClass].m_ClassName;

		// TIME ALIVE
		System.TimeSpan t = System.TimeSpan.FromSeconds((int)C_GameStatsManager.m_Instance.m_GameStatsData.m_TimeAlive);
		// The fraction is cut off by the int cast, then split into parts; for example, 3725
		// seconds gives 1h 2m 5s, shown as "01h : 02m : 05s".
		string answer = string.Format("{0:D2}h : {1:D2}m : {2:D2}s", t.Hours, t.Minutes, t.Seconds);
		m_pStatsText.Text += "\n存活时间:" + answer;

		m_pStatsText.Text += "\n被杀机器人:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_RobotsKilled;
		m_pStatsText.Text += "\n使用的绷带:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_BandagesUsed;
		m_pStatsText.Text += "\n吃掉的食物:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_FoodEaten;
		m_pStatsText.Text += "\n开的枪数:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_ShotsFired;
		m_pStatsText.Text += "\n触发的陷阱:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TrapsSprung;
		m_pStatsText.Text += "\n烹调的动物:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_AnimalsCooked;
		m_pStatsText.Text += "\n喝掉的茶:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TeaDrunk;
		m_pStatsText.Text += "\n死亡的时间:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied;

		
		
		// Checked from the highest bracket down with strict greater-than, so the first match wins:
		// 1150 lands in the 1101 branch, while exactly 101 falls through to the last branch. A
		// negative count adds no rank line.
		if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 1201)
		{
			m_pStatsText.Text += "\n潜行等级:外国人";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted> 1101)
		{
			m_pStatsText.Text += "\n潜行等级:下层工人阶级";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 1001)
		{
			m_pStatsText.Text += "\n潜行等级:工人阶级";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 901)
		{
			m_pStatsText.Text += "\n潜行等级:上层工人阶级";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 801)
		{
			m_pStatsText.Text += "\n潜行等级:低阶层";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 701)
		{
			m_pStatsText.Text += "\n潜行等级:中产阶层";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 601)
		{
			m_pStatsText.Text += "\n潜行等级:中上阶层";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 501)
		{
			m_pStatsText.Text += "\n潜行等级:低高阶层";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 401)
		{
			m_pStatsText.Text += "\n潜行等级:上层阶级";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 301)
		{
			m_pStatsText.Text += "\n潜行等级:上上层阶级";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 201)
		{
			m_pStatsText.Text += "\n潜行等级:辣妹";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted > 101)
		{
			m_pStatsText.Text += "\n潜行等级:花花公子";
		}
		else if(C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted >= 0)
		{
			m_pStatsText.Text += "\n潜行等级:皇室";
		}
	}
	
	public void MainMenu()
	{
		// Voice-over is stopped before the scene changes.
		C_VoiceOverManager.m_Instance.StopVO();

		Debug.Log("退出结束游戏场景中");
		// Restored so the loaded scene does not inherit a changed time scale.
		Time.timeScale = 1.0f;
		Application.LoadLevel("_MainMenu");
	}

	public void ActivateMenu()
	{
		// Activate this window
		Screen.showCursor = true;
		Screen.lockCursor = false;

		m_ShowMenu = true;
		m_pHolder.SetActive(true);
		// Stats are filled after the Holder is made visible, on every activation.
		FillGameStats();
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Reapplied on every frame, so a cursor lock set elsewhere is undone within a frame while
		// this screen runs.
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
}
