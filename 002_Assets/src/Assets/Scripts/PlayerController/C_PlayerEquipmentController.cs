using System;
using UnityEngine;

/// <summary>
/// The player's seven equipment slots (on P_PlayerSystem, beside the player's C_Inventory).
/// Each slot holds the name of an equippable item. The slot keys and the wheel choose the slot;
/// the chosen item is equipped: its object is activated and the others deactivated, and Fire uses it
/// (guns, throwables, placeables; the axe swings; tools such as the torch read Fire themselves).
/// An item is held either by an object of the player's own (a child named as the slot item, e.g. "Torch",
/// "ThrowBottles", "NoWeapon") or, failing that, by the inventory item of that name (e.g. a gun).
/// </summary>
public class C_PlayerEquipmentController : MonoBehaviour
{
	public static C_PlayerEquipmentController m_Instance
	{
		get;
		private set;
	}

	public const int NUM_SLOTS = 7;
	public const string NO_WEAPON = "NoWeapon";

	public string[] m_SlotItems = new string[NUM_SLOTS] { "", "", "", "", "", "", "" };
	public int m_ActiveEquipSlot = -1;				// -1: nothing chosen (the "NoWeapon" hands)
	public C_EquippableItem _equippedItem;

	public bool m_CanScroll = true;					// cleared while the binoculars or trombone use the wheel
	public bool m_IsActive = true;					// cleared while a menu or the inventory is open

	public C_EquippableItem[] m_EquippableItems;		// the player's own held objects; found among the children if not set
	public C_PickupItem[] m_DefaultEquipment;		// given to a new player, and put in the slots
	public Transform PlayerFacingTransform;			// where Fire aims from; the "FPSCamera" child if not set
	public float m_AxeSwingDelay = 0.3f;

	public event EventHandler EquippedItemChanged;

	private C_Inventory m_pInventory;
	private C_PickupItem m_pEquippedPickup;			// the inventory item behind the equipped one
	private float m_ReloadDoneTime;

	void Awake()
	{
		m_Instance = this;
		m_pInventory = GetComponent<C_Inventory>();

		if (m_EquippableItems == null || m_EquippableItems.Length == 0)
		{
			m_EquippableItems = GetComponentsInChildren<C_EquippableItem>(true);
		}
	}

	void Start()
	{
		if (PlayerFacingTransform == null)
		{
			PlayerFacingTransform = transform.Find("FPSCamera");
		}

		if (m_ActiveEquipSlot < 0 || !TryEquipSlot(m_ActiveEquipSlot))
		{
			TryEquipNoWeapon();
		}
	}

	void Update()
	{
		if (!m_IsActive)
		{
			return;
		}

		// the held item may have run out or left the inventory
		if (m_ActiveEquipSlot >= 0 && !IsAvailable(_equippedItem, m_SlotItems[m_ActiveEquipSlot]))
		{
			TryEquipNoWeapon();
		}

		for (int i = 0; i < NUM_SLOTS; i++)
		{
			if (cInput.GetKeyDown("装备槽" + (i + 1)) && i != m_ActiveEquipSlot)
			{
				TryEquipSlot(i);
			}
		}

		if (m_CanScroll)
		{
			if (cInput.GetKeyDown("放大/装备下一步"))
			{
				ScrollSlots(1);
			}
			else if (cInput.GetKeyDown("缩小/装备上一页"))
			{
				ScrollSlots(-1);
			}
		}

		if (cInput.GetKeyDown("Reload"))
		{
			TryReload();
		}

		if (cInput.GetKeyDown("Fire"))
		{
			TryUseEquipped();
		}
	}

	#region Slots

	/// <summary>
	/// Counts the player's inventory items named ammoName; with 'consume' one of them is used up.
	/// Returns the count found before consuming.
	/// </summary>
	public int CheckReplaceSingleAmmoItem(string ammoName, bool consume)
	{
		if (m_pInventory == null || string.IsNullOrEmpty(ammoName))
		{
			return 0;
		}

		int count = 0;
		C_PickupItem found = null;
		foreach (C_PickupItem item in m_pInventory.Items)
		{
			if (item != null && item.ItemName == ammoName)
			{
				count++;
				found = item;
			}
		}

		if (consume && found != null)
		{
			m_pInventory.RemoveItem(found, true);
		}

		return count;
	}

	public void TryEquipNoWeapon()
	{
		m_ActiveEquipSlot = -1;
		m_pEquippedPickup = null;
		SetEquipped(FindOwnEquippable(NO_WEAPON), NO_WEAPON);
	}

