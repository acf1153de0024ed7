/*
 * Data that C_InventoryFiller reads: initial items that are always added, plus four tiers, each
 * with an inclusive min/max pick count and an array of prefabs.
 */
using UnityEngine;

public class C_LootTable : MonoBehaviour
{
    public C_PickupItem[] m_InitialItems;
    public int m_Tier1MinPicked;
    public int m_Tier1MaxPicked;
    public C_PickupItem[] m_Tier1Items;
    public int m_Tier2MinPicked;
    public int m_Tier2MaxPicked;
    public C_PickupItem[] m_Tier2Items;
    public int m_Tier3MinPicked;
    public int m_Tier3MaxPicked;
    public C_PickupItem[] m_Tier3Items;
    public int m_Tier4MinPicked;
    public int m_Tier4MaxPicked;
    public C_PickupItem[] m_Tier4Items;
}
