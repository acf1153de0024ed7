using UnityEngine;

/// <summary>
/// Adds nothing beyond the base initialisation.
/// </summary>
public class C_RegionLake : C_RegionBase {

	// Use this for initialization
    public override void Init(int ID)
    {
        base.Init(ID);
    }
}
