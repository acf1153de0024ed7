/*
 * Idle behaviour for a bot, reporting priority 0 and always wanting to be active. Entering it
 * copies this state's view and motion settings to the bot, turns off strafing, sets the
 * character's state indicator to 0, plays an entry bark and schedules the first repeating bark.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_DogIdle : C_BasePriorityStateMachineState<C_BotAICore> {
    private C_BotAICore _bot;
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();    //Bark when idle starts
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();    //Bark every so often while idle
    public float BarkVolume = 8f;
    public float m_DuringBarkInterval = 2f;     //How often do we bark when idle, randomized a bit
    private float m_NextDuringBark;

    private void Start() {
        _bot = GetComponent<C_BotAICore>();
    }

    public override string StateName {
        get { return ("Idle"); }
    }

    public override int Priority {
        get { return 0; }
    }

    public override bool WantsToBeActive {
        get { return (true); }
    }

    public override void Enter(C_BotAICore target, string fromWhichState) {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;
        _bot.m_pCharacter.m_StateIndicator = 0;
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        // The next bark lands between one and two intervals from now. With the default 2 seconds,
        // that is 2 to 4 seconds after entering.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0f, m_DuringBarkInterval);
    }

    public override void Exit(C_BotAICore target, string toWhichState) {
        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target) {
        base.Act(target);
        
    }

    public void CheckDuringBarks() {
        // Once the scheduled time has passed, it plays the bark animation and a random bark, then
        // reschedules with the same randomized spread.
        if (Time.time > m_NextDuringBark) {
        	_bot.PlayAnimation("Anim_Barking", 1.0f);
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            
            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0f, m_DuringBarkInterval);
        }
    }
}
