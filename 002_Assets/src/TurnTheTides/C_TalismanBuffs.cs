/*
 * Runs one timed talisman effect at a time. ActivateTalisman records the type and an expiry time
 * and, for type 1 or 2, turns on a God.Settings flag (Invisible or NoPlayerDamage) and posts a
 * notification if one exists. Update pulses an indicator while a talisman is active. After expiry
 * it clears that flag and resets the type to -1.
 */
using UnityEngine;

public class C_TalismanBuffs : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance awakened most recently, so other code can reach it without
    /// holding a reference.
    /// </summary>
    public static C_TalismanBuffs m_Instance
	{
			get;
			private set;
	}
    
    public float m_TimeOut;
    /// <summary>
    /// -1 means no talisman is active; ActivateTalisman and Update treat any value above -1 as
    /// active.
    /// </summary>
    public int m_TalismanType = -1;
    public GameObject m_pTalismanIndicator;

    void Awake()
    {
        m_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        m_TalismanType = -1;
        if (null == m_pTalismanIndicator)
        {
            m_pTalismanIndicator = GameObject.Find("Indicator-talisman");
            // Hidden until a talisman is active; Update turns it back on.
            m_pTalismanIndicator.renderer.enabled = false;
        }
    }

    public bool ActivateTalisman(int type, float duration)
    {
        // if talisman already active, don't activate
        if (-1 < m_TalismanType)
        {
            return false;
        }
        if (null == God.m_Instance)
        {
            return false;
        }
        // Expiry uses game time. For example, activating at 10.0 with a duration of 5 expires once
        // Time.time passes 15.0.
        m_TimeOut = Time.time + duration;
        m_TalismanType = type;
        
        if (1 == m_TalismanType)
        {
            God.Settings.Invisible = true;
            if (God.m_Instance.cheats.Notification)
            {
                God.m_Instance.cheats.Notification.m_pLabel.Text = "你现在隐形了";
                God.m_Instance.cheats.Notification.m_FadeTimer = 1.0f;
            }
        }
        else if (2 == m_TalismanType)
        {
            God.Settings.NoPlayerDamage = true;
            if (God.m_Instance.cheats.Notification)
            {
                God.m_Instance.cheats.Notification.m_pLabel.Text = "你现在无敌了";
                God.m_Instance.cheats.Notification.m_FadeTimer = 1.0f;
            }
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        if (-1 < m_TalismanType)
        {
            if (null != m_pTalismanIndicator)
            {
                // (sin + 1) / 2 maps the wave to the range 0 to 1, so the indicator fades in and
                // out about every 1.26 seconds of real time.
                float val = Mathf.Sin(Time.realtimeSinceStartup * 5.0f);
                val += 1;
                val /= 2;
                m_pTalismanIndicator.renderer.material.SetColor("_Color", new Color(val,val,val,val));
                m_pTalismanIndicator.renderer.enabled = true;
            }
            // Resetting the type here is what allows ActivateTalisman to accept the next talisman.
            if (Time.time > m_TimeOut)
            {
                if (1 == m_TalismanType)
                {
                    God.Settings.Invisible = false;
                    if (God.m_Instance.cheats.Notification)
                    {
                        God.m_Instance.cheats.Notification.m_pLabel.Text = "你不再隐形";
                        God.m_Instance.cheats.Notification.m_FadeTimer = 1.0f;
                    }
                    m_TalismanType = -1;
                    m_pTalismanIndicator.renderer.enabled = false;
                }
                else if (2 == m_TalismanType)
                {
                    God.Settings.NoPlayerDamage = false;
                    if (God.m_Instance.cheats.Notification)
                    {
                        God.m_Instance.cheats.Notification.m_pLabel.Text = "你不再无敌";
                        God.m_Instance.cheats.Notification.m_FadeTimer = 1.0f;
                    }
                    m_TalismanType = -1;
                    m_pTalismanIndicator.renderer.enabled = false;
                }
            }
        }
    }
}
