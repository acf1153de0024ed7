/*
 * Switches the scene to its underwater look when the camera drops below sea level: it changes the
 * fog colour, camera background and sky colour, turns the water plane upside down and enables
 * Vignetting. Surfacing restores the fog colour that was saved on entry. The change happens only
 * when m_UnderWater flips. OnGUI then draws a full-screen tint whose darkness and opacity grow
 * with depth and time spent in the water.
 */
using UnityEngine;

public class C_UnderWaterFX : MonoBehaviour
{

    public GameObject m_pWater;
    public GameObject m_pCamera;
    public GameObject m_pSky;
    public float m_SinkSpeed;
    public bool m_UnderWater;

    Texture2D m_FadeTexture;
    public float m_TimeInWater;

    private Color m_FogColor;
    public Color m_UnderWaterFogColor;

    GUIStyle m_BackgroundStyle = new GUIStyle();

    // Use this for initialization
    void Start()
    {

        m_SinkSpeed = 2;
        m_UnderWater = false;
        m_TimeInWater = 0;

        m_FadeTexture = new Texture2D(1, 1);
        m_BackgroundStyle.normal.background = m_FadeTexture;

        m_pCamera = gameObject;
        m_pWater = null;

        m_FogColor = RenderSettings.fogColor;
        // m_UnderWater starts as true, so the first Update above water runs the restore branch
        // with the fog colour captured just before.
        m_UnderWater = true;

        m_pSky = GameObject.Find("P_SkySphere2");
    }

    // Update is called once per frame
    void Update()
    {
        if (m_pWater == null)
        {
            m_pWater = GameObject.Find("P_SeaWater");
        }

        if (m_pWater == null)
        {
            return;
        }

        if (transform.position.y < C_ChangeIslands.m_Instance.m_SeaLevel) //if the camera is under the water, apply fog
        {
            if (!m_UnderWater)
            {
                m_FogColor = RenderSettings.fogColor;
                RenderSettings.fogColor = m_UnderWaterFogColor;
                camera.backgroundColor = m_UnderWaterFogColor;
                m_pSky.renderer.material.SetColor("_Color", m_UnderWaterFogColor);

                // The water plane is rotated 180 degrees about x while the camera is below it.
                m_pWater.transform.eulerAngles = new Vector3(180, 0, 0);

                m_pCamera.GetComponent<Vignetting>().enabled = true;
            }

            m_UnderWater = true;
            // Grows by 1.5 per second underwater and resets to 0 on surfacing.
            m_TimeInWater += 1.5f * Time.deltaTime;
        }
        else
        {
            if (m_UnderWater)
            {
                RenderSettings.fogColor = m_FogColor;
                camera.backgroundColor = m_FogColor;
                m_pSky.renderer.material.SetColor("_Color", m_FogColor);

                m_pWater.transform.eulerAngles = new Vector3(0, 0, 0);

                m_pCamera.GetComponent<Vignetting>().enabled = false;
            }

            m_UnderWater = false;
            m_TimeInWater = 0;
        }

    }



    void OnGUI()
    {
        if (m_UnderWater)
        {
            // pos is (3 - y) / 15; for example, y = -12 gives 1. A time-based wobble is added,
            // scaled by up to half its size before the 25-unit override takes effect.
            float pos = 3f - transform.position.y; // distance under the water
            pos /= 15;

            float timeFactor = m_TimeInWater;
            if (timeFactor > 50) timeFactor = 50;
            timeFactor /= 50;
            float moveFactor = 1 + Mathf.Sin(Time.time * 4);
            moveFactor /= 2;
            moveFactor *= timeFactor;

            pos += moveFactor; //add in the wiggle

            // 25 units are reached after about 16.7 s underwater, after which pos is forced to 1.
            if (m_TimeInWater >= 25)
            {
                pos = 1;
            }


            float b = 0; // desired darkness - 0 is totally bright sky/whatever non black, 1 is black
            if (pos < 0) pos = 0; else if (pos >= 1) pos = 1;

            // b scales the fog colour, so pos 0 gives 0.8 times the colour and pos 0.8 or more
            // gives black. For example, at y = 0 with no time in water, pos is 0.2, b is 0.6 and
            // the alpha is 0.8.
            b = 0.8f - pos;
            if (b < 0) b = 0;

            // The alpha is pos + 0.6, capped at 1, so the tint is never below 0.6 opacity.
            pos += 0.6f; //add a base value so we still see a bit of the world

            if (pos > 1) pos = 1;

            m_FadeTexture.SetPixel(0, 0, new Color(
                m_UnderWaterFogColor.r * b
                , m_UnderWaterFogColor.g * b
                , m_UnderWaterFogColor.b * b
                , pos));
            // Apply uploads the changed pixel so that the label draws the new colour.
            m_FadeTexture.Apply();

            // A low depth draws this over GUI elements that use a higher depth. The rectangle
            // starts 10 pixels off screen at the top left.
            GUI.depth = -900;
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10),
                        m_FadeTexture, m_BackgroundStyle);

        }

    }
}
