/*
 * Hunting behaviour at priority 95 that wants to be active only while m_IsActive is set.
 * StartHunting or Enter sets that flag and a timeout of m_HuntingTime seconds. On each Act, while
 * the aggro list has a current target and the timeout has not passed, the bot navigates toward a
 * remembered target position, refreshed every two seconds, and sprints when that position is far
 * away. When the timeout passes, it hands the target's current position and direction to
 * AI_HunterSearch, stops AI_HunterInvestigate and clears the flag. Losing the target clears the
 * flag at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_HunterHunt : C_BasePriorityStateMachineState<C_BotAICore> {
	
	public float m_RunSpeed = 60f;
	public float m_RunRange = 15f;
	
	/// <summary>
	/// Absolute Time.time at which chasing ends and the search handoff happens.
	/// </summary>
	private float m_HuntTimeOut;
	
	public float m_HuntingTime = 4.0f;
	
	private C_BotAICore _bot;
	private C_BotAggroList _aggro;
	
	public bool m_IsActive = false;
	
	private Vector3 _currentDestination;
	
	/// <summary>
	/// Used as the absolute time of the next chase-position refresh. Enter overwrites the initial
	/// 2.0 with Time.time + 2.
	/// </summary>
	private float m_PsychicPulse = 2.0f;
	private C_HostileTargetInfo _lastChasedTarget = null;
	private bool _reachedPositionOfLastChasedTarget = false;
	private bool _reachedFirstChasePosition = false;
	public Vector3 _targetChasePosition;

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();    //Bark when hunt starts
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();    //Bark every so often while hunting
    public float BarkVolume = 8f;
    public float m_DuringBarkInterval = 2f;     //How often do we bark when hunting, randomized a bit
    private float m_NextDuringBark;


    private void Start() {
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();
        m_IsActive = false;
    }
    private void Update() {    
    }
    public void StartHunting() {
        // The timeout is set here as well as in Enter, so it counts from this call.
        _bot.RequestStateChange(this);
        m_HuntTimeOut = Time.time + m_HuntingTime;
        m_IsActive = true;
    }
    public override string StateName {
        get { return("Hunting"); }
    }

    public override int Priority	{
		get { return 95; }
	}

    public override bool WantsToBeActive    {
        get { return(m_IsActive); }
    }

    public override void Enter(C_BotAICore target, string fromWhichState) {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;
        // With m_HuntingTime 4, the bot chases for 4 seconds after entering before handing off to
        // search.
        this.m_HuntTimeOut = Time.time + m_HuntingTime;
        m_IsActive = true;
        _aggro.EnsureCurrentTarget();
    //Reset internal memory
        _lastChasedTarget = null;
        // The first position refresh comes two seconds after entering; until then the position
        // captured when the target was first seen is used.
        m_PsychicPulse = Time.time + 2f;
        _bot.m_pCharacter.m_StateIndicator = 6;
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0f, m_DuringBarkInterval);
    }

    public override void Exit(C_BotAICore target, string toWhichState) {
        Debug.Log("退出狩猎状态");
        base.Exit(target, toWhichState);
    }
    
    public override void Act(C_BotAICore target) {
        base.Act(target);
        _aggro.EnsureCurrentTarget();

        C_HostileTargetInfo targetAggro = _aggro.CurrentTargetInformation;
        if (targetAggro != null) {
            // The timeout has run out while a target still exists, so the last position is passed
            // on to the search state instead of continuing the chase.
            if (Time.time > m_HuntTimeOut && m_IsActive) {
                MoveToSearch(targetAggro);
            } else if (m_IsActive) {
                PsychicMoveTowardTarget(targetAggro);
                CheckDuringBarks();
            }
        } else {		
            // With no target, clearing the flag makes WantsToBeActive false so the state can be
            // replaced.
            m_HuntTimeOut = Time.time;		
            m_IsActive = false;		
        }	
    }

    public void CheckDuringBarks() {
        if (Time.time > m_NextDuringBark) {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0f, m_DuringBarkInterval);
        }
    }

    private void MoveToSearch(C_HostileTargetInfo targetAggro) {
        // Here the search point is the target's actual current position, not the last two-second
        // snapshot.
        _targetChasePosition = targetAggro.Target.transform.position;
        Vector3 searchDirection = _targetChasePosition - transform.position;
        // Unit direction from the bot toward the target; Unity returns a zero vector if the two
        // positions coincide.
        searchDirection = searchDirection.normalized;
        GetComponent<AI_HunterSearch>().SetSearchPoint(_targetChasePosition, searchDirection);
        GetComponent<AI_HunterInvestigate>().StopInvestigations();
        m_HuntTimeOut = Time.time;
        m_IsActive = false;
    }

    private void PsychicMoveTowardTarget(C_HostileTargetInfo targetAggro) {
        // Reference comparison. When the aggro list switches to a different target, the chase
        // position is taken from the new target immediately rather than waiting for the next
        // pulse.
        if (_lastChasedTarget != targetAggro) { //Reset memory for the case when a new target appears
            _lastChasedTarget = targetAggro;
            _reachedPositionOfLastChasedTarget = false;
            _reachedFirstChasePosition = false;
            _targetChasePosition = targetAggro.Target.transform.position;
        }
        //So called "Psychic" where bot seems to see the target
        if (Time.time > m_PsychicPulse) {
            m_PsychicPulse = Time.time + 2.0f;
            _targetChasePosition = targetAggro.Target.transform.position;
        }
            
        // With m_RunRange 15, a chase point 20 units away sets speed to m_RunSpeed (60); at 10
        // units the state's normal motion speed is used.
        if (Vector3.Distance(_targetChasePosition, transform.position) > m_RunRange) { //Sprint if target is far away
            _bot.m_DesiredMovementSpeed = m_RunSpeed; //Sprint to target
        } else {
            _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
        }
            
        _bot.m_pC_BotNavigator.NavigateTowards(_targetChasePosition, m_ViewAndMotion.m_PathNodeHug);
        // Facing follows the movement direction the navigator produced, so the dog looks where it
        // runs.
        _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
    }
}
