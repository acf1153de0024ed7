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

	private static readonly Vector3 _screenCentre = new Vector3(0.5f, 0.5f, 0f);

	private static Dictionary<GameObject, InventoryPanelManager> _validDropTargets = new Dictionary<GameObject, InventoryPanelManager>();

	private C_Inventory _inventory;

	private int _layerMask;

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

	public void ShowFrame()
	{
		if (_inventory != null)
		{
			C_TeleportPeiceEater component = _inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
			if ((bool)component)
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
			float num = (float)_inventory.m_Width / 2f - 0.5f;
			float num2 = 0f;
			BackgroundButton.transform.Translate(num, 0f, 0f, Space.World);
			MeshRenderer component = BackgroundButton.GetComponent<MeshRenderer>();
			component.material.mainTextureScale = new Vector2(_inventory.m_Width, _inventory.m_Height);
			if (m_pFrameTop == null)
			{
				return;
			}
			num2 = (float)_inventory.m_Height / 2f + 0.5f;
			m_pFrameTitleBack.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTitleBack.transform.Translate(0f, num2 - 0.25f, 0f, Space.World);
			m_pFrameTop.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTop.transform.Translate(0f, num2, 0f, Space.World);
			m_pFrameTop.transform.localScale = new Vector3((float)_inventory.m_Width + 0.02f, 1f, 1f);
			MeshRenderer component2 = m_pFrameTop.GetComponent<MeshRenderer>();
			component2.material.mainTextureScale = new Vector2(_inventory.m_Width, 1f);
			m_pFrameBottom.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottom.transform.Translate(0f, 0f - num2, 0f, Space.World);
			m_pFrameBottom.transform.localScale = new Vector3((float)_inventory.m_Width + 0.02f, 1f, 1f);
			MeshRenderer component3 = m_pFrameBottom.GetComponent<MeshRenderer>();
			component3.material.mainTextureScale = new Vector2(_inventory.m_Width, 1f);
			m_pFrameLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			num = (float)_inventory.m_Width / 2f + 0.5f;
			m_pFrameLeft.transform.Translate(0f - num, 0f, 0f, Space.World);
			m_pFrameLeft.transform.localScale = new Vector3(1f, (float)_inventory.m_Height + 0.02f, 1f);
			MeshRenderer component4 = m_pFrameLeft.GetComponent<MeshRenderer>();
			component4.material.mainTextureScale = new Vector2(1f, _inventory.m_Height);
			m_pFrameRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameRight.transform.Translate(num, 0f, 0f, Space.World);
			m_pFrameRight.transform.localScale = new Vector3(1f, (float)_inventory.m_Height + 0.02f, 1f);
			MeshRenderer component5 = m_pFrameRight.GetComponent<MeshRenderer>();
			component5.material.mainTextureScale = new Vector2(1f, _inventory.m_Height);
			m_pFrameTopRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTopRight.transform.Translate(num, num2, 0f, Space.World);
			m_pFrameTopLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameTopLeft.transform.Translate(0f - num, num2, 0f, Space.World);
			m_pFrameBottomLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottomLeft.transform.Translate(0f - num, 0f - num2, 0f, Space.World);
			m_pFrameBottomRight.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_pFrameBottomRight.transform.Translate(num, 0f - num2, 0f, Space.World);
			if (m_pTakeAllButton != null)
			{
				m_pTakeAllButton.transform.localPosition = new Vector3(0f, 0f, 0f);
				m_pTakeAllButton.transform.Translate(0f, 0f - num2 - 0.5f, 0f, Space.World);
			}
		}
	}

	private void PopulateList()
	{
		ClearList();
		if (!(_inventory == null))
		{
			foreach (C_PickupItem item in _inventory.Items)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(item.InventoryButtonPrefab.gameObject) as GameObject;
				UIButton component = gameObject.GetComponent<UIButton>();
				component.SetDragDropDelegate(OnInventoryItemDragDrop);
				_currentButtons.Add(component);
				component.scriptWithMethodToInvoke = item;
				component.transform.parent = BackgroundButton.transform;
				Vector3 gameObjectLocalPosition = GetGameObjectLocalPosition(item);
				component.transform.localPosition = gameObjectLocalPosition;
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

	public void TakeAllFromLoot()
	{
		InventoryPanelManager component = base.transform.parent.FindChild("InventoryPanel-Player").GetComponent<InventoryPanelManager>();
		if (component == null)
		{
			UnityEngine.Debug.Log("无法找到目标物品栏面板管理者");
			return;
		}
		C_Inventory inventory = component._inventory;
		bool flag = false;
		for (int num = _inventory.Items.Count - 1; num >= 0 && _inventory != null; num--)
		{
			int inventoryPositionLeft = _inventory.Items[num].InventoryPositionLeft;
			int inventoryPositionTop = _inventory.Items[num].InventoryPositionTop;
			_inventory.Items[num].InventoryPositionLeft = -1;
			_inventory.Items[num].InventoryPositionTop = -1;
			flag = AddAndCheckItem(_inventory.Items[num], component, _inventory, null);
			if (!flag)
			{
				_inventory.Items[num].InventoryPositionLeft = inventoryPositionLeft;
				_inventory.Items[num].InventoryPositionTop = inventoryPositionTop;
			}
			component.PopulateList();
		}
		PopulateList();
	}

	public bool SendItemToOtherPanel(C_PickupItem pickupItem)
	{
		InventoryPanelManager component;
		if (base.transform.name == "InventoryPanel-Player")
		{
			component = base.transform.parent.FindChild("InventoryPanel-Loot").GetComponent<InventoryPanelManager>();
		}
		else
		{
			component = base.transform.parent.FindChild("InventoryPanel-Player").GetComponent<InventoryPanelManager>();
		}
		if (component == null)
		{
			UnityEngine.Debug.Log("无法找到目标物品栏面板管理者");
			return false;
		}
		if (!component.gameObject.activeInHierarchy)
		{
			return false;
		}
		C_TeleportPeiceEater component2 = component._inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
		if (!CheckTargetInventory(pickupItem, component, component2))
		{
			return false;
		}
		C_Inventory inventory = component._inventory;
		int inventoryPositionLeft = pickupItem.InventoryPositionLeft;
		int inventoryPositionTop = pickupItem.InventoryPositionTop;
		pickupItem.InventoryPositionLeft = -1;
		pickupItem.InventoryPositionTop = -1;
		bool flag = AddAndCheckItem(pickupItem, component, _inventory, component2);
		if (!flag)
		{
			pickupItem.InventoryPositionLeft = inventoryPositionLeft;
			pickupItem.InventoryPositionTop = inventoryPositionTop;
			return false;
		}
		PopulateList();
		component.PopulateList();
		return true;
	}

	internal void OnInventoryItemDragDrop(EZDragDropParams e)
	{
		if (e.evt == EZDragDropEvent.Update)
		{
			UIButton component = e.dragObj.gameObject.GetComponent<UIButton>();
			if (component == null)
			{
				throw new InvalidOperationException("Item dropped on inventoryPanel was not a button.");
			}
			Vector3 position = component.transform.position;
			position.x = e.ptr.ray.origin.x;
			position.y = e.ptr.ray.origin.y;
			component.transform.position = position;
		}
		if (e.evt != EZDragDropEvent.Dropped || e.ptr.targetObj.DropTarget == null)
		{
			return;
		}
		C_EquipUISlot component2 = e.ptr.targetObj.DropTarget.GetComponent<C_EquipUISlot>();
		if (component2 != null)
		{
			UIButton component3 = e.dragObj.gameObject.GetComponent<UIButton>();
			if (component3 == null)
			{
				throw new InvalidOperationException("掉落于装备槽的物品不是按键.");
			}
			C_PickupItem c_PickupItem = component3.scriptWithMethodToInvoke as C_PickupItem;
			e.dragObj.CancelDrag();
			if (c_PickupItem.IsEquippable)
			{
				e.dragObj.gameObject.GetComponent<C_InventoryItemButton>().Equip(component2.m_SlotID);
				component2.UpdateSlotGraphic();
				return;
			}
			UnityEngine.Debug.Log("装备槽" + component2.m_SlotID);
		}
		if (!(e.ptr.targetObj.DropTarget != null))
		{
			return;
		}
		InventoryPanelManager value;
		if (!_validDropTargets.TryGetValue(e.ptr.targetObj.DropTarget.gameObject, out value))
		{
			return;
		}
		try
		{
			UIButton component4 = e.dragObj.gameObject.GetComponent<UIButton>();
			if (component4 == null)
			{
				throw new InvalidOperationException("Item dropped on inventoryPanel was not a button.");
			}
			C_PickupItem c_PickupItem2 = component4.scriptWithMethodToInvoke as C_PickupItem;
			if (c_PickupItem2 == null)
			{
				throw new InvalidOperationException("Button dropped on inventoryPanel had no associated PickupItem.");
			}
			C_TeleportPeiceEater component5 = value._inventory.gameObject.GetComponent<C_TeleportPeiceEater>();
			if (!CheckTargetInventory(c_PickupItem2, value, component5))
			{
				e.dragObj.CancelDrag();
				return;
			}
			Vector3 localPosition = Vector3.zero;
			RaycastHit[] array = Physics.RaycastAll(e.ptr.ray, 5f, _layerMask);
			foreach (RaycastHit rhit in array)
			{
				if (rhit.collider.gameObject == value.BackgroundButton.gameObject)
				{
					localPosition = value.BackgroundButton.gameObject.transform.InverseTransformPoint(rhit.point);
					break;
				}
			}
			localPosition.x -= (float)c_PickupItem2.LayoutWidth / 2f - 0.5f;
			localPosition.y += (float)c_PickupItem2.LayoutHeight / 2f - 0.5f;
			int left, top;
			value.GetInventoryPositionFromLocalPosition(localPosition, out left, out top);
			if (value._inventory.TrySetPosition(c_PickupItem2, left, top))
			{
				if (value != this)
				{
					AddAndCheckItem(c_PickupItem2, value, _inventory, component5);
					PopulateList();
				}
				e.dragObj.DropHandled = true;
				value.PopulateList();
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

	public bool AddAndCheckItem(C_PickupItem itemBeingMoved, InventoryPanelManager targetManager, C_Inventory SrcInv, C_TeleportPeiceEater pTeleEater)
	{
		bool flag = targetManager.AddToInventory(itemBeingMoved);
		if (!flag)
		{
			return false;
		}
		bool flag2 = false;
		if (SrcInv.name == "P_TelePeiceHolderFull")
		{
			flag2 = true;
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
				if (flag2)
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

	public bool UnloadItem(C_PickupItem newItem)
	{
		string text = string.Empty;
		int num = 0;
		C_AmmoOnGun component = newItem.GetComponent<C_AmmoOnGun>();
		if (component != null)
		{
			text = component.AmmoItemName;
			num = component._currentAmmo;
			UnityEngine.Debug.Log("这把枪有" + component._currentAmmo + "of " + text);
		}
		if (num == 0)
		{
			return false;
		}
		int num2 = -1;
		for (int i = 0; i < C_SaveManager.m_Instance.m_PickupItems.Length; i++)
		{
			if (C_SaveManager.m_Instance.m_PickupItems[i].ItemName == text)
			{
				num2 = i;
				break;
			}
		}
		if (num2 == -1)
		{
			return false;
		}
		C_PickupItem c_PickupItem = UnityEngine.Object.Instantiate(C_SaveManager.m_Instance.m_PickupItems[num2]) as C_PickupItem;
		if (c_PickupItem != null)
		{
			c_PickupItem.GetComponent<C_AmmoInClip>().m_CurrentAmmo = num;
			if (!AddToInventory(c_PickupItem))
			{
				UnityEngine.Object.Destroy(c_PickupItem.gameObject);
				return false;
			}
		}
		component._currentAmmo = 0;
		return true;
	}

	public bool ExtractAmmo(C_PickupItem newItem, InventoryPanelManager targetManager)
	{
		string itemName = newItem.ItemName;
		if (itemName != "Rifle" && itemName != "Shotgun" && itemName != "Revolver" && itemName != "Blunderbuss")
		{
			return true;
		}
		bool result = true;
		int num = 0;
		string text = string.Empty;
		int num2 = 0;
		foreach (C_PickupItem item in targetManager._inventory.Items)
		{
			if (!(item.ItemName == itemName))
			{
				continue;
			}
			num++;
			if (num <= 1)
			{
				continue;
			}
			C_AmmoOnGun component = item.GetComponent<C_AmmoOnGun>();
			if (component != null)
			{
				text = component.AmmoItemName;
				num2 = component._currentAmmo;
				UnityEngine.Debug.Log("这把枪有" + component._currentAmmo + "of " + text);
			}
			targetManager.DiscardItem(item);
			break;
		}
		if (num == 1)
		{
			return false;
		}
		targetManager.PopulateList();
		if (num2 == 0)
		{
			return false;
		}
		int num3 = -1;
		for (int i = 0; i < C_SaveManager.m_Instance.m_PickupItems.Length; i++)
		{
			if (C_SaveManager.m_Instance.m_PickupItems[i].ItemName == text)
			{
				num3 = i;
				break;
			}
		}
		if (num3 == -1)
		{
			return false;
		}
		C_PickupItem c_PickupItem = UnityEngine.Object.Instantiate(C_SaveManager.m_Instance.m_PickupItems[num3]) as C_PickupItem;
		if (c_PickupItem != null)
		{
			c_PickupItem.GetComponent<C_AmmoInClip>().m_CurrentAmmo = num2;
			if (!targetManager.AddToInventory(c_PickupItem))
			{
				UnityEngine.Object.Destroy(c_PickupItem.gameObject);
			}
		}
		return result;
	}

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

	public void UseItem(C_PickupItem whichitem)
	{
		C_UsableItem component = whichitem.GetComponent<C_UsableItem>();
		Ray ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
		string itemName = whichitem.ItemName;
		if (component != null && !component.TryToUse(ray, C_PlayerStealthMonitor.m_Instance.gameObject))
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

	private void OnItemInput(ref POINTER_INFO e)
	{
		UnityEngine.Debug.Log("Input!");
		if (e.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIListItem uIListItem = e.targetObj as UIListItem;
			C_PickupItem c_PickupItem = uIListItem.scriptWithMethodToInvoke as C_PickupItem;
			if (c_PickupItem != null)
			{
				UnityEngine.Debug.Log("发现可用道具");
				C_UsableItem component = c_PickupItem.GetComponent<C_UsableItem>();
				if (!component.TryToUse(default(Ray), _inventory.gameObject))
				{
					_inventory.RemoveItem(c_PickupItem, true);
					PopulateList();
				}
			}
		}
	}

	internal UIButton GetControlAt(int left, int top)
	{
		if (_inventory == null)
		{
			return null;
		}
		C_PickupItem item = _inventory.GetItemAtPosition(left, top);
		return _currentButtons.SingleOrDefault(delegate(UIButton b)
		{
			return (!(b.scriptWithMethodToInvoke == item)) ? false : true;
		});
	}

	internal Vector3 GetWorldPositionForInventoryGrid(int left, int top)
	{
		Vector3 origin = -(new Vector3(_inventory.m_Width - 1f, _inventory.m_Height - 1f) / 2f);
		Vector3 vector = new Vector3((float)left + origin.x, (float)top * -1f + -1f * origin.y, -0.2f);
		return vector + BackgroundButton.transform.position;
	}

	private Vector3 GetGameObjectLocalPosition(C_PickupItem item)
	{
		float num = (float)(_inventory.m_Width - 1) / -2f;
		float num2 = (float)(_inventory.m_Height - 1) / 2f;
		float num3 = (float)(item.LayoutWidth - 1) / 2f;
		float num4 = (float)(item.LayoutHeight - 1) / -2f;
		float x = num + num3 + (float)item.InventoryPositionLeft;
		float y = num2 + num4 - (float)item.InventoryPositionTop;
		return new Vector3(x, y, -0.1f);
	}

	private void GetInventoryPositionFromLocalPosition(Vector3 localPosition, out int left, out int top)
	{
		float num = (float)_inventory.m_Width / -2f;
		float num2 = (float)_inventory.m_Height / 2f;
		float num3 = localPosition.x - num;
		float num4 = num2 - localPosition.y;
		left = (int)num3;
		top = (int)num4;
	}
}
