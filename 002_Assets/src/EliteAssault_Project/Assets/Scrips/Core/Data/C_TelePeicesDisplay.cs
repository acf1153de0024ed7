/*
 * Shows teleporter piece totals on SpriteText labels. Returned and remaining come from
 * C_ProgressManager's data, and held is counted from the player inventory. Each island label shows
 * either the manager's local count (for the current island) or the saved per-island count.
 * RefreshCounts runs on every enable and can be called after a change, while Start picks
 * highlighted counter textures for the current island.
 */
using UnityEngine;

/// <summary>
/// 显示已归还、剩余、持有的传送碎片数量，以及各岛屿的碎片数量。
/// </summary>
public class C_TelePeicesDisplay : MonoBehaviour
{
    // singleton access
    public static C_TelePeicesDisplay m_Instance { get; private set; }

    public SpriteText m_pReturned;      //已归还
    public SpriteText m_pRemaining;     //剩余
    public SpriteText m_pHeld;          //持有
    public SpriteText m_pLocal;
    public SpriteText m_pFragsN;        //各岛屿碎片数量
    public SpriteText m_pFragsS;
    public SpriteText m_pFragsW;
    public SpriteText m_pFragsE;
    public SpriteText m_pFragsC;
    public Renderer m_pHighlightN;      //各岛屿高亮
    public Renderer m_pHighlightS;
    public Renderer m_pHighlightW;
    public Renderer m_pHighlightE;
    public Renderer m_pHighlightC;
    /// <summary>
    /// Needs at least ten textures: 0-4 normal and 5-9 highlighted, in the order N, S, E, W,
    /// Centre.
    /// </summary>
    public Texture[] m_CounterTextures;
    public C_Inventory m_pPlayerInv;

    void Awake()
    {
        m_Instance = this;
    }

    // 当前岛屿使用高亮纹理(5-9)，其他岛屿使用普通纹理(0-4)
    void Start()
    {
        string island = C_ChangeIslands.m_Instance.m_CurrentIsland;
        // Example: on East, N, S, W and C get textures 0, 1, 3 and 4, and E gets 7.
        m_pHighlightN.material.SetTexture("_MainTex", m_CounterTextures[island == "North" ? 5 : 0]);
        m_pHighlightS.material.SetTexture("_MainTex", m_CounterTextures[island == "South" ? 6 : 1]);
        m_pHighlightE.material.SetTexture("_MainTex", m_CounterTextures[island == "East" ? 7 : 2]);
        m_pHighlightW.material.SetTexture("_MainTex", m_CounterTextures[island == "West" ? 8 : 3]);
        m_pHighlightC.material.SetTexture("_MainTex", m_CounterTextures[island == "Centre" ? 9 : 4]);
    }

    void Update()
    {
    }

    public void RefreshCounts()
    {
        // Labels stay unchanged while no progress manager instance exists.
        if (C_ProgressManager.m_Instance == null)
            return;

        C_GameProgressData data = C_ProgressManager.m_Instance.m_Data;
        m_pReturned.Text = data.m_NumReturned.ToString();
        // Remaining is max minus returned, so pieces held but not yet returned still count as
        // remaining.
        m_pRemaining.Text = (data.m_MaxNumTelePeices - data.m_NumReturned).ToString();
        m_pHeld.Text = NumPeicesHeld().ToString();

        // Exactly one island label uses HowManyPeicesLocal; an unknown island name leaves all five
        // on saved data.
        string island = C_ChangeIslands.m_Instance.m_CurrentIsland;
        Debug.Log("岛屿" + island + " with " + C_ProgressManager.m_Instance.HowManyPeicesLocal());

        // 当前岛屿显示本地碎片数量，其他岛屿显示存档中的数量
        if (island == "Centre")
            m_pFragsC.Text = C_ProgressManager.m_Instance.HowManyPeicesLocal().ToString();
        else
            m_pFragsC.Text = data.m_CentrePeices.ToString();

        if (island == "North")
            m_pFragsN.Text = C_ProgressManager.m_Instance.HowManyPeicesLocal().ToString();
        else
            m_pFragsN.Text = data.m_NorthPeices.ToString();

        if (island == "South")
            m_pFragsS.Text = C_ProgressManager.m_Instance.HowManyPeicesLocal().ToString();
        else
            m_pFragsS.Text = data.m_SouthPeices.ToString();

        if (island == "East")
            m_pFragsE.Text = C_ProgressManager.m_Instance.HowManyPeicesLocal().ToString();
        else
            m_pFragsE.Text = data.m_EastPeices.ToString();

        if (island == "West")
            m_pFragsW.Text = C_ProgressManager.m_Instance.HowManyPeicesLocal().ToString();
        else
            m_pFragsW.Text = data.m_WestPeices.ToString();
    }

    void OnEnable()
    {
        // Refreshing here keeps the counts current each time the component is enabled.
        RefreshCounts();
    }

    // 统计玩家物品栏中的传送碎片
    private int NumPeicesHeld()
    {
        int count = 0;
        // Every inventory item must carry a C_PickupItem; each of the four teleport piece names
        // counts once, regardless of size.
        for (int i = 0; i < m_pPlayerInv.Items.Count; i++)
        {
            string itemName = m_pPlayerInv.Items[i].GetComponent<C_PickupItem>().ItemName;
            if (itemName == "TeleportPeice4x4")
                count++;
            if (itemName == "TeleportPeice2x2")
                count++;
            if (itemName == "TeleportPeice1x1")
                count++;
            if (itemName == "TeleportPeice1x2")
                count++;
        }
        return count;
    }
}
