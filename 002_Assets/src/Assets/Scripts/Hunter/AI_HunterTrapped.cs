/*
 * Holds a hunter bot in a high-priority trapped state for a set time. OnTrapped records the end
 * time, flags the state active and asks the bot to switch to it. Each Act clears the flag once
 * that time has passed, and OnReleased zeroes the end time so the next Act clears it. Entry and
 * periodic barks play while the bot is trapped.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AI_HunterTrapped : C_BasePriorityStateMachineState<C_BotAICore>
{
    public float m_TrappedUntilTime;
    public bool m_BeActive;

    private float m_NextDuringBark;

    private C_BotAICore _bot;
    private C_BotAggroList _aggro;

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8;
    public float m_DuringBarkInterval = 2;


    // Use this for initialization
    void Start()
    {
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTrapped(float timetrapped)
    {
        m_TrappedUntilTime = Time.time + timetrapped;
        _bot.RequestStateChange(this);
        m_BeActive = true;
    }

    public void OnReleased(float timetrapped)
    {
        // A time of zero is already past, so the next Act clears m_BeActive. The argument is
        // ignored.
        m_TrappedUntilTime = 0f;
    }


    // Implemented Methods

    public override string StateName
    {
        get { return "Trapped"; }
    }

    public override int Priority
    {
        // Above Idle (0), IslandRoam (10) and Investigate (50), so being trapped outranks those
        // states.
        get { return 110; }
    }

    public override bool WantsToBeActive
    {
        get { return m_BeActive; }
    }

    public override void Act(C_BotAICore botAi)
    {
        if (Time.time > m_TrappedUntilTime)
        {
            // Only clears the flag. Leaving the state is up to the state machine once
            // WantsToBeActive returns false.
            m_BeActive = false;
        }

        CheckDuringBarks();
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);

        target.m_AllowStrafing = false;

        _bot.m_pCharacter.m_StateIndicator = 4;

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + (UnityEngine.Random.Range(0f, m_DuringBarkInterval));
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);

    }

    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + (UnityEngine.Random.Range(0f, m_DuringBarkInterval));

        }
    }
}
