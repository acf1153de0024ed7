using UnityEngine;

/// <summary>
/// Serializable so loadouts are stored and edited as fields of a component.
/// </summary>
[System.Serializable]
public class C_ClassLoadout
{

    /// <summary>
    /// eg "Hunter"
    /// </summary>
    public string m_ClassName;

    /// <summary>
    /// eg "The Hunter class makes you super strong"
    /// </summary>
    public string m_Desc;

    /// <summary>
    /// eg 10x GunmetalBullets, 1x MiniGun | 10x ButcherKnifes | ...
    /// </summary>
    public C_PickupItem[] m_Items;

}
