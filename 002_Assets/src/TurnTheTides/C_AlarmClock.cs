/*
 * Counts down to an alarm, rings for a set time while sending a sound to AI listeners once per
 * second, then explodes and removes itself. Start arms m_Timer, and Update checks it against
 * Time.time. StartAlarm reuses the same timer for the ringing period, so one field drives both
 * phases. StopAlarm cancels the repeating RingNoise call before the object is destroyed.
 */
using UnityEngine;

public class C_AlarmClock : MonoBehaviour {

    public AudioClip m_AudioAlarmNoiseClip;
    public AudioClip m_AudioExplodeClip;

    public float m_AlarmDuration = 5;
    public float m_AISoundVol = 0;
    public float m_TimeTillAlarm;
    float m_Timer;
    public bool m_IsRinging;

    public Animation m_pAnimation;

    public GameObject m_pExplodePrefab;
    
    
    // Use this for initialization
    void Start () {
        m_IsRinging = false;
        // The delay comes from the shared C_AlarmTimeSetter instance, not from m_TimeTillAlarm.
        // For example, a delay of 10 with m_AlarmDuration 5 starts ringing near start+10 and
        // explodes near start+15.
        m_Timer = Time.time + C_AlarmTimeSetter.m_Instance.m_TimeTilAlarm;
    }
    
    // Update is called once per frame
    void Update () {

        if(Time.time > m_Timer && !m_IsRinging)
        {
            StartAlarm();
        }
        else if(Time.time > m_Timer && m_IsRinging)
        {
            StopAlarm();
        }
	}

    public void StartAlarm()
    {
        audio.clip = m_AudioAlarmNoiseClip;
        m_IsRinging = true;
        audio.volume = C_AudioLayerManager.GetLayerVolume("玩家装备");
        // The first ping comes after one second, then one every second until StopAlarm cancels it.
        InvokeRepeating("RingNoise", 1, 1);
        audio.Stop();
        audio.Play();
        // Re-arming the timer here is what makes the next expiry take the StopAlarm branch.
        m_Timer = Time.time + m_AlarmDuration;
        m_pAnimation.Play();

    }

    public void StopAlarm()
    {
        m_IsRinging = false;
        audio.volume = 0;
        audio.Stop();
        CancelInvoke("RingNoise");
        
        Instantiate(m_pExplodePrefab, transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
        C_AudioLayerManager.PlayClipAtPoint("玩家装备", m_AudioExplodeClip, transform.position);
        Destroy(gameObject);
    }

    void RingNoise()
    {
        C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_AISoundVol);
    }

}
