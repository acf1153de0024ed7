/*
 * Shows one C_Inventory as a grid of draggable buttons and moves items between panels by button
 * actions or by drag and drop. SetInventory sizes the background and frame to the grid, and
 * enabling the panel then builds one button per item under the background, so local positions are
 * in cell units. Every panel registers its background in a static map, which lets a drop on any
 * panel find the panel it belongs to. Moves always add to the target first and remove from this
 * panel's inventory only on success, then hand off to ammo, teleport-piece and voice-over side
 * effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryPanelManager : MonoBehaviour
{
	public Transform PlayerFacingTransform;

	public UIButton BackgroundButton;

	public bool m_IsTeleportEater;

	public bool m_IsPlayerInventory;

	public GameObject m_pTeleportBg;

	public GameObject m_pNormalBg;

	public GameObject m_pFrameTop;

	public GameObject m_pFrameBottom;

	public GameObject m_pFrameLeft;

	public GameObject m_pFrameRight;

	public GameObject m_pFrameTopLeft;

	public GameObject m_pFrameTopRight;

	public GameObject m_pFrameBottomLeft;

	public GameObject m_pFrameBottomRight;

	public GameObject m_pFrameTitleBack;

	public Material m_BackgroundGreen;

	public Material m_BackgroundRed;

	public GameObject m_pTakeAllButton;

	public GameObject m_pSaveProgressButton;

	/// <summary>
	/// Viewport coordinates of the screen centre.
	/// </summary>
	private static readonly Vector3 _screenCentre = new Vector3(0.5f, 0.5f, 0f);

	/// <summary>
	/// Shared by all panels: maps each panel's background button GameObject to its panel so a drop
	/// target can be resolved to the panel that owns it. Dictionary.Add throws if the same
	/// background registers twice.
	/// </summary>
	private static Dictionary<GameObject, InventoryPanelManager> _validDropTargets = new Dictionary<GameObject, InventoryPanelManager>();

	private C_Inventory _inventory;

	/// <summary>
	/// Bit mask holding only the "gui" layer, used by the drop raycast.
	/// </summary>
	private int _layerMask;

	/// <summary>
	/// Buttons built by PopulateList; ClearList destroys them and empties the list.
	/// </summary>
	private List<UIButton> _currentButtons = new List<UIButton>();

	internal int InventoryWidth
	{
		get
		{
			return ((!(_inventory == null)) ? _inventory.m_Width : 0);
		}
	}

	internal int InventoryHeight
	{
		get
		{
			return ((!(_inventory == null)) ? _inventory.m_Height : 0);
		}
	}

	internal bool HasInventory
	{
		get
		{
			return _inventory != null;
		}
	}

	/// <summary>
	/// Null for the player panel, the save-progress button for a teleport-eater panel, otherwise
	/// the take-all button.
	/// </summary>
	internal UIButton PanelFunctionButton
	{
		get
		{
			if (m_IsPlayerInventory)
			{
				return null;
			}
			if (m_IsTeleportEater)
			{
				return m_pSaveProgressButton.GetComponentInChildren<UIButton>();
			}
			return m_pTakeAllButton.GetComponentInChildren<UIButton>();
		}
	}

	private void Awake()
	{
		_validDropTargets.Add(BackgroundButton.gameObject, this);
		// Converts the layer index into a one-bit mask for Physics.RaycastAll.
		_layerMask = 1 << LayerMask.NameToLayer("gui");
		if (PlayerFacingTransform == null)
		{
			Debug.LogError(string.Format("PlayerFacingTransform is null in InventoryPanelManager on {0}.", base.gameObject.name));
		}
	}

	private void OnEnable()
	{
		ShowFrame();
		PopulateList();
	}

	/// <summary>
	/// Drags still in progress are cancelled without the default return animation before their
	/// buttons are destroyed, so no drag outlives its button.
	/// </summary>
	private void OnDisable()
	{
		foreach (UIButton currentButton in _currentButtons)
		{
			if (currentButton.gameObject != null && currentButton.IsDragging)
			{
				currentButton.UseDefaultCancelDragAnim = false;
				currentButton.CancelFinished();
				currentButton.CancelDrag();
			}
		}
		ClearList();
	}

	/// <summary>
	/// Sets m_IsTeleportEater from whether the inventory's GameObject has a C_TeleportPeiceEater
	/// and shows the matching background; with no inventory the flag and backgrounds are left as
	/// they are.
	/// </summary>
	public void ShowFrame()
	{
		if (_inventory != null)
		{
			C_TeleportPeiceEater teleEater = _inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
			if (teleEater)
			{
				m_IsTeleportEater = true;
			}
			else
			{
				m_IsTeleportEater = false;
			}
			if (m_IsTeleportEater)
			{
				if (m_pTeleportBg != null)
				{
					m_pTeleportBg.SetActiveRecursively(state: true);
				}
				if (m_pNormalBg != null)
				{
					m_pNormalBg.SetActiveRecursively(state: false);
				}
			}
			else
			{
				if (m_pTeleportBg != null)
				{
					m_pTeleportBg.SetActiveRecursively(state: false);
				}
				if (m_pNormalBg != null)
				{
					m_pNormalBg.SetActiveRecursively(state: true);
				}
			}
		}
	}

	/// <summary>
	/// Sizes the background to the grid in cells, red for take-only inventories and green
	/// otherwise, and tiles its texture once per cell. Each frame piece is reset to local zero and
	/// then moved in world space by half the grid plus half a cell. Example: width 4 and height 3
	/// give a background shift of 1.5, side frames at x ±2.5 and top and bottom frames at y ±2.
	/// </summary>
	public void SetInventory(C_Inventory target)
	{
		BackgroundButton.transform.localPosition = new Vector3(0f, 0f, 0f);
		_inventory = target;
		if (_inventory != null)
		{
			BackgroundButton.width = _inventory.m_Width;
			BackgroundButton.height = _inventory.m_Height;
			if (target.m_TakeOnly)
			{
				BackgroundButton.GetComponent<Renderer>().material = m_BackgroundRed;
			}
			else
			{
				BackgroundButton.GetComponent<Renderer>().material = m_BackgroundGreen;
			}
			float offsetX = _inventory.m_Width / 2f - 0.5f;
			float offsetY = 0f;
			// Moves the background right by half the grid minus half a cell; width 4 gives 1.5.
			BackgroundButton.transform.Translate(offsetX, 0f, 0f, Space.World);
			MeshRenderer backgroundRenderer = BackgroundButton.GetComponent<MeshRenderer>();
			backgroundRenderer.material.mainTextureScale = new Vector2(_inventory.m_Width, _inventory.m_Height);
			// With no top frame assigned the rest of the frame layout is skipped; the other frame
			// pieces are used without null checks once the top exists.
			if (m_pFrameTop == null)
			{
				return;
			}
			offsetY = _inventory.m_Height / 2f + 0.5f;
			m_pFrameTitleBack.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTitleBack.transform.Translate(0f, offsetY - 0.25f, 0f, Space.World);
			m_pFrameTop.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTop.transform.Translate(0f, offsetY, 0f, Space.World);
			m_pFrameTop.transform.localScale = new Vector3(_inventory.m_Width + 0.02f, 1f, 1f);
			MeshRenderer frameTopRenderer = m_pFrameTop.GetComponent<MeshRenderer>();
			frameTopRenderer.material.mainTextureScale = new Vector2(_inventory.m_Width, 1f);
			m_pFrameBottom.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottom.transform.Translate(0f, 0f - offsetY, 0f, Space.World);
			m_pFrameBottom.transform.localScale = new Vector3(_inventory.m_Width + 0.02f, 1f, 1f);
			MeshRenderer frameBottomRenderer = m_pFrameBottom.GetComponent<MeshRenderer>();
			frameBottomRenderer.material.mainTextureScale = new Vector2(_inventory.m_Width, 1f);
			m_pFrameLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			offsetX = _inventory.m_Width / 2f + 0.5f;
			m_pFrameLeft.transform.Translate(0f - offsetX, 0f, 0f, Space.World);
			m_pFrameLeft.transform.localScale = new Vector3(1f, _inventory.m_Height + 0.02f, 1f);
			MeshRenderer frameLeftRenderer = m_pFrameLeft.GetComponent<MeshRenderer>();
			frameLeftRenderer.material.mainTextureScale = new Vector2(1f, _inventory.m_Height);
			m_pFrameRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameRight.transform.Translate(offsetX, 0f, 0f, Space.World);
			m_pFrameRight.transform.localScale = new Vector3(1f, _inventory.m_Height + 0.02f, 1f);
			MeshRenderer frameRightRenderer = m_pFrameRight.GetComponent<MeshRenderer>();
			frameRightRenderer.material.mainTextureScale = new Vector2(1f, _inventory.m_Height);
			m_pFrameTopRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTopRight.transform.Translate(offsetX, offsetY, 0f, Space.World);
			m_pFrameTopLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTopLeft.transform.Translate(0f - offsetX, offsetY, 0f, Space.World);
			m_pFrameBottomLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottomLeft.transform.Translate(0f - offsetX, 0f - offsetY, 0f, Space.World);
			m_pFrameBottomRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottomRight.transform.Translate(offsetX, 0f - offsetY, 0f, Space.World);
			if (m_pTakeAllButton != null)
			{
				m_pTakeAllButton.transform.localPosition = new Vector3(0f, 0f, 0f);
				m_pTakeAllButton.transform.Translate(0f, 0f - offsetY - 0.5f, 0f, Space.World);
			}
		}
	}

	/// <summary>
	/// Rebuilds all buttons from the inventory's current items; with no inventory the panel is left
	/// empty.
	/// </summary>
	private void PopulateList()
	{
		ClearList();
		if (!(_inventory == null))
		{
			foreach (C_PickupItem item in _inventory.Items)
			{
				GameObject buttonObject = UnityEngine.Object.Instantiate(item.InventoryButtonPrefab.gameObject) as GameObject;
				UIButton itemButton = buttonObject.GetComponent<UIButton>();
				// Drag and drop for every button is routed to this panel's
				// OnInventoryItemDragDrop, so the source panel handles the drop.
				itemButton.SetDragDropDelegate(OnInventoryItemDragDrop);
				_currentButtons.Add(itemButton);
				// The button keeps its item here; drop handling and GetControlAt read it back.
				itemButton.scriptWithMethodToInvoke = item;
				itemButton.transform.parent = BackgroundButton.transform;
				Vector3 gameObjectLocalPosition = GetGameObjectLocalPosition(item);
				itemButton.transform.localPosition = gameObjectLocalPosition;
			}
		}
	}

	private void ClearList()
	{
		foreach (UIButton currentButton in _currentButtons)
		{
			if (currentButton.gameObject != null)
			{
				UnityEngine.Object.Destroy(currentButton.gameObject);
			}
		}
		_currentButtons.Clear();
	}

	/// <summary>
	/// Tries to move every item to the sibling "InventoryPanel-Player" panel, last to first. Each
	/// item's position is set to -1 before the add and restored if the add fails, so items that do
	/// not fit stay where they were.
	/// </summary>
	public void TakeAllFromLoot()
	{
		InventoryPanelManager playerPanel = base.transform.parent.FindChild("InventoryPanel-Player").GetComponent<InventoryPanelManager>();
		if (playerPanel == null)
		{
			UnityEngine.Debug.Log("无法找到目标物品栏面板管理者");
			return;
		}
		bool added = false;
		// The _inventory check matters because AddAndCheckItem can call SetInventory(null) when a
		// full teleport-piece holder is emptied, which ends the loop.
		for (int i = _inventory.Items.Count - 1; i >= 0 && _inventory != null; i--)
		{
			int inventoryPositionLeft = _inventory.Items[i].InventoryPositionLeft;
			int inventoryPositionTop = _inventory.Items[i].InventoryPositionTop;
			_inventory.Items[i].InventoryPositionLeft = -1;
			_inventory.Items[i].InventoryPositionTop = -1;
			added = AddAndCheckItem(_inventory.Items[i], playerPanel, _inventory, null);
			if (!added)
			{
				_inventory.Items[i].InventoryPositionLeft = inventoryPositionLeft;
				_inventory.Items[i].InventoryPositionTop = inventoryPositionTop;
			}
			playerPanel.PopulateList();
		}
		PopulateList();
	}

	/// <summary>
	/// Sends the item to the sibling panel, loot if this is the player panel and player otherwise.
	/// Returns false if that panel is inactive, CheckTargetInventory rejects it or the add fails;
	/// on failure the item keeps its old position.
	/// </summary>
	public bool SendItemToOtherPanel(C_PickupItem pickupItem)
	{
		InventoryPanelManager targetPanel;
		if (base.transform.name == "InventoryPanel-Player")
		{
			targetPanel = base.transform.parent.FindChild("InventoryPanel-Loot").GetComponent<InventoryPanelManager>();
		}
		else
		{
			targetPanel = base.transform.parent.FindChild("InventoryPanel-Player").GetComponent<InventoryPanelManager>();
		}
		if (targetPanel == null)
		{
			UnityEngine.Debug.Log("无法找到目标物品栏面板管理者");
			return false;
		}
		if (!targetPanel.gameObject.activeInHierarchy)
		{
			return false;
		}
		C_TeleportPeiceEater teleEater = targetPanel._inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
		if (!CheckTargetInventory(pickupItem, targetPanel, teleEater))
		{
			return false;
		}
		int inventoryPositionLeft = pickupItem.InventoryPositionLeft;
		int inventoryPositionTop = pickupItem.InventoryPositionTop;
		pickupItem.InventoryPositionLeft = -1;
		pickupItem.InventoryPositionTop = -1;
		bool added = AddAndCheckItem(pickupItem, targetPanel, _inventory, teleEater);
		if (!added)
		{
			pickupItem.InventoryPositionLeft = inventoryPositionLeft;
			pickupItem.InventoryPositionTop = inventoryPositionTop;
			return false;
		}
		PopulateList();
		targetPanel.PopulateList();
		return true;
	}

	/// <summary>
	/// On Update the dragged button follows the pointer ray's x and y and keeps its own z. On
	/// Dropped an equip slot is tried first; otherwise the drop target must be a registered panel
	/// background, and the item is placed at the cell under the pointer.
	/// </summary>
	internal void OnInventoryItemDragDrop(EZDragDropParams e)
	{
		if (e.evt == EZDragDropEvent.Update)
		{
			UIButton draggedButton = e.dragObj.gameObject.GetComponent<UIButton>();
			if (draggedButton == null)
			{
				throw new InvalidOperationException("Item dropped on inventoryPanel was not a button.");
			}
			Vector3 position = draggedButton.transform.position;
			position.x = e.ptr.ray.origin.x;
			position.y = e.ptr.ray.origin.y;
			draggedButton.transform.position = position;
		}
		if (e.evt != EZDragDropEvent.Dropped || e.ptr.targetObj.DropTarget == null)
		{
			return;
		}
		C_EquipUISlot equipSlot = e.ptr.targetObj.DropTarget.GetComponent<C_EquipUISlot>();
		if (equipSlot != null)
		{
			UIButton draggedButton = e.dragObj.gameObject.GetComponent<UIButton>();
			if (draggedButton == null)
			{
				throw new InvalidOperationException("掉落于装备槽的物品不是按键.");
			}
			C_PickupItem draggedItem = draggedButton.scriptWithMethodToInvoke as C_PickupItem;
			// The drag is cancelled before equipping, so the button goes back whether or not the
			// item equips.
			e.dragObj.CancelDrag();
			if (draggedItem.IsEquippable)
			{
				e.dragObj.gameObject.GetComponent<C_InventoryItemButton>().Equip(equipSlot.m_SlotID);
				equipSlot.UpdateSlotGraphic();
				return;
			}
			// Items that cannot be equipped fall through to the panel drop handling below.
			UnityEngine.Debug.Log("装备槽" + equipSlot.m_SlotID);
		}
		if (!(e.ptr.targetObj.DropTarget != null))
		{
			return;
		}
		InventoryPanelManager targetPanel;
		if (!_validDropTargets.TryGetValue(e.ptr.targetObj.DropTarget.gameObject, out targetPanel))
		{
			return;
		}
		// Any exception in the drop, including the ones thrown here, is caught and cancels the
		// drag.
		try
		{
			UIButton draggedButton = e.dragObj.gameObject.GetComponent<UIButton>();
			if (draggedButton == null)
			{
				throw new InvalidOperationException("Item dropped on inventoryPanel was not a button.");
			}
			C_PickupItem draggedItem = draggedButton.scriptWithMethodToInvoke as C_PickupItem;
			if (draggedItem == null)
			{
				throw new InvalidOperationException("Button dropped on inventoryPanel had no associated PickupItem.");
			}
			C_TeleportPeiceEater teleEater = targetPanel._inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
			if (!CheckTargetInventory(draggedItem, targetPanel, teleEater))
			{
				e.dragObj.CancelDrag();
				return;
			}
			// Stays at the panel centre if the raycast does not hit the target panel's background.
			Vector3 localPosition = Vector3.zero;
			RaycastHit[] hits = Physics.RaycastAll(e.ptr.ray, 5f, _layerMask);
			foreach (RaycastHit hit in hits)
			{
				if (hit.collider.gameObject == targetPanel.BackgroundButton.gameObject)
				{
					localPosition = targetPanel.BackgroundButton.gameObject.transform.InverseTransformPoint(hit.point);
					break;
				}
			}
			// Converts the pointer point, taken as the item's centre, to the centre of the item's
			// top-left cell; a 2 by 2 item moves 0.5 left and 0.5 up.
			localPosition.x -= draggedItem.LayoutWidth / 2f - 0.5f;
			localPosition.y += draggedItem.LayoutHeight / 2f - 0.5f;
			int left, top;
			targetPanel.GetInventoryPositionFromLocalPosition(localPosition, out left, out top);
			// TrySetPosition is called on the target inventory before the item is added there; for
			// a move between panels AddAndCheckItem then adds it and removes it from this panel.
			if (targetPanel._inventory.TrySetPosition(draggedItem, left, top))
			{
				if (targetPanel != this)
				{
					AddAndCheckItem(draggedItem, targetPanel, _inventory, teleEater);
					PopulateList();
				}
				e.dragObj.DropHandled = true;
				targetPanel.PopulateList();
			}
			else
			{
				UnityEngine.Debug.Log("无法设置位置.");
				e.dragObj.CancelDrag();
			}
		}
		catch
		{
			e.dragObj.CancelDrag();
		}
	}

	/// <summary>
	/// Refuses take-only targets, the inventory named "P_TelePeiceHolder", and, when a teleport
	/// eater is given, any item other than the four teleport piece names.
	/// </summary>
	public bool CheckTargetInventory(C_PickupItem itemBeingMoved, InventoryPanelManager targetManager, C_TeleportPeiceEater pTeleEater)
	{
		if (targetManager._inventory.m_TakeOnly)
		{
			return false;
		}
		if (pTeleEater != null && itemBeingMoved.ItemName != "TeleportPeice4x4" && itemBeingMoved.ItemName != "TeleportPeice2x2" && itemBeingMoved.ItemName != "TeleportPeice1x1" && itemBeingMoved.ItemName != "TeleportPeice1x2")
		{
			return false;
		}
		if (targetManager._inventory.name == "P_TelePeiceHolder")
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Adds to the target first and stops on failure, so nothing is removed unless the add
	/// succeeded. The removal always uses this panel's _inventory; SrcInv only tells whether the
	/// source was "P_TelePeiceHolderFull". Side effects follow: the eater takes the piece, gun ammo
	/// is merged into the player panel, an emptied full holder closes this panel, and voice-over
	/// events fire.
	/// </summary>
	public bool AddAndCheckItem(C_PickupItem itemBeingMoved, InventoryPanelManager targetManager, C_Inventory SrcInv, C_TeleportPeiceEater pTeleEater)
	{
		bool added = targetManager.AddToInventory(itemBeingMoved);
		if (!added)
		{
			return false;
		}
		// Read before the removal because the holder's cache may be switched below.
		bool wasFullHolder = false;
		if (SrcInv.name == "P_TelePeiceHolderFull")
		{
			wasFullHolder = true;
		}
		_inventory.RemoveItem(itemBeingMoved, false);
		if (pTeleEater != null)
		{
			pTeleEater.AddPeice(itemBeingMoved);
		}
		if (targetManager.transform.name == "InventoryPanel-Player")
		{
			ExtractAmmo(itemBeingMoved, targetManager);
			if (itemBeingMoved.ItemName == "TeleportPeice4x4" || itemBeingMoved.ItemName == "TeleportPeice2x2" || itemBeingMoved.ItemName == "TeleportPeice1x1" || itemBeingMoved.ItemName == "TeleportPeice1x2")
			{
				if (wasFullHolder)
				{
					C_ProgressManager.m_Instance.SwitchCacheToEmpty(_inventory.gameObject);
					SetInventory(null);
					base.gameObject.SetActiveRecursively(state: false);
					base.SendMessageUpwards("ResetInventoryControllerSupport", SendMessageOptions.DontRequireReceiver);
				}
				C_TelePeicesDisplay.m_Instance.RefreshCounts();
			}
		}
		if (itemBeingMoved.ItemName == "Rifle" || itemBeingMoved.ItemName == "Shotgun" || itemBeingMoved.ItemName == "Revolver" || itemBeingMoved.ItemName == "Axe")
		{
			C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundWeapon);
		}
		if (itemBeingMoved.ItemName == "Binoculars")
		{
			C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundBins);
		}
		return true;
	}

	/// <summary>
	/// Moves a gun's loaded ammo into a new clip item in this panel. Returns false if the gun has
	/// no C_AmmoOnGun or no ammo, no prefab in the save manager has the ammo's name, or the clip
	/// does not fit; in the last case the clip is destroyed and the gun keeps its ammo. The first
	/// prefab whose name matches is used.
	/// </summary>
	public bool UnloadItem(C_PickupItem newItem)
	{
		string ammoItemName = string.Empty;
		int ammoCount = 0;
		C_AmmoOnGun ammoOnGun = newItem.GetComponent<C_AmmoOnGun>();
		if (ammoOnGun != null)
		{
			ammoItemName = ammoOnGun.AmmoItemName;
			ammoCount = ammoOnGun._currentAmmo;
			UnityEngine.Debug.Log("这把枪有" + ammoOnGun._currentAmmo + "of " + ammoItemName);
		}
		if (ammoCount == 0)
		{
			return false;
		}
		int ammoPrefabIndex = -1;
		for (int i = 0; i < C_SaveManager.m_Instance.m_PickupItems.Length; i++)
		{
			if (C_SaveManager.m_Instance.m_PickupItems[i].ItemName == ammoItemName)
			{
				ammoPrefabIndex = i;
				break;
			}
		}
		if (ammoPrefabIndex == -1)
		{
			return false;
		}
		C_PickupItem ammoItem = UnityEngine.Object.Instantiate(C_SaveManager.m_Instance.m_PickupItems[ammoPrefabIndex]) as C_PickupItem;
		if (ammoItem != null)
		{
			ammoItem.GetComponent<C_AmmoInClip>().m_CurrentAmmo = ammoCount;
			if (!AddToInventory(ammoItem))
			{
				UnityEngine.Object.Destroy(ammoItem.gameObject);
				return false;
			}
		}
		ammoOnGun._currentAmmo = 0;
		return true;
	}

	/// <summary>
	/// Runs after a gun reaches the player panel. If the panel now holds a second gun of the same
	/// name, that second one found is discarded and its loaded ammo turns into a clip item. Returns
	/// true for non-gun items and when a clip was made or did not fit, and false for a lone gun, a
	/// discarded gun with no ammo or no matching ammo prefab.
	/// </summary>
	public bool ExtractAmmo(C_PickupItem newItem, InventoryPanelManager targetManager)
	{
		string itemName = newItem.ItemName;
		if (itemName != "Rifle" && itemName != "Shotgun" && itemName != "Revolver" && itemName != "Blunderbuss")
		{
			return true;
		}
		bool result = true;
		int sameGunCount = 0;
		string ammoItemName = string.Empty;
		int ammoCount = 0;
		foreach (C_PickupItem item in targetManager._inventory.Items)
		{
			if (!(item.ItemName == itemName))
			{
				continue;
			}
			sameGunCount++;
			// The first gun of this name is kept; only the second match is handled and the loop
			// stops there.
			if (sameGunCount <= 1)
			{
				continue;
			}
			C_AmmoOnGun ammoOnGun = item.GetComponent<C_AmmoOnGun>();
			if (ammoOnGun != null)
			{
				ammoItemName = ammoOnGun.AmmoItemName;
				ammoCount = ammoOnGun._currentAmmo;
				UnityEngine.Debug.Log("这把枪有" + ammoOnGun._currentAmmo + "of " + ammoItemName);
			}
			targetManager.DiscardItem(item);
			break;
		}
		if (sameGunCount == 1)
		{
			return false;
		}
		targetManager.PopulateList();
		if (ammoCount == 0)
		{
			return false;
		}
		int ammoPrefabIndex = -1;
		for (int i = 0; i < C_SaveManager.m_Instance.m_PickupItems.Length; i++)
		{
			if (C_SaveManager.m_Instance.m_PickupItems[i].ItemName == ammoItemName)
			{
				ammoPrefabIndex = i;
				break;
			}
		}
		if (ammoPrefabIndex == -1)
		{
			return false;
		}
		C_PickupItem ammoItem = UnityEngine.Object.Instantiate(C_SaveManager.m_Instance.m_PickupItems[ammoPrefabIndex]) as C_PickupItem;
		if (ammoItem != null)
		{
			ammoItem.GetComponent<C_AmmoInClip>().m_CurrentAmmo = ammoCount;
			if (!targetManager.AddToInventory(ammoItem))
			{
				UnityEngine.Object.Destroy(ammoItem.gameObject);
			}
		}
		return result;
	}

	/// <summary>
	/// The list is rebuilt even when AddItem fails.
	/// </summary>
	public bool AddToInventory(C_PickupItem whichitem)
	{
		bool result = false;
		result = _inventory.AddItem(whichitem);
		PopulateList();
		return result;
	}

	public void DiscardItem(C_PickupItem whichitem)
	{
		_inventory.RemoveItem(whichitem, true);
		PopulateList();
	}

	/// <summary>
	/// Casts the use ray from PlayerFacingTransform along its forward direction. When TryToUse
	/// returns false the item is removed and the buttons rebuilt; an item with no C_UsableItem goes
	/// to the else branch.
	/// </summary>
	public void UseItem(C_PickupItem whichitem)
	{
		C_UsableItem usableItem = whichitem.GetComponent<C_UsableItem>();
		Ray ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
		string itemName = whichitem.ItemName;
		if (usableItem != null && !usableItem.TryToUse(ray, C_PlayerStealthMonitor.m_Instance.gameObject))
		{
			if (itemName == whichitem.ItemName)
			{
				_inventory.RemoveItem(whichitem, true);
			}
			PopulateList();
			UnityEngine.Debug.Log("物品栏中使用过的物品");
		}
		else
		{
			UnityEngine.Debug.Log("这里无法使用");
		}
	}

	/// <summary>
	/// On a tap, tries the tapped list item's C_UsableItem with a default ray and removes the item
	/// when TryToUse returns false.
	/// </summary>
	private void OnItemInput(ref POINTER_INFO e)
	{
		UnityEngine.Debug.Log("Input!");
		if (e.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIListItem listItem = e.targetObj as UIListItem;
			C_PickupItem pickupItem = listItem.scriptWithMethodToInvoke as C_PickupItem;
			if (pickupItem != null)
			{
				UnityEngine.Debug.Log("发现可用道具");
				C_UsableItem usableItem = pickupItem.GetComponent<C_UsableItem>();
				if (!usableItem.TryToUse(default(Ray), _inventory.gameObject))
				{
					_inventory.RemoveItem(pickupItem, true);
					PopulateList();
				}
			}
		}
	}

	/// <summary>
	/// Finds the button linked to the item at that cell. Returns null with no inventory or no
	/// match; SingleOrDefault throws if two buttons link the same item.
	/// </summary>
	internal UIButton GetControlAt(int left, int top)
	{
		if (_inventory == null)
		{
			return null;
		}
		C_PickupItem item = _inventory.GetItemAtPosition(left, top);
		return _currentButtons.SingleOrDefault(delegate(UIButton button)
		{
			return (!(button.scriptWithMethodToInvoke == item)) ? false : true;
		});
	}

	/// <summary>
	/// World centre of a cell, built from the background's world position without its rotation or
	/// scale. Width 4 and height 3 give origin (-1.5, -1), so cell (0, 0) lies at (-1.5, 1, -0.2)
	/// from the background.
	/// </summary>
	internal Vector3 GetWorldPositionForInventoryGrid(int left, int top)
	{
		Vector3 origin = -(new Vector3(_inventory.m_Width - 1f, _inventory.m_Height - 1f) / 2f);
		Vector3 gridOffset = new Vector3(left + origin.x, top * -1f + -1f * origin.y, -0.2f);
		return gridOffset + BackgroundButton.transform.position;
	}

	/// <summary>
	/// Local centre of the item's area under the background. Example: grid 4 by 3, 2 by 1 item at
	/// left 1, top 0: x = -1.5 + 0.5 + 1 = 0 and y = 1 + 0 - 0 = 1.
	/// </summary>
	private Vector3 GetGameObjectLocalPosition(C_PickupItem item)
	{
		float originX = (_inventory.m_Width - 1) / -2f;
		float originY = (_inventory.m_Height - 1) / 2f;
		float itemOffsetX = (item.LayoutWidth - 1) / 2f;
		float itemOffsetY = (item.LayoutHeight - 1) / -2f;
		float x = originX + itemOffsetX + item.InventoryPositionLeft;
		float y = originY + itemOffsetY - item.InventoryPositionTop;
		return new Vector3(x, y, -0.1f);
	}

	/// <summary>
	/// Inverse of the cell layout for a point's top-left cell. Grid 4 by 3 has edges at x -2 and y
	/// 1.5, so (0.3, 0.7) gives 2.3 and 0.8 and truncates to left 2, top 0. The cast truncates
	/// toward zero, so points up to one cell outside the left or top edge still give 0.
	/// </summary>
	private void GetInventoryPositionFromLocalPosition(Vector3 localPosition, out int left, out int top)
	{
		float leftEdge = _inventory.m_Width / -2f;
		float topEdge = _inventory.m_Height / 2f;
		float fromLeft = localPosition.x - leftEdge;
		float fromTop = topEdge - localPosition.y;
		left = (int)fromLeft;
		top = (int)fromTop;
	}
}
