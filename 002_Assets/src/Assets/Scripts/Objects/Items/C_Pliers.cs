/*
 * Pliers disarm a man trap hit within pickup distance and try to add a new recovered-trap pickup
 * to the player's inventory. The trap is destroyed only when that add succeeds. The trap is
 * disabled before the inventory check, and Use returns true on every path.
 */
using UnityEngine;

public class C_Pliers : C_UsableItem {
	
	public C_PickupItem m_pRecoveredTrap;
	
	public override bool Use(Ray pRay, GameObject user){
		
		float dist = -1;
		dist = user.GetComponent<C_PlayerInventoryController>().pickupDistance;
		
		
		if (dist == -1)
			return true;
		
		RaycastHit hit;
		if (Physics.Raycast(pRay, out hit, dist)) {
			
			if(hit.transform.gameObject.name == "P_ManTrap")
			{
			
				hit.transform.gameObject.GetComponent<C_ManTrap>().DisableTrap();
			
				InventoryPanelManager pInventory = user.GetComponent<C_PlayerInventoryController>().InventoryUiManager.PlayerInventoryPanel;
					
				if(pInventory == null)
				{
					return true;
				}
				
				C_PickupItem pPrefabInstance	= Instantiate (m_pRecoveredTrap, Vector3.zero, Quaternion.identity) as C_PickupItem;
					
				if(pInventory.AddToInventory(pPrefabInstance)){
					Destroy(hit.transform.gameObject);
				}
				return true;
			}
			
		}
		
		
		return true;
	}
		
}
