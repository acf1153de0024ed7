/*
 * Drives the player's inventory UI from input each frame. A single string mode records which panel
 * is open: null or empty when closed, otherwise "PickUp", "Inventory" or "Drop". While no mode is
 * set, Interact raycasts ahead for a container or interactive object, and other keys open the
 * inventory or use items by name. While any mode is set, Inventory, Interact or Toggle Menu closes
 * the UI, and leaving Drop mode places or destroys the drop container. Being in water forces the
 * Inventory panel closed and skips all input.
 */
using UnityEngine;


[RequireComponent(typeof(C_Inventory))]
public class C_PlayerInventoryController : MonoBehaviour
{
    public Transform PlayerFacingTransform;
    public InventoryUiManager InventoryUiManager;
    public C_Inventory DroppedItemContainerPrefab;
    public AudioClip m_OpenInventorySound;

    C_Inventory _playerInventory;

    /// <summary>
    /// Null and empty both mean no panel is open; every check goes through string.IsNullOrEmpty, so
    /// the two are treated alike.
    /// </summary>
    string _activeModeButtonName = null;
    /// <summary>
    /// Container made by InitiateDrop, held until CompleteDrop places or destroys it.
    /// </summary>
    GameObject _dropInventory = null;

    /// <summary>
    /// Reach of the pickup and interact raycasts, and also the distance ahead at which a dropped
    /// container is placed.
    /// </summary>
    public float pickupDistance = 4f;

    // 鼠标放在中间 视口坐标
    static readonly Vector3 _screenCentre = new Vector3(0.5f, 0.5f, 0);

    #region Unity Methods
    
    void Awake()
    {
        if (PlayerFacingTransform == null)
        {
            Debug.LogError(string.Format("PlayerFacingTransform is null in PlayerInventoryController on {0}.", gameObject.name));
        }
    }

    void Start()
    {
        _playerInventory = GetComponent<C_Inventory>();
        if (InventoryUiManager == null)
        {
            // Fallback lookup by the scene object name InventoryUi when no manager is assigned in
            // the inspector.
            InventoryUiManager = GameObject.Find("InventoryUi").GetComponent<InventoryUiManager>();
        }

        if (InventoryUiManager == null)
        {
            Debug.LogWarning("PlayerInventoryController has no InventoryUiManager: inventory won't work!");
        }

        if (DroppedItemContainerPrefab == null)
        {
            Debug.LogWarning("PlayerInventoryController has no DroppedItemContainer: dropping won't work!");
        }
    }

    void Update()
    {
        // Any mode other than PickUp clears the player's looting flag, so the flag stays set only
        // while a loot panel is open.
        if (_activeModeButtonName != "PickUp")
        {
            C_FPSPlayer.m_Instance.m_IsLooting = false;
        }

        // In water, an open Inventory panel is closed and all other input is skipped for this
        // frame.
        if (C_UnderWaterMonitor.m_Instance.m_IsInWater)
        {
            if (_activeModeButtonName == "Inventory")
            {
                HidePlayerInventory();
            }
            return;
        }

        if (string.IsNullOrEmpty(_activeModeButtonName))
        {
            // Interact is ignored while the dog trap is active. Both raycasts run, so if one hit
            // counts for both, the interact call's ShowInventories runs last.
            if (cInput.GetKeyDown("Interact") && 
                !C_TrappedMonitor.m_Instance.m_ByDog)
            {
                InitiatePickupIfAvailable();
                InitiateInteractIfAvailable();
            } 
            else if (cInput.GetKeyDown("Inventory"))
            {
                ShowPlayerInventory();
            }
            else if (cInput.GetKeyDown("Bandage"))
            {
                TryUseItemByName("Bandages");
            }
            else if (cInput.GetKeyDown("Map"))
            {
                TryUseItemByName("Map");
            }
        }
        else
        {
            if ((cInput.GetKeyDown("Inventory")) ||
                (cInput.GetKeyDown("Interact")) ||
                (cInput.GetButton("Toggle Menu")))
            {
                // The mode must be read before HidePlayerInventory clears it.
                bool wasDropMode = _activeModeButtonName == "Drop";
                HidePlayerInventory();
                if (wasDropMode)
                {
                    CompleteDrop();
                }
                // Hide already set the mode to empty; null here counts as closed too.
                _activeModeButtonName = null;
            }
        }
    }

    #endregion