	/// <summary>
	/// Makes sure a new player has the default equipment in the inventory and in the slots.
	/// </summary>
	public void GuaranteeDefaultEquipment()
	{
		if (m_DefaultEquipment == null || m_pInventory == null)
		{
			return;
		}

		foreach (C_PickupItem defaultItem in m_DefaultEquipment)
		{
			if (defaultItem == null)
			{
				continue;
			}

			C_PickupItem item = FindPickup(defaultItem.ItemName);
			if (item == null)
			{
				item = Instantiate(defaultItem) as C_PickupItem;
				if (!m_pInventory.AddItem(item))
				{
					Destroy(item.gameObject);
					continue;
				}
			}

			if (!item.IsEquippable)
			{
				continue;
			}

			string slotName = SlotNameForItem(item);
			if (Array.IndexOf(m_SlotItems, slotName) >= 0)
			{
				continue;
			}

			for (int i = 0; i < m_SlotItems.Length; i++)
			{
				if (string.IsNullOrEmpty(m_SlotItems[i]))
				{
					m_SlotItems[i] = slotName;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Puts an inventory item in a slot (an item stands in one slot only). Called by C_InventoryItemButton.Equip.
	/// </summary>
	public void AssignItemToSlot(C_PickupItem item, int slotID)
	{
		if (item == null || slotID < 0 || slotID >= m_SlotItems.Length)
		{
			return;
		}

		string slotName = SlotNameForItem(item);
		bool activeChanged = slotID == m_ActiveEquipSlot;

		for (int i = 0; i < m_SlotItems.Length; i++)
		{
			if (i != slotID && m_SlotItems[i] == slotName)
			{
				m_SlotItems[i] = string.Empty;
				if (i == m_ActiveEquipSlot)
				{
					// the held item moves with its slot
					m_ActiveEquipSlot = slotID;
					activeChanged = true;
				}
			}
		}

		m_SlotItems[slotID] = slotName;

		if (activeChanged && !TryEquipSlot(slotID))
		{
			TryEquipNoWeapon();
		}
	}

	bool TryEquipSlot(int slot)
	{
		if (slot < 0 || slot >= m_SlotItems.Length)
		{
			return false;
		}

		string slotName = m_SlotItems[slot];
		C_EquippableItem item = FindEquippable(slotName);
		if (item == null || !IsAvailable(item, slotName))
		{
			return false;
		}

		m_ActiveEquipSlot = slot;
		m_pEquippedPickup = FindPickup(slotName);
		SyncAmmo(true);
		SetEquipped(item, slotName);
		return true;
	}

	void ScrollSlots(int step)
	{
		int slot = m_ActiveEquipSlot;
		for (int i = 0; i < NUM_SLOTS; i++)
		{
			slot += step;
			if (slot >= NUM_SLOTS)
			{
				slot = 0;
			}
			else if (slot < 0)
			{
				slot = NUM_SLOTS - 1;
			}

			if (slot == m_ActiveEquipSlot)
			{
				return;
			}

			if (TryEquipSlot(slot))
			{
				return;
			}
		}
	}

	void SetEquipped(C_EquippableItem item, string itemName)
	{
		if (_equippedItem != null)
		{
			_equippedItem.m_IsEquipped = false;
		}

		_equippedItem = item;

		// put the others away first, so the new one's OnEnable comes last
		foreach (C_EquippableItem own in m_EquippableItems)
		{
			if (own != null && own != item)
			{
				own.m_IsEquipped = false;
				own.gameObject.SetActive(false);
			}
		}

		if (item != null)
		{
			item.m_IsEquipped = true;
			if (Array.IndexOf(m_EquippableItems, item) >= 0)
			{
				item.gameObject.SetActive(true);
			}
		}

		SwitchFPSWeapon(itemName);

		if (EquippedItemChanged != null)
		{
			EquippedItemChanged(this, EventArgs.Empty);
		}
	}

	// The UFPS weapon shown in the hands is the one named after the item, e.g. "equip_b_1rifle" for "Rifle"
	void SwitchFPSWeapon(string itemName)
	{
		C_FPSPlayer player = C_FPSPlayer.m_Instance;
		if (player == null || player.m_pvp_FPSCamera == null || player.m_pvp_FPSCamera.Weapons == null)
		{
			return;
		}

		int weaponID = 0;
		if (!string.IsNullOrEmpty(itemName))
		{
			string suffix = itemName.ToLower();
			for (int i = 0; i < player.m_pvp_FPSCamera.Weapons.Count; i++)
			{
				GameObject weapon = player.m_pvp_FPSCamera.Weapons[i];
				if (weapon != null && weapon.name.ToLower().EndsWith(suffix))
				{
					weaponID = i + 1;
					break;
				}
			}
		}

		if (weaponID != player.CurrentWeaponID)
		{
			player.SetWeapon(weaponID);
		}
	}

	#endregion

	#region Use

	void TryUseEquipped()
	{
		if (_equippedItem == null)
		{
			return;
		}

		if (C_TrappedMonitor.m_Instance != null && !C_TrappedMonitor.m_Instance.m_CanShoot)
		{
			return;
		}

		if (InventoryUiManager.m_Instance != null && InventoryUiManager.m_Instance.m_HasDropDownOpen > 0)
		{
			return;
		}

		if (Time.time < m_ReloadDoneTime)
		{
			return;
		}

		Ray ray = FacingRay();

		C_UsableItem usable = _equippedItem.GetComponent<C_UsableItem>();
		if (usable != null)
		{
			SyncAmmo(true);
			usable.TryToUse(ray, gameObject);
			SyncAmmo(false);
			return;
		}

		C_AxeSwing axe = _equippedItem.GetComponent<C_AxeSwing>();
		if (axe != null)
		{
			axe.StartSwing(ray, gameObject, m_AxeSwingDelay);
		}
	}

	void TryReload()
	{
		if (_equippedItem == null || Time.time < m_ReloadDoneTime)
		{
			return;
		}

		C_AmmoOnGun clip = _equippedItem.GetComponent<C_AmmoOnGun>();
		if (clip == null)
		{
			return;
		}

		SyncAmmo(true);
		int before = clip._currentAmmo;
		clip.Reload(clip.MaximumClipSize - before, true);
		if (clip._currentAmmo == before)
		{
			return;
		}
		SyncAmmo(false);

		m_ReloadDoneTime = Time.time + clip.ReloadTimeInSeconds;

		C_FPSPlayer player = C_FPSPlayer.m_Instance;
		if (player != null && player.m_pvp_FPSCamera != null)
		{
			player.Reload();
			Invoke("FinishReload", clip.ReloadTimeInSeconds);
		}
	}

	void FinishReload()
	{
		if (C_FPSPlayer.m_Instance != null)
		{
			C_FPSPlayer.m_Instance.DoneReload();
		}
	}

	Ray FacingRay()
	{
		Transform facing = PlayerFacingTransform != null ? PlayerFacingTransform : transform;
		return new Ray(facing.position, facing.forward);
	}

	// The rounds in a gun belong to its inventory item (saved, unloaded with it): when the player's own
	// gun object is held, its clip is filled from the item before use and written back after.
	void SyncAmmo(bool toEquipped)
	{
		if (_equippedItem == null || m_pEquippedPickup == null || m_pEquippedPickup.gameObject == _equippedItem.gameObject)
		{
			return;
		}

		C_AmmoOnGun held = _equippedItem.GetComponent<C_AmmoOnGun>();
		C_AmmoOnGun stored = m_pEquippedPickup.GetComponent<C_AmmoOnGun>();
		if (held == null || stored == null)
		{
			return;
		}

		if (toEquipped)
		{
			held._currentAmmo = stored._currentAmmo;
		}
		else
		{
			stored._currentAmmo = held._currentAmmo;
		}
	}

	#endregion

	#region Lookups

	C_EquippableItem FindOwnEquippable(string itemName)
	{
		if (string.IsNullOrEmpty(itemName))
		{
			return null;
		}

		foreach (C_EquippableItem own in m_EquippableItems)
		{
			if (own != null && own.name == itemName)
			{
				return own;
			}
		}
		return null;
	}

	C_EquippableItem FindEquippable(string itemName)
	{
		C_EquippableItem item = FindOwnEquippable(itemName);
		if (item != null)
		{
			return item;
		}

		C_PickupItem pickup = FindPickup(itemName);
		if (pickup != null)
		{
			return pickup.GetComponent<C_EquippableItem>();
		}
		return null;
	}

	C_PickupItem FindPickup(string itemName)
	{
		if (m_pInventory == null || string.IsNullOrEmpty(itemName))
		{
			return null;
		}

		foreach (C_PickupItem item in m_pInventory.Items)
		{
			if (item != null && item.ItemName == itemName)
			{
				return item;
			}
		}
		return null;
	}

	// Can the item in a slot be held now? Throwables and placeables need their ammo items,
	// anything else its own item in the inventory.
	bool IsAvailable(C_EquippableItem item, string slotName)
	{
		if (item == null)
		{
			return false;
		}

		C_ThrowObject thrown = item.GetComponent<C_ThrowObject>();
		if (thrown != null)
		{
			return CheckReplaceSingleAmmoItem(thrown.m_AmmoName, false) > 0;
		}

		C_PlaceObject placed = item.GetComponent<C_PlaceObject>();
		if (placed != null)
		{
			return CheckReplaceSingleAmmoItem(placed.m_AmmoName, false) > 0;
		}

		return item.m_CurrentlyEquippable && FindPickup(slotName) != null;
	}

	// The slot name for an inventory item: the player's own object named after it, or using it as ammo
	// (a "Bottle" goes in the slot as "ThrowBottles"), else the item's own name
	string SlotNameForItem(C_PickupItem item)
	{
		foreach (C_EquippableItem own in m_EquippableItems)
		{
			if (own == null)
			{
				continue;
			}

			if (own.name == item.ItemName)
			{
				return own.name;
			}

			C_ThrowObject thrown = own.GetComponent<C_ThrowObject>();
			if (thrown != null && thrown.m_AmmoName == item.ItemName)
			{
				return own.name;
			}

			C_PlaceObject placed = own.GetComponent<C_PlaceObject>();
			if (placed != null && placed.m_AmmoName == item.ItemName)
			{
				return own.name;
			}
		}
		return item.ItemName;
	}

	#endregion
}
