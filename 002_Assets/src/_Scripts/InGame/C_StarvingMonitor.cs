/*
 * Shows a pulsing indicator while vitality is at or below zero, and hides it once vitality rises
 * again. m_IsStarving records the state, and it changes even when no indicator object was found.
 */
using UnityEngine;

public class C_StarvingMonitor : MonoBehaviour
{

    public GameObject m_pStarvingIndicator;
    public C_CharacterVitality m_pCharacterVitality;

    public bool m_IsStarving;

    // Use this for initialization
    void Start()
    {

        if (m_pStarvingIndicator == null)
        {
            m_pStarvingIndicator = GameObject.Find("Indicator-starving");
        }

        m_IsStarving = false;
        // Hides the indicator at startup.
        StopStarving();

    }

    // Update is called once per frame
    void Update()
    {

        if (!m_IsStarving)
        {
            if (m_pCharacterVitality.CurrentVitality <= 0)
            {
                StartStarving();
            }
        }

        if (m_IsStarving)
        {
            if (m_pStarvingIndicator == null)
            {
                return;
            }

            // The factor is (sin(t * 5) + 1) / 2, which stays between 0 and 1; for example, sin 0
            // gives 0.5. It repeats about every 1.26 s of real time, so the pulse keeps going even
            // when Time.timeScale is 0.
            float factor = Mathf.Sin(Time.realtimeSinceStartup * 5);
            factor++;
            factor /= 2;
            // Colour and alpha are all set to the factor, so the indicator fades between black and
            // clear and white and opaque.
            m_pStarvingIndicator.renderer.material.SetColor("_Color", new Color(factor, factor, factor, factor));

            if (m_pCharacterVitality.CurrentVitality > 0)
            {
                StopStarving();
            }
        }

    }

    public void StartStarving()
    {

        m_IsStarving = true;

        if (m_pStarvingIndicator == null)
        {
            return;
        }

        m_pStarvingIndicator.renderer.enabled = true;

    }

    public void StopStarving()
    {

        if (m_IsStarving)
        {
            m_IsStarving = false;
        }

        if (m_pStarvingIndicator == null)
        {
            return;
        }

        m_pStarvingIndicator.renderer.enabled = false;

    }
}
