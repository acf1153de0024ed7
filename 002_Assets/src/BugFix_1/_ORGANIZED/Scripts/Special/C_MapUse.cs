/*
 * Usable item that opens the map-reading menu and returns true.
 */
using UnityEngine;

public class C_MapUse : C_UsableItem
{
    public override bool Use(Ray ignored, GameObject user)
    {
        C_MenuMapRead.m_Instance.ActivateMenu();

        return true;
    }
}
