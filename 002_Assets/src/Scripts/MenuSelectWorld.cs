/*
 * World-slot menu for five save slots. ActivateMenu shows the Holder, labels each slot from the
 * save manager and selects slot 1. Each SelectWorld button stores a 1-based slot number and
 * refreshes the Continue and Delete buttons. Done then loads the world, reports it as
 * incompatible, or opens class picking. Delete opens the confirm menu, which calls
 * ActuallyDeleteWorld and then reopens this menu.
 */
using UnityEngine;

// singleton code so this only gets created one time
public class C_MenuSelectWorld : MonoBehaviour
{
	// instance variable
	public static C_MenuSelectWorld m_Instance { get; private set; }

	public GameObject m_pHolder;
	
	public bool m_ShowMenu = false;

	public SpriteText [] m_pSlots;
	public SpriteText m_pDoneButton;

	public GameObject m_pGreyDelete;
	public GameObject m_pActiveDelete;
	public GameObject m_pGreyContinue;
	public GameObject m_pActiveContinue;

	/// <summary>
	/// 1-based slot number; -1 means nothing is selected, and Update then skips highlighting.
	/// </summary>
	public int m_WhichSelected = -1;

	
	// Use this for initialization
	void Awake ()
	{
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		FindComponents();
		CloseWindow();
		m_WhichSelected = -1;
	}
	
	void FindComponents()
	{
		m_pHolder = transform.Find("Holder").gameObject;
	}

	// Update is called once per frame
	void Update ()
	{
		// Slot numbers are 1-based, so the array index is one less. ResetHighlight sets every
		// button to state 0, and this puts state 2 back on the selected one on every frame.
		if(m_WhichSelected > -1)
		{
			((AutoSpriteBase)m_pSlots[m_WhichSelected-1].transform.FindChild("Button").GetComponent<UIButton>()).SetState(2);
		}

		// The toggle key only hides this window: it does not reopen another menu or send
		// NotifyUiClosed.
		if (cInput.GetKeyDown("Toggle Menu"))
		{
			CloseWindow();
		}
	}

	void Done()
	{
		// The name is the fixed prefix plus the slot number, so it matches the labels
		// PopulateButtons writes.
		string worldToLoad = "世界" + m_WhichSelected;

		// Set before the checks, so the save manager targets this world on every branch, including
		// a new game.
		C_SaveManager.m_Instance.m_SavePath.WorldName = worldToLoad;

		if (C_SaveManager.m_Instance.DoesWorldExist(worldToLoad))
		{
			if (C_SaveManager.m_Instance.IsWorldCurrentVersion(worldToLoad))
			{
				CloseWindow();
				C_SaveManager.m_Instance.LoadAutoSave(true);
			}
			else
			{
				CloseWindow();
				C_MenuWorldNotCompatible.m_Instance.ActivateMenu();
			}
		}
		else
		{
			CloseWindow();
			C_MenuPickClass.m_Instance.ActivateMenu();
		}
	}

	public void DeleteWorld()
	{
		CloseWindow();
		// Closed first; after confirming or cancelling, the confirm menu calls ActivateMenu here
		// again.
		C_MenuDeleteConfirm.m_Instance.ActivateMenu();
	}

	public void ActuallyDeleteWorld()
	{
		string worldToDelete = "世界" + m_WhichSelected;
		// The slots are relabelled and the buttons refreshed so that the deleted slot reads as
		// empty.
		C_SaveManager.m_Instance.DeleteWorld(worldToDelete);
		PopulateButtons();
		ResetHighlight();
	}

	void ResetHighlight()
	{
		// A fixed count of five, so m_pSlots needs at least five entries.
		for(int i = 0; i < 5; i++)
		{
			((AutoSpriteBase)m_pSlots[i].transform.FindChild("Button").GetComponent<UIButton>()).SetState(0);
		}

		string worldToLoad = "世界" + m_WhichSelected;

		// Empty slot: Delete greyed out, Continue active with the new-game label. Error marker:
		// Delete active, Continue greyed out. Otherwise: both active, with the continue label.
		if(!C_SaveManager.m_Instance.DoesWorldExist(worldToLoad))
		{
			// this one is empty
			m_pDoneButton.Text = "开始新游戏";

			m_pGreyDelete.SetActive(true);
			m_pActiveDelete.SetActive(false);

			m_pGreyContinue.SetActive(false);
			m_pActiveContinue.SetActive(true);
		}
		
		else if(C_SaveManager.m_Instance.LastWorldAccessTime(worldToLoad) == "这里没世界")
		{
			// got a problem
			m_pDoneButton.Text = "开始新游戏";
			
			m_pGreyDelete.SetActive(false);
			m_pActiveDelete.SetActive(true);
			
			m_pGreyContinue.SetActive(true);
			m_pActiveContinue.SetActive(false);
		}
		else
		{
			m_pDoneButton.Text = "继续游戏";
			
			// This is a legit world
			m_pGreyDelete.SetActive(false);
			m_pActiveDelete.SetActive(true);
			
			m_pGreyContinue.SetActive(false);
			m_pActiveContinue.SetActive(true);
		}
	}

	void PopulateButtons()
	{
		string worldToLoad = string.Empty;

		for(int i = 0; i < 5; i++)
		{
			// Uses i+1 so each label matches the 1-based number in m_WhichSelected.
			worldToLoad = "世界" + (i+1);
			m_pSlots[i].Text = worldToLoad;

			if (!C_SaveManager.m_Instance.DoesWorldExist(worldToLoad))
			{
				m_pSlots[i].Text += " : Empty";
			}
			else if (C_SaveManager.m_Instance.LastWorldAccessTime(worldToLoad) == "这里没世界")
			{
				m_pSlots[i].Text += " : File Error";
			}
			else
			{
				m_pSlots[i].Text += " : " + C_SaveManager.m_Instance.LastWorldAccessTime(worldToLoad);
			}
		}
	}

	public void SelectWorld1()
	{
		m_WhichSelected = 1;
		ResetHighlight();
	}
	public void SelectWorld2()
	{
		m_WhichSelected = 2;
		ResetHighlight();
	}
	public void SelectWorld3()
	{
		m_WhichSelected = 3;
		ResetHighlight();
	}
	public void SelectWorld4()
	{
		m_WhichSelected = 4;
		ResetHighlight();
	}
	public void SelectWorld5()
	{
		m_WhichSelected = 5;
		ResetHighlight();
	}

	public void CloseWindowAndReturn()
	{
		// Close the list
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		if(C_MenuEscape.m_Instance != null)
		{
			C_MenuEscape.m_Instance.ActivateMenu();
		}
		else if(C_MenuHomeScreen.m_Instance != null)
		{
			C_MenuHomeScreen.m_Instance.ActivateMenu();
		}
	}
	
	/// <summary>
	/// Unlike CloseWindowAndReturn, it does not reopen the escape or home menu.
	/// </summary>
	public void CloseWindow()
	{
		// Close the list
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
	}
	
	public void ActivateMenu()
	{
		// Calling this while the menu is shown closes it instead.
		if(m_ShowMenu)
		{
			CloseWindow();
			return;
		}
		// Activate this window
		m_ShowMenu = true;
		m_pHolder.SetActive(true);
		
		// notify the manager that we just opened a UI so it can activate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.NotifyUiOpened();

		PopulateButtons();
		// Slot 1 is selected on every open, so the buttons always match a valid slot.
		SelectWorld1();
	}
}
