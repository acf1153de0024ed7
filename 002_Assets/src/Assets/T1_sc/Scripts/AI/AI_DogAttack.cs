/*
 * Runs a dog bot's attack state. Update runs every frame, even while the state is inactive: it
 * holds the state off during the attack cooldown, and it asks the bot core to switch to this state
 * when a player-faction aggro target is in line of sight. Once active, Act counts down a glimpse
 * timer while the dog is suspicious. If sight still holds when the timer runs out, the timer is
 * set to -10, which marks full engagement. Engaged, the dog paths toward the target, closes in,
 * pins it with periodic damage and then starts the cooldown, or it hands off to hunting after a
 * second out of sight.
 */
using UnityEngine;
using System.Collections.Generic;

	[RequireComponent(typeof(C_BotAICore))]
	[RequireComponent(typeof(C_BotAggroList))]
public class AI_DogAttack : C_BasePriorityStateMachineState<C_BotAICore> {
	
	
	public Vector3 m_CurrentDest;
	public float m_RepathTime;
	/// <summary>
	/// Positive values count down the suspicious phase in seconds, and -10 marks the dog as
	/// engaged.
	/// </summary>
	public float m_GlimpseTime;
	
	public float m_AttackCooldown;
	public float m_NextAttackTime;
	
	public float m_PinDownTime;
	public float m_PinDownExpired;
	public float m_TrappedDmgTimer;
	
	private C_BotAICore _bot;
	private C_BotAggroList _aggro;
	
	public bool m_HasLOS;
	public bool m_BeActive;
	public float ThresholdForLosingOutOfViewEnemies = 3;
	/// <summary>
	/// Seconds since the current target was last in sight. Reaching 1 ends the chase and hands off
	/// to hunting.
	/// </summary>
	public float m_NotSeenFor;

	public float m_PathToRange = 10;
	public bool m_InBiteRange;
	
	public bool m_Pinning;
	
	private float m_NextDuringBark;
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public List<AudioClip> PinnedBarks = new List<AudioClip>();
	public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();
	public float BarkVolume = 8;
	public float m_DuringBarkInterval = 2;
	public float m_TrappedDmgInterval = 1;
	public float m_TrappedDmg = 5;
	
	public float m_AIBarkVolume = 100;
	
	public AI_DogOrbit m_pAI_DogOrbit;
	/// <summary>
	/// Vertical offset added to the target's height when the dog is placed during a pin.
	/// </summary>
	public float m_PinnedHeightHack;
	
	private C_HostileTargetInfo _lastChasedTarget;
	private bool _reachedPositionOfLastChasedTarget;
	private bool _reachedFirstChasePosition;
	private Vector3 _targetChasePosition;
	
	private void Start () {
		m_HasLOS = false;
		m_BeActive = false;
		_bot = GetComponent<C_BotAICore>();
		_aggro = GetComponent<C_BotAggroList>();
		
		m_NextAttackTime = 0;
		
		m_Pinning = false;
		
		m_pAI_DogOrbit = GetComponent<AI_DogOrbit>();
	}
	
	private void Update() {
		// During the cooldown this state stays off and the orbit state's shiftable priority is
		// raised to 200. Otherwise it is set to 45.
		if( m_NextAttackTime > Time.time ) {
			m_BeActive = false;
			m_pAI_DogOrbit.m_ShiftablePriority = 200;
			return;
		}
		
		m_pAI_DogOrbit.m_ShiftablePriority = 45;
		
		// Recovers at 0.2 per second only while the state is off. After an engagement it sits at
		// -10, so it needs 50 seconds to climb back to 0.
		if( !m_BeActive && m_GlimpseTime < 2 ) {
			m_GlimpseTime += 0.2f * Time.deltaTime;
		}
		
		if( _aggro.AggroedThisFrame || _aggro.HasAggro ) {
			_aggro.EnsureCurrentTarget();
			var aggro = _aggro.CurrentTargetInformation;

			if( aggro != null ) {
				// Only player-faction targets can trigger the attack.
				if(aggro.Target.m_Faction != C_BotFactions.Player) {
					return;
				}
				Debug.DrawLine( transform.position, aggro.Target.transform.position, Color.blue );
				if( aggro.HasLOSThisFrame ) {
					Debug.DrawLine( transform.position, aggro.Target.transform.position, Color.red );
					_bot.RequestStateChange(this);
				}
			}
		}
	}
	
	public override string StateName {
		get {
			return "Attack";
		}
	}
	
	public override int Priority {
		get {
			return 100;
		}
	}
	
	public override bool WantsToBeActive {
		get {
			return m_BeActive;
		}
	}
	
