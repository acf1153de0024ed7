/*
 * Switches the player between gameplay and UI control. NotifyUiOpened selects a non-play state
 * (Menu by default), and NotifyUiClosed returns to InPlay; both go through SetControlState.
 * SetControlState re-finds P_PlayerSystem and its components, then enables the movement, camera,
 * TrackIR and inventory controllers only in InPlay. It enables each controller-support component
 * only in its matching state and shows and unlocks the cursor whenever play is off. With
 * m_MainMenu set, only the cursor changes; the remaining public methods forward to the inventory
 * controller if one was found.
 */
using UnityEngine;
using System;

public class C_UIMenuToggler : MonoBehaviour
{
    // singleton access
    public static C_UIMenuToggler m_Instance { get; private set; }

    /// <summary>
    /// InPlay is the only state that enables gameplay control; Menu and Inventory each also enable
    /// one controller-support component, and Map enables neither.
    /// </summary>
    public enum ControlState
    {
        Menu,
        Inventory,
        InPlay,
        Map,
    }

    public GameObject m_pPlayerSystem;
    public C_FPSPlayer m_pFPSMainController;
    public vp_FPSController m_pvp_FPSController;
    public vp_FPSCamera m_pvp_FPSCamera;
    public C_PlayerEquipmentController m_pEquipmentControllerToDisable;
    public C_PlayerInventoryController m_pPlayerInventoryController;
    public C_TrackIRCamera m_TrackIrController;
    public C_GuiControllerSupport m_GuiControllerSupport;
    public C_InventoryControllerSupport m_InventoryControllerSupport;
    // 是否处于主菜单
    public bool m_MainMenu;
    /// <summary>
    /// Each Awake overwrites the static instance, so the last component to run it is the one
    /// reached. The two support fields fall back to child components when left unassigned.
    /// </summary>
    void Awake()
    {
        m_Instance = this;

        if (m_GuiControllerSupport == null)
        {
            m_GuiControllerSupport = GetComponentInChildren<C_GuiControllerSupport>();
        }
        if (m_InventoryControllerSupport == null)
        {
            m_InventoryControllerSupport = GetComponentInChildren<C_InventoryControllerSupport>();
        }
    }

    /// <summary>
    /// Only m_pPlayerSystem is cleared, so if P_PlayerSystem is absent the other fields keep their
    /// earlier values. When it is present, a child named FPSCamera is required.
    /// </summary>
    private void FindComponents()   //查找组件
    {
        m_pPlayerSystem = null;
        m_pPlayerSystem = GameObject.Find("P_PlayerSystem");
        if (m_pPlayerSystem != null)
        {
            m_pFPSMainController = m_pPlayerSystem.GetComponent<C_FPSPlayer>();
            m_pvp_FPSController = m_pPlayerSystem.GetComponent<vp_FPSController>();
            m_pEquipmentControllerToDisable = m_pPlayerSystem.GetComponent<C_PlayerEquipmentController>();
            m_pPlayerInventoryController = m_pPlayerSystem.GetComponent<C_PlayerInventoryController>();
            m_pvp_FPSCamera = m_pPlayerSystem.transform.FindChild("FPSCamera").GetComponent<vp_FPSCamera>();
            m_TrackIrController = m_pPlayerSystem.GetComponentInChildren<C_TrackIRCamera>();
        }
    }

    void Start()
    {
        if (!m_MainMenu)
        {
            FindComponents();
        }
    }

    public void NotifyUiOpened()
    {
        NotifyUiOpened(ControlState.Menu);
    }
    public void NotifyUiOpened(ControlState state)
    {
        // InPlay can only be reached through NotifyUiClosed; passing it here throws.
        if (state == ControlState.InPlay)
        {
            throw new ArgumentException("无法手动将状态设为InPlay");    //状态打开不能设置为InPlay
        }

        SetControlState(state);                
    }
    public void NotifyUiClosed()
    {
        SetControlState(ControlState.InPlay);       //将状态设置为InPlay
    }

