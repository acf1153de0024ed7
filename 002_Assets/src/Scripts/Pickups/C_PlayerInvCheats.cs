/*
 * Adds a new copy of each prefab in m_CheatItems to the C_Inventory on this GameObject; Start must
 * run before LoadCheatInventory.
 */
using UnityEngine;

public class C_PlayerInvCheats : MonoBehaviour
{
	public C_PickupItem[] m_CheatItems;

	private C_Inventory m_pPlayerInventory;

	private void Start()
	{
		m_pPlayerInventory = base.GetComponent<C_Inventory>();
	}

	public void LoadCheatInventory()
	{
		for (int i = 0; i < m_CheatItems.Length; i++)
		{
			C_PickupItem pickupItem = UnityEngine.Object.Instantiate(m_CheatItems[i]) as C_PickupItem;
			m_pPlayerInventory.AddItem(pickupItem);
		}
	}
}
