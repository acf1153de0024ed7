/*
 * Drives the poacher's combat state. Update refills a glimpse timer while the state is idle and
 * requests this state whenever the aggro list reports a target in line of sight. Act then runs a
 * glimpse phase in which the bot only turns toward the target until m_GlimpseTime drops below
 * zero. If line of sight still holds at that moment, the timer is pinned at -10 as a
 * confirmed-combat marker, and every later Act runs movement, shooting and periodic barks.
 * Movement approaches within the leash, side-steps once in range, and hands off to the hunt or
 * leash states. Shooting commits to a led aim point, waits a reaction delay, then fires.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(C_BotAICore))]
[RequireComponent(typeof(C_BotAggroList))]
public class AI_PoacherAttack : C_BasePriorityStateMachineState<C_BotAICore> {
	
	public float m_RunSpeed = 6.0f;
	public float m_RunRange = 20.0f;
	
	public C_Gun GunPrefab;
	
	public float MinimumShotReactionTime = 0.4f;
	public float MaximumShotReactionTime = 0.8f;
	public float FirstShotDelay = 1.0f;
	public float MinimumDistanceForLeadingShots = 10.0f;
	
	/// <summary>
	/// Number of upcoming shots that get random scatter. Update resets it to m_NumBadFirstShots
	/// while the glimpse timer is full, and FireCommittedShot counts it down by one per shot.
	/// </summary>
	private float m_BadFirstShotTimer = 0.0f;
	public float m_NumBadFirstShots = 4.0f;
	
	public float AudioCueEffectTime = 2.0f; 
	public float ThresholdForLosingOutOfViewEnemies = 3.0f;
	public float MinimumDistanceMaintainedToTarget = 10.0f;
		
	public float m_StrafeCooldown = 0.0f;

	public float m_RangeToApproachTo = 10.0f;
	public float m_Repath = 0.0f;
	public Vector3 m_TargetSpot = new Vector3( 0f , 0f, 0f  );
	public bool m_MovingToRange = false;
	
	public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();	
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
	public string ReloadAnimationName;
	public string GunPositionerPath = "Model/Armature/mixamorig_Hips/mixamorig_Spine/mixamorig_Spine1/mixamorig_Spine2/mixamorig_RightShoulder/mixamorig_RightArm/mixamor\nig_RightForeArm/mixamorig_RightHand/mixamorig_RightHandIndex1/GunAnchor";
	
	private float m_NextDuringBark = 0.0f;
	/// <summary>
	/// Glimpse countdown. Start sets it to 2, Update refills it at 0.2 per second up to 2 while
	/// inactive, and Act drains it at 1 per second. The value -10 marks confirmed combat, so
	/// refilling from -10 to 2 takes 60 seconds.
	/// </summary>
	public float m_GlimpseTime = 0.0f;
	private C_BotAICore _bot;
	private C_BotAggroList _aggro;
	public C_BotAnimManager m_pC_BotAnimManager;
	public C_Gun _gunInstance;
	public C_AmmoOnGun _ammoInstance;
	/// <summary>
	/// Together with the next four fields this describes one pending shot. TryToShootCurrentTarget
	/// sets it, and FireCommittedShot consumes it once _committedShotTime has passed.
	/// </summary>
	private bool _hasCommittedShot;
	private float _committedShotTime;
	private Vector3 _committedShotTarget;
	private float _committedShotAffectsOmniscienceUntil;
	private float _delayToCommittedShot;
	private bool _firstShot = true;
	/// <summary>
	/// Zero means no side-step is scheduled. ProcessMovement schedules one 2 to 3 seconds after the
	/// navigator reaches its path end.
	/// </summary>
	public float _nextMoveTime;
	private int m_WhichStrafeDirection;
	private Vector3 m_FlankPoint;
	/// <summary>
	/// Until this time ProcessAction does nothing but face a visible target; ReloadWeapon sets it.
	/// </summary>
	private float _inActionUntilTime;
	
	public bool m_HasLOS = false;
	public bool m_BeActive = false;
	/// <summary>
	/// Seconds without line of sight; reaching 1 hands the bot to the hunt state.
	/// </summary>
	public float m_NotSeenFor;
	private bool m_IsApproaching = false;
	public Transform gunModelParent;
	
	void Start () {
		m_ReturnToVillageTime = 0;
		m_Repath = 0.0f;
		m_GlimpseTime = 2.0f;
		m_HasLOS = false;
		m_BeActive = false;
		
		_bot = GetComponent<C_BotAICore>();
		_aggro = GetComponent<C_BotAggroList>();
		m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
				
		// The gun is instantiated and parented regardless of gunModelParent; the null check below
		// only guards the equipped visual model and muzzle flash.
		_gunInstance = Instantiate(GunPrefab) as C_Gun;
		_gunInstance.transform.parent = gunModelParent;
		_gunInstance.transform.localPosition = Vector3.zero;
		m_MovingToRange = false;
		m_WhichStrafeDirection = 1;
		m_IsApproaching = false;
		
		if (gunModelParent != null) {
			var item = _gunInstance.GetComponent<C_EquippableItem>();
			var go = Instantiate(item.m_EquippedModelPrefab, gunModelParent.position, gunModelParent.rotation) as GameObject;
			go.transform.parent = gunModelParent;
			go.transform.localPosition = item.m_EquippedModelOffset;
			go.transform.localEulerAngles = item.m_EquippedModelRotation;
			_gunInstance.MuzzleFlash = go.GetComponentInChildren<vp_MuzzleFlash>();
		}
        else {
            Debug.LogWarning(String.Format("{0}: no gun model parent found at the specified path.", gameObject.name));
        }
		
		// Clamps the kept distance to 90% of the gun's AI range, e.g. a range of 30 caps it at 27.
		if (MinimumDistanceMaintainedToTarget > _gunInstance.MaximumRangeForAi * .9f) {
			MinimumDistanceMaintainedToTarget = _gunInstance.MaximumRangeForAi * .9f;
		}
		
		_ammoInstance = _gunInstance.GetComponent<C_AmmoOnGun>();
		// One random factor scales all three aggro ranges so they keep their proportions, e.g. 0.8
		// with a maximum range of 30 gives a combat range of 24.
		var rangeModifier = UnityEngine.Random.Range(0.5f, 0.95f);
		_aggro.MaximumCombatRange = _gunInstance.MaximumRangeForAi	* rangeModifier;
		_aggro.PreferredCombatRange = _gunInstance.OptimumRangeForAi	* rangeModifier;
		_aggro.MinimumDistanceToTarget = MinimumDistanceMaintainedToTarget	* rangeModifier;
		
	}
	
	public void ReceiveDamage(C_IncomingDamageInformation damageInfo) {
		
		if (God.Settings.NoDamage) { return; }
		if (God.Settings.NoPlayerDamage && object.ReferenceEquals(gameObject, God.Settings.PlayerGameObject)) { return; }
		
		Vector3 delta = damageInfo.Origin - transform.position;
		delta = delta.normalized;
	}
	
	void Update () {
		if (m_BeActive == false && m_GlimpseTime < 2.0f) {
			m_GlimpseTime = m_GlimpseTime + ( .2f * Time.deltaTime);
		}
		
		// MoveToTarget sets this 2 seconds ahead when handing off to the leash, so the state is
		// not re-requested during that window.
		if (Time.time < m_ReturnToVillageTime) {
			return;
		}
		// A full timer means the bot has been out of combat long enough to re-arm the scatter on
		// its next shots.
		if (m_GlimpseTime >= 2.0f) {
			m_BadFirstShotTimer = m_NumBadFirstShots;
		}
		
		if (_aggro.AggroedThisFrame || _aggro.HasAggro) { 
			_aggro.EnsureCurrentTarget();
			
			var currentTargetInformation = _aggro.CurrentTargetInformation;
			if (currentTargetInformation != null && currentTargetInformation.HasLOSThisFrame) {
				_bot.RequestStateChange(this);
			}
		}
	}
	
	public override void InternalDrawGizmosSelected() {
		DrawCommittedShot();
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position , m_RangeToApproachTo);
    }
	
	public override string StateName {
		get { return "Attack"; }
	}
	
	public override int Priority {
		get { return 100; }
	}
	
	public override bool WantsToBeActive {
		get { return m_BeActive; }
	}
	
	public override void Enter(C_BotAICore target, string fromWhichState) {

		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(m_ViewAndMotion);
		target.m_AllowStrafing = true;
		
		// A positive timer (fresh glimpse) plays glimpse barks; zero or negative, including -10 or
		// a partially refilled value, plays entry barks.
		if (m_GlimpseTime > 0f) {
			target.BarkFrom(m_GlimpseBarks, BarkVolume, true);			
		} else {
				_bot.BarkFrom(m_EntryBarks, BarkVolume, true);

		}
		
		m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0f, m_DuringBarkInterval);
			
		
		_nextMoveTime = Time.time;
		_firstShot = true;
		m_BeActive = true;
		m_NotSeenFor = 0.0f;
		m_FlankPoint = transform.position;
		m_Repath = 0.0f;
		m_MovingToRange = false;
		m_StrafeCooldown = 0.0f;
		// This overrides the assignment above; zero leaves side-stepping unscheduled until the
		// navigator reports its path end.
		_nextMoveTime = 0.0f;
		m_TargetSpot = new Vector3(0,0,0);
		Debug.Log("进入战斗状态");
	}
	
	public override void Exit(C_BotAICore target, string toWhichState) {
		base.Exit(target, toWhichState);
		Debug.Log("退出战斗状态");
	}
	
	public override void Act(C_BotAICore botAi) {
		
		_aggro.EnsureCurrentTarget();
		var hasLOS = false;
		var aggro = _aggro.CurrentTargetInformation;
		if (aggro != null) {
			hasLOS = aggro.HasLOSThisFrame;
		} 
	
		// Confirmed combat skips the glimpse logic entirely.
		if (m_GlimpseTime == -10f) {
			_bot.m_pCharacter.m_StateIndicator = 2;
			ProcessMovement(botAi);
			ProcessAction(botAi);
			CheckDuringBarks();
			return;
		}
		// A full timer of 2 gives a 2-second glimpse. A re-entry with a still-negative timer skips
		// straight to the confirm-or-lose check below.
		m_GlimpseTime -= (1f * Time.deltaTime); 



		
		if (m_GlimpseTime > 0f) {
			if (aggro != null) {
				_bot.m_DesiredFacingDirection =aggro.LastKnownPosition -	 transform.position;

			}
			_bot.m_pCharacter.m_StateIndicator = 1;
		}
		// On expiry, lost sight drops the state; held sight confirms combat, counts a spotting,
		// barks, and schedules the first during-bark 3 seconds out.
		if (m_GlimpseTime < 0f && m_GlimpseTime != -10f) {
			
			if (hasLOS == false) {			
				m_BeActive = false;
				Debug.Log("目标丢失");
			}
			else
			{
			m_GlimpseTime = -10f;			
			C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted++;
			_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
			m_NextDuringBark = Time.time + 3 ;
			}
		}
	}
	
	public void CheckDuringBarks() {
		if ( Time.time > m_NextDuringBark ) {
			_bot.BarkFrom(m_DuringBarks, BarkVolume, false);
			m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0f, m_DuringBarkInterval);
		}
	}

	private void ProcessAction(C_BotAICore botAi) {
		
		using (new ProfilerSample("Combat.ProcessAction()", botAi.m_myGameObject)) {
			// With no target the state deactivates, but the rest of this frame still runs.
			if (_aggro.CurrentTarget == null) {
				m_BeActive = false;
			}
			
			if (_inActionUntilTime > Time.time) {
				using (new ProfilerSample("In-action", botAi.m_myGameObject)) {
					
					if (_aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame) {
						botAi.m_DesiredFacingDirection = _aggro.VectorToCurrentTarget;
					}
				}
				return;
			}
			
			// Order of priority: reload when the clip cannot cover one shot, else aim or fire the
			// pending shot, else start a new shot if the target is visible and in range, else top
			// off a partial clip.
			if (_ammoInstance != null && _ammoInstance._currentAmmo < _gunInstance.AmmoConsumedPerShot) {
				using (new ProfilerSample("Reload", botAi.m_myGameObject)) {
				
					ReloadWeapon(botAi);
				}
			} else if (_hasCommittedShot) {
				using (new ProfilerSample("等待蓄力一击", botAi.m_myGameObject)) {
					botAi.m_DesiredFacingDirection = _committedShotTarget - transform.position;
				}
				if (_committedShotTime < Time.time) {
					using (new ProfilerSample("发射蓄力一击", botAi.m_myGameObject)) {
					FireCommittedShot(botAi);
				}
				}
			} else {
			
				// Squared distance is compared against the squared maximum range, which avoids a
				// square root.
				if (_aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame && _aggro.VectorToCurrentTargetsLastKnownPosition.sqrMagnitude < Math.Pow(_gunInstance.MaximumRangeForAi, 2)) {
					using(new ProfilerSample("尝试射击", botAi.m_myGameObject)) {
						TryToShootCurrentTarget(botAi);
					}
				} else {
					if (_ammoInstance != null && _ammoInstance._currentAmmo < _ammoInstance.MaximumClipSize) {
						using (new ProfilerSample("IdleReload", botAi.m_myGameObject)) {
							ReloadWeapon(botAi);
						}						
					}
				}				
			}
		}
	}

	private void ProcessMovement(C_BotAICore botAi) {
		using (new ProfilerSample("Combat.ProcessMovement()", botAi.m_myGameObject)) {
		
		var aggro = _aggro.CurrentTargetInformation;
		if (aggro != null) {
			m_HasLOS = aggro.HasLOSThisFrame;
			
			if (aggro.HasLOSThisFrame) {
				m_NotSeenFor = 0.0f;
			} else {
				m_NotSeenFor = m_NotSeenFor + (1f * Time.deltaTime);
			}
			// Movement continues for up to 1 second after losing sight before handing off to the
			// hunt state.
			if (m_NotSeenFor < 1.0f) {
				MoveToTarget(aggro);
			} else {
				MoveToHuntState(aggro.Target.gameObject);
			}
		} else if(_aggro.HasRecentDamageSource) {
			SetMovementTowardLastSourceOfDamage();
		}
		}
	}

	public AI_PoacherLeash m_pAI_PoacherLeash;

	public float m_ReturnToVillageTime = 0;

	// Threat behaviour
	private C_HostileTargetInfo _lastChasedTarget;
	private bool _reachedPositionOfLastChasedTarget;
	private bool _reachedFirstChasePosition;
	private Vector3 _targetChasePosition;

	private void MoveToTarget(C_HostileTargetInfo aggro) {
		// When the bot is at the leash margin and the visible target is beyond gun range, the bot
		// gives up and returns to the leash point. The movement code below still runs this frame.
		if (m_pAI_PoacherLeash.m_IsAtLeashMargin && _aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame) {

			if (_aggro.VectorToCurrentTargetsLastKnownPosition.sqrMagnitude > Math.Pow(_gunInstance.MaximumRangeForAi, 2)) {
				m_BeActive = false;
				m_ReturnToVillageTime = Time.time+2.0f;
				MoveToLeashState();
			}
		}
		
		Vector3 vectorToTarget;
		// Inactive targets fall back to their last known position.
		if (aggro.Target.gameObject.active) {
			vectorToTarget = aggro.Target.transform.position - transform.position;
		} else {
			vectorToTarget = aggro.LastKnownPosition - transform.position;			
		}
		
		_bot.m_DesiredFacingDirection = vectorToTarget;
		float distance = vectorToTarget.magnitude;
		_bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
		

		// Hysteresis: approaching starts beyond m_RangeToApproachTo and stops within
		// m_RangeToApproachTo - 5, so a value of 10 starts above 10 and stops at 5.
		if (distance > m_RangeToApproachTo && !m_MovingToRange) {
				m_MovingToRange = true;
			Debug.Log("已离开范围");
			_bot.m_pC_BotNavigator.StopFollowingPath();
		}
		if (m_MovingToRange) {
			
			if (distance > m_RunRange) {
				_bot.m_DesiredMovementSpeed = m_RunSpeed;
			}
			
			if (distance > m_RangeToApproachTo - 5) {
				
				// The path goal refreshes at most every 2 seconds and is clamped inside the leash,
				// so the bot may stop short of the target.
				if ( m_Repath < Time.time ) {
					m_TargetSpot = aggro.Target.transform.position;						
					m_TargetSpot = m_pAI_PoacherLeash.ConstrainMoveToLeash(m_TargetSpot);
					m_Repath = Time.time + 2.0f;
				}
				_bot.m_pC_BotNavigator.NavigateTowards(m_TargetSpot, m_ViewAndMotion.m_PathNodeHug);
			} else {
					Debug.Log("已进入范围");
				
				m_MovingToRange = false;
				_bot.m_pC_BotNavigator.StopFollowingPath();
				_bot.m_pC_BotNavigator.m_HasReachedPathEnd = true;
			}
		}
		if (!m_MovingToRange) {
			_bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
			
			// Side-step cycle: reach the path end, wait 2 to 3 seconds, path to a new flank point,
			// then reschedule on arrival.
			if (_nextMoveTime != 0f && Time.time > _nextMoveTime && _bot.m_pC_BotNavigator.m_HasReachedPathEnd) {
				var cachedPosition = aggro.Target.transform.position;
				m_FlankPoint = PickSideStepPoint(cachedPosition);
				_bot.m_pC_BotNavigator.NavigateTowards(m_FlankPoint, m_ViewAndMotion.m_PathNodeHug);
				_nextMoveTime = 0f;
			}
			// The bot has reached its destination, so set the time at which to start moving around again.
			if (_bot.m_pC_BotNavigator.m_HasReachedPathEnd && _nextMoveTime == 0f) {
				_nextMoveTime = Time.time + UnityEngine.Random.Range(2.0f, 3.0f);
			}
			
			// Having not completed a previously ordered move, continue facing the direction of its flank point.
			if (!_bot.m_pC_BotNavigator.m_HasReachedPathEnd) {
				_bot.m_pC_BotNavigator.NavigateTowards(m_FlankPoint, m_ViewAndMotion.m_PathNodeHug);
				_bot.m_DesiredFacingDirection = vectorToTarget;
			}
		}
	}
	
	/// <summary>
	/// Rotates the direction from the target to the bot by plus or minus 90 degrees in the XZ plane
	/// and returns the point 5 units from the bot that way, with y taken from the input. Example:
	/// bot at (10,0,0), target at origin, +90 gives (10,0,5). The +90 branch takes 49 of 100 random
	/// integers.
	/// </summary>
	Vector3 PickSideStepPoint(Vector3 inputvector) {
		var vectorA = transform.position - inputvector;
		var atan2A = Mathf.Atan2(vectorA.z, vectorA.x);
		var returnvector = inputvector;
		var halfPI = (float) Math.PI / 2f;
		
		if (UnityEngine.Random.Range(0, 100) > 50) { 
			atan2A = atan2A + (halfPI);
		} else {
			atan2A = atan2A - (halfPI);
		}
		
		float length = UnityEngine.Random.Range( 2f , 3f);
		
		length = 5f;
		
	returnvector.x = transform.position.x + length * Mathf.Cos(atan2A) ;
		returnvector.z = transform.position.z + (length * Mathf.Sin(atan2A));

		
		
		return returnvector;
	}
	
	/// <summary>
	/// Returns a unit vector perpendicular to the input in the XZ plane. A m_WhichStrafeDirection
	/// of 1 or 2 picks the side, and any other value zeroes x and z before normalizing.
	/// </summary>
	Vector3 StrafeTarget(Vector3 inputvector) {
		float atan2A = Mathf.Atan2(inputvector.x, inputvector.z);
		float halfPI = (float) Math.PI / 2f;
		atan2A = atan2A + (halfPI);
		if (m_WhichStrafeDirection == 1) {
			inputvector.x = 1 * Mathf.Sin(atan2A);
			inputvector.z = 1 * Mathf.Cos(atan2A);
		} else if (m_WhichStrafeDirection == 2) {
			inputvector.x = -1 * Mathf.Sin(atan2A);
			inputvector.z = -1 * Mathf.Cos(atan2A);
		} else {
			inputvector.x = inputvector.z = 0;
		}
		return inputvector.normalized;
	}

	private void MoveToHuntState(GameObject target) {
		m_BeActive = false;
		GetComponent<AI_PoacherHunt>().StartHunting();
	}
	
	private void MoveToLeashState() {
		m_BeActive = false;
		m_pAI_PoacherLeash.m_BeActive = true;
	}

	/// <summary>
	/// The clip is refilled at once. The reload animation spans the reload time, and
	/// _inActionUntilTime blocks further actions for the same duration.
	/// </summary>
	public void ReloadWeapon(C_BotAICore botAi) {
		_ammoInstance.Reload(_ammoInstance.MaximumClipSize, false);
		botAi.PlayAnimation(ReloadAnimationName, _ammoInstance.ReloadTimeInSeconds);
		
		_inActionUntilTime = Time.time + _ammoInstance.ReloadTimeInSeconds;
	}

	private void TryToShootCurrentTarget(C_BotAICore botAi) {
		using	(new ProfilerSample("Combat.TryToShootCurrentTarget()", botAi.m_myGameObject)) {
	
			var position = transform.position;	
			var _targetPosition = _aggro.transform.position;
	
			//step 1 can we use the gun?
			var ray = new Ray(transform.position, _aggro.VectorToCurrentTarget);
			// Three gates must pass before a shot is committed: the gun can be used, the target is
			// within the view cone, and a raycast has clear sight to it.
			if (_gunInstance.CanUse(ray)) {
		
				//Step 2: are we facing the right direction?
				var angle = Vector3.Angle (transform.forward, _aggro.VectorToCurrentTarget);
				if (angle < m_ViewAndMotion.m_ViewConeAngleInDegrees) {
			
					//step 3: do we have LOS
					var hit = new RaycastHit();
					// The first collider hit must belong to the current target; anything in
					// between blocks the shot.
					if (Physics.Raycast(ray, out hit) && hit.transform.gameObject == _aggro.CurrentTarget.ColliderGameObject) {
						
						_hasCommittedShot = true;
				
						float randomHumanMultiplier;
						// Close targets get no delay and so no lead. Farther ones get a random
						// reaction delay, plus FirstShotDelay on the first shot, e.g. 0.6 + 1.0 =
						// 1.6 seconds.
						if (_aggro.VectorToCurrentTarget.sqrMagnitude < MinimumDistanceForLeadingShots * MinimumDistanceForLeadingShots) {				
							Debug.Log(String.Format("{0}:已到立刻射击的距离了", gameObject.name));
							randomHumanMultiplier = 0f;
							_firstShot = false;
						} else {
							randomHumanMultiplier = UnityEngine.Random.Range(MinimumShotReactionTime, MaximumShotReactionTime);
							if (_firstShot) {
								randomHumanMultiplier = randomHumanMultiplier + FirstShotDelay;
								_firstShot = false;
							}
						}
					
						
						//courtesy time for the player to wiggle out of the way
						
						_committedShotTime =	Time.time + randomHumanMultiplier;
						_delayToCommittedShot = randomHumanMultiplier;
						_committedShotAffectsOmniscienceUntil = _committedShotTime + ThresholdForLosingOutOfViewEnemies;
						
						// make a predictive shot path
						var lead = _aggro.CurrentTargetInformation;
						// Leads the target by its last known speed times the delay along its last
						// known direction, e.g. 4 units per second with a 0.5-second delay aims 2
						// units ahead. Height is flattened to the bot's own.
						_committedShotTarget = lead.LastKnownPosition + (lead.LastKnownDirection * (lead.LastKnownVelocity * randomHumanMultiplier));
						_committedShotTarget.y = transform.position.y;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the aim height to the target's last known y. Scatter of up to 5 units per axis is
	/// added while bad shots remain. After firing, there is a 49% chance (when the strafe cooldown
	/// is at or below zero) to clear _nextMoveTime, which makes ProcessMovement reschedule the
	/// side-step 2 to 3 seconds out.
	/// </summary>
	private void FireCommittedShot(C_BotAICore botAi) {
		if (_aggro.CurrentTargetInformation != null) {
			_committedShotTarget.y = _aggro.CurrentTargetInformation.LastKnownPosition.y;
		}
		
		if (m_BadFirstShotTimer > 0) {
			_committedShotTarget = _committedShotTarget + new Vector3(UnityEngine.Random.Range(-5f,5f), UnityEngine.Random.Range(-5f,5f), UnityEngine.Random.Range(-5f,5f));
			m_BadFirstShotTimer--;
		}
		
		var ray = new Ray(transform.position, VectorToCommittedTargetPosition);
		_gunInstance.Use(ray, this.gameObject);
		
		_hasCommittedShot = false;
		botAi.m_DesiredFacingDirection = VectorToCommittedTargetPosition;
		if (m_StrafeCooldown <= 0 && UnityEngine.Random.Range(0, 100) > 50) {
			_nextMoveTime = 0;
		}
	}

	private void DrawCommittedShot() {
		if (_hasCommittedShot) {
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(transform.position, _committedShotTarget);
			Gizmos.DrawSphere(_committedShotTarget, 0.5f);
		}
	}
	
	private void SetMovementTowardLastSourceOfDamage() {
		_bot.m_pC_BotNavigator.NavigateTowards(_aggro.MostRecentDamageSource, m_ViewAndMotion.m_PathNodeHug);
		// Marking the move time as now lets the side-step logic take over after this path.
		_nextMoveTime = Time.time;
	}
	
	private Vector3 VectorToCommittedTargetPosition {
		get {
			return _committedShotTarget - transform.position;
		}
	}
}