    /// <summary>
    /// Only hides the inventory view; unlike SetControlState, this does not change the controller's
    /// enabled flag.
    /// </summary>
    public void DisablePlayerUI()	//禁用玩家UI
    {
        if (m_pPlayerInventoryController != null)
        {
            m_pPlayerInventoryController.HidePlayerInventory(); //隐藏玩家库存
        }
    }

    public void EnablePlayerUI()	//启用玩家的ui
    {
        if (m_pPlayerInventoryController != null)
        {
            m_pPlayerInventoryController.enabled = true;
        }
    }

    public void HideInventory()	//隐藏玩家库存
    {
        if (m_pPlayerInventoryController != null)
        {
            m_pPlayerInventoryController.HidePlayerInventory(); //隐藏玩家库存
        }
    }

    public void ShowPlayerInventory()	//显示玩家库存
    {
        if (m_pPlayerInventoryController != null)
        {
            m_pPlayerInventoryController.ShowPlayerInventory();
        }
    }

    public void ResetActiveMode () {    //重置模式
        if (m_pPlayerInventoryController != null) {
            m_pPlayerInventoryController.ResetActiveMode ();
        }
    }

    // 强制触发可用的交互和拾取，必要时显示物品栏
    public void ForceInteraction()	//强迫玩家互动
    {
        if (m_pPlayerInventoryController != null)
        {
            m_pPlayerInventoryController.enabled = true; // 如果已经禁用，启用它
            m_pPlayerInventoryController.InitiateInteractIfAvailable(); //触发可用的交互
            m_pPlayerInventoryController.InitiatePickupIfAvailable();   //触发可用的拾取
            // The inventory opens only when it is not already active and the boat menu is not
            // showing; this needs C_MenuBoat.m_Instance to exist.
            if (!m_pPlayerInventoryController.IsInventoryActive() && !C_MenuBoat.m_Instance.m_ShowMenu)    //库存是否激活，菜单中是否显示
            {
                m_pPlayerInventoryController.ShowPlayerInventory();
            }
        }
    }
    // 设置控制状态并启用或禁用相关组件
    private void SetControlState(ControlState state)
    {
        Debug.Log(string.Format("Setting control state to '{0}'.", state));
        // Example: Inventory gives play = false, so player controllers are disabled, only the
        // inventory support is enabled, and the cursor is shown and unlocked.
        var play = (state == ControlState.InPlay);
        if (!m_MainMenu)
        {
            // Components are looked up again on every state change, so a player system spawned
            // after Start is still found.
            FindComponents();
            if (m_pPlayerSystem != null)        //如果玩家在游戏中
            {
                // These three are used without null checks, so P_PlayerSystem must carry them
                // whenever it exists.
                m_pFPSMainController.enabled = play;
                m_pvp_FPSController.enabled = play;
                m_pvp_FPSCamera.enabled = play;
                if (m_TrackIrController != null)    //追踪
                {
                    m_TrackIrController.enabled = play;
                }

                if (m_pPlayerInventoryController != null)
                {
                    m_pPlayerInventoryController.enabled = play;
                }
                else
                {
                    Debug.LogWarning("无法禁用物品栏控制器");
                }

                if (m_pEquipmentControllerToDisable != null)
                {
                    // The equipment controller is gated through its m_IsActive flag rather than
                    // its enabled flag.
                    m_pEquipmentControllerToDisable.m_IsActive = play;
                }
            }

            if (m_GuiControllerSupport != null)
            {
                m_GuiControllerSupport.enabled = state == ControlState.Menu;   //菜单中的显示内容
            }
            if (m_InventoryControllerSupport != null)
            {
                m_InventoryControllerSupport.enabled = state == ControlState.Inventory; //物品栏打开状态
            }
        }
        Screen.showCursor = !play;  //显示光标
        Screen.lockCursor = play;   //锁定光标
    }
}
