/*
 * Drinking adds vitality and a dose of alcohol to the user. The same pickup then turns into an
 * empty, equippable bottle with a new inventory button. A C_AmmoInClip component is added, and
 * this usable component is removed so it cannot be drunk again.
 */
using UnityEngine;

public class C_Whisky : C_UsableItem
{
    #region Data

    public UIButton newInventoryButtonPrefab;
    
    public float VitalityAmount = 3.0f;
    public float AlcoholAmount = 3.0f;
    #endregion

    #region Implementation of IUsable

    public override bool Use(Ray ignored, GameObject user)
    {
        C_CharacterVitality CVit = user.GetComponent<C_CharacterVitality>();
        CVit.AddVitality(VitalityAmount);

        C_WastedMonitor wasted = user.GetComponent<C_WastedMonitor>();
        // A dose of 3 alone stays below the threshold of 5 and below the psychedelic limit of 10,
        // and it clears any earlier psychedelic flag.
        wasted.GetWastedAmount(AlcoholAmount);

        GetComponent<C_PickupItem>().ItemName = "Bottle";
        GetComponent<C_PickupItem>().ItemDescription = "空瓶子";
        GetComponent<C_PickupItem>().InventoryButtonPrefab = newInventoryButtonPrefab;
        GetComponent<C_PickupItem>().IsUsable = false;
        GetComponent<C_PickupItem>().IsEquippable = true;

        // The component is added by its type name as a string.
        gameObject.AddComponent("C_AmmoInClip");
        // Destroying only this component keeps the game object, now the bottle, in place.
        Destroy(this);

        return false;
    }
    #endregion
}