	public override void Enter(C_BotAICore target, string fromWhichState) {
		base.Enter(target, fromWhichState);
		
		target.CopyViewAndMotion(m_ViewAndMotion);
		target.m_AllowStrafing = false;
		
		// A positive glimpse time starts the dog in the suspicious phase with glimpse barks.
		// Otherwise it barks its entry barks and adds one to the spotted count in the game stats.
		if( m_GlimpseTime > 0 ) {
			target.BarkFrom(m_GlimpseBarks, BarkVolume, true);
		} else {
			_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
			C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted += 1;
		}
		
		// The first during-bark falls between one and two intervals after entry. For example, an
		// interval of 2 gives 2 to 4 seconds.
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0,m_DuringBarkInterval);
		
		m_BeActive = true;
		m_NotSeenFor = 0;
		// Setting this to now lets the first repath check in MoveToTarget pass on a later frame.
		m_RepathTime = Time.time;
		
		m_InBiteRange = false;
		
		m_Pinning = false;
		Debug.Log("进入战斗状态");
	}
	
	public override void Exit(C_BotAICore target, string toWhichState) {
		base.Exit(target, toWhichState);
		Debug.Log("退出战斗状态");
	}
	
	public override void Act(C_BotAICore botAi) {
		_aggro.EnsureCurrentTarget();
		var hasLOS = false;
		var currTargetInfo = _aggro.CurrentTargetInformation;
		if(currTargetInfo != null)
		{
			hasLOS = currTargetInfo.HasLOSThisFrame;	
		}
		
		// Engaged: the glimpse countdown is skipped and the dog moves, checks its target and
		// barks.
		if(m_GlimpseTime == -10) {
			_bot.m_pCharacter.m_StateIndicator = C_BotBase.BotState.alert;
			ProcessMovement( botAi );
			ProcessAction( botAi );
			
			CheckDuringBarks();
			return;
		}
		
		// Counts down by real seconds. A glimpse time of 2 gives 2 seconds of suspicion.
		m_GlimpseTime -= 1*Time.deltaTime;
		if( m_GlimpseTime > 0 ) {
			if( currTargetInfo != null ) {
				_bot.m_DesiredFacingDirection = currTargetInfo.LastKnownPosition - transform.position;
			}
			
			_bot.m_pCharacter.m_StateIndicator = C_BotBase.BotState.suspicious;
		}
		
		// When the countdown drops below zero, sight decides the outcome: without it the state
		// gives up, and with it the dog engages. The -10 sentinel is assigned exactly, so the
		// equality checks on it hold.
		if( m_GlimpseTime < 0 && m_GlimpseTime != -10 ) {
			if(!hasLOS)
			{
				Debug.Log("丢失目标LOS，无法看见");
				m_BeActive = false;
			}
			else
			{
				m_GlimpseTime = -10;
				_bot.PlayAnimation( "Anim_Barking", 1.0f );
				_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
				// The first during-bark after engaging is fixed at 3 seconds.
				m_NextDuringBark = Time.time + 3;
			}
		}
	}
	
	public void CheckDuringBarks() {
		if( Time.time > m_NextDuringBark ) {
			_bot.BarkFrom(m_DuringBarks, BarkVolume, false);
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0,m_DuringBarkInterval);
		}
	}
	
	private void ProcessAction( C_BotAICore botAi ) {
		using( new ProfilerSample( "Combat.ProcessAction()", botAi.m_myGameObject ) ) {
			// With no current target the state asks to be left.
			if( _aggro.CurrentTarget == null ) {
				m_BeActive = false;
			}
		}
	}

	private void ProcessMovement( C_BotAICore botAi ) {
		using( new ProfilerSample( "Combat.ProcessMovement()", botAi.m_myGameObject ) ) {
			var aggroTarget = _aggro.CurrentTargetInformation;
			if( aggroTarget != null ) {
				// While pinning, the dog stays latched and sight tracking is skipped.
				if( m_Pinning ) {
					MoveToTarget( aggroTarget );
					return;
				}
				
				m_HasLOS = aggroTarget.HasLOSThisFrame;
				
				if( aggroTarget.HasLOSThisFrame ) {
					m_NotSeenFor = 0;
				}  else {
					m_NotSeenFor += 1*Time.deltaTime;
				}
				
				// Once the target has been out of sight for a full second, the dog stops chasing
				// and hands off to hunting.
				if( m_NotSeenFor < 1 ) {
					MoveToTarget( aggroTarget );
				} else if( !m_Pinning ) {
					MoveToHuntState( aggroTarget.Target.gameObject );
				}
			} else if( _aggro.HasRecentDamageSource ) {
				SetMovementTowardLastSourceOfDamage();
			}
		}
	}
	
	private void MoveToTarget( C_HostileTargetInfo aggro ) {
		Vector3 toTarget;
		
		// For an inactive target, the last known position is used instead of its transform.
		if( aggro.Target.gameObject.active ) {
			toTarget = aggro.Target.transform.position - transform.position;
		} else {
			// We dont know where the enemy actually is since they went out of sight
			// Keep moving to the last known position
			toTarget = aggro.LastKnownPosition - transform.position;
		}
		
		var dist = toTarget.magnitude;
		
		// Beyond m_PathToRange (10 by default), the dog navigates toward m_CurrentDest. That
		// destination is refreshed from the target at most every 0.5 seconds, and each refresh
		// emits a noise for other AI to hear.
		if(dist > m_PathToRange) { // Far Away, path to it
			m_InBiteRange = false;
			
			_bot.m_pC_BotNavigator.NavigateTowards( m_CurrentDest, m_ViewAndMotion.m_PathNodeHug );
			_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
			
			if( Time.time > m_RepathTime ) {
				m_RepathTime = Time.time+0.5f;
				m_CurrentDest = aggro.Target.transform.position;
				
				C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_AIBarkVolume, C_AudioBroadcaster.SoundType.Noise);
			}
		} else { // In Range, try to bite at will, and follow
			_bot.m_DesiredFacingDirection = toTarget;
			m_InBiteRange = true;
			_bot.m_pC_BotNavigator.StopFollowingPath();
			
			// Between 2 units and the path range, the dog walks straight at the target. If the
			// target has a trapped monitor that can't shoot, the dog ends the pin window and goes
			// into cooldown instead.
			if(dist > 2) { // In Range, approach for bite
				C_TrappedMonitor trappedMonitor = aggro.Target.GetComponent<C_TrappedMonitor>();
				if(trappedMonitor != null && !trappedMonitor.m_CanShoot) {
					m_PinDownExpired = Time.time;
					_bot.StopAnimation("Anim_Pinning");
					m_NextAttackTime = Time.time + m_AttackCooldown;
					return;
				}
				
				_bot.m_DesiredMovementDirection = toTarget;
				_bot.m_DesiredFacingDirection = aggro.Target.transform.position - transform.position;
			} else { // Pin / Bite the target down
				// A new pin starts only after the previous pin window has passed. The target is
				// told it is pinned for twice the pin time.
				if(!m_Pinning && Time.time > m_PinDownExpired) {
					
					if(aggro.Target.gameObject.active) 
					{
						aggro.Target.gameObject.BroadcastMessage("OnPinned", m_PinDownTime*2, SendMessageOptions.DontRequireReceiver);
					}
					
					m_PinDownExpired = Time.time + m_PinDownTime;
					m_Pinning = true;
					
					C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_AIBarkVolume, C_AudioBroadcaster.SoundType.Noise);
					_bot.BarkFrom(PinnedBarks, BarkVolume, true);
					_bot.PlayAnimation("Anim_Pinning", -1);
					
					m_TrappedDmgTimer = 0;
				}
				
				if(m_Pinning) {
					// Snaps the dog to 1 unit short of the target along the approach line and
					// lifts it by the height offset, which overrides normal movement.
					var temp = aggro.Target.transform.position-toTarget.normalized*1f;
					temp.y = aggro.Target.transform.position.y + m_PinnedHeightHack;
					transform.position = temp;
					_bot.m_DesiredFacingDirection = aggro.Target.transform.position - transform.position;
					
					// The timer was reset to 0 when the pin began, so the first damage lands at
					// once and later hits follow every interval. With the defaults, that is 5
					// damage each second.
					if(Time.time > m_TrappedDmgTimer) {
						m_TrappedDmgTimer = Time.time + m_TrappedDmgInterval;
						if(aggro.Target.gameObject.active) {
							C_IncomingDamageInformation dmgInfo = new C_IncomingDamageInformation(m_TrappedDmg, transform.position, gameObject);
							aggro.Target.gameObject.SendMessage("ReceiveDamage", dmgInfo, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				
				// When the pin window ends, the cooldown starts, and Update turns the state off
				// from the next frame.
				if(m_Pinning && Time.time > m_PinDownExpired) {
					_bot.StopAnimation("Anim_Pinning");
					m_NextAttackTime = Time.time + m_AttackCooldown;
				}
			}
		}
	}
	
	// Animation event
	public void Detonate() {
		// Tells the current target it has been released, only while its game object is active.
		var aggro = _aggro.CurrentTargetInformation;
		if( aggro != null ) {
			if( aggro.Target.gameObject.active ) {
				aggro.Target.gameObject.BroadcastMessage("OnReleased", 0, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void MoveToHuntState(GameObject target) {
		m_BeActive = false;
		// Expects an AI_HunterHunt on the same object.
		GetComponent<AI_HunterHunt>().StartHunting();
	}
	
	private void SetMovementTowardLastSourceOfDamage() {
		// Paths toward the most recent damage source when there is no current target.
		_bot.m_pC_BotNavigator.NavigateTowards( _aggro.MostRecentDamageSource, m_ViewAndMotion.m_PathNodeHug );
	}
}
