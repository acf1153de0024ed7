using UnityEngine;

/// <summary>
/// Pause menu: opening it freezes time and closing restores it. Each sub-menu button closes this
/// menu before opening the next.
/// </summary>
public class C_MenuEscape : MonoBehaviour
{
	public static C_MenuEscape m_Instance 	{get; private set;}

	public GameObject 				m_pHolder;
	public C_GuiControllerSupport 	m_pControllerSupport;
		
	
	bool 							m_ShowMenu;
	
	public InventoryUiManager		m_pInventoryUiManager;
		
	void Awake()
	{
		m_Instance = this;	
	}
	
	void Start () 
	{
		FindComponents();
		DeActivateMenu();
	}
	
	void FindComponents()
	{
		m_pHolder = 			transform.Find("Holder").gameObject;
	}
	
	public void ShowLoadMenu()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuLoad.m_Instance.ActivateMenu();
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
	
	public void QuitGame()
	{
		DeActivateMenu();
		
		//whatever happens from now, the menus will close!
		C_MenuExitConfirm.m_Instance.ActivateMenu();
	}
	
	public void CloseWindow()
	{	
		DeActivateMenu();
	}
	
	public void ActivateMenu()
	{
		// Calling this while open closes the menu instead.
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		
		m_ShowMenu = true;
		
		m_pHolder.SetActive(true);
		
		if(m_pControllerSupport != null)
		{
			m_pControllerSupport.enabled = true;
		}
		
		//Toggle off player UI elements if active usnig UtimateUiToggle script
		C_UIMenuToggler.m_Instance.DisablePlayerUI();
		
		//notify it that another menu is open
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
		// A time scale of 0 pauses anything driven by scaled time.
		Time.timeScale = 0.0f;
	}
	
	void DeActivateMenu()
	{
		m_ShowMenu = false;

		m_pHolder.SetActive(false);
		
		if(m_pControllerSupport != null)
		{
			m_pControllerSupport.enabled = false;
		}
		
		// Start also calls this, so a close is reported even when nothing was opened.
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
		// Every close resets time to normal speed, including the close in Start.
		Time.timeScale = 1.0f;
	}

	void Update()
	{
		//if game is ending, dont allow loads or pause menu to be shown
		if(C_ProgressManager.m_Instance != null)
		{
			if(C_ProgressManager.m_Instance.m_IsGoingToEndGame)
			{
				return;
			}
		}
		
		//key down timer
		if(m_ShowMenu)
		{
			// Reasserted every frame so the game stays paused if anything else changes the time
			// scale.
			Time.timeScale = 0.0f;
		}
	
		// The early returns below only block opening. Closing is handled by the else branch.
		if(cInput.GetKeyDown("Toggle Menu") && !m_ShowMenu)
		{
			//dont allow showing of the menu if the in game menu, boat menu, load menu, or exit are being shown
			if(C_MenuDead.m_Instance.m_ShowMenu)
			{
				return;
			}
			if(C_MenuBoat.m_Instance.m_ShowMenu)
			{
				return;
			}
			if(C_MenuLoad.m_Instance.m_ShowMenu)
			{
				return;
			}
			if(C_MenuExitConfirm.m_Instance.m_ShowMenu)
			{
				return;
			}
			if(m_pInventoryUiManager != null)
			{
				if(m_pInventoryUiManager.m_IsShowingPanels)
				{
					return;
				}
			}
			
			
			
			ActivateMenu();
		}
		else if(cInput.GetKeyDown("Toggle Menu") && m_ShowMenu)
		{
			DeActivateMenu();
		}

	}

}
