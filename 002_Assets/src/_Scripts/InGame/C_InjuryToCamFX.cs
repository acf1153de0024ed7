/*
 * Turns low health into a grayscale mix on the camera. Health above 50 gives 0, and lower health
 * gives (50 - health) / 50; for example, 40 gives 0.2 and 0 gives 1. The mix is left unchanged
 * while the game is ending.
 */
using UnityEngine;

public class C_InjuryToCamFX : MonoBehaviour
{
    public C_CharacterHealth CharacterHealth;
    public GrayscaleEffect m_pGrayscaleEffect;
    public C_FPSPlayer m_pC_FPSPlayer;

    void OnEnable()
    {
        CharacterHealth.HealthChanged += this.OnHealthChanged;
    }

    void OnDisable()
    {
        CharacterHealth.HealthChanged -= this.OnHealthChanged;
    }

    void OnHealthChanged(object sender, System.EventArgs e)
    {
        float mix = CharacterHealth.CurrentHealth;

        if (mix > 50f)
        {
            mix = 0f;
        }
        else
        {
            mix = 50f - mix; // eg 40 becomes 10
            mix /= 50f; // eg 10/50 makes it 0.2
        }

        if(!C_ProgressManager.m_Instance.m_IsGoingToEndGame)
            m_pGrayscaleEffect.mix = mix;
    }
}
