/*
 * Ties a hunter's footstep audio to its animation speed. The AudioSource is audible, scaled by an
 * audio layer volume, only while the bot moves. Every m_IntervalToCheck seconds, a moving bot also
 * broadcasts a sound of type -2 for listeners.
 */
using UnityEngine;

public class C_HunterFootsteps : MonoBehaviour
{
    public C_BotAnimManager m_pC_BotAnimManager;
    public float m_SoundBroadCastVolume = 1f;
    public float m_IntervalToCheck = 1f;

    private void Start()
    {
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        //一个就是要重复的方法名 第二个是起始时多久开始调用 第三个是循环调用时需要多久
        InvokeRepeating("CheckMovementSound", m_IntervalToCheck, m_IntervalToCheck);
    }

    private void Update()
    {
        // Speeds of 0.01 or less count as standing still.
        if (m_pC_BotAnimManager.m_Speed > 0.01f)
        {
        	float layerVolume =  C_AudioLayerManager.GetLayerVolume("机器人废语");
            audio.volume = 1f * layerVolume;
        }
        else
        {
            audio.volume = 0f;
        }
    }

    private void CheckMovementSound()
    {
        if (m_pC_BotAnimManager.m_Speed > 0.01f)
        {
            C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_SoundBroadCastVolume, -2);
        }
    }
}
