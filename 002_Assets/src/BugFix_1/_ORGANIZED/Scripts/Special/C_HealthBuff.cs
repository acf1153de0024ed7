/*
 * Usable item that heals the user's C_CharacterHealth by HealthAmount, 20 by default, and returns
 * false.
 */
using UnityEngine;

public class C_HealthBuff : C_UsableItem
{
    public float HealthAmount = 20;

    public override bool Use(Ray ignored, GameObject user)
    {
        C_CharacterHealth pHealth = user.GetComponent<C_CharacterHealth>();

        pHealth.Heal(HealthAmount);

        return false;
    }
}
