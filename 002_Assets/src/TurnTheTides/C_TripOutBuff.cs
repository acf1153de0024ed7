/*
 * Used as an item, this adds vitality to the user and feeds 15 into the user's C_WastedMonitor. It
 * also updates the food and tea counters in C_GameStatsManager.
 */
using UnityEngine;

public class C_TripOutBuff : C_UsableItem
{
    #region Data

    public float VitalityAmount = 100.0f;
    #endregion

    #region Implementation of IUsable

    public override bool Use(Ray ignored, GameObject user)
    {
        C_CharacterVitality CVit = user.GetComponent<C_CharacterVitality>();
        
        CVit.AddVitality(VitalityAmount);
        // The user must carry C_WastedMonitor. An amount of 15 is at least 10, so it also sets the
        // psychedelic flag there.
        user.GetComponent<C_WastedMonitor>().GetWastedAmount(15);

        C_GameStatsManager.m_Instance.m_GameStatsData.m_FoodEaten++;

        C_PickupItem pi = null;
        pi = GetComponent<C_PickupItem>();

        // The tea counter only goes up when the pickup's ItemName exactly matches this string.
        if (pi.ItemName == "茶壶")
        {
            C_GameStatsManager.m_Instance.m_GameStatsData.m_TeaDrunk++;
        }

        return false;
    }
    #endregion
}
