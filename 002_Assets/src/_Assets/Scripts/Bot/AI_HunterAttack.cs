/*
 * Runs a bot's combat behaviour as one state of a priority state machine driven by C_BotAICore.
 * Update runs every frame whether or not the state is active: it refills a glimpse meter and, when
 * the aggro list reports line of sight to a target, records that target and asks the bot to switch
 * to this state. Act first drains the meter as a reaction delay, then pins it at m_GlimpseTimeMin
 * and runs ProcessMovement and ProcessAction each frame. Shooting happens in two phases:
 * TryToShootCurrentTarget commits a predicted aim point and a fire time, and FireCommittedShot
 * fires when that time passes. If the target stays unseen for m_NoSightExitTime, control goes to
 * AI_HunterHunt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( C_BotAICore ) )]
[RequireComponent( typeof( C_BotAggroList ) )]
public class AI_HunterAttack : C_BasePriorityStateMachineState<C_BotAICore>
{

    /// <summary>
    /// Instantiated once in Awake. The clone's MaximumRangeForAi and OptimumRangeForAi then set
    /// this bot's aggro ranges in Start.
    /// </summary>
    public C_Gun GunPrefab;

    private C_BotAICore _bot;
	
	private C_BotAggroList _aggro;
	
	/// <summary>
	/// Set by CheckForClearance. While it is true and the bot is not moving to range, MoveToTarget
	/// walks to m_ClearanceDest and clears the flag when the path ends.
	/// </summary>
	public bool m_MovingToClearance;
	
	public float m_ClearanceWidth = 1f;
	
	public int m_MaxClearancePathLength;
	
	public Vector3 m_ClearanceDest;
	
	/// <summary>
	/// Sideways distance that PickClearanceSpot steps from the bot's position.
	/// </summary>
	public float m_ClearanceStepSize = 5f;
	
	/// <summary>
	/// Seconds without line of sight, counted in m_NotSeenFor, before ProcessMovement hands over to
	/// the hunt state.
	/// </summary>
	public float m_NoSightExitTime = 2f;
	
	/// <summary>
	/// Number of inaccurate shots left. Update refills it to m_NumBadFirstShots whenever the
	/// glimpse meter is full, and each FireCommittedShot subtracts one. With 4.0 that gives four
	/// scattered shots.
	/// </summary>
	private float m_BadFirstShotTimer;
	
	/// <summary>
	/// Only read in FireCommittedShot; Enter resets it to 0, so the strafe roll is always allowed
	/// unless something else sets it.
	/// </summary>
	public float m_StrafeCooldown;
	
	public float m_RunSpeed = 6f;
	
	public float m_RunRange = 20f;
	
	public bool m_MovingToRange;
	
	/// <summary>
	/// Time.time after which m_TargetSpot may be refreshed. Set two seconds ahead on each refresh.
	/// </summary>
	public float m_Repath;
	
	public Vector3 m_TargetSpot;


    private C_Gun _gunInstance;

    private C_AmmoOnGun _ammoInstance;

    public float MinimumShotReactionTime = 0.4f;

    public float MaximumShotReactionTime = 0.8f;

    /// <summary>
    /// Added to the reaction time once per Enter, because Enter resets _firstShot to true.
    /// </summary>
    public float FirstShotDelay = 1.0f;

    /// <summary>
    /// Closer than this, a shot is committed with zero reaction time, so the aim point gets no
    /// lead.
    /// </summary>
    public float MinimumDistanceForLeadingShots = 10f;
	
	public float m_NumBadFirstShots = 4.0f;

    public string ReloadAnimationName;


    private bool _hasCommittedShot;

    private float _committedShotTime;

    private Vector3 _committedShotTarget;

    /// <summary>
    /// Fire time plus ThresholdForLosingOutOfViewEnemies, written when a shot is committed.
    /// </summary>
    private float _committedShotAffectsOmniscienceUntil;

    private float _delayToCommittedShot;
	
	/// <summary>
	/// Zero means the next sidestep is not scheduled yet. Any other value is the Time.time after
	/// which MoveToTarget may pick a new flank point.
	/// </summary>
	public float _nextMoveTime;

    /// <summary>
    /// 1 and 2 choose opposite signs in StrafeTarget; any other value produces no sideways
    /// component.
    /// </summary>
    private int m_WhichStrafeDirection;

    private Vector3 m_FlankPoint;

    /// <summary>
    /// Until this time ProcessAction only keeps the bot facing its target. ReloadWeapon sets it.
    /// </summary>
    private float _inActionUntilTime;
	
	public bool m_HasLOS;
	
	/// <summary>
	/// Read back through WantsToBeActive. Cleared whenever the state gives up or hands over to
	/// hunting.
	/// </summary>
	public bool m_BeActive;
	
	/// <summary>
	/// Glimpse meter, kept between m_GlimpseTimeMin and m_GlimpseTimeMax. While positive the bot
	/// hesitates; the exact value m_GlimpseTimeMin marks full engagement in Act.
	/// </summary>
	public float m_GlimpseTime;
	
	public float m_NotSeenFor;
	
	private bool m_IsApproaching;
	
	public float ThresholdForLosingOutOfViewEnemies = 3f;
	
	public float MinimumDistanceMaintainedToTarget = 10f;

    public List<AudioClip> m_GlimpseBarks = new List<AudioClip> ();
	
	public List<AudioClip> m_EntryBarks = new List<AudioClip> ();
	
	public List<AudioClip> m_DuringBarks = new List<AudioClip> ();
	
	public float BarkVolume = 8.0f;
	
	public float m_DuringBarkInterval = 2.0f;
	
	public float AudioCueEffectTime = 2.0f;
	
	/// <summary>
	/// With a max of 2.0 and a reduce rate of 1.0 per second, a freshly spotted target costs about
	/// two seconds of hesitation. At the rebuild rate of 0.2 per second, refilling from 0 to 2
	/// while inactive takes ten seconds.
	/// </summary>
	public float m_GlimpseTimeMax = 2.0f;
	
	public float m_GlimpseTimeMin = -10.0f;
	
	public float m_GlimpseTimeRebuild = 0.2f;
	
	public float m_GlimpseTimeReduce = 1.0f;
	
	/// <summary>
	/// Farther than this, MoveToTarget switches to moving to range. It stops once the bot is within
	/// this value minus 5.
	/// </summary>
	public float m_RangeToApproachTo = 10.0f;
	
	public C_Character m_pCurrentTargetCharacter;
	
	public Transform gunModelParent;
	
	public string GunPositionerPath =
        "Model/Armature/mixamorig_Hips/mixamorig_Spine/mixamorig_Spine1/mixamorig_Spine2/mixamorig_RightShoulder/mixamorig_RightArm/mixamorig_RightForeArm/mixamorig_RightHand/mixamorig_RightHandIndex1/GunAnchor";
	
	private C_BotLODManager m_pC_BotLODManager;
	
	public C_BotAnimManager m_pC_BotAnimManager;
	
	/// <summary>
	/// Time.time after which CheckDuringBarks plays its next bark.
	/// </summary>
	private float m_NextDuringBark;

    //
    // Fields used by engage state for providing information to the host and the overall FSM
    //
    private bool _firstShot = true;
	
	private C_HostileTargetInfo _lastChasedTarget;
	
	private bool _reachedPositionOfLastChasedTarget;
	
	private bool _reachedFirstChasePosition;
	
	private Vector3 _targetChasePosition;

    #region Life-cycle methods

    private void Awake()
    {
        // The gun is built in Awake so that Start, which reads the clone's ranges, always finds
        // it.
        SetUpGun();
    }

    private void SetUpGun()
    {
        // Clones the gun prefab and parents it to gunModelParent. If there is no parent, it logs a
        // warning and stops before creating the visible model and muzzle flash.
        _gunInstance = Instantiate (GunPrefab) as C_Gun;
        _gunInstance.transform.parent = gunModelParent;
        _gunInstance.transform.localPosition = Vector3.zero;
        if ( gunModelParent == null )
        {
            Debug.LogWarning ( string.Format ( "{0}: no gun model parent found at the specified path.", gameObject.name ) );
            return;
        }
        
        C_EquippableItem equipable = _gunInstance.GetComponent<C_EquippableItem> ();
        // The visible model comes from the equippable's prefab, placed at its configured local
        // offset and rotation under the anchor.
        var gunModel = Instantiate ( equipable.m_EquippedModelPrefab, gunModelParent.position, gunModelParent.rotation ) as GameObject;
        gunModel.transform.parent = gunModelParent;
        gunModel.transform.localPosition = equipable.m_EquippedModelOffset;
        gunModel.transform.localEulerAngles = equipable.m_EquippedModelRotation;
        
        // The muzzle flash is taken from the visible model's children, so the flash appears on the
        // model the player sees.
        _gunInstance.MuzzleFlash = gunModel.GetComponentInChildren<vp_MuzzleFlash>();
    }

    void Start()
    {
        m_pCurrentTargetCharacter = null;
        m_MovingToClearance = false;
        m_ClearanceDest = new Vector3( 0.0f, 0.0f, 0.0f );
		m_GlimpseTime = 2.0f;
        m_HasLOS = false;
        m_BeActive = false;
		
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        m_pC_BotLODManager = GetComponent<C_BotLODManager>();
		
		
        m_MovingToRange = false;
        m_WhichStrafeDirection = 1;
        m_IsApproaching = false;
        m_Repath = 0;
        // Caps the kept distance at 90% of the gun's reach so the bot never tries to stay out of
        // its own range.
        if( MinimumDistanceMaintainedToTarget > ( _gunInstance.MaximumRangeForAi * 0.9f ) )
        {
            MinimumDistanceMaintainedToTarget = ( _gunInstance.MaximumRangeForAi * 0.9f );
        }
        _ammoInstance = _gunInstance.GetComponent<C_AmmoOnGun> ();

        // One random weight per bot scales all three aggro ranges. For example, max 40, optimum
        // 20, weight 0.75 and kept distance 10 give 30, 15 and 7.5.
        float distanceWeight = UnityEngine.Random.Range ( 0.5f, 0.95f );
        _aggro.MaximumCombatRange = _gunInstance.MaximumRangeForAi * distanceWeight;
        _aggro.PreferredCombatRange = _gunInstance.OptimumRangeForAi * distanceWeight;
        _aggro.MinimumDistanceToTarget = MinimumDistanceMaintainedToTarget * distanceWeight;
        
    }

    void Update()
    {
        // The meter refills only while this state is not active, and never above m_GlimpseTimeMax.
        if( m_BeActive == false && m_GlimpseTime < m_GlimpseTimeMax )
        {
            m_GlimpseTime += ( m_GlimpseTimeRebuild * Time.deltaTime );
        }
		
        if( m_GlimpseTime >= m_GlimpseTimeMax ) // If the target has been out of view for long enough that the % will round up to a full bar, reset the bad first shot timer so they will aim badly on the next shot
        {
            // Each frame the meter is full, the bad-shot count is restored.
            m_BadFirstShotTimer = m_NumBadFirstShots;
        }
		
        if ( _aggro.AggroedThisFrame || _aggro.HasAggro ) // this if check isn't just an optimization, some of the following code makes assumptions that the aggro state is true. Gotta be careful with optimizations.
        {
            _aggro.EnsureCurrentTarget();
            var currentTargetInfo = _aggro.CurrentTargetInformation;
            // A switch is requested only on frames with line of sight, so an aggro state without
            // sight does not pull the bot into combat.
            if ( currentTargetInfo != null && currentTargetInfo.HasLOSThisFrame )
            {
                if( !m_pCurrentTargetCharacter ) // If the current target character doesn't exist
                {
                    ChangeCurrentTarget( currentTargetInfo.Target );
                }
                else if( currentTargetInfo.Target != m_pCurrentTargetCharacter ) // If the target character has changed
                {
                    ChangeCurrentTarget( currentTargetInfo.Target );
                }
				
				
                _bot.RequestStateChange( this );
            }
        }
    }
	
	/// <summary>
	/// Resetting the meter to its maximum makes Act replay the full hesitation for each new target.
	/// </summary>
	public void ChangeCurrentTarget( C_Character pNewCharacter )
	{
		m_pCurrentTargetCharacter = pNewCharacter;
        m_GlimpseTime = m_GlimpseTimeMax; // Entering combat state or changing targets, time to gulp a hard quick breath in
	}
	
	
	
	
	
	
    #region Drawing methods

    /// <summary>
    /// Cyan sphere shows the approach range; the small sphere marks the current clearance
    /// destination.
    /// </summary>
    public override void InternalDrawGizmosSelected()
    {
        DrawCommittedShot();
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere( this.transform.position, m_RangeToApproachTo );

        if (m_MovingToClearance)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere( m_ClearanceDest, 0.5f);
        }
    }

    #endregion // Drawing methods

    #endregion // Life-cycle methods

    #region C_BaseState<C_BotAICore> overrides

    public override string StateName { get { return "Attack"; } }

    /// <summary>
    /// The priority value that the state machine compares between states.
    /// </summary>
    public override int Priority { get { return 100; } }

    public override bool WantsToBeActive { get { return m_BeActive; } }

    /// <summary>
    /// Copies this state's view and motion settings onto the bot. It barks a glimpse line if the
    /// meter still has time left, otherwise an entry line.
    /// </summary>
    public override void Enter( C_BotAICore target, string fromWhichState )
    {
        base.Enter( target, fromWhichState );
        target.CopyViewAndMotion( m_ViewAndMotion );
        target.m_AllowStrafing = true;
		m_TargetSpot = new Vector3( 0.0f, 0.0f, 0.0f );
        m_MovingToClearance = false;
        if( m_GlimpseTime > 0.0f )
        {
            target.BarkFrom( m_GlimpseBarks, BarkVolume, true );
        }
        else
        {
            _bot.BarkFrom( m_EntryBarks, BarkVolume, true );
        }
		
        // The first during-bark comes between one and two intervals from now; with an interval of
        // 2, that is 2 to 4 seconds.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range ( 0, m_DuringBarkInterval );
        _nextMoveTime = Time.time;
        _firstShot = true;
        m_BeActive = true;
        m_NotSeenFor = 0f;
        m_FlankPoint = transform.position;
        m_Repath = 0;
        m_MovingToRange = false;
        m_StrafeCooldown = 0.0f;
        // This overrides the earlier assignment, so _nextMoveTime ends at 0. The first time the
        // bot reaches the end of a path in MoveToTarget, a sidestep is scheduled 2 to 3 seconds
        // later.
        _nextMoveTime = 0;
		Debug.Log("进入战斗状态");
    }

    public override void Exit( C_BotAICore target, string toWhichState )
    {
        base.Exit ( target, toWhichState );
        // Puts the idle animation back to variant 0 when leaving combat.
        m_pC_BotAnimManager.SetAnimatorInt( "WhichIdle", 0 );
		Debug.Log("退出战斗状态");
    }

    public override void Act( C_BotAICore botAi )
    {
		
		
        _aggro.EnsureCurrentTarget();
        bool hasLosThisFrame = false;
        var currentTargetInfo = _aggro.CurrentTargetInformation;
        if( currentTargetInfo != null )
        {
            hasLosThisFrame = currentTargetInfo.HasLOSThisFrame;
        }
		
        // Exact equality with m_GlimpseTimeMin is the engaged marker; Act itself sets that value
        // when the meter crosses zero with sight.
        if( m_GlimpseTime == m_GlimpseTimeMin )
        {
            _bot.m_pCharacter.m_StateIndicator = 2;
            ProcessMovement ( botAi );
            ProcessAction ( botAi ); // take action
            CheckDuringBarks();
			
            if( m_MovingToClearance )
            {
                Debug.DrawLine( transform.position, m_ClearanceDest, Color.blue );
            }
        }
        else
        {
            // Otherwise the meter drains each frame. While it stays positive, the bot stands still
            // and looks at the last known position.
            m_GlimpseTime -= m_GlimpseTimeReduce * Time.deltaTime;
			
            if( m_GlimpseTime > 0.0f )
            {
                if( currentTargetInfo != null)
                {
                    _bot.m_DesiredFacingDirection = currentTargetInfo.LastKnownPosition - transform.position;
                }
                _bot.m_pCharacter.m_StateIndicator = 1;
                _bot.m_pC_BotNavigator.StopFollowingPath();
                _bot.m_pC_BotNavigator.m_HasReachedPathEnd = true;
            }
			
            // When the meter first drops below zero, the bot drops out of combat if it cannot see
            // the target. If it can see the target, the meter is pinned, a spotting is counted,
            // and the next during-bark is set three seconds away.
            if( m_GlimpseTime < 0.0f && m_GlimpseTime != m_GlimpseTimeMin)
            {
                if( !hasLosThisFrame )
                {
                    m_BeActive = false;
                }
                else
                {
                    m_GlimpseTime = m_GlimpseTimeMin;
                    ++C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted;
                    _bot.BarkFrom( m_EntryBarks, BarkVolume, true );
                    m_NextDuringBark = Time.time + 3;
                }
            }
        }
    }
    #endregion // C_BaseState<C_BotAi> overrides
	
    /// <summary>
    /// Casts two rays from half a unit below the eye, offset 0.75 units to each side, toward
    /// targetPos. A side counts as not clear only when its ray's first hit within 500 units is the
    /// player's collider. A clear side sends the bot toward the opposite offset via
    /// PickClearanceSpot.
    /// </summary>
    public void CheckForClearance( Vector3 targetPos )
    {
        Vector3 myLoc = _bot.m_EyeTransform.position;
        myLoc.y -= 0.5f;
        Vector3 rayOrigin;
        Vector3 directionToTarget;
        bool needClearance = false;
        RaycastHit hit;
        float checkRadius = 0.75f;
        rayOrigin = myLoc;
        directionToTarget = targetPos - rayOrigin;
		
        bool clearRight = true;;
        bool clearLeft = true;
        // Now check right
        rayOrigin = myLoc;
        rayOrigin += ( -transform.right * checkRadius );
        directionToTarget = targetPos - rayOrigin;
		
        if( Physics.Raycast( rayOrigin, directionToTarget, out hit, 500 ) )
        {
            if( hit.collider == C_FPSPlayer.m_Instance.collider )
            {
                clearRight = false;
                Debug.DrawLine( rayOrigin, hit.point, Color.blue );
            }
        }
		
        // Now check left
        rayOrigin = myLoc;
        rayOrigin += ( transform.right * checkRadius );
        directionToTarget = targetPos - rayOrigin;
		
        if( Physics.Raycast( rayOrigin, directionToTarget, out hit, 500 ) )
        {
            if( hit.collider == C_FPSPlayer.m_Instance.collider )
            {
                clearLeft = false;
                Debug.DrawLine( rayOrigin, hit.point, Color.blue );
            }
        }
		
        // Pick a side
        if( clearRight )
        {
            PickClearanceSpot( transform.right );
        }
		
        // If both sides are clear, this second call overwrites the destination, so the step goes
        // toward -transform.right.
        if( clearLeft )
        {
            PickClearanceSpot( -transform.right );
        }

        if( clearRight || clearLeft )
        {
            m_MovingToClearance = true;
        }
    }
	
    /// <summary>
    /// Flattens the direction and steps m_ClearanceStepSize units from the bot's position. With a
    /// step of 5 and transform.right as the direction, the destination is five units to the bot's
    /// right.
    /// </summary>
    public void PickClearanceSpot( Vector3 direction )
    {
        direction.y = 0;
        m_ClearanceDest = transform.position;
        m_ClearanceDest += ( direction * m_ClearanceStepSize );
        _bot.m_pC_BotNavigator.ClampVectorToNearestValidNode( m_ClearanceDest );
    }
	
    public void CheckDuringBarks()
    {
        if( Time.time > m_NextDuringBark )
        {
			_bot.BarkFrom( m_DuringBarks, BarkVolume, false );
			m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range ( 0, m_DuringBarkInterval );
		}
    }

    #region Action processing methods

    /// <summary>
    /// Checks run in a fixed order: stop a finished reload animation, hold during an action window,
    /// reload an empty clip, fire a pending committed shot, and otherwise try to commit a new shot.
    /// Reloading, firing and committing run only while the LOD manager reports the bot as visible.
    /// </summary>
    private void ProcessAction( C_BotAICore botAi )
    {
        using ( new ProfilerSample ( "Combat.ProcessAction()", botAi.m_myGameObject ) )
        {
            // This only clears m_BeActive; the rest of the method still runs this frame.
            if ( _aggro.CurrentTarget == null )
            {
                m_BeActive = false;
            }
            if ( _inActionUntilTime < Time.time )
            {
                botAi.StopAnimation ( ReloadAnimationName );
            }

            if ( _inActionUntilTime > Time.time )
            {

                using ( new ProfilerSample ( "In-action", botAi.m_myGameObject ) )
                {
                    // Keep facing the target while in-action
                    if ( _aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame )
                    {
                        botAi.m_DesiredFacingDirection = _aggro.VectorToCurrentTarget;
                    }
                    return;
                }
            }

            if ( _ammoInstance != null && _ammoInstance._currentAmmo == 0 )
            {
                using ( new ProfilerSample ( "Reload", botAi.m_myGameObject ) )
                {
                    if( m_pC_BotLODManager.m_IsVisible == true )
                    {
                        ReloadWeapon ( botAi );
                    }
                }
            }
            else if ( _hasCommittedShot )
            {
                // Has already committed a shot and started the animations, so just wait for it to be completed.
                // While waiting, face the target.
                using ( new ProfilerSample ( "等待蓄力一击", botAi.m_myGameObject ) )
                {
                    botAi.m_DesiredFacingDirection = _committedShotTarget - transform.position;
                }

                // The shot hasn't been taken yet and it is time to do so: take it.
                if ( _committedShotTime < Time.time )
                {
                    using ( new ProfilerSample ( "发射蓄力一击", botAi.m_myGameObject ) )
                    {
                        if( m_pC_BotLODManager.m_IsVisible == true )
                        {
                            FireCommittedShot ( botAi );
                        }
                    }
                }
            }
            else if ( _aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame )
            {
                // Compares squared lengths. A 30-unit gun range means a squared distance below
                // 900.
                if ( _aggro.VectorToCurrentTargetsLastKnownPosition.sqrMagnitude < Math.Pow ( _gunInstance.MaximumRangeForAi, 2 ) )	
                {
                    using ( new ProfilerSample ( "尝试射击", botAi.m_myGameObject ) )
                    {
                        if( m_pC_BotLODManager.m_IsVisible == true )
                        {
                            TryToShootCurrentTarget ( botAi );
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// m_NotSeenFor counts seconds without sight and resets on any frame with sight. Without target
    /// information, the bot heads for the most recent damage source if there is one.
    /// </summary>
    private void ProcessMovement( C_BotAICore botAi )
    {
        using ( new ProfilerSample ( "Combat.ProcessMovement()", botAi.m_myGameObject ) )
        {
            var aggro = _aggro.CurrentTargetInformation;
            if (aggro != null)
            {
                m_HasLOS = aggro.HasLOSThisFrame;
                if( aggro.HasLOSThisFrame )
                {
                    m_NotSeenFor = 0.0f;
                }
                else
                {
                    m_NotSeenFor += ( 1.0f * Time.deltaTime );
                }
                if( m_NotSeenFor < m_NoSightExitTime )
                {
                    MoveToTarget( aggro );
                }
                else
                {
                    MoveToHuntState( aggro.Target.gameObject );
                }
            } 
            else if ( _aggro.HasRecentDamageSource ) 
            {
                SetMovementTowardLastSourceOfDamage();
            }
        }
    }

    /// <summary>
    /// Aims at the live position when the target's GameObject is active, otherwise at the last
    /// known position. The bot then either closes to range, steps aside for clearance, or sidesteps
    /// near the target.
    /// </summary>
    private void MoveToTarget( C_HostileTargetInfo aggro )
    {
        Vector3 vectorToTarget;
        if (aggro.Target.gameObject.active)
        {
            vectorToTarget = aggro.Target.transform.position - transform.position;
        }
        else
        {
            vectorToTarget = aggro.LastKnownPosition - transform.position;
        }
        _bot.m_DesiredFacingDirection = vectorToTarget;

        float currentDistance = vectorToTarget.magnitude;
        _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
        // Moving to range starts beyond m_RangeToApproachTo (10 by default) and ends within 5. The
        // gap keeps the bot from toggling at the boundary.
        if( currentDistance > m_RangeToApproachTo && !m_MovingToRange )
        {
            m_MovingToRange = true;
            m_MovingToClearance = false;
            _bot.m_pC_BotNavigator.StopFollowingPath();
        }

        if( !m_MovingToRange && m_MovingToClearance)
        {
            _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
            _bot.m_pC_BotNavigator.NavigateTowards( m_ClearanceDest, m_ViewAndMotion.m_PathNodeHug );

            if( _bot.m_pC_BotNavigator.m_HasReachedPathEnd )
            {
                m_MovingToClearance = false;
            }
            return;
        }
        else if( m_MovingToRange )
        {
            if( currentDistance > m_RunRange )
            {
                _bot.m_DesiredMovementSpeed = m_RunSpeed;
            }

            if( currentDistance > ( m_RangeToApproachTo - 5.0f ) )
            {
                // The chase point is refreshed at most every two seconds, so the navigator is not
                // re-targeted every frame.
                if( m_Repath < Time.time)
                {
                    m_TargetSpot = aggro.Target.transform.position;
                    m_Repath = Time.time + 2;
                }
				
                _bot.m_pC_BotNavigator.NavigateTowards( m_TargetSpot, m_ViewAndMotion.m_PathNodeHug );
            }
            else
            {
                m_MovingToRange = false;
                _bot.m_pC_BotNavigator.StopFollowingPath();
            }
            m_pC_BotAnimManager.SetAnimatorInt( "WhichIdle", 0 );
        }
		
		
        if ( !m_MovingToRange )
        {
            if( !m_MovingToClearance ) // If we're not already trying to get clearance
            {
                CheckForClearance( aggro.LastKnownPosition ); // Check for a line of sight that isn't on the player (this is the better option)
            }

            _bot.m_AllowStrafing = true;
            m_pC_BotAnimManager.SetAnimatorInt( "WhichIdle", 1 );
            _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
			
            // A new flank point is chosen only once a time is scheduled, that time has passed, and
            // the previous path has finished.
            if( _nextMoveTime != 0 && Time.time > _nextMoveTime && _bot.m_pC_BotNavigator.m_HasReachedPathEnd )
            {
                Vector3 temp = aggro.Target.transform.position;
                m_FlankPoint = PickSideStepPoint( temp );
                _bot.m_pC_BotNavigator.NavigateTowards( m_FlankPoint, m_ViewAndMotion.m_PathNodeHug );
                _nextMoveTime = 0;
            }
			
            // After each finished path with nothing scheduled, the next sidestep is set 2 to 3
            // seconds ahead.
            if ( _bot.m_pC_BotNavigator.m_HasReachedPathEnd && _nextMoveTime == 0 )
            {
                _nextMoveTime = Time.time + UnityEngine.Random.Range ( 2.0f, 3.0f );
            }
			
            if( !_bot.m_pC_BotNavigator.m_HasReachedPathEnd )
            {
                _bot.m_pC_BotNavigator.NavigateTowards( m_FlankPoint, m_ViewAndMotion.m_PathNodeHug );
                _bot.m_DesiredFacingDirection = vectorToTarget;
            }
        }
    }

    /// <summary>
    /// Takes the angle of the target-to-bot vector in the XZ plane and turns it 90 degrees either
    /// way. Range(0,100) on ints yields 0 to 99, so the added turn has a 49 in 100 chance. The
    /// point lies 5 units from the bot at that angle and keeps the input's y. For a target on the
    /// bot's +x side the angle is π; adding 90 degrees gives a point 5 units toward -z.
    /// </summary>
    private Vector3 PickSideStepPoint( Vector3 inputvector )
    {
        Vector3 flatVectorToTarget = ( transform.position - inputvector );
        float thetaForTarget = Mathf.Atan2( flatVectorToTarget.z, flatVectorToTarget.x );
        Vector3 flankPoint = inputvector;

        float ninetyDegrees = (float)Math.PI/2;

        if ( UnityEngine.Random.Range(0,100) > 50)
        {
            thetaForTarget += ninetyDegrees;
        }
        else
        {
            thetaForTarget -= ninetyDegrees;
        }
        float flatDistanceToTarget = UnityEngine.Random.Range ( 2.0f, 3.0f );
        flatDistanceToTarget = 5;
        flankPoint.x = transform.position.x + ( flatDistanceToTarget * Mathf.Cos ( thetaForTarget ) );
        flankPoint.z = transform.position.z + ( flatDistanceToTarget * Mathf.Sin ( thetaForTarget ) );
		
        return flankPoint;
    }

    /// <summary>
    /// Atan2(x, z) measures the heading from +z, and adding 90 degrees gives its perpendicular. For
    /// example, input (0,0,1) with direction 1 yields (1,0,0). The input's y is kept before
    /// normalizing.
    /// </summary>
    private Vector3 StrafeTarget( Vector3 inputvector )
    {
        float thetaForTarget = Mathf.Atan2( inputvector.x, inputvector.z );

        thetaForTarget += (float)Math.PI/2;

        if( m_WhichStrafeDirection == 1 )
        {
            inputvector.x = 1.0f * Mathf.Sin( thetaForTarget );
            inputvector.z = 1.0f * Mathf.Cos( thetaForTarget );
        }
        else if( m_WhichStrafeDirection == 2 )
        {
            inputvector.x = -1.0f * Mathf.Sin( thetaForTarget );
            inputvector.z = -1.0f * Mathf.Cos( thetaForTarget );
        }
        else
        {
            inputvector.x = inputvector.z = 0;
        }

        return inputvector.normalized;
    }
	
    /// <summary>
    /// Expects an AI_HunterHunt component on the same GameObject. Clearing m_BeActive lets the
    /// state machine leave this state.
    /// </summary>
    private void MoveToHuntState( GameObject target )
    {
		Debug.Log("移动到免受攻击的狩猎状态");
        m_pC_BotAnimManager.SetAnimatorInt( "WhichIdle", 0 );
        m_BeActive = false;
        GetComponent<AI_HunterHunt>().StartHunting();

    }

    /// <summary>
    /// Refills to the full clip, plays the reload animation over the reload time, and blocks other
    /// actions until then. ProcessAction stops the animation afterward.
    /// </summary>
    private void ReloadWeapon( C_BotAICore botAi )
    {
        _ammoInstance.Reload ( _ammoInstance.MaximumClipSize, false );
        botAi.PlayAnimation ( ReloadAnimationName, _ammoInstance.ReloadTimeInSeconds );
        _inActionUntilTime = Time.time + _ammoInstance.ReloadTimeInSeconds;
    }



    /// <summary>
    /// Commits only if the gun can be used along the ray, the target is inside the view cone, and
    /// the first thing the ray hits is the target's collider object. The ray has no length limit.
    /// </summary>
    private void TryToShootCurrentTarget( C_BotAICore botAi )
    {
        using ( new ProfilerSample ( "Combat.TryToShootCurrentTarget()", botAi.m_myGameObject ) )
        {
            var casterPosition = transform.position;
            var notDamagingCasterPosition = _aggro.gameObject.transform.position;
            var directionToTargetAsRay = new Ray ( transform.position, _aggro.VectorToCurrentTarget );

            if ( _gunInstance.CanUse ( directionToTargetAsRay ) )
            {
                var angleBetweenFacingDirectionAndTarget = Vector3.Angle ( transform.forward, _aggro.VectorToCurrentTarget );
                // Will shoot only if the target is within the view cone
                if ( angleBetweenFacingDirectionAndTarget < m_ViewAndMotion.m_ViewConeAngleInDegrees )
                {
                    var hit = new RaycastHit ();
                    if ( Physics.Raycast ( directionToTargetAsRay, out hit ) == true && hit.transform.gameObject == _aggro.CurrentTarget.ColliderGameObject )
                    {
                        _hasCommittedShot = true;
						float reactionTime;
						
						if ( _aggro.VectorToCurrentTarget.sqrMagnitude < MinimumDistanceForLeadingShots * MinimumDistanceForLeadingShots )
						{
							Debug.Log( string.Format( "{0}:已到立刻射击的距离了", gameObject.name ) );
							reactionTime = 0.0f;
							_firstShot = false;
						}
						else
						{
							// Farther than the lead distance, the reaction time is random between
							// 0.4 and 0.8 seconds by default; the first shot adds 1.0 more.
							reactionTime = UnityEngine.Random.Range ( MinimumShotReactionTime, MaximumShotReactionTime );

							if ( _firstShot )
							{
								reactionTime += FirstShotDelay;
								_firstShot = false;
							}
                        }
						
                        _committedShotTime = Time.time + reactionTime;
						_delayToCommittedShot = reactionTime;
                        _committedShotAffectsOmniscienceUntil = _committedShotTime + ThresholdForLosingOutOfViewEnemies;
                        var aggro = _aggro.CurrentTargetInformation;
						
						// aggro.LastKnownDirection = 预判方向
						_committedShotTarget = aggro.LastKnownPosition + aggro.LastKnownDirection * ( aggro.LastKnownVelocity * reactionTime );
                        // Flattened to the bot's height while waiting; FireCommittedShot restores
                        // the target's last known height just before firing.
                        _committedShotTarget.y = transform.position.y;
                    }
                }
            }
        }
    }

    private void FireCommittedShot( C_BotAICore botAi )
    {
        if ( _aggro.CurrentTargetInformation != null )
        {
            _committedShotTarget.y = _aggro.CurrentTargetInformation.LastKnownPosition.y;
        }
		
		// Each bad shot moves the aim point by up to 5 units on every axis.
		if( m_BadFirstShotTimer > 0.0f )
		{
			_committedShotTarget += new Vector3( UnityEngine.Random.Range( -5.0f, 5.0f ),
			                                     UnityEngine.Random.Range( -5.0f, 5.0f ),
			                                     UnityEngine.Random.Range( -5.0f, 5.0f ) );
			
			--m_BadFirstShotTimer;
		}
		
        var ray = new Ray ( transform.position, VectorToCommittedTargetPosition );
        _gunInstance.Use ( ray, this.gameObject );

        _hasCommittedShot = false;
        // Clears the commitment so the next ProcessAction can try a new shot.
        botAi.m_DesiredFacingDirection = VectorToCommittedTargetPosition;
		
		// Roughly a 1 in 2 chance of strafing after shooting
        if( m_StrafeCooldown <= 0.0f && UnityEngine.Random.Range(0,100) > 50 )
        {
            // Start new random strafe delay
            _nextMoveTime = 0;
        }
    }

    private void DrawCommittedShot()
    {
        if ( _hasCommittedShot )
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine ( transform.position, _committedShotTarget );
            Gizmos.DrawSphere ( _committedShotTarget, 0.5f );
        }
    }

    /// <summary>
    /// _nextMoveTime is set to the current time, so the next finished path in MoveToTarget allows a
    /// sidestep right away.
    /// </summary>
    private void SetMovementTowardLastSourceOfDamage()
    {
        _bot.m_pC_BotNavigator.NavigateTowards ( _aggro.MostRecentDamageSource, m_ViewAndMotion.m_PathNodeHug );
        _nextMoveTime = Time.time;  // no need for much randomization, the AI will be close anyway
    }

    /// <summary>
    /// Not normalized, so its length is the distance to the committed aim point.
    /// </summary>
    private Vector3 VectorToCommittedTargetPosition
    {
        get
        {
            return ( _committedShotTarget - transform.position );
        }
    }

    #endregion // Action processing methods
}