    public void InitiatePickupIfAvailable()
    {
        Ray ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, pickupDistance))
        {
            C_Inventory pickupInventory = hit.collider.GetComponent<C_Inventory>();
            if (pickupInventory != null)
            {
                // Hitting the player's own inventory collider opens nothing.
                if (pickupInventory == _playerInventory)
                {
                    return;
                }
                InventoryUiManager.ShowInventories(_playerInventory, pickupInventory);

                _activeModeButtonName = "PickUp";
                audio.PlayOneShot(m_OpenInventorySound);
                // Only a container named V_LootDoor triggers the building voice line and sets the
                // looting flag.
                if (hit.collider.transform.name == "V_LootDoor")
                {
                    C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundBuilding);
                    C_FPSPlayer.m_Instance.m_IsLooting = true;
                }
            }
        }
    }

    public void InitiateInteractIfAvailable()
    {
        Ray ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, pickupDistance))
        {
            // An interactive object opens the player's inventory alone, in PickUp mode.
            C_Interactive interactive = hit.collider.GetComponent<C_Interactive>();
            if (interactive != null)
            {
                InventoryUiManager.ShowInventories(_playerInventory, null);
                _activeModeButtonName = "PickUp";
                if (hit.collider.transform.name == "cookingfire(Clone)")
                {
                    C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundFire);
                }
                audio.PlayOneShot(m_OpenInventorySound);
            }
            // Boat travel and monument components are checked independently on the same hit, so
            // one collider can trigger several actions.
            C_BoatTravel ttb = hit.collider.GetComponent<C_BoatTravel>();
            if (ttb != null)
            {
                ttb.Perform();
            }

            C_MonumentNames mn = hit.collider.GetComponent<C_MonumentNames>();
            if (mn != null)
            {
                mn.Perform();
            }
        }
    }

    /// <summary>
    /// 物品栏是否激活状态
    /// </summary>
    /// <returns></returns>
    public bool IsInventoryActive()
    {
        // True for any open mode, including PickUp and Drop, not only the Inventory panel.
        if (string.IsNullOrEmpty(_activeModeButtonName)) { return false; }
        return true;
    }

    public void HidePlayerInventory()
    {
        InventoryUiManager.HideInventoryUi();
        _activeModeButtonName = string.Empty;
    }

    public void ShowPlayerInventory()
    {
        InventoryUiManager.ShowInventories(_playerInventory, null);
        _activeModeButtonName = "Inventory";
        audio.PlayOneShot(m_OpenInventorySound);
    }

    public void ResetActiveMode()
    {
        _activeModeButtonName = string.Empty;
    }

    void InitiateDrop()
    {
        _dropInventory = Instantiate(DroppedItemContainerPrefab.gameObject) as GameObject;
        // The container stays inactive while the drop panel is open and is only placed in the
        // world by CompleteDrop.
        _dropInventory.active = false;
        InventoryUiManager.ShowInventories(_playerInventory, _dropInventory.GetComponent<C_Inventory>());
        _activeModeButtonName = "Drop";
    }

    void CompleteDrop()
    {
        // An empty container flagged m_DestroyOnEmpty is discarded. Otherwise it is moved
        // pickupDistance along the facing ray and activated, so with a distance of 4 it appears 4
        // units ahead.
        if (_dropInventory.GetComponent<C_Inventory>().Items.Count == 0 && _dropInventory.GetComponent<C_Inventory>().m_DestroyOnEmpty)
        {
            Destroy(_dropInventory);
            Debug.Log("摧毁容器");
        }
        else
        {
            var ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
            var pointAhead = ray.origin + ray.direction * pickupDistance;
            _dropInventory.transform.position = pointAhead;
            _dropInventory.gameObject.active = true;
        }
        // Cleared so that the next drop starts with a new container.
        _dropInventory = null;
    }

    void TryUseItemByName(string itemName)
    {
        foreach(var item in _playerInventory.Items)
        {
            // Only the first item with a matching name is tried. If TryToUse returns false, the
            // item is removed and destroyed; true keeps it, and an item without C_UsableItem is
            // left as is.
            if(item.ItemName == itemName)
            {
                var usable = item.GetComponent<C_UsableItem>();

                var ray = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
                if(usable != null && !usable.TryToUse(ray, this.gameObject))
                {
                     _playerInventory.RemoveItem(item, true);
                }
                return;
            }
        }
        Debug.Log(string.Format("物品栏中无匹配'{0}'名的物品", itemName));
    }
}
