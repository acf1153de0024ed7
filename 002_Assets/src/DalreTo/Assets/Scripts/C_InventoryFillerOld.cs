/*
 * Fills the sibling C_Inventory from inline arrays: initial items first, then a random number of
 * picks, where each pick chooses a tier by weighted ratio and then a random item from that tier.
 * Start uses the same gate as the loot-table filler and fills only with m_AlwaysFill or during
 * island regeneration. DoFill computes the tier cutoffs, adds the initial items, clamps the counts
 * in ValidateParameters, then populates.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(C_Inventory))]
public class C_InventoryFillerOld : MonoBehaviour
{
    public C_PickupItem[] InitialItems;
    public C_PickupItem[] Tier1Items;
    public C_PickupItem[] Tier2Items;
    public C_PickupItem[] Tier3Items;

    public int Tier1Ratio;
    public int Tier2Ratio;
    public int Tier3Ratio;

    public int MinimumItemCount = 3;
    public int MaximumItemCount = 3;

    public bool m_AlwaysFill =false;
    /// <summary>
    /// Cumulative ratio bounds set in DoFill: a roll below _tier1Cutoff picks Tier1, a roll below
    /// _tier2Cutoff picks Tier2, and anything else picks Tier3.
    /// </summary>
    private float _tier1Cutoff;
    private float _tier2Cutoff;

    void Start()
    {
        // our marine guy told us we are not to init inventory unless we are re-generating
        C_Inventory myInventory = GetComponent<C_Inventory>();

        if (!m_AlwaysFill)
        {
            if (C_ChangeIslands.m_Instance == null)
            {
                return;
            }
            if (!C_ChangeIslands.m_Instance.m_IsRegenerating)
            {
                return;
            }
        }
        DoFill();
    }

    public void DoFill( )
    {
        _tier1Cutoff = Tier1Ratio;
        _tier2Cutoff = Tier1Ratio + Tier2Ratio;

        // ValidateParameters runs after the initial items are added and before the random counts
        // are used, so its clamping affects only PopulateInventory.
        AddDefaultItems();
        ValidateParameters();
        PopulateInventory();
    }

    private void AddDefaultItems()
    {
        C_Inventory myInventory = GetComponent<C_Inventory>();

        foreach (C_PickupItem item in InitialItems)
        {
            var newItem = Instantiate(item) as C_PickupItem;

            if (!myInventory.AddItem(newItem))
            {
                Destroy(newItem.gameObject);
            }
        }
    }


    private void PopulateInventory()
    {
        C_Inventory myInventory = GetComponent<C_Inventory>();

        // The upper bound is exclusive here, so min 2 and max 4 give 2 or 3 items; with equal
        // bounds, such as the default 3 and 3, Unity returns the minimum.
        int numberOfItems = UnityEngine.Random.Range(MinimumItemCount, MaximumItemCount);

        float totalRatio = Tier1Ratio + Tier2Ratio + Tier3Ratio;

        for (int i = 0; i < numberOfItems; i++)
        {
            // With ratios 5, 3 and 2, the total is 10 and the cutoffs are 5 and 8: rolls 0 to 4
            // pick Tier1, 5 to 7 pick Tier2, and 8 to 9 pick Tier3.
            int tierItem = UnityEngine.Random.Range(0, (int)totalRatio);
            C_PickupItem[] itemList;
            if (tierItem < _tier1Cutoff)
            {
                itemList = Tier1Items;
            }
            else if (tierItem < _tier2Cutoff)
            {
                itemList = Tier2Items;
            }
            else
            {
                itemList = Tier3Items;
            }

            // A chosen tier with no items skips this pick, so fewer items than numberOfItems may
            // be added.
            if (itemList.Length > 0)
            {
                int item = UnityEngine.Random.Range(0, itemList.Length);
                var newItem = Instantiate(itemList[item]) as C_PickupItem;

                if (newItem != null && !myInventory.AddItem(newItem))
                {
                    Destroy(newItem.gameObject);
                }
            }
        }
    }

    private void ValidateParameters()
    {
        // Negative ratios and empty tiers that carry weight are only logged, not corrected.
        if (Tier1Ratio < 0 || Tier2Ratio < 0 || Tier3Ratio < 0)
        {
            Debug.LogError("InventoryFiller ratios must not be less than 0.");
        }
        if (Tier1Items.Length == 0 && Tier1Ratio > 0)
        {
            Debug.LogError("InventoryFiller has a Tier1 with no items but non-zero ratio.  This may cause broken inventories.");
        }
        if (Tier2Items.Length == 0 && Tier2Ratio > 0)
        {
            Debug.LogError("InventoryFiller has a Tier2 with no items but non-zero ratio.  This may cause broken inventories.");
        }
        if (Tier3Items.Length == 0 && Tier3Ratio > 0)
        {
            Debug.LogError("InventoryFiller has a Tier3 with no items but non-zero ratio.  This may cause broken inventories.");
        }

        // The counts are corrected: the minimum is raised to 1, and an inverted range collapses to
        // exactly one item.
        if (MinimumItemCount < 1)
        {
            MinimumItemCount = 1;
        }
        if (MinimumItemCount > MaximumItemCount)
        {
            MinimumItemCount = 1;
            MaximumItemCount = 1;
        }
    }
}
