/*
 * Usable item that stops bleeding when the user has a C_BleedMonitor, also firing the m_FoundBots
 * voice-over event; the sound and bandage count happen either way.
 */
using UnityEngine;

public class C_Bandages : C_UsableItem
{
    public AudioClip m_AudioClip;

    public override bool Use(Ray ignored, GameObject user)
    {
        C_BleedMonitor bleedMonitor = user.GetComponent<C_BleedMonitor>();
        
        if (bleedMonitor != null)
        {
            bleedMonitor.StopBleeding();
            C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_FoundBots);
        }

        C_AudioLayerManager.PlayClipAtPoint("玩家系统", m_AudioClip, user.transform.position);
        C_GameStatsManager.m_Instance.m_GameStatsData.m_BandagesUsed++;   

        return false;
    }

    
}
