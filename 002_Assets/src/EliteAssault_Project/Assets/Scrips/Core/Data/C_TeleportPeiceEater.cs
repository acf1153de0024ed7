/*
 * Accepts an item only if its name is one of the four teleport piece names. It then removes the
 * item from this object's C_Inventory, records the return in C_ProgressManager, refreshes the
 * piece display and plays the return voice line.
 */
using UnityEngine;

/// <summary>
/// 接收玩家归还的传送碎片，并更新进度、显示和语音。
/// </summary>
public class C_TeleportPeiceEater : MonoBehaviour
{
    // singleton access
    public static C_TeleportPeiceEater m_Instance { get; private set; }

    void Awake()
    {
        m_Instance = this;
    }
    // Use this for initialization
    void Start() { }
    // Update is called once per frame
    void Update() { }
    public bool AddPeice(C_PickupItem itemBeingMoved)
    {
        bool Result = false;    //判断碎片类型的开关
        if (itemBeingMoved.ItemName == "TeleportPeice4x4")
            Result = true;
        if (itemBeingMoved.ItemName == "TeleportPeice1x1")
            Result = true;
        if (itemBeingMoved.ItemName == "TeleportPeice2x2")
            Result = true;
        if (itemBeingMoved.ItemName == "TeleportPeice1x2")
            Result = true;
        // Any other item returns false and leaves the inventory and progress untouched.
        if (!Result)
            return false;

        GetComponent<C_Inventory>().RemoveItem(itemBeingMoved, true);   //从物品栏移除碎片
        C_ProgressManager.m_Instance.ReturnAPeice();    //记录归还的碎片

        C_TelePeicesDisplay.m_Instance.RefreshCounts(); //更新碎片
        C_VoiceOverManager.m_Instance.ReturnFrag(); //返片的音效
        return true;
    }
}
