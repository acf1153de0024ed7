/*
 * Fallback state for the rider: WantsToBeActive always returns true at the lowest priority of 1.
 * While in control, it keeps the bot from moving horizontally and cycles the animator's WhichIdle
 * value through C_BotAnimManager. Enter barks and schedules the first idle change, and Exit
 * restores turn speed 4 and resets WhichIdle to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_RiderIdle : C_BasePriorityStateMachineState<C_BotAICore>
{
    public C_BotAnimManager m_pC_BotAnimManager = null;
    public int m_WhichIdle = 0;
    public float m_IdleAnimChangeTimer = 0.0f;
    public bool m_IsActive = false;

    //sounds
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8.0f;
    public float m_DuringBarkInterval = 2.0f;

    private float m_NextDuringBark = 0.0f;

    private C_BotAICore _bot = null;

    // Use this for initialization
    void Start()
    {
        _bot = GetComponent<C_BotAICore>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        m_IsActive = true;
    }

    /*======== STATEMACHINESTATE OVERRIDDEN FUNCTIONS ========*/
    public override string StateName { get { return "Idle"; } }
    public override int Priority { get { return 1; } }

    // Update is called once per frame
    void Update()
    {
    }

    public override bool WantsToBeActive { get { return true; } }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;
        // Random.Range with ints excludes the upper bound, so the first idle is 1 or 2, held for 5
        // to 10 seconds.
        m_WhichIdle = Random.Range(1, 3);
        m_IdleAnimChangeTimer = Time.time + 5 + Random.Range(0f, 5f);

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);


            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        target.m_TurnSpeed = 4;
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);


        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        base.Act(target);

        //SELECT RANDOM IDLE

       
         if (Time.time > m_IdleAnimChangeTimer)
        {
            m_IdleAnimChangeTimer = Time.time + 2f + Random.Range(0f, 1f);
            // After that first change, a new idle from 0 to 4 is picked every 2 to 3 seconds.
            m_WhichIdle = Random.Range(0, 5);
        }

        


        _bot.m_DesiredMovementDirection = new Vector3(0.0f, -1.0f, 0.0f);
        // The animator value is pushed every frame, not just when it changes.
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", m_WhichIdle);
    }

    /// <summary>
    /// Barks from m_DuringBarks once the scheduled time passes, then reschedules one to two
    /// intervals later.
    /// </summary>
    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);

            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
        }
    }




}
