/*
 * Plays a footstep sound for a bot when an animation event fires, choosing the clip by the ground
 * under the bot. PlayFootstep is the event target. It ignores events whose clip has a blend weight
 * at or below m_TriggerWeight in the parent's C_BotAnimManager. With no world map data it plays
 * the first clip; otherwise it indexes m_BotAudioArrays by splat type, using array 8 below sea
 * level. Each clip it plays gets a random pitch between 0.8 and 1.2.
 */
using UnityEngine;
[System.Serializable]
public class C_BotAudioArray
{
    public  AudioClip[] m_BotClips;
}


public class C_BotFootsteps : MonoBehaviour
{
    public  C_BotAudioArray[]    m_BotAudioArrays;
    public  C_BotAnimManager    m_pC_BotAnimManager;
    public  float               m_TriggerWeight = 0.5f;
    
    void Start()
    {
        // This overwrites any inspector value, so the bot's parent must carry a C_BotAnimManager.
        m_pC_BotAnimManager = transform.parent.GetComponent<C_BotAnimManager>();
    }
    
    void Update()
    {
        
    }

    private void    PlayFootstep(AnimationEvent callingEvent)
    {
        bool canplay = false;
        AnimationClip clipsource = (AnimationClip)callingEvent.objectReferenceParameter;
        if (clipsource == null) { return; }
        // Only a clip weighted above the threshold in the current blend can sound a step.
        if (m_pC_BotAnimManager.FindWeightForAnim(clipsource) > m_TriggerWeight)
        {
            canplay = true;
        }

        if (!canplay) { return; }

        if (C_WorldMaps.m_Instance == null) { return; }
        
        if (C_WorldMaps.m_Instance.m_Data == null)
        {
            GetComponent<AudioSource>().clip = m_BotAudioArrays[0].m_BotClips[0];
            GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f,1.2f);
            GetComponent<AudioSource>().Play();
            return; 
        }

        float seadepth = C_ChangeIslands.m_Instance.m_SeaLevel;
        int splattype = 0;
        int splatvariation = 0;

        
        // Positions less than one unit above the sea level count as water and use array 8.
        if ((transform.position.y - 1.0f) < seadepth)
        {
            splattype = 8;
        }
        else if (C_WorldMaps.m_Instance != null)
        { 
            splattype = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)transform.position.x,
                                                                            (int)transform.position.z);
        }
        // The integer Range gives 0 to 3, so arrays with fewer clips stay silent on the higher
        // draws.
        int vari = UnityEngine.Random.Range(0,4);
        if (splattype >= m_BotAudioArrays.Length)
        { return; }

        if (vari < m_BotAudioArrays[splattype].m_BotClips.Length)
        {
            GetComponent<AudioSource>().clip = m_BotAudioArrays[splattype].m_BotClips[vari];

            GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            GetComponent<AudioSource>().Play();
        }


    }


}
