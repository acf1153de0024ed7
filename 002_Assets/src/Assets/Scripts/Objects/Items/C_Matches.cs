/*
 * Match item that lights an unlit cooking fire within the user's pickup distance. Use returns
 * false only when it lit a fire and m_IsConsumed is set; misses, other objects and already lit
 * fires all return true.
 */
using UnityEngine;

public class C_Matches : C_UsableItem {
		
	public bool m_IsConsumed = true;
	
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
				
				if(fire.m_IsLit)
				{
					return true;
				}
				
				fire.StartFire();
				
				if(m_IsConsumed){
					
					return false;
				}
			}
			
		}
		
		
		return true;
	}
		
}
