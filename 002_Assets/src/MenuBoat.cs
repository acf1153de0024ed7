/*
 * A singleton boat menu, opened with a travel direction that it shows in its label and stores in
 * m_WhichDir. Taking the boat and quick saving both require CanPlayerSave. Taking the boat closes
 * the menu and passes the direction to the island changer. Saving stores the direction as the
 * arrival point before autosaving. Opening and closing notify the UI menu toggler, and Toggle Menu
 * or Interact closes the menu.
 */
using UnityEngine;

public class C_MenuBoat : MonoBehaviour
{
	public static C_MenuBoat m_Instance 	{get; private set;}

	public GameObject 	m_pHolder;
	public SpriteText 	m_pLabel;
	
	public bool			m_ShowMenu;
		
	string 		m_WhichDir;
	

		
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
		m_pHolder = 		transform.Find("Holder").gameObject;
		m_pLabel = 			transform.Find("Holder/1_Take Boat").GetComponent<SpriteText>() as SpriteText;
	}
	
	public void TakeBoat()
	{
		//check we are healthy first
		if(!CanPlayerSave())
		{
			return;
		}
		

		//whatever happens from now, the menus will close!
		DeActivateMenu();
		
		C_ChangeIslands.m_Instance.InvokedByBoat(m_WhichDir);
	}
	
	public bool CanPlayerSave()
	{
		GameObject fakeplayer = GameObject.Find("P_PlayerSystem");
		if(fakeplayer == null)
		{
			Debug.Log("未发现检查旅行船的玩家");
			return false;
		}
		
		// The player object is expected to carry both monitor components.
		if(fakeplayer.GetComponent<C_BleedMonitor>().m_IsBleeding)
		{
			C_Notification.m_Instance.ShowNotification("你无法在流血时这么做!");
			return false;
		}
		if(fakeplayer.GetComponent<C_StarvingMonitor>().m_IsStarving)
		{
			C_Notification.m_Instance.ShowNotification("你无法在挨饿时这么做!");
			return false;
		}
		
		return true;
	}
	
	public void SaveQuickSave()
	{
		//check we are healthy first
		if(!CanPlayerSave())
		{
			return;
		}

		//this forces my system to regen islands on loading from boat
		C_ChangeIslands.m_Instance.m_ArrivalPoint = m_WhichDir;
			
		//Save!
		C_SaveManager.m_Instance.SaveAutoSave();
		
		
		if(C_Notification.m_Instance != null)
		{
			C_Notification.m_Instance.ShowNotification("保存游戏中");
		}
	}
		
	public void CloseWindow()
	{	
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}
	
	public void ActivateMenu(string whichdir)
	{
		// The first request only triggers the found-boat voice event and returns, so the menu
		// opens on a later request.
		if(!C_VoiceOverManager.m_Instance.HasEventPlayed(VoEvents.m_FoundBoat))
		{
			C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundBoat);
			return;
		}
		
		// A request while the menu is open closes it, so ActivateMenu acts as a toggle.
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		
		
		m_pLabel.Text = "上船" + whichdir;
		
		// TakeBoat and SaveQuickSave read this stored direction.
		m_WhichDir = whichdir;
		
		m_ShowMenu = true;
		
		m_pHolder.SetActive(true);
		
		C_UIMenuToggler.m_Instance.NotifyUiOpened();		
	}
	
	void DeActivateMenu()
	{
		m_ShowMenu = false;

		m_pHolder.SetActive(false);
		
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
	}

	void Update()
	{
		// Keys are checked only while the menu is shown.
		if(!m_ShowMenu)
		{
			return;	
		}
	
		if(cInput.GetKeyDown("Toggle Menu"))
		{
			CloseWindow();
		}
		
		if(cInput.GetKeyDown("Interact"))
		{
			CloseWindow();
		}
		
		
	}
}
