/*
 * Usable carcass item cooked by aiming at a lit fire: a ray up to the user's pickup distance must
 * hit an object named cookingfire(Clone) whose C_CookingFire is lit. The carcass is then discarded
 * from the player inventory panel, and m_NumMeatProduced copies of m_pProduct are created and
 * added to it. Only that path returns false; every other path returns true.
 */
using UnityEngine;

public class C_GameCatch : C_UsableItem
{
    public C_PickupItem m_pProduct;
    public int m_NumMeatProduced;

    public override bool Use(Ray pRay, GameObject user)
    {
        float Distance = -1;
        Distance = user.GetComponent<C_PlayerInventoryController>().pickupDistance;

        if(Distance == -1)
        {
            return true;
        }

        RaycastHit rayHit;
        if(Physics.Raycast(pRay, out rayHit, Distance))
        {
            if (rayHit.transform.gameObject.name == "cookingfire(Clone)")
            {
                C_CookingFire localFireScript = rayHit.transform.gameObject.GetComponent<C_CookingFire>();

                if (localFireScript == null)
                {
                    return true;
                }

                if (localFireScript.m_IsLit == false)
                {
                    return true;
                }

                
                //make all the meat
                
                
                
                InventoryPanelManager ipManager = user.GetComponent<C_PlayerInventoryController>().InventoryUiManager.PlayerInventoryPanel;
                if(ipManager == null)
                {
                    return true;
                }
                
                //destroy the dead
                ipManager.DiscardItem(gameObject.transform.GetComponent<C_PickupItem>());

                // With m_NumMeatProduced set to 3, three separate instances are created at the
                // world origin and handed to the inventory.
                for(int i = 0; i < m_NumMeatProduced; i++)
                {
                    // spawn some meat
                    C_PickupItem newProduct = (C_PickupItem)Object.Instantiate(m_pProduct, Vector3.zero, Quaternion.identity);

                    // put it into our inventory
                    ipManager.AddToInventory(newProduct);
                }

                C_GameStatsManager.m_Instance.m_GameStatsData.m_AnimalsCooked++;
                return false;
            }
        }
        return true;
    }
}
