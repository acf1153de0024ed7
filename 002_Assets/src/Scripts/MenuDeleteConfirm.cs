using UnityEngine;

// singleton code so this only gets created one time
public class C_MenuDeleteConfirm : MonoBehaviour
{
	// instance variable
	public static C_MenuDeleteConfirm m_Instance { get; private set; }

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
		// FindComponents must run first, because DeActivateMenu uses m_pHolder.
		DeActivateMenu();
	}
	
	void FindComponents()
	{
		m_pHolder = transform.Find("Holder").gameObject;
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
		C_MenuSelectWorld.m_Instance.ActivateMenu();
	}

	/// <summary>
	/// Deletes first and reopens world selection second. Reopening reselects world 1, which would
	/// change the slot that gets deleted.
	/// </summary>
	public void DeleteConfirm()
	{
		C_MenuSelectWorld.m_Instance.ActuallyDeleteWorld();
		CloseWindowAndReturn();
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
	}
	
	void DeActivateMenu()
	{
		// Deactivate this window
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		
		// notify the manager that we just closed a UI so it can deactivate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Toggle Menu only acts while this window is shown, and it returns to world selection.
		if (cInput.GetButtonDown("Toggle Menu"))
		{
			if(m_ShowMenu)
			{
				CloseWindowAndReturn();
			}
		}
	}
}
