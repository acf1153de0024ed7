/*
 * Plays voice-over lines for story events and records in m_EventFlags, indexed by VoEvents, which
 * events have fired, so most play only once. TriggerEvent is the entry point: it usually
 * interrupts the current line, picks a male or female clip from the saved option, marks the flag,
 * forwards some events to the text menu and may queue the hiding line. ReadInSavedFlags and
 * WriteOutSavedFlags copy flags to and from progress data. Start replaces the array with all-false
 * flags, so a read done before Start is lost.
 */
using UnityEngine;

public class C_VoiceOverManager : MonoBehaviour
{
    public static C_VoiceOverManager m_Instance
    {
        get;
        private set;
    }

    public bool m_IsMale = false;

    public bool m_IsMuted = false;

    /// <summary>
    /// One entry per VoEvents value below NumEvents; true means the event has fired, and
    /// TriggerEvent then returns early.
    /// </summary>
    public bool[] m_EventFlags;

    public AudioClip[] m_MaleClips;
    public AudioClip[] m_FemaleClips;

    public AudioSource m_pAudioSource;

    /// <summary>
    /// Keeps the delayed hiding line from being queued more than once per instance; Start resets
    /// it, and it is not part of the saved flags.
    /// </summary>
    public bool m_HasPlayedHidingVO = false;
    
    void Awake()
    {
        m_Instance = this;
    }

    // Use this for initialization
    void  Start ()
    {
        m_EventFlags = new bool[(int)VoEvents.NumEvents];

        // Set all events to false;
        for(int i = 0; i < (int)VoEvents.NumEvents; i++)
        {
            m_EventFlags[i] = false;
        }

        m_HasPlayedHidingVO = false;
    }

    public void ReadInSavedFlags()
    {
        if(C_ProgressManager.m_Instance == null)
        {
            return;
        }

        if(C_ProgressManager.m_Instance.m_Data == null)
        {
            return;
        }

        m_EventFlags = new bool[(int)VoEvents.NumEvents];

        for(int i = 0; i < (int)VoEvents.NumEvents; i++)
        {
            m_EventFlags[i] = C_ProgressManager.m_Instance.m_Data.m_VOFlags[i];
        }
    }

    public void WriteOutSavedFlags()
    {
        if(C_ProgressManager.m_Instance == null)
        {
            return;
        }

        for(int i = 0; i < (int)VoEvents.NumEvents; i++)
        {
            C_ProgressManager.m_Instance.m_Data.m_VOFlags[i] = m_EventFlags[i];
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    public bool HasEventPlayed(VoEvents WhichEvent )
    {
        if(m_EventFlags[(int)WhichEvent] == true)
        {
            return true;
        }

        return false;
    }

    public void TriggerEvent(VoEvents WhichEvent )
    {
        if(WhichEvent == VoEvents.m_Nada)
        {   // Weird but needed to give us the else option, also this mean that we could trigger a nada event thats NOT tied to it directly, should be a pretty neat trick
            m_EventFlags[(int)WhichEvent] = false;
        }

        if(m_EventFlags[(int)WhichEvent] == true)
        {
            return;
        }

        if(m_pAudioSource.isPlaying == true)
        {
            if(WhichEvent == VoEvents.m_FoundCircle)
            {

            }
            else
            {
                m_pAudioSource.Stop();
            }
        }

        m_IsMale = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale;
        // Only events ordered before m_ReturnToFrag1 play a clip here; later values only set their
        // flag. Clips are indexed by the event's numeric value, so both clip arrays must follow
        // the VoEvents order.
        if(WhichEvent < VoEvents.m_ReturnToFrag1 )
        {
            if(m_IsMale == true)
			{
                m_pAudioSource.clip = m_MaleClips[(int)WhichEvent];
            }
            else
            {
                m_pAudioSource.clip = m_FemaleClips[(int)WhichEvent];
            }
            m_pAudioSource.Play();
        }

        // The flag is set whether or not a clip played, which makes later triggers of the same
        // event return early.
        m_EventFlags[(int)WhichEvent] = true;
        
        // Give the message to the menu
        if(WhichEvent == VoEvents.m_FoundFrag)
        {
            C_MenuTextReader.m_Instance.ActivateMenu(3, 0);
        }
        else if(WhichEvent == VoEvents.m_FoundBoat)
        {
            C_MenuTextReader.m_Instance.ActivateMenu(3, 3);
        }
        else if(WhichEvent == VoEvents.m_FoundFire)
        {
            C_MenuTextReader.m_Instance.ActivateMenu(3, 4);
        }
        else if(WhichEvent == VoEvents.m_FoundCircle)
        {
            C_MenuTextReader.m_Instance.ActivateMenu(3, 2);
        }
        else if(WhichEvent == VoEvents.m_FoundBody)
        {
            C_MenuTextReader.m_Instance.ActivateMenu(3, 1);
        }
        
        // Check for hiding
        if(m_EventFlags[(int)VoEvents.m_FoundTeethMarks] == false) // we haven't seen the hiding vo
        {
            if(m_EventFlags[(int)VoEvents.m_FoundHuggary] == true) // they have seen a dude getting hosed
            {
                if(m_EventFlags[(int)VoEvents.m_FoundArm] == true) // they have seen a lost arm
                {
                    if(m_EventFlags[(int)VoEvents.m_FoundBots] == true) // they have found the bot supply area
                    {
                        if(m_HasPlayedHidingVO == false)
                        {
                            // Once m_FoundHuggary, m_FoundArm and m_FoundBots have all fired while
                            // m_FoundTeethMarks has not, PlayHidingVO is queued 20 seconds later;
                            // this check runs after every trigger that passes the early return.
                            Invoke("PlayHidingVO", 20f);
                            m_HasPlayedHidingVO = true;
                        }
                    }
                }
            }
        }
    }

    public void PlayHidingVO()
    {
        TriggerEvent(VoEvents.m_Hiding);
    }

    public void StopVO()
    {
        m_pAudioSource.Stop();
    }

    /// <summary>
    /// Plays one of four consecutive clips starting at m_ReturnToFrag1; Random.Range(0, 4) yields 0
    /// to 3. It does nothing while a line plays and sets no flag, so it can repeat.
    /// </summary>
    public void ReturnFrag()
    {
        if(m_pAudioSource.isPlaying == true)
        {
            return;
        }

        m_IsMale = C_SaveManager.m_Instance.m_GameOptionsData.m_IsMale;

        int tempIndex = (int)VoEvents.m_ReturnToFrag1;

        tempIndex += Random.Range(0, 4);

        if(m_IsMale == true)
        {
            m_pAudioSource.clip = m_MaleClips[tempIndex];
        }
        else
        {
            m_pAudioSource.clip = m_FemaleClips[tempIndex];
        }
        m_pAudioSource.Play();
    }
}
