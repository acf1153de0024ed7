/*
 * Turns doses of intoxication into camera shake, screen wiggle, dream blur and an optional chorus
 * on the audio. GetWastedAmount adds toxicity and sets the end time. Update starts the effect once
 * toxicity reaches 5, then moves through three states in m_GettingWasted: 0 idle, 1 rising and
 * holding, -1 fading. m_WastedTimeLeft acts as a 0..1 strength that every effect reads each frame.
 * When the fade reaches zero, Update turns all effects off and clears toxicity, so the next
 * episode needs another buildup to 5.
 */
using UnityEngine;

public class C_WastedMonitor : MonoBehaviour {

    public static C_WastedMonitor m_Instance
	{
			get;
			private set;
	}
    
    public AudioChorusFilter m_pAudioChorusFilter;

    public vp_FPSController m_pFPSControllerScript;
    public vp_FPSCamera m_pvp_FPSCamera;

    public GameObject m_pFPSCamera;
    public GameObject m_pWepCam;

    public C_Dream m_pDreamEffect;
    public C_Wiggle m_pWiggleEffect;
    
    /// <summary>
    /// This is the effect strength from 0 to 1, not a time. It rises and falls by 0.1 per second.
    /// </summary>
    public float m_WastedTimeLeft;
    public float m_WastedDuration = 15;
    /// <summary>
    /// The states are 0 idle, 1 rising or holding, and -1 fading out.
    /// </summary>
    public int m_GettingWasted;
    
    public bool m_Psychedelic;
    public Color m_PyschColor1;
    public Color m_PyschColor2;
    
    /// <summary>
    /// This decays by 0.25 per second while it is positive, whatever the state.
    /// </summary>
    public float m_ToxLevel = 0; // 0 - 5
    /// <summary>
    /// This is the absolute Time.time at which a held effect may begin to fade.
    /// </summary>
    public float m_EndWasted = 0;

	// Use this for initialization
    void Awake()
    {
        m_Instance = this;
    }

	void Start () {
        m_WastedTimeLeft = 0;
        m_GettingWasted = 0;
        m_Psychedelic = false;

        if(null == m_pFPSCamera)
        {
            m_pFPSCamera = GameObject.Find("FPSCamera");
        }
        if(null == m_pAudioChorusFilter)
        {
            m_pAudioChorusFilter = m_pFPSCamera.GetComponent<AudioChorusFilter>();
        }
        if(null == m_pvp_FPSCamera)
        {
            m_pvp_FPSCamera = m_pFPSCamera.GetComponent<vp_FPSCamera>();
        }
        if(null == m_pWepCam)
        {
            m_pWepCam = GameObject.Find("WeaponCamera");
        }
        if(null == m_pDreamEffect)
        {
            m_pDreamEffect = m_pWepCam.GetComponent<C_Dream>();
        }
        if (null == m_pWiggleEffect)
        {
            m_pWiggleEffect = m_pWepCam.GetComponent<C_Wiggle>();
        }
	}

    /// <summary>
    /// Zero or negative doses change nothing.
    /// </summary>
    public void GetWastedAmount(float amount)
    {
        if (0 >= amount)
        {
            return;
        }

        // The test is true only while fading. A new dose then snaps the strength back to full,
        // while the state stays -1.
        if ((0 != m_GettingWasted) && (-1 == m_GettingWasted))
        {
            m_WastedTimeLeft = 1;
        }
        // Extends the wasted effect by a few seconds
        m_EndWasted = Time.time + m_WastedDuration;

        // The psychedelic flag depends on this single dose, not the total. A dose of 3 after a
        // dose of 15 turns it off.
        m_ToxLevel += amount;
        if (10 <= amount)
        {
            m_Psychedelic = true;
        }
        else
        {
            m_Psychedelic = false;
        }
    }
    
    /// <summary>
    /// The chorus filter is only enabled if the psychedelic flag is set at this moment.
    /// </summary>
    public void GetWasted()
    {
        m_GettingWasted = 1;
        m_pWiggleEffect.enabled = true;
        m_pDreamEffect.enabled = true;

        if (m_Psychedelic)
        {
            m_pAudioChorusFilter.enabled = true;
        }
    }

