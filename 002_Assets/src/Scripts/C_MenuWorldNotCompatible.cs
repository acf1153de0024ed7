using UnityEngine;

// singleton code so this only gets created one time
/// <summary>
/// Told when the chosen world slot was saved by an older version: the player can only go back to the world slots,
/// where the slot can be deleted and started again.
/// </summary>
public class C_MenuWorldNotCompatible : MonoBehaviour
{
	public static C_MenuWorldNotCompatible m_Instance { get; private set; }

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
