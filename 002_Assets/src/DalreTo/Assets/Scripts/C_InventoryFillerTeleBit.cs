/*
 * Adds one piece from m_PeiceArray to the sibling C_Inventory when DoFill is called, and records
 * the index used in m_WhichPeice.
 */
using System;
using UnityEngine;

[RequireComponent( typeof(C_Inventory))]
public class C_InventoryFillerTeleBit : MonoBehaviour 
{
    public C_PickupItem[] m_PeiceArray;
    public int m_WhichPeice;

    void Start() {
    }

    public void DoFill(int which = -1)
    {
        C_Inventory myInventory = GetComponent<C_Inventory>();

        int wpeice = which;
        // With -1, a random index from 1 up to the last is chosen; on the Centre island, 89 rolls
        // in 100 (11 to 99) switch to index 0.
        if (wpeice == -1)
        {
            wpeice = UnityEngine.Random.Range(1, m_PeiceArray.Length);
            if (C_ChangeIslands.m_Instance != null &&
                C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre" &&
                UnityEngine.Random.Range(0,100) > 10)
            {
                wpeice = 0;
            }
        }

        var newItem = Instantiate(m_PeiceArray[wpeice]) as C_PickupItem;

        if (!myInventory.AddItem(newItem))
        {
            Destroy(newItem.gameObject);
        }

        m_WhichPeice = wpeice;
    }
}
