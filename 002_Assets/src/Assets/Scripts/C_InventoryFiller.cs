/*
 * Fills the sibling C_Inventory from a C_LootTable: the fixed initial items first, then a random
 * number of random picks from each of four tiers in order. Start fills only when m_AlwaysFill is
 * set or when C_ChangeIslands reports that it is regenerating, and otherwise leaves the inventory
 * untouched. DoFill is public, so other code can start the fill directly. Each chosen prefab is
 * instantiated, and if the inventory has no room for that copy, the copy is destroyed so no stray
 * objects stay in the scene.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(C_Inventory))]
public class C_InventoryFiller : MonoBehaviour
{
    /// <summary>
    /// Source of the item prefabs and the per-tier counts; when it is unset, Start logs an error
    /// and fills nothing.
    /// </summary>
    public C_LootTable m_pLootTable;

    /// <summary>
    /// 万一生成顺序出问题 填充了错误的信息
    /// 强制重置 可采用这个参数
    /// </summary>
    public bool m_AlwaysFill =false;

    void Start()
    {
        if (m_pLootTable == null)
        {
            Debug.Log("ERROR---- No loot table set for C_InventoryFiller on" + transform.name + " in this " + transform.parent.transform.name);
            return;
        }

        // our marine guy told us we are not to init inventory unless we are re-generating
        C_Inventory myInventory = GetComponent<C_Inventory>();
        
        // Without m_AlwaysFill, filling happens only during island regeneration, and a missing
        // C_ChangeIslands instance also skips it.
        if (!m_AlwaysFill)
        {
            if (C_ChangeIslands.m_Instance == null) // 为空 测试直接显示第一个小岛场景，无需生成过程
            {
                return;
            }
            if (!C_ChangeIslands.m_Instance.m_IsRegenerating) // 重新生成
            {
                return;
            }
        }
        DoFill();
    }

    public void DoFill( ) // 填充背包
    {
        AddDefaultItems();
        PopulateInventory();
    }

    private void AddDefaultItems() // 填充默认物品
    {
        C_Inventory myInventory = GetComponent<C_Inventory>();

        foreach (C_PickupItem item in m_pLootTable.m_InitialItems)
        {
            var newItem = Instantiate(item) as C_PickupItem;

            // AddItem returns false when no free grid spot fits the item, and the instantiated
            // copy is then destroyed.
            if (!myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
    }


    private void PopulateInventory() // 填充物品
    {
        C_Inventory myInventory = GetComponent<C_Inventory>();

        // Tier1
        int numberOfItemsInTier = UnityEngine.Random.Range(m_pLootTable.m_Tier1MinPicked, m_pLootTable.m_Tier1MaxPicked + 1);

        // The integer Random.Range excludes its maximum, hence the +1 above: with min 1 and max 3,
        // one to three items are picked.
        for (int i = 0; i < numberOfItemsInTier; i++)
        {
            // Each pick is uniform over the tier array, and the same prefab can be picked more
            // than once.
            int item = UnityEngine.Random.Range(0, m_pLootTable.m_Tier1Items.Length);
            var newItem = Instantiate(m_pLootTable.m_Tier1Items[item]) as C_PickupItem;

            // The null check skips a copy that did not cast to C_PickupItem, and an item AddItem
            // rejects for lack of space is destroyed.
            if (newItem != null && !myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
        
        // Tier2
        numberOfItemsInTier = UnityEngine.Random.Range(m_pLootTable.m_Tier2MinPicked, m_pLootTable.m_Tier2MaxPicked + 1);

        // Tier2 repeats the Tier1 steps with its own bounds and array.
        for (int i = 0; i < numberOfItemsInTier; i++)
        {
            int item = UnityEngine.Random.Range(0, m_pLootTable.m_Tier2Items.Length);
            var newItem = Instantiate(m_pLootTable.m_Tier2Items[item]) as C_PickupItem;

            if (newItem != null && !myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
        
        // Tier3
        numberOfItemsInTier = UnityEngine.Random.Range(m_pLootTable.m_Tier3MinPicked, m_pLootTable.m_Tier3MaxPicked + 1);

        // Tier3 repeats the same steps with its own bounds and array.
        for (int i = 0; i < numberOfItemsInTier; i++)
        {
            int item = UnityEngine.Random.Range(0, m_pLootTable.m_Tier3Items.Length);
            var newItem = Instantiate(m_pLootTable.m_Tier3Items[item]) as C_PickupItem;

            if (newItem != null && !myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
        
        // Tier4
        numberOfItemsInTier = UnityEngine.Random.Range(m_pLootTable.m_Tier4MinPicked, m_pLootTable.m_Tier4MaxPicked + 1);

        // Tier4 repeats the same steps; tiers are added in order, so earlier tiers get first claim
        // on grid space.
        for (int i = 0; i < numberOfItemsInTier; i++)
        {
            int item = UnityEngine.Random.Range(0, m_pLootTable.m_Tier4Items.Length);
            var newItem = Instantiate(m_pLootTable.m_Tier4Items[item]) as C_PickupItem;

            if (newItem != null && !myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
    }
}
