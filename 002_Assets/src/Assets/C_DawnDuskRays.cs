/*
 * Drives the main camera's SunShafts image effect from the sky lighting. Start finds the sky
 * objects by name and aims the shafts at the sun-and-moon transform. Update then copies
 * C_SunManager's sun colour every frame and sets the shaft intensity from its TIME value.
 * Intensity is non-zero only in four dawn and dusk windows, scaled by the colour's alpha, a sun or
 * moon multiplier and ShaftIntensity.
 */
using UnityEngine;

public class C_DawnDuskRays : MonoBehaviour {

    public GameObject m_SunAndMoonObj; 
    public GameObject m_SunManagerObj;
    public GameObject m_SunShaftsObj;

    public float ShaftIntensity = 1.0f;
    public float SunRiseSetInt = 4.0f;
    public float MoonRiseSetInt = 1.0f;

	// Use this for initialization
	void Start () {


        m_SunAndMoonObj = GameObject.Find("P_SkyMoonSun");
        m_SunManagerObj = GameObject.Find("P_SkyLighting");

        m_SunShaftsObj = GameObject.Find("MainCamera");
        // The one combined sun-and-moon transform serves the sun windows and the moon windows
        // alike.
        m_SunShaftsObj.GetComponent<SunShafts>().sunTransform = m_SunAndMoonObj.transform;



	}

	// Update is called once per frame
	void Update () {

        m_SunShaftsObj.GetComponent<SunShafts>().sunColor = m_SunManagerObj.GetComponent<C_SunManager>().m_SunColor;


        // Each window excludes its lower bound and includes its upper one. For example, TIME 7.5
        // falls in (6, 9] and, with the default values, gives the sun colour's alpha × 4 × 1.
        float timeinf = m_SunManagerObj.GetComponent<C_SunManager>().TIME;
        if(timeinf > 6.0f && timeinf <= 9.0f)   // rising sun
        {
            m_SunShaftsObj.GetComponent<SunShafts>().sunShaftIntensity = m_SunManagerObj.GetComponent<C_SunManager>().m_SunColor.a * SunRiseSetInt * ShaftIntensity;

        }
        else
        if(timeinf > 15.5 && timeinf <= 18.0f)   // setting sun
        {
            m_SunShaftsObj.GetComponent<SunShafts>().sunShaftIntensity = m_SunManagerObj.GetComponent<C_SunManager>().m_SunColor.a * SunRiseSetInt * ShaftIntensity;

        }
        else
            if(timeinf > 18.0f && timeinf <= 20.0f)   // rising moon
            {
                m_SunShaftsObj.GetComponent<SunShafts>().sunShaftIntensity = m_SunManagerObj.GetComponent<C_SunManager>().m_SunColor.a *MoonRiseSetInt * ShaftIntensity;

        }else if(timeinf > 5.0f && timeinf <= 6.0f)  // setting moon
        {
            m_SunShaftsObj.GetComponent<SunShafts>().sunShaftIntensity = m_SunManagerObj.GetComponent<C_SunManager>().m_SunColor.a * MoonRiseSetInt * ShaftIntensity;

        }
        else
        {
            // Outside all four windows the shafts are switched off.
            m_SunShaftsObj.GetComponent<SunShafts>().sunShaftIntensity = 0.0f;
        }
	}
}
