using UnityEngine;

// singleton code so this only gets created one time
public class C_MenuLoad : MonoBehaviour
{
	// instance variable
	public static C_MenuLoad m_Instance { get; private set; }

	public GameObject m_pHolder;
	
	public bool m_ShowMenu = false;
	
	// Use this for initialization
	void Awake ()
	{
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		FindComponents();
		DeActivateMenu();
	}
	
	void FindComponents()
	{
		m_pHolder = transform.Find("Holder").gameObject;
	}

	public void Reload()
	{
		// Time and the window are reset before the autosave loads.
		Time.timeScale = 1.0f;
		DeActivateMenu();
		C_SaveManager.m_Instance.LoadAutoSave(true);
	}

	public void Resume()
	{
		// turn de bugged time back on
		Time.timeScale = 1.0f;

		CloseWindowAndReturn();
	}
	
	public void CloseWindowAndReturn()
	{
		// Close the list
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		// Returns to the escape menu in game, or else to the home screen. If neither exists, no
		// menu is reopened.
		if(C_MenuEscape.m_Instance != null)
		{
			C_MenuEscape.m_Instance.ActivateMenu();
		}
		else if(C_MenuHomeScreen.m_Instance != null)
		{
			C_MenuHomeScreen.m_Instance.ActivateMenu();
		}
	}
	
	public void CloseWindow()
	{
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}

	public void ActivateMenu()
	{
		// A second call while open closes the window instead.
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		// Activate this window
		m_ShowMenu = true;
		m_pHolder.SetActive(true);
		
		// notify the manager that we just opened a UI so it can activate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
			// Slows time almost to a stop rather than to zero. DeActivateMenu restores 1.
			Time.timeScale = 0.0001f;
	}
	
	void DeActivateMenu()
	{
		// Deactivate this window
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		
		// notify the manager that we just closed a UI so it can deactivate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (cInput.GetKeyDown("Toggle Menu"))
		{
			if(m_ShowMenu)
			{
				CloseWindowAndReturn();
			}
		}
	}
}
