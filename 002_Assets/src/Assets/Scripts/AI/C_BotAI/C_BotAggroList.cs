/*
 * Keeps a per-bot table of hostile characters and picks which one to fight. Each Update,
 * RefreshAggroInformation turns every hostile that C_BotAICore reports into a C_HostileTargetInfo
 * entry holding its position, sight and line-of-sight data, while hits and heard sounds add damage
 * totals and hearing times. EnsureCurrentTarget scores the entries with GetThreatWeighting, drops
 * those at zero or below, and keeps the best one for a random focus period. Vectors to the target
 * are cached on first read and wiped in LateUpdate, so they hold for one frame.
 * AdjustDirectionForAggroList bends a movement direction away from other aggroed hostiles.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(C_BotAICore))]
public class C_BotAggroList : MonoBehaviour
{

	/// <summary>
	/// Extra distance, beyond the current target's last known distance, within which another
	/// aggroed hostile still deflects AdjustDirectionForAggroList; at its default of zero only
	/// hostiles no farther than the current target count.
	/// </summary>
	internal float MinimumDistanceToTarget;
	
    /// <summary>
    /// Threat a freshly seen target starts with in GetThreatWeighting; it falls by one per second
    /// since LastSeenTime and stops at zero.
    /// </summary>
    public float CombatTargetCooldownTimeInSeconds = 15f;
    /// <summary>
    /// Seconds that HasAggro stays true after a hit, counted from the latest hit.
    /// </summary>
    public float RecentDamageCooldownInSeconds = 10f;
    /// <summary>
    /// Bounds of the random time a newly chosen target is kept before rescoring; with 2 and 5, a
    /// switch at time 100 holds until somewhere between 102 and 105.
    /// </summary>
    public float MinimumTargetFocusTime = 2f;
    public float MaximumTargetFocusTime = 5f;
	
    /// <summary>
    /// Divisor for the sideways push in AdjustDirectionForAggroList: 2 halves the deflection, 0.5
    /// doubles it.
    /// </summary>
    public float ApproachAggressionFactor = 1f;

    /// <summary>
    /// Targets last known beyond this range take a -10 threat penalty; those between
    /// PreferredCombatRange and this take -3.
    /// </summary>
    internal float MaximumCombatRange = 20f;
    internal float PreferredCombatRange = 10f;

    /// <summary>
    /// One entry per hostile character; entries are added only by RefreshAggroInformation and
    /// removed only by EnsureCurrentTarget.
    /// </summary>
    private Dictionary<C_Character, C_HostileTargetInfo> _aggroList = new Dictionary<C_Character, C_HostileTargetInfo>();
    /// <summary>
    /// Scratch list reused by EnsureCurrentTarget, because entries cannot be removed from the
    /// dictionary while it is being enumerated.
    /// </summary>
    private List<C_Character> _toRemove = new List<C_Character>();
    private C_BotAICore _bot;

    private C_Character _currentTarget;

    /// <summary>
    /// Per-frame caches filled on first read by the matching properties; a zero vector means not
    /// yet computed this frame.
    /// </summary>
    private Vector3 _vectorToCurrentTarget;
    private Vector3 _vectorToCurrentTargetsLastKnownPosition;

    private float _nextTargetEvaluationTime = 0f;

    private Vector3 _vectorToGlimpsedTarget;

    /// <summary>
    /// Time until which damage alone keeps HasAggro true.
    /// </summary>
    private float _damageAggroUntilTime;
    private Vector3 _mostRecentDamageSource;
    
    #region BotAI Callbacks

    private bool _hadAggroLastFrame = false;
    private bool _hasAggroedTargets;
    private bool _hadGlimpsedLastFrame = false;

    /// <summary>
    /// Subscribes to heard sounds only when a C_AudioReceiver sits on the same object; without one,
    /// this component never sets LastHeardTime.
    /// </summary>
    void Awake()
    {
        _hadGlimpsedLastFrame = false;
        _hadAggroLastFrame = false;

        ClearFrameVariables();

        // Get components
        _bot = GetComponent<C_BotAICore>();
        C_AudioReceiver audioReceiver = GetComponent<C_AudioReceiver>();
        if (audioReceiver != null)
        {
            audioReceiver.SoundHeard += SoundHeard;
        }
    }

    void Update()
    {
        RefreshAggroInformation();
    }

    /// <summary>
    /// Runs after every Update, so HasAggro is sampled after this frame's refresh for next frame's
    /// AggroedThisFrame, and the cached vectors are wiped before the next frame reads them.
    /// </summary>
    void LateUpdate()
    {
        _hadAggroLastFrame = HasAggro;
        ClearFrameVariables();
    }

    public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
    {
        AddDamageAggro(damageInfo);
    }

    void OnDrawGizmosSelected()
    {
        DrawAggroLines();
    }

    #endregion

    #region Frame Logic

    // Call after Awake and before run interval funcs
    // Clears out all data that only lasts for a single frame
    private void ClearFrameVariables()
    {
        _vectorToCurrentTarget = Vector3.zero;
        _vectorToCurrentTargetsLastKnownPosition = Vector3.zero;
        _vectorToGlimpsedTarget = Vector3.zero;
    }
    #endregion

    #region Target Updateing

    /// <summary>
    /// Clears a current target whose entry is gone, then rescores when there is no target or its
    /// focus time is over: each entry gets GetThreatWeighting, entries at zero or below are
    /// deleted, and the highest positive score wins, with the first entry met keeping a tie. A
    /// changed winner gets a fresh random focus time.
    /// </summary>
    public void EnsureCurrentTarget()
    {
        // Ensure the target no longer exists        
        if (_currentTarget != null && !_aggroList.ContainsKey(_currentTarget))
        {
            _currentTarget = null;
        }


        if (_currentTarget == null ||
            (Time.time > _nextTargetEvaluationTime))
        {
            float highestThreatScore = 0;
            C_Character potentialNewTarget = null;

            _toRemove.Clear();

            foreach (C_HostileTargetInfo hostileTarget in _aggroList.Values)
            {
				float threatWeight = GetThreatWeighting(hostileTarget);
				
                if (threatWeight <= 0)
                {
                    _toRemove.Add(hostileTarget.Target);
                }
                else if (threatWeight > highestThreatScore)
                {
                    highestThreatScore = threatWeight;
                    potentialNewTarget = hostileTarget.Target;
                }
            }

            // Remove dead or forgetten targets
            foreach (C_Character target in _toRemove)
            {
                _aggroList.Remove(target);
            }

            // If we have nothing to attack...
            if (highestThreatScore == 0)
            {
                potentialNewTarget = null;
            }

            // If we've got a new target..
            if (potentialNewTarget != _currentTarget)
            {
                _currentTarget = potentialNewTarget;
                SetNextTargetEvaluationTime();
            }
        }
    }
    #endregion

	/// <summary>
	/// Adds a sideways push to originalDirection for each other aggroed hostile ahead of the bot
	/// and not much farther than the current target. It reads
	/// VectorToCurrentTargetsLastKnownPosition, so it needs a current target that still has an
	/// entry.
	/// </summary>
	public Vector3 AdjustDirectionForAggroList(Vector3 originalDirection)
	{
	    Vector3 total = Vector3.zero;

	    foreach (C_HostileTargetInfo target in _aggroList.Values)
	    {
            // Ignore the target we're going for
            if (ReferenceEquals(target.Target, _currentTarget))
            {
				continue;
			}

            // Ignore targets that we're not currently aggroed on
            if (!target.IsAggroed)
            {
                continue;
            }

            // Ignore targets too far away to matter
            Vector3 directionToTarget = target.LastKnownPosition - transform.position;
            // Example: current target last known 10 away, other hostile 14 away,
            // MinimumDistanceToTarget 3: 14 - 10 = 4 > 3, so it is skipped.
            if (directionToTarget.magnitude - VectorToCurrentTargetsLastKnownPosition.magnitude > MinimumDistanceToTarget)
            {
                continue;
            }

	        // Ignore targets outside our current field of view
	        if (Vector3.Dot(originalDirection, directionToTarget) > 0)
	        {

	            // Calculate the direction weighting based on distance
	            Vector3 amountToMove = directionToTarget.normalized*(VectorToCurrentTargetsLastKnownPosition.magnitude/directionToTarget.magnitude);

	            // use target dir as cross product to find left or right
	            Vector3 targetDirAsCross = new Vector3(-originalDirection.z, originalDirection.y, originalDirection.x);

	            // Either branch adds the push turned a quarter turn away from the hostile: moving
	            // along +z with a hostile ahead at -x, the x part added is positive, steering
	            // toward +x.
	            if (Vector3.Dot(targetDirAsCross, directionToTarget) > 0)
	            {
	                total.x += amountToMove.z;
	                total.y += amountToMove.y;
	                total.z -= amountToMove.x;
	            }
	            else
	            {
	                total.x -= amountToMove.z;
	                total.y += amountToMove.y;
	                total.z += amountToMove.x;
	            }

	        }
	    }

	    // Scales the sum by the input's length and divides by ApproachAggressionFactor before
	    // adding the input, so with no qualifying hostiles the direction comes back unchanged.
	    total *= originalDirection.magnitude/ApproachAggressionFactor;

	    return total + originalDirection;
	}

    #region Properties

    public bool HasAggro
    {
        get
        {
            return _hasAggroedTargets || (Time.time < _damageAggroUntilTime);
        }
    }

    /// <summary>
    /// True only on the first frame of aggro, because _hadAggroLastFrame holds the previous frame's
    /// HasAggro from LateUpdate.
    /// </summary>
    public bool AggroedThisFrame
    {
        get
        {
            return !_hadAggroLastFrame && HasAggro;
        }
    }

    public C_Character CurrentTarget
    {
        get
        {
            return _currentTarget;
        }
    }

    public C_HostileTargetInfo CurrentTargetInformation
    {
        get
        {
            // The lookup needs the current target to still have an entry; EnsureCurrentTarget
            // nulls the target once its entry is gone.
            return _currentTarget == null ? null : _aggroList[_currentTarget];
        }
    }

    public Vector3 VectorToCurrentTarget
    {
        get
        {
            // Computed once per frame from live positions and needs a current target; if the bot
            // stands exactly on it, the zero result is recomputed on each read.
            if (_vectorToCurrentTarget.sqrMagnitude == 0)
            {
                _vectorToCurrentTarget = _currentTarget.transform.position - transform.position;
            }

            return _vectorToCurrentTarget;
        }
    }

    // To target's last known position, which isn't always the target's actual position
    public Vector3 VectorToCurrentTargetsLastKnownPosition
    {
        get
        {
            // Same caching, but from the stored LastKnownPosition, which only changes while the
            // target is among the reported hostiles; needs the current target to have an entry.
            if (_vectorToCurrentTargetsLastKnownPosition.sqrMagnitude == 0)
            {
                _vectorToCurrentTargetsLastKnownPosition = _aggroList[_currentTarget].LastKnownPosition - transform.position;
            }

            return _vectorToCurrentTargetsLastKnownPosition;
        }
    }

    public Vector3 MostRecentDamageSource
    {
        get
        {
            return _mostRecentDamageSource;
        }
    }

    public bool HasRecentDamageSource
    {
        get
        {
            // A damage origin at exactly the world origin reads as no source.
            return _mostRecentDamageSource.sqrMagnitude != 0;
        }
    }
    #endregion

    #region Aggro information refreshing

    /// <summary>
    /// Casts one ray from the bot's eye toward the target's eye point, no longer than the bot's
    /// view-cone distance and ignoring layer 20, and reports sight only when the first thing hit is
    /// the target's collider or a HeadCollider parented directly to the target.
    /// </summary>
    private bool HasLOStoTarget(GameObject target)
    {
        bool value = false;
        
        Vector3 RayTarget = target.transform.position;
        Vector3 rayStart = _bot.m_EyeTransform.position;
        float rayDistance = _bot.m_ViewConeDistance;

        #region eye position of the target
        if (target == C_FPSPlayer.m_Instance.gameObject)
        {
            // For the player, aim at the current eye height above the player's position.
            RayTarget.y += C_FPSPlayer.m_Instance.m_CurrentEyeHeight;

            if (C_FPSPlayer.m_Instance.m_LeanCoolDown != 0)
			{
                if (_bot.IsTargetLeanHidden(target, rayStart, RayTarget))
				{
                    rayDistance -= C_FPSPlayer.m_Instance.m_LeanCoverBonus;
				}
                // Leaning behind cover shortens sight range, but not below 4: a range of 10 with a
                // bonus of 8 gives 2, raised to 4.
                if (rayDistance <= 4)
                {
                    rayDistance = 4;
                }
			}
        }
        else
        {
            C_BotAICore bot = target.GetComponent<C_BotAICore>();
            if (bot != null)
            {
                RayTarget = bot.m_EyeTransform.position;
            }
        }
        #endregion

        Vector3 dir = RayTarget - rayStart;
        
        RaycastHit hit;
        int layermask = 1 << 20;
        layermask = ~layermask;
        
        if (Physics.Raycast(rayStart, dir, out hit, rayDistance, layermask))
        {
            if (hit.collider == target.collider)
            {
                value = true;
            }

            if(hit.collider.name == "HeadCollider" && hit.collider.transform.parent.gameObject == target)
            {
                value = true;
            }
        }
        return value;
    }

    /// <summary>
    /// Clears the per-frame flags, then refreshes or creates an entry for each hostile C_BotAICore
    /// reports, and finally sets _hasAggroedTargets if any entry is aggroed. Entries for hostiles
    /// not reported this frame keep their last data with both flags false.
    /// </summary>
    private void RefreshAggroInformation()
    {
        #region reset frame variables
        foreach (C_HostileTargetInfo hostileInfo in _aggroList.Values)
        {
            hostileInfo.IsVisibleThisFrame = false;
            hostileInfo.HasLOSThisFrame = false;
        }
        #endregion

        foreach(C_Character target in _bot.GetKnownHostiles())
        {
            if (_aggroList.ContainsKey(target))
            {
                C_HostileTargetInfo existingTarget = _aggroList[target];
                existingTarget.HasLOSThisFrame = HasLOStoTarget(existingTarget.Target.gameObject);
                // Average speed since the previous sighting: moving 3 units over 0.5 s gives 6.
                existingTarget.LastKnownVelocity = (Vector3.Distance(existingTarget.LastKnownPosition, target.transform.position)) / (Time.time - existingTarget.LastSeenTime);
                existingTarget.LastSeenTime = Time.time;
                existingTarget.LastKnownPosition = target.transform.position;
                existingTarget.LastKnownDirection = target.transform.forward;
                existingTarget.IsVisibleThisFrame = true;

                // Make sure we're aggroed
                if (!existingTarget.IsAggroed)
                {
                    existingTarget.IsAggroed = true; // Aggroed on sight
                }

                // Make sure this target hasn't died since we last checked
                if (!target.gameObject.active)
                {
                    existingTarget.IsDead = true;
                }
            }
            else
            {
                // True when the hostile's collider object is the configured player object.
                bool canIgnoreLOSTest = (target.ColliderGameObject == God.Settings.PlayerGameObject);

                C_HostileTargetInfo newTarget = new C_HostileTargetInfo(target)
                {
                    LastSeenTime = Time.time,
                    LastKnownPosition = target.transform.position,
                    LastKnownDirection = target.transform.eulerAngles,
                    IsAggroed = true, // Aggroed on sight
                    IsVisibleThisFrame = true
                };

                // Other characters are only tracked when interbot combat is on, and factions 3 and
                // 5 (Faction3 and ScareCrow in C_Character) never get an entry.
                if(canIgnoreLOSTest || C_NPCManager.m_Instance.m_InterbotCombat)
                {
			        if(target.m_Faction != 3 && target.m_Faction != 5)
			        {
                    	_aggroList.Add(target, newTarget);
                    }
                }
            }
        }

        _hasAggroedTargets = false;
        foreach (C_HostileTargetInfo TARGET in _aggroList.Values)
        {
            if (TARGET.IsAggroed)
            {
                _hasAggroedTargets = true;
                break;
            }
        }   
    }
    #endregion

    #region Aggro management
    private void SetNextTargetEvaluationTime()
    {
        _nextTargetEvaluationTime = Time.time + UnityEngine.Random.Range(MinimumTargetFocusTime, MaximumTargetFocusTime);
    }
    
    /// <summary>
    /// Every hit restarts the damage aggro window and records its origin; the amount is credited
    /// only to a dealer already tracked, so an untracked attacker raises HasAggro but no threat
    /// score.
    /// </summary>
    private void AddDamageAggro(C_IncomingDamageInformation damageInfo)
    {
        _damageAggroUntilTime = Time.time + RecentDamageCooldownInSeconds;
        _mostRecentDamageSource = damageInfo.Origin;

        if (damageInfo.Dealer != null)
        {
            // If the damage has been dealt by someone
            C_Character perpetrator = damageInfo.Dealer.GetComponent<C_Character>();

            if (perpetrator != null)
            {
                if (_aggroList.ContainsKey(perpetrator))
                {
                    // If the dealer of this damage is someone we know about, increase their threat weighting
                    C_HostileTargetInfo dealerTargetInfo = _aggroList[perpetrator];
                    // Each 10 damage adds 1 to the dealer's threat score.
                    dealerTargetInfo.DamageSinceLastChecked += damageInfo.DamageAmount;
                }
            }
        }
    }
    
    /// <summary>
    /// Stamps LastHeardTime on an already tracked character; null sources, player footsteps and
    /// untracked characters are ignored.
    /// </summary>
    private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
    {
        if (e.Source == null) { return; }
        if (e.Type == S_AudioSourceType.PLAYER_FOOTSTEP) { return; }

        C_Character createdSound = e.Source.GetComponent<C_Character>();

        C_HostileTargetInfo targetInfo;
        if (createdSound != null && _aggroList.TryGetValue(createdSound, out targetInfo))
        {
            targetInfo.LastHeardTime = Time.time;
        }
    }
    #endregion

    #region Target qualification

    /// <summary>
    /// Scores an entry as remaining sight cooldown plus a tenth of its damage plus a range penalty;
    /// dead entries get -1000 and unaggroed ones 0, both removed by EnsureCurrentTarget. Example
    /// with defaults: seen 5 s ago, 20 damage, 12 units away gives 10 + 2 - 3 = 9.
    /// </summary>
    private float GetThreatWeighting(C_HostileTargetInfo target)
    {
        if (target.IsDead)
        {
            return -1000;
        }

        if (!target.IsAggroed)
        {
            return 0;
        }

        // Once unseen for the whole cooldown this part is 0, so an undamaged target within
        // PreferredCombatRange scores exactly 0 and is forgotten.
        float cooldown = CombatTargetCooldownTimeInSeconds - (Time.time - target.LastSeenTime);

        if (cooldown < 0)
        {
            cooldown = 0;
        }

        float damageFactor = (target.DamageSinceLastChecked / 10);

        float distance = Vector3.Distance(transform.position, target.LastKnownPosition);
        float distanceFactor = 0;

        if (distance > MaximumCombatRange)
        {
            distanceFactor = -10;
        }
        else if (distance > PreferredCombatRange)
        {
            distanceFactor = -3;
        }

        float value = cooldown + damageFactor + distanceFactor;
        return value;
    }
    #endregion

    #region Debug

    /// <summary>
    /// Drawn when the object is selected in the editor: the current target gets a yellow sphere and
    /// line at its last known position plus red lines showing how far that lags its real position;
    /// other tracked hostiles get blue lines to their real positions.
    /// </summary>
    private void DrawAggroLines()
    {
        foreach(C_HostileTargetInfo target in _aggroList.Values)
        {
            if (target.Target != null && target.Target.enabled)
            {
                if (ReferenceEquals(target.Target, _currentTarget))
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireSphere(target.LastKnownPosition, 1);
                    Gizmos.DrawLine(gameObject.transform.position, target.LastKnownPosition);

                    Gizmos.color = Color.red;
                    Gizmos.DrawLine(target.Target.transform.position, target.LastKnownPosition);
                    Gizmos.DrawLine(gameObject.transform.position, target.Target.transform.position);
                }
                else
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(gameObject.transform.position, target.Target.transform.position);
                }
            }
        }
    }

    #endregion
	
}
