/*
 * A singleton that opens and closes the inventory screen: the player's panel, an optional panel
 * for an external container, and the equip slots. ShowInventories binds the inventories to the
 * panels and shows them. It also tells the menu toggler, enables controller support and fires
 * events for certain named containers. HideInventoryUi hides and unbinds the panels, tells the
 * toggler, and may destroy the last external container. Update only counts down the dropdown
 * guard.
 */
using UnityEngine;

public class InventoryUiManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake is the one other
    /// scripts reach.
    /// </summary>
    public static InventoryUiManager m_Instance { get; private set; }

    public InventoryPanelManager PlayerInventoryPanel;
    public InventoryPanelManager ExternalInventoryPanel;
    public GameObject m_pEquipSlots;
    public C_PlayerEquipmentController EquipmentControllerToDisable;


    /// <summary>
    /// Remembered by ShowInventories so HideInventoryUi can check the same container after closing;
    /// it may be null when no external inventory was shown.
    /// </summary>
    private C_Inventory _externalInventory;
    private C_InventoryControllerSupport _controllerSupport;
    public bool m_IsShowingPanels = false; // set in ShowInvent... and HideInvent...
    public int m_HasDropDownOpen = 0; // this is here to stop weapons disabling right after the dropdown is closed. The issue is weapons close to the mouse get used if they touch in that do-not-use frame

    public C_FPSPlayer m_pFPSMainController = null;
    public vp_FPSController m_pvp_FPSController = null;
    public vp_FPSCamera m_pvp_FPSCamera = null;

    void Awake()
    {
        m_Instance = this;
        // Optional component on this GameObject; every use below checks it for null.
        _controllerSupport = GetComponent<C_InventoryControllerSupport>();
    }

    void Start()
    {
        if (PlayerInventoryPanel == null || ExternalInventoryPanel == null || PlayerInventoryPanel == ExternalInventoryPanel)
        {
            Debug.LogError("Bad inventory panel assignment in InventoryUiManager.  Inventory Ui will not work!");
        }

        // Panels start hidden whatever the scene setup, matching m_IsShowingPanels being false.
        PlayerInventoryPanel.gameObject.SetActiveRecursively(false);
        ExternalInventoryPanel.gameObject.SetActiveRecursively(false);
        m_pEquipSlots.gameObject.SetActiveRecursively(false);
        m_IsShowingPanels = false;

        if (_controllerSupport != null)
        {
            _controllerSupport.enabled = false;
        }
    }

    void Update()
    {
        // Counts down one per frame only from 1 to 9: a value of 3 reaches 0 after three frames,
        // while 10 or more is held until something else lowers it.
        if(m_HasDropDownOpen > 0 && m_HasDropDownOpen < 10)
        {
            m_HasDropDownOpen--;
        }

    }

    public void ShowInventories(C_Inventory player, C_Inventory external)
    {
        PlayerInventoryPanel.SetInventory(player);
        ExternalInventoryPanel.SetInventory(external);
        _externalInventory = external;

        m_pEquipSlots.gameObject.SetActiveRecursively(true);
        PlayerInventoryPanel.gameObject.SetActiveRecursively(true);
        // Passing null as external opens only the player's side.
        ExternalInventoryPanel.gameObject.SetActiveRecursively(external != null);

        C_UIMenuToggler.m_Instance.NotifyUiOpened(C_UIMenuToggler.ControlState.Inventory);

        // Requires player to be non-null and to carry a C_PlayerInventoryController.
        player.GetComponent<C_PlayerInventoryController>().enabled = true;

        m_IsShowingPanels = true;

        if (_controllerSupport != null)
        {
            _controllerSupport.enabled = true;
        }

        if(external != null)
        {
            CheckForInventorySpecificActions(external);
        }
    }

    /// <summary>
    /// Matches the container's GameObject name exactly, including the "(Clone)" suffix Unity adds
    /// to instantiated objects, so renamed objects no longer trigger these events. Each match
    /// closes one tooltip flag and triggers one voiceover.
    /// </summary>
    public void CheckForInventorySpecificActions(C_Inventory _inventory)
    {
        if(_inventory.name == "P_TelePeiceHolderFull")
        {
            C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundFrag);
            C_ProgressManager.m_Instance.CloseToolTipFlag(ToolTipEvents.m_DoneTeleTip);
        }

        if (_inventory.name == "FirstBody")
        {
            C_ProgressManager.m_Instance.CloseToolTipFlag(ToolTipEvents.m_DoneBodyTip);
            C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundBody);
        }

        if(_inventory.name == "P_TelePeiceDeposit(Clone)")
        {
            C_ProgressManager.m_Instance.CloseToolTipFlag(ToolTipEvents.m_DoneStoneCircleTip);
            C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundCircle);
        }
    }

    public void HideInventoryUi()
    {
        PlayerInventoryPanel.gameObject.SetActiveRecursively(false);
        ExternalInventoryPanel.gameObject.SetActiveRecursively(false);
        m_pEquipSlots.gameObject.SetActiveRecursively(false);
        // Bindings are cleared so the hidden panels keep no reference to the closed inventories.
        PlayerInventoryPanel.SetInventory(null);
        ExternalInventoryPanel.SetInventory(null);

        C_UIMenuToggler.m_Instance.NotifyUiClosed();

        // Destroys the container only if it is now empty and flagged m_DestroyOnEmpty. The
        // reference is then cleared so a later hide does not touch the destroyed object.
        if (_externalInventory != null && _externalInventory.Items.Count == 0 && _externalInventory.GetComponent<C_Inventory>().m_DestroyOnEmpty)
        {
            Destroy(_externalInventory.gameObject);
            _externalInventory = null;
            Debug.Log("摧毁容器");
        }

        m_IsShowingPanels = false;

        if (_controllerSupport != null)
        {
            _controllerSupport.enabled = false;
        }
    }

}
