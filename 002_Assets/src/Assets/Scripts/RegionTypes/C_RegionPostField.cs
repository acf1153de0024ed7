/*
 * Region init that builds type 5 walls with the flag true around its cell after base setup.
 */
using UnityEngine;

public class C_RegionPostField : C_RegionBase
{
    public override void Init(int ID)
    {
        base.Init(ID);
        
        C_WorldPropTools.m_Instance.BuildWallsForCell(m_Data.m_RegionID, gameObject, 5, true);
    }
}
