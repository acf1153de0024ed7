using UnityEngine;

// singleton code so this only gets created one time
/// <summary>
/// The profession choice before a new world: picking one remembers it in C_PlayerClassLoadOuts and opens the world generation menu.
/// </summary>
public class C_MenuPickClass : MonoBehaviour
{
	public static C_MenuPickClass m_Instance { get; private set; }

	public GameObject m_pHolder;

	public bool m_ShowMenu = false;

	void Awake()
	{
		m_Instance = this;
	}

	void Start()
	{
		FindComponents();
		DeActivateMenu();
	}

	void FindComponents()
	{
		if (m_pHolder == null)
		{
			m_pHolder = transform.Find("Holder").gameObject;
		}
	}

	void Update()
	{
		if (m_ShowMenu && cInput.GetKeyDown("Toggle Menu"))
		{
			CloseWindowAndReturn();
		}
	}

	public void PickClass(int which)
	{
		C_PlayerClassLoadOuts.m_Instance.ChooseClass(which);
		if (C_PlayerClassLoadOuts.m_Instance.m_WhichClassChosen != which)
		{
			return;
		}
		DeActivateMenu();
		C_MenuGeneration.m_Instance.ActivateMenu();
	}

	// the buttons call these by name
	public void PickClass0() { PickClass(0); }
	public void PickClass1() { PickClass(1); }
	public void PickClass2() { PickClass(2); }
	public void PickClass3() { PickClass(3); }

	public void CloseWindowAndReturn()
	{
		DeActivateMenu();
		C_MenuSelectWorld.m_Instance.ActivateMenu();
	}

	public void ActivateMenu()
	{
		if (m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		FindComponents();
		m_ShowMenu = true;
		m_pHolder.SetActive(true);

		// notify the manager that we just opened a UI so it can activate its ui blocking collider if need be
		if (C_UIMenuToggler.m_Instance != null)
		{
			C_UIMenuToggler.m_Instance.NotifyUiOpened();
		}
	}

	public void DeActivateMenu()
	{
		m_ShowMenu = false;
		m_pHolder.SetActive(false);

		// notify the manager that we just closed a UI so it can deactivate its ui blocking collider if need be
		if (C_UIMenuToggler.m_Instance != null)
		{
			C_UIMenuToggler.m_Instance.NotifyUiClosed();
		}
	}
}
