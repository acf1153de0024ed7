using UnityEngine;

/// <summary>
/// Intro: fade in from black, hold, fade to black, then load _MainMenu. Escape or Fire1 skips at
/// any stage.
/// </summary>
public class C_IntroScene : MonoBehaviour 
{
	public int 		m_Stage;
	public float 	m_PauseInterval = 2.0f;
	public float	m_PauseTimer;
	public int		m_SetResYet;
	
	void Awake()
	{
		//for loading progress
		Application.runInBackground = true;
	}
	
	void Start () 
	{
		Time.timeScale = 1.0f;
		
		C_ScreenFader.m_Instance.SetColor(new Color(0.0f,0.0f,0.0f,1.0f));
		C_ScreenFader.m_Instance.StartFade(new Color(0.0f,0.0f,0.0f,0.0f), 0.4f);
		
		m_SetResYet = 0;
	}
	
	void Update () 
	{
		//delay setting screen resolution. doing it in awake/start puts it in an un-workable state
		if(m_SetResYet < 2)
		{
			m_SetResYet++;
		}
		
		if(m_SetResYet == 1)
		{
			SetStartupResolution();
		}
		
		
		//sckip
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire1"))
		{
			Application.LoadLevel("_MainMenu");
		}
		
		if(m_Stage == 0)
		{
			//if fade is complete, pause, then gfo to start screen
			if(C_ScreenFader.m_Instance.m_FadeTimer >= 1.0f)
			{
				// Once the fade-in completes, the intro holds for m_PauseInterval seconds (2 by
				// default).
				m_PauseTimer = Time.time + m_PauseInterval;
				m_Stage = 1;
			}
		}
		else if(m_Stage == 1)
		{
			if(Time.time > m_PauseTimer)
			{
				C_ScreenFader.m_Instance.StartFade(new Color(0.0f,0.0f,0.0f,1.0f), 0.7f);
				m_Stage = 2;
			}
		}
		else if(m_Stage == 2)
		{
			if(C_ScreenFader.m_Instance.m_FadeTimer >= 1.0f)
			{
				Application.LoadLevel("_MainMenu");
			}
		}	
	}
	
	void SetStartupResolution()
	{
		//load from file
		C_SaveManager.m_Instance.GFXSettingsLoadData();
		
		if(C_SaveManager.m_Instance.m_GFXSettingsData == null)
		{
			Debug.Log("No saved gfx settings, making a defualt set");
		}
		
		Debug.Log("更改屏幕分辨率");
		//turn on the fullscreen, at proper resolution 
		if(!Application.isEditor)
		{
			Screen.SetResolution(C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX, C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY, C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen);
			Debug.Log("新屏幕分辨率" + C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX + " x " +  C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY);	
		}
		
	}

}
