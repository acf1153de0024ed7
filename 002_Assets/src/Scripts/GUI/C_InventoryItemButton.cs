using UnityEngine;

/// <summary>
/// On every inventory item button (the UIButton whose scriptWithMethodToInvoke is the item's C_PickupItem).
/// A tap opens or closes the item's drop-down: child buttons "Use", "Discard", "Unload" and "Send",
/// shown as the item allows, which call the owning InventoryPanelManager. Dropping the button on an
/// equipment slot equips the item there.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class C_InventoryItemButton : MonoBehaviour
{
	public UIButton m_UseButton;
	public UIButton m_DiscardButton;
	public UIButton m_UnloadButton;
	public UIButton m_SendButton;

	public bool m_IsDropDownOpen;

	private UIButton m_pButton;
	private InventoryPanelManager m_pPanel;

	void Awake()
	{
		m_pButton = GetComponent<UIButton>();

		if (m_UseButton == null) m_UseButton = FindEntry("Use");
		if (m_DiscardButton == null) m_DiscardButton = FindEntry("Discard");
		if (m_UnloadButton == null) m_UnloadButton = FindEntry("Unload");
		if (m_SendButton == null) m_SendButton = FindEntry("Send");

		m_pButton.AddInputDelegate(OnButtonInput);

		if (m_UseButton != null) m_UseButton.AddInputDelegate(OnUseInput);
		if (m_DiscardButton != null) m_DiscardButton.AddInputDelegate(OnDiscardInput);
		if (m_UnloadButton != null) m_UnloadButton.AddInputDelegate(OnUnloadInput);
		if (m_SendButton != null) m_SendButton.AddInputDelegate(OnSendInput);

		HideDropDown();
	}

	void OnDestroy()
	{
		if (m_IsDropDownOpen)
		{
			HideDropDown();
		}
	}

	C_PickupItem PickupItem
	{
		get { return m_pButton != null ? m_pButton.scriptWithMethodToInvoke as C_PickupItem : null; }
	}

	// The panel this button is listed in (the button sits on the panel's background button)
	InventoryPanelManager Panel
	{
		get
		{
			if (m_pPanel == null)
			{
				for (Transform t = transform.parent; t != null && m_pPanel == null; t = t.parent)
				{
					m_pPanel = t.GetComponent<InventoryPanelManager>();
				}
			}
			return m_pPanel;
		}
	}

	public void Equip(int slotID)
	{
		C_PickupItem item = PickupItem;
		if (item == null || !item.IsEquippable || C_PlayerEquipmentController.m_Instance == null)
		{
			return;
		}

		C_PlayerEquipmentController.m_Instance.AssignItemToSlot(item, slotID);
	}

	public void ShowDropDown()
	{
		C_PickupItem item = PickupItem;
		if (item == null)
		{
			return;
		}

		ShowEntry(m_UseButton, item.IsUsable);
		ShowEntry(m_DiscardButton, item.IsDestructable);
		ShowEntry(m_UnloadButton, item.IsUnloadable);
		ShowEntry(m_SendButton, true);

		m_IsDropDownOpen = true;
		if (InventoryUiManager.m_Instance != null)
		{
			// held while open; counts down once closed, so the click does not reach a held weapon
			InventoryUiManager.m_Instance.m_HasDropDownOpen = 10;
		}
	}

	public void HideDropDown()
	{
		ShowEntry(m_UseButton, false);
		ShowEntry(m_DiscardButton, false);
		ShowEntry(m_UnloadButton, false);
		ShowEntry(m_SendButton, false);

		if (m_IsDropDownOpen && InventoryUiManager.m_Instance != null)
		{
			InventoryUiManager.m_Instance.m_HasDropDownOpen = 9;
		}
		m_IsDropDownOpen = false;
	}

	void OnButtonInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}

		if (m_IsDropDownOpen)
		{
			HideDropDown();
		}
		else
		{
			ShowDropDown();
		}
	}

	void OnUseInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) ChooseEntry(m_UseButton);
	}

	void OnDiscardInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) ChooseEntry(m_DiscardButton);
	}

	void OnUnloadInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) ChooseEntry(m_UnloadButton);
	}

	void OnSendInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) ChooseEntry(m_SendButton);
	}

	void ChooseEntry(UIButton entry)
	{
		C_PickupItem item = PickupItem;
		InventoryPanelManager panel = Panel;
		HideDropDown();

		if (item == null || panel == null)
		{
			return;
		}

		if (entry == m_UseButton)
		{
			panel.UseItem(item);
		}
		else if (entry == m_DiscardButton)
		{
			panel.DiscardItem(item);
		}
		else if (entry == m_UnloadButton)
		{
			panel.UnloadItem(item);
		}
		else if (entry == m_SendButton)
		{
			panel.SendItemToOtherPanel(item);
		}
	}

	UIButton FindEntry(string entryName)
	{
		Transform child = transform.Find(entryName);
		return child != null ? child.GetComponent<UIButton>() : null;
	}

	static void ShowEntry(UIButton entry, bool show)
	{
		if (entry != null)
		{
			entry.gameObject.SetActive(show);
		}
	}
}
