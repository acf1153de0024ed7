/*
 * Plays a footstep sound each time the FPS camera's head bob reports a step, and announces the
 * sound through C_AudioBroadcaster. Start hooks PlayFootstep into the camera's BobStepCallback.
 * The clip set is chosen from m_AudioArrays by the splat value under the player, or set 8 below
 * sea level.
 */
using UnityEngine;

/// <summary>
/// One clip set per ground type, wrapped in a class so that Unity can serialize an array of arrays.
/// </summary>
[System.Serializable]
public class C_AudioArray { public AudioClip[] m_Clips; }

public class C_PlayerFootSteps : MonoBehaviour
{
    public float WalkingFootstepVolume = 1f;
    public float RunningFootstepVolume = 2f;
    public C_AudioArray[] m_AudioArrays;
    int SpeedModifier;
    public C_FPSPlayer m_pC_FPSPlayer;

    private void Start()
    {
        vp_FPSCamera fpscam = gameObject.GetComponentInChildren<vp_FPSCamera>();
        fpscam.BobStepCallback = PlayFootstep;

        m_pC_FPSPlayer = gameObject.GetComponentInChildren<C_FPSPlayer>();
    }

    private void Update()
    {
    }


    /// <summary>
    /// Walking picks clip 0 to 4 and running adds 5, giving clip 5 to 9. If the set is too short,
    /// neither the sound nor the broadcast happens. For example, a running roll of 3 picks clip 8,
    /// which a set of six clips skips.
    /// </summary>
    private void PlayFootstep()
    {
        //guard
        if (C_WorldMaps.m_Instance == null)
            return;

        if (C_WorldMaps.m_Instance.m_Data == null)
        {
            // Without map data, the first clip of set 0 always plays at walking volume.
            C_AudioBroadcaster.MakeSound(gameObject, transform.position, WalkingFootstepVolume, 0);

            audio.clip = m_AudioArrays[0].m_Clips[0];
            audio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            audio.Play();
        }
        else
        {
            float sealevel = C_ChangeIslands.m_Instance.m_SeaLevel;

            int tex = 0; // grass, rock, sand, mud
            int m_SpeedModifier = 0;
            if (m_pC_FPSPlayer.m_IsRunning)
                m_SpeedModifier = 5;

            // The position one unit below this object is tested against sea level.
            if ((transform.position.y - 1f) < sealevel)
                tex = 8; // underwater
            else if (C_WorldMaps.m_Instance != null)
                tex = (int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)transform.position.x, (int)transform.position.z); //grass, rock, sand or mud

            int i = UnityEngine.Random.Range(0, 5); // 5 currently hardcoded as the array length
            i += m_SpeedModifier;

            if (i < m_AudioArrays[tex].m_Clips.Length)
            {
                C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_SpeedModifier == 0 ? WalkingFootstepVolume : RunningFootstepVolume, 0);

                audio.clip = m_AudioArrays[tex].m_Clips[i];
                audio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                audio.Play();
            }
        }
    }
}
