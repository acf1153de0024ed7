/*
 * Raw food that cooks when used on a lit cooking fire within pickup distance. It rewrites its
 * pickup data as cooked meat with a new inventory button, adds a vitality buff component and then
 * removes this component.
 */
using UnityEngine;

public class C_RawFood : C_UsableItem {
	
	
	
	public float VitalityAmount = 3;
	
	
	public UIButton newInventoryButtonPrefab;
	
	public override bool Use(Ray pRay, GameObject user){
		
		float dist = -1;
		dist = user.GetComponent<C_PlayerInventoryController>().pickupDistance;
		
		
		if (dist == -1)
			return true;
		
		RaycastHit hit;
		if (Physics.Raycast(pRay, out hit, dist)) {
			
			if(hit.transform.gameObject.name == "cookingfire(Clone)")
			{
				C_CookingFire fire = hit.transform.gameObject.GetComponent<C_CookingFire>();
				if(fire == null)
				{
					return true;
				}
				
				if(!fire.m_IsLit)
				{
					return true;
				}
				
				this.GetComponent<C_PickupItem>().ItemName = "CookedMeat";
				this.GetComponent<C_PickupItem>().ItemDescription = "熟肉";
				this.GetComponent<C_PickupItem>().InventoryButtonPrefab = newInventoryButtonPrefab;
					
				this.gameObject.AddComponent("C_VitalityBuff");
					
				// Destroying only this component leaves the object in place as cooked meat. A
				// completed cook is the only path that returns false.
				Destroy(this);
				return false;
			}
			
		}
		
		
		return true;
	}
		
}
