/*
 * Runs a bot's combat state that watches a target, confirms it, then chases and stomps it. Update
 * reads the aggro list each frame and asks the bot to switch to this state whenever a faction-0
 * target is visible. Enter resets the stomp fields, barks and sets m_BeActive. Act first runs a
 * glimpse countdown: if the target is gone when it expires, m_BeActive is cleared; if it is still
 * visible, the state locks on by setting m_GlimpseTime to the sentinel -10. From then on, every
 * Act call paths toward a chase point refreshed every two seconds, and stomps when within range,
 * with damage delivered after a delay through Invoke.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[RequireComponent(typeof(C_BotAICore))]
[RequireComponent(typeof(C_BotAggroList))]
//
public class AI_LandownerAttack : C_BasePriorityStateMachineState< C_BotAICore >
{
	public Vector3 m_CurrentDest = Vector3.zero;

	public float ThresholdForLosingOutOfViewEnemies = 3;
	public float m_PathToRange = 10;
    public List< AudioClip > m_EntryBarks = new List< AudioClip >();
    public List< AudioClip > m_DuringBarks =    new List< AudioClip >();
    public List< AudioClip > PinnedBarks = new List< AudioClip >();
    public List< AudioClip > m_GlimpseBarks = new List< AudioClip >();
    public float BarkVolume = 8.0f;
    public float m_DuringBarkInterval = 2.0f;
	
    public float m_AIBarkVolume = 100.0f;
    public float m_DistToCallAI = 20.0f;
    /// <summary>
    /// Glimpse countdown in seconds; -10 is the locked-on sentinel. While inactive it grows by 0.2
    /// per second until it reaches 2, so five seconds out of combat give a one-second glimpse.
    /// </summary>
    public float m_GlimpseTime = 0.0f;
	//
    public	float		m_AttackCooldown;
    /// <summary>
    /// Time after which a new stomp may start; it is set to start time plus m_AttackCooldown, so
    /// the cooldown counts from the start of the stomp, not its end.
    /// </summary>
    public	float		m_EarliestNextAttackTime	=	0f;
    /// <summary>
    /// Time of the next refresh of the chase point from the target's real transform. The refresh
    /// happens every two seconds whether or not the target is in sight.
    /// </summary>
    private	float		m_PsychicPulse	=	2f;
	public	float		m_StompAtRange	=	5f;
	/// <summary>
	/// Time.time at which the current stomp began, or -1 when no stomp is running; any positive
	/// value freezes navigation and facing.
	/// </summary>
	public	float		m_InStompingTime=	0f;
	/// <summary>
	/// The impact lands 0.7 s into a stomp, so a value below 0.7 ends the stomp before StompAttack
	/// can run.
	/// </summary>
	public	float		m_TimeLockedInStomp	= 1.5f;
    public	bool		m_HasStomped	=	false;
    public	Transform	m_pImpactPoint;
	public	GameObject	m_pImpactPrefab;
	
	public	float		m_AttackDmg		=	10f;
	/// <summary>
	/// Doubled before it is sent with OnPinned.
	/// </summary>
	public	float		m_KnockDownTime	=	10f;
	public	float		m_DelayToKnockDown	=	0.5f;

    private C_BotAICore _bot;
    private C_BotAggroList _aggro;
	private	C_BotAnimManager	m_pC_BotAnimManager;
	//	Attack Information
    public bool m_HasLOS;
    public bool m_BeActive;
    public float m_NotSeenFor;
    public bool m_LockedOn;
    private float m_NextDuringBark;
    public GameObject	m_pTargetPlayer;
    public AudioClip m_ImpactBark;
    private C_HostileTargetInfo _lastChasedTarget;
    private bool _reachedPositionOfLastChasedTarget;
    private bool _reachedFirstChasePosition;
    //
    private Vector3 _targetChasePosition;
    //
    //	GENERAL
    //
    private void Start()
    {
        m_LockedOn = false;
        m_HasLOS = false;
        m_BeActive = false;
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        
        m_EarliestNextAttackTime    =   0f;
        m_pTargetPlayer             =   null;
    }
    
    //	monitors changes in the AI from the outside!
    private void Update()
    {
        // Only an inactive state builds up glimpse time; Enter and Act depend on this value.
        if(!m_BeActive && m_GlimpseTime < 2f)
            m_GlimpseTime += 0.2f * Time.deltaTime;
        //
        if ( _aggro.AggroedThisFrame || _aggro.HasAggro )
        {
            // Must run before CurrentTargetInformation is read, so that a current target is chosen
            // first.
            _aggro.EnsureCurrentTarget();
            C_HostileTargetInfo targetInfo   =  _aggro.CurrentTargetInformation;
            //
            //  A FEW THINGS FOR EDGE CASES WHERE WE HAVE AN OMISSION!
            if ( targetInfo != null )
            {
                //
                //  Do not need to gather information, this bot will never attack!
                if ( targetInfo.Target.m_Faction != 0 )
                {
                    // Targets with a non-zero faction end Update here, so they never trigger this
                    // state.
                    return;
                }
                
                Debug.DrawLine( transform.position, targetInfo.Target.transform.position, Color.blue );
                if ( targetInfo.HasLOSThisFrame )
                {
                    Debug.DrawLine( transform.position, targetInfo.Target.transform.position, Color.red );
                    // This is the only place in this class that asks the bot to enter this state.
                    _bot.RequestStateChange( this );
                }
            }
        }
    }
    //
    //	SATE MANAGEMENT
    //
    public override string StateName
    {
        get { return "Attack"; }
    }

    public override int Priority
    {
        get { return 100; }
    }

    public override bool WantsToBeActive
    {
        get 
        {
            // True from Enter until Act clears it when a glimpse expires with nothing in sight.
            return m_BeActive; 
        }
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter( target, fromWhichState );
        // Copies this state's m_ViewAndMotion settings onto the bot; its m_PathNodeHug value is
        // later used for navigation.
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing      =   false;
        //
		m_PsychicPulse              =   Time.time + 2f;
        m_InStompingTime            =   -1f;
        m_HasStomped                =   false;
        //
        if(m_GlimpseTime > 0)
        {
            target.BarkFrom( m_GlimpseBarks, BarkVolume, true );
        }
        else
        {
            _bot.BarkFrom( m_EntryBarks, BarkVolume, true );
            //
            C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted++;
        }
        //
        //
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0, m_DuringBarkInterval);
        //
        m_BeActive = true;
        m_NotSeenFor = 0;
        Debug.Log("进入战斗状态");
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit( target, toWhichState );
        Debug.Log("退出战斗状态");
    }
    //
    //	ACT
    //
    public override void Act(C_BotAICore botAi)
    {
        _aggro.EnsureCurrentTarget();
                
        bool bSomethingIsVisible = false;
        //
        C_HostileTargetInfo targetInfo = _aggro.CurrentTargetInformation;
        if(targetInfo != null)
            bSomethingIsVisible = targetInfo.HasLOSThisFrame;
        
        // Locked on: the glimpse logic is skipped entirely and m_BeActive is kept true. Nothing
        // shown resets -10, so the bot stays in attack mode.
        if(m_GlimpseTime == -10)
        {
            _bot.m_pCharacter.m_StateIndicator = C_Character.EState.EAttacking;
            m_BeActive = true;
            ProcessMovement(botAi);
            CheckDuringBarks();
            return;
        }
        
        // Counts down at 1 per second, five times faster than it builds up.
        m_GlimpseTime -= 1f * Time.deltaTime;
        if(m_GlimpseTime > 0)
        {
            // During the glimpse the bot turns toward the last known position but still shows a
            // calm indicator.
            if(targetInfo != null)
                _bot.m_DesiredFacingDirection = targetInfo.LastKnownPosition - transform.position;
            _bot.m_pCharacter.m_StateIndicator = C_Character.EState.ECalm;
        }
        
        if(m_GlimpseTime < 0 && m_GlimpseTime != -10)
        {
            // When nothing is visible, clearing m_BeActive lets the state machine leave this state
            // through WantsToBeActive. When something is visible, targetInfo cannot be null,
            // because visibility was only read from a non-null info.
            if(!bSomethingIsVisible)
                 m_BeActive = false;
            else
            {
                m_GlimpseTime = -10;
                _bot.BarkFrom( m_EntryBarks, BarkVolume, true );
                // After a lock-on, the first during-bark comes a fixed three seconds later rather
                // than at the randomised interval.
                m_NextDuringBark = Time.time + 3f;
                m_pTargetPlayer     =   targetInfo.Target.gameObject;
                _targetChasePosition =  m_pTargetPlayer.transform.position;
                m_LockedOn          =   true;
                
            }
                
        }
    }
    //
    //	INTERNAL
    //
    public void CheckDuringBarks()
    {
        if(Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom( m_DuringBarks, BarkVolume, false );
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0, m_DuringBarkInterval);
            //
            C_HostileTargetInfo targetInfo = _aggro.CurrentTargetInformation;
            if(targetInfo != null)
            {
                float dist = Vector3.Distance(targetInfo.LastKnownPosition, transform.position);
                // Emits a sound event at m_AIBarkVolume only when the last known target position
                // is within m_DistToCallAI.
                if(dist < m_DistToCallAI)
                    C_AudioBroadcaster.MakeSound(this.gameObject, transform.position, m_AIBarkVolume, 0);
            }
        }
    }
    //
    //	NON-TRIVIAL
    //
    private void ProcessMovement(C_BotAICore botAi)
    {
        using(new ProfilerSample("Combat.ProcessMovement()", botAi.m_myGameObject))
        {
			// Movement only runs after a lock-on has set m_pTargetPlayer.
			if(m_pTargetPlayer != null)
			PsychicMoveTowardTarget();
        }
    }
    
    //	
    //	SEEK
    //
	private void PsychicMoveTowardTarget()
    {
		if(Time.time > m_PsychicPulse)
        {
		    m_PsychicPulse  =   Time.time + 2f;
		    _targetChasePosition = m_pTargetPlayer.transform.position;
        }
        
		// Stomp timeline, for example with a start at 10 s and the default lock of 1.5: the impact
		// fires once after 10.7 s, and the stomp ends after 11.5 s. Until then the method returns
		// early.
		if(m_InStompingTime > 0)
        {
			if(!m_HasStomped)
            {
                if(Time.time > m_InStompingTime + 0.7f)
					StompAttack();
            }
				//
			if(Time.time > m_InStompingTime + m_TimeLockedInStomp)
            {
				m_InStompingTime = -1f;
				m_HasStomped = false;
			}
			else
				return;
		}
		
		// Faces along the current movement direction.
		_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
		
		//
		//	APPROACH
		//
		if ( Vector3.Distance(_targetChasePosition, transform.position) < m_StompAtRange )
        {
			//
			if ( m_InStompingTime <= 0 && Time.time > m_EarliestNextAttackTime)
            {
                // A stomp starts only inside m_StompAtRange of the chase point and only when no
                // stomp is running and the cooldown has passed.
                m_EarliestNextAttackTime = Time.time + m_AttackCooldown;
				m_InStompingTime = Time.time;
                _bot.PlayAnimation("Anim_Stomp", 1f);
				_bot.m_pC_BotNavigator.HasReachedPathEnd();
			}
		}
        else
        {
			// Outside stomp range the bot paths toward the stored chase point.
			_bot.m_pC_BotNavigator.NavigateTowards(_targetChasePosition, 
				m_ViewAndMotion.m_PathNodeHug
			);
            _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
		}
	}
	
	public void	StompAttack()
    {
		// Setting the flag first makes the 0.7 s check fire only once per stomp.
		m_HasStomped = true; 
		Instantiate(m_pImpactPrefab, m_pImpactPoint.position, Quaternion.identity);
		C_AudioLayerManager.PlayClipAtPoint("机器人废语", m_ImpactBark, transform.position);
        // Invoke looks the method up by name, so renaming StompDamage breaks the delayed hit.
        Invoke("StompDamage", m_DelayToKnockDown);
	}
	
	public void StompDamage()
    {
        Debug.Log("击退");
		if(m_pTargetPlayer == null)
            return;
        
        Debug.Log("告诉玩家他们被困了");
		// OnPinned goes to the target and its children; a missing receiver is not an error.
		if(m_pTargetPlayer.active)
			m_pTargetPlayer.gameObject.BroadcastMessage("OnPinned", m_KnockDownTime*2f, SendMessageOptions.DontRequireReceiver);
		//
		//	HIT AND STUN
		//
		if(m_pTargetPlayer.active)
        {
			C_IncomingDamageInformation	damageInfo = 
                new C_IncomingDamageInformation
				                        (	m_AttackDmg,	transform.position,	
					                        this.gameObject	);
			// Unlike OnPinned, ReceiveDamage is sent only to the target object itself, not to its
			// children.
			m_pTargetPlayer.SendMessage
									(	"ReceiveDamage", 
										damageInfo, 
										SendMessageOptions.DontRequireReceiver
									);
		}
	}
    
    private void SetMovementTowardLastSourceOfDamage()
    {
        _bot.m_pC_BotNavigator.NavigateTowards( _aggro.MostRecentDamageSource,
                                                m_ViewAndMotion.m_PathNodeHug
                                              );
    }
}