	// Update is called once per frame
	void Update () {
        // Two doses of 3 two seconds apart give 3 - 0.5 + 3 = 5.5, which triggers the effect. Two
        // doses eight seconds apart give 3 - 2 + 3 = 4, which does not.
        if ((5 <= m_ToxLevel) && (0 == m_GettingWasted))
        {
            GetWasted();
        }
        else if (0 < m_ToxLevel)
        {
            m_ToxLevel -= 0.25f * Time.deltaTime;
        }

        // While underwater the strength is frozen, but toxicity above still decays.
        if (C_UnderWaterMonitor.m_Instance.m_IsUnderWater)
            return;

        if (1 == m_GettingWasted)
        {
            // Rising from 0 to full takes about 10 seconds. The end time is only checked once the
            // strength has reached 1.
            if (1 > m_WastedTimeLeft)
            {
                m_WastedTimeLeft += 0.1f * Time.deltaTime;
                
                if (1 < m_WastedTimeLeft)
                {
                    m_WastedTimeLeft = 1;
                }
            }
            else
            {
                // The fade does not start until the strength is full, even if m_EndWasted has
                // already passed.
                if (Time.time > m_EndWasted)
                {
                    m_GettingWasted = -1;
                }
            }

            m_pDreamEffect.mix = m_WastedTimeLeft;
            m_pWiggleEffect.mix = m_WastedTimeLeft;

            // Shake
            m_pvp_FPSCamera.ShakeSpeed = 1;
            // At full strength the shake amplitude is 25 on x and y and 1 on z.
            m_pvp_FPSCamera.ShakeAmplitude.x = m_WastedTimeLeft * 25;
            m_pvp_FPSCamera.ShakeAmplitude.y = m_WastedTimeLeft * 25;
            m_pvp_FPSCamera.ShakeAmplitude.z = m_WastedTimeLeft;

            // Wiggle
            if (m_Psychedelic)
            {
                m_pWiggleEffect.enabled = true;
                // The colour blend weight is sin(2t), so it cycles between the two colours over
                // time.
                float mypyscholerp = Mathf.Sin(Time.time * 2);
                    m_pWiggleEffect.m_Color = (m_PyschColor2 * mypyscholerp) + (m_PyschColor1 * (1 - mypyscholerp));

                    m_pWiggleEffect.scale = m_WastedTimeLeft * 20;
                    m_pWiggleEffect.scale2 = 0.02f;

                // Chorus
                float m_ChorusLint = m_WastedTimeLeft / 3;
                // While rising, wet is a third of the strength. For example, a strength of 0.9
                // gives wet 0.3 and dry 0.7.
                m_pAudioChorusFilter.wetMix1 = m_ChorusLint;
                m_pAudioChorusFilter.wetMix2 = m_ChorusLint;
                m_pAudioChorusFilter.wetMix3 = m_ChorusLint;
                m_pAudioChorusFilter.dryMix = 1 - m_ChorusLint;

            }
            else
            {
                m_pWiggleEffect.scale = 10;
                m_pWiggleEffect.scale2 = 0.01f;
                m_pWiggleEffect.m_Color = Color.white;
            }
        }

        else if (-1 == m_GettingWasted)
        {

            if (0 < m_WastedTimeLeft)
            {
                m_WastedTimeLeft -= 0.1f * Time.deltaTime;
            }
            else
            {
                // Turning the effects off and setting toxicity to 0 returns the monitor to idle.
                m_pWiggleEffect.enabled = false;
                m_pDreamEffect.enabled = false;
                m_pAudioChorusFilter.enabled = false;

                m_GettingWasted = 0;
                m_Psychedelic = false;
                m_ToxLevel = 0;
            }

            // Setting these after the reset leaves the values near zero for the last frame.
            m_pWiggleEffect.mix = m_WastedTimeLeft;

            if (m_Psychedelic)
            {
                    m_pWiggleEffect.scale = m_WastedTimeLeft * 20;
                    m_pWiggleEffect.scale2 = 0.02f;
                    
                    float mypyscholerp = Mathf.Sin(Time.time * 2);
                    m_pWiggleEffect.m_Color = (m_PyschColor2 * mypyscholerp) + (m_PyschColor1 * (1 - mypyscholerp));
                    
                    // While fading, wet is half the strength instead of a third.
                    float m_ChorusLint = m_WastedTimeLeft / 2;
                    m_pAudioChorusFilter.wetMix1 = m_ChorusLint;
                    m_pAudioChorusFilter.wetMix2 = m_ChorusLint;
                    m_pAudioChorusFilter.wetMix3 = m_ChorusLint;
                    m_pAudioChorusFilter.dryMix = 1 - m_ChorusLint;
                    
            }
            else
            {
                m_pWiggleEffect.scale = 10;
                m_pWiggleEffect.scale2 = 0.01f;
                m_pWiggleEffect.m_Color = Color.white;
            }

            m_pDreamEffect.mix = m_WastedTimeLeft;

            // Shake
            m_pvp_FPSCamera.ShakeSpeed = 1;
            m_pvp_FPSCamera.ShakeAmplitude.x = m_WastedTimeLeft * 25;
            m_pvp_FPSCamera.ShakeAmplitude.y = m_WastedTimeLeft * 25;
            m_pvp_FPSCamera.ShakeAmplitude.z = m_WastedTimeLeft;
        }	
	}
}
