using UnityEngine;

/// <summary>
/// Title screen menu. It opens at Start only when C_UIMenuToggler reports the main menu.
/// </summary>
public class C_MenuHomeScreen : MonoBehaviour
{
	public static C_MenuHomeScreen m_Instance 	{get; private set;}

	public GameObject 			m_pHolder;
	
	bool 						m_ShowMenu;
	
	public GameObject 			m_pLoadLastSaveButton;
	public GameObject 			m_pLoadLastSaveButtonGrey;
	
	public GameObject			m_pTitle;
	
	public Texture2D 			m_MaleTexture;
	public Texture2D 			m_FemaleTexture;
	
	public SpriteText			m_pTextSexToggle;
	public SpriteText			m_pTextDebugToggle;
	
	/// <summary>
	/// Makes sure game options load only once, from Update, after C_SaveManager exists. Awake and
	/// Start both clear it.
	/// </summary>
	public bool					m_Loaded;
	
	void Awake()
	{
		m_Instance = this;
		m_Loaded = false;
	}
	
	void Start () 
	{
		
		m_Loaded = false;
		
		FindComponents();
	
		//check to see if we show main menu on start or not..
		//if we are returning from ending, dont show menu, just start game
		if(!C_UIMenuToggler.m_Instance.m_MainMenu)
		{
			m_ShowMenu = false;
			m_pHolder.SetActive(false);
			return;	
		}

		
		//preview computer
		C_SunManager.m_Instance.TIME = 18.0f;
		
		ActivateMenu();
	}
	
	void FindComponents()
	{
		m_pHolder = 			transform.Find("Holder").gameObject;
	}
	
	/// <summary>
	/// Title texture and toggle label follow m_IsMale. The label always names the other option.
	/// </summary>
	void SetTitle()
	{
		if(C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale)
		{
			m_pTitle.renderer.material.SetTexture("_MainTex", m_MaleTexture);
			m_pTextSexToggle.Text = "切换到女士";
			//Toggle to Female
		}
		else
		{
			m_pTitle.renderer.material.SetTexture("_MainTex", m_FemaleTexture);
			//Toggle to Male
			m_pTextSexToggle.Text = "切换到先生";
		}
	}
	
	public void ToggleDebug()
	{
	}
	
	void SetDebugText()
	{
	}
	
	public void ToggleSex()
	{
		if(C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale)
		{
			C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale = false;
		}	
		else
		{
			C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale = true;
		}
		
		// The choice is applied to the title and saved straight away.
		SetTitle();
		
		//save
		C_SaveManager.m_Instance.GameOptionsDataSave();
	}
	
	public void Play()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuSelectWorld.m_Instance.ActivateMenu();
	}
	
	public void LoadQuickSave()
	{
		DeActivateMenu();
		
		C_SaveManager.m_Instance.LoadAutoSave(true);
	}
	
	public void ShowGraphicsOptions()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuGFXOptions.m_Instance.ActivateMenu();
	}
	
	public void ShowControlOptions()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuControlOptions.m_Instance.ActivateMenu();
	}
	
	public void ShowGameOptions()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuGameOptions.m_Instance.ActivateMenu();
	}
	
	public void StartNewGame()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuGeneration.m_Instance.ActivateMenu();
	}
	
	public void QuitGame()
	{
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}
	
	public void CloseWindow()
	{
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}
	
	public void ActivateMenu()
	{
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		
		m_ShowMenu = true;
		
		m_pHolder.SetActive(true);

		//the last save can only be loaded when the current world has one, else the grey button shows
		C_SaveManager.m_Instance.EnsureWorldFolder(false);
		bool hasSave = System.IO.File.Exists(C_SaveManager.m_Instance.m_SavePath.Dynamic + "/PlayerData.xml");
		m_pLoadLastSaveButton.SetActive(hasSave);
		m_pLoadLastSaveButtonGrey.SetActive(!hasSave);

		//notify it that another menu is open
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
		// The menu needs a visible, free cursor. Update reasserts this every frame while the menu
		// is shown.
		Screen.showCursor = true;
		Screen.lockCursor = false;		
		// Unlike the pause menu, time keeps running here.
		Time.timeScale = 1.0f;
	}
	
	void DeActivateMenu()
	{
		m_ShowMenu = false;

		m_pHolder.SetActive(false);
		
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
		Time.timeScale = 1.0f;
	}

	void Update()
	{
		//check if needed, gameoptions shoyld have loaded in save aawake, loaded in game options first thing
		if(!m_Loaded && C_SaveManager.m_Instance != null)
		{
			C_SaveManager.m_Instance.GameOptionsDataLoad();
			SetTitle();
			SetDebugText();
			
			m_Loaded = true;
		}
		
		if(m_ShowMenu)
		{
			Screen.showCursor = true;
			Screen.lockCursor = false;
		}
		
		// On this screen Toggle Menu only opens the menu, and only when world select is not
		// showing.
		if(cInput.GetKeyDown("Toggle Menu") && !m_ShowMenu && C_UIMenuToggler.m_Instance.m_MainMenu
			&& !C_MenuSelectWorld.m_Instance.m_ShowMenu)
		{
			ActivateMenu();
		}
	}
}
