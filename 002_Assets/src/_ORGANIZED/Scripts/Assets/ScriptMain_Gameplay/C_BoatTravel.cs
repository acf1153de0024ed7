/*
 * Boat interaction: Start reads the travel direction from the C_RegionBoat three parents up, and
 * Perform logs it and opens the boat menu with it when that menu exists.
 */
using UnityEngine;

public class C_BoatTravel : MonoBehaviour
{
    public string m_DirectionToTravel;

    void Start ()
    {
        m_DirectionToTravel = gameObject.transform.parent.parent.parent.GetComponent<C_RegionBoat>().GetDirection();
    }

    // Update is called once per frame
    void Update ()
    {
                
    }

    public void Perform()
    {
        Debug.Log("_______________________THIS BOAT GOES " + m_DirectionToTravel);
        if(C_MenuBoat.m_Instance == null)
        {
            return;
        }

        C_MenuBoat.m_Instance.ActivateMenu(m_DirectionToTravel);
    }
}
