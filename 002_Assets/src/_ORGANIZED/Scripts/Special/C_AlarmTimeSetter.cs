/*
 * Holds the alarm delay in m_TimeTilAlarm behind a static instance set in Awake, and lets the
 * player cycle it with the aim key.
 */
using UnityEngine;

public class C_AlarmTimeSetter : MonoBehaviour
{
	public static C_AlarmTimeSetter m_Instance
	{
		get;
		private set;
	}

	// Use this for initialization
	void Awake ()
    {
		m_Instance = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(cInput.GetKeyDown("Aim / Menu"))
        {
            // Each press adds 5 seconds and wraps past 60 back to 5: 30, 35, up to 60, then 5.
            m_TimeTilAlarm = m_TimeTilAlarm + 5f;

            if(m_TimeTilAlarm > 60f)
            {
                m_TimeTilAlarm = 5f;
            }

            if(C_Notification.m_Instance != null)
            {
                C_Notification.m_Instance.ShowNotification("警报定时器:" + m_TimeTilAlarm + " Seconds");
            }
            
            if(C_Notification.m_Instance != null)
            {
                C_Notification.m_Instance.m_FadeTimer = 1f;
            }

        }
	}

    public float m_TimeTilAlarm = 30f;
}
