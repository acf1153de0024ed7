/*
 * Runs the rider's combat state. Update watches the aggro list and asks the bot core to switch
 * into this state once a faction-0 target is in sight, and Act then runs a glimpse countdown
 * before committing to the attack. While attacking, ProcessMovement turns toward the target,
 * checks for being stuck and tracks how long the target has gone unseen, and MoveToTarget charges,
 * approaches or strikes. A strike, a caged target that cannot shoot, or getting stuck each set
 * m_BeActive false, start the cooldown in m_NextAttackTime and hand over to AI_RiderRetreat, while
 * a second without sight hands over to AI_HunterHunt. m_GlimpseTime carries over between
 * engagements, with -10 marking the attack phase.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start fetches both components with GetComponent, so having Unity add them keeps _bot and _aggro
/// from being null.
/// </summary>
[RequireComponent(typeof(C_BotAggroList))]
[RequireComponent(typeof(C_BotAICore))]

public class AI_RiderAttack : C_BasePriorityStateMachineState<C_BotAICore>
{
    /*======== INSPECTOR SETTINGS ========*/
    //paths
    public float ThresholdForLosingOutOfViewEnemies = 3.0f;
    /// <summary>
    /// Beyond this distance MoveToTarget charges at full speed; inside it the navigator path is
    /// dropped and the rider either approaches or strikes.
    /// </summary>
    public float m_PathToRange = 10.0f;
    public float m_AttackHeight = 2.0f;

    //Sounds
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();
    public float BarkVolume = 8.0f;
    /// <summary>
    /// During barks are spaced a random m_DuringBarkInterval to twice that apart; with 2.0 that is
    /// 2 to 4 seconds.
    /// </summary>
    public float m_DuringBarkInterval = 2.0f;
    public float m_AIBarkVolume = 100f;

    /*======== FSM IMPLEMENTATION ========*/


    //These variables will be accessed and set by the parent handler depending on what the current state is and how
    //badly this state needs to fight to take control
    public Vector3 m_CurrentDest = new Vector3();
    public float m_RepathTime = 0.0f;
    /// <summary>
    /// Glimpse timer: Update refills it at 0.2 per second up to 2 while the state is inactive, Act
    /// drains it at 1 per second, and Act pins it to exactly -10 once the glimpse ends with the
    /// target in sight; that sentinel is what Act tests to run the attack.
    /// </summary>
    public float m_GlimpseTime = 0.0f;//only while this is negative are we attacking
    /// <summary>
    /// Seconds added to Time.time in m_NextAttackTime whenever an engagement ends by a strike, a
    /// caged target or getting stuck.
    /// </summary>
    public float m_AttackCooldown = 0.0f;
    /// <summary>
    /// Until Time.time passes this, Update keeps the state inactive and neither refills the glimpse
    /// nor requests control.
    /// </summary>
    public float m_NextAttackTime = 0.0f;
    public float m_KnockDownTime = 0.0f; 
    public float m_AttackDmg = 0.0f;
    /// <summary>
    /// Accumulates frame time in ProcessMovement; each time it passes one second, the current
    /// position is compared with m_LastPos.
    /// </summary>
    public float m_StuckTimer = 0.0f;
    public Vector3 m_LastPos = new Vector3();
    public Vector3 m_FyingDest = new Vector3();
    /// <summary>
    /// Must be assigned, because every path that ends an attack calls StartRetreat on it.
    /// </summary>
    public AI_RiderRetreat m_pAI_RiderRetreat = null;

    private C_BotAICore _bot = null;          //Our main AI object
    private C_BotAggroList _aggro = null;     //our aggro list
    public bool m_HasLOS = false;
    public bool m_BeActive = false;          //Will be TRUE when we want to be doing the combat state rather than normal behaviours
    /// <summary>
    /// Seconds since the current target was last in sight; reaching one second hands the chase over
    /// to the hunt state.
    /// </summary>
    public float m_NotSeenFor = 0.0f;
    public bool m_InBiteRange = false;                 //in range - and should be attacking. Can lose LOS occasionally if this is true
    /// <summary>
    /// Set by a strike and cleared only by Enter or Start; while true, ProcessMovement skips the
    /// stuck and sight checks, GotStuck does nothing and MoveToTarget cannot strike again.
    /// </summary>
    public bool m_Pinning = false;
    public AudioClip m_ImpactBark = null;

    private float m_NextDuringBark = 0f;
    private C_HostileTargetInfo _lastChasedTarget = null;
    private bool _reachedPositionOfLastChasedTarget = false;
    private bool _reachedFirstChasePosition = false;
    private Vector3 _targetChasePosition = new Vector3();
    //INIT
    void Start()
    {
        m_HasLOS = false;
        m_BeActive = false;
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();
        m_NextAttackTime = 0.0f;
        m_Pinning = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Increment the timer that determines how long the hunters glimpse for
        if (m_NextAttackTime > Time.time)
        {
            // During the cooldown the state withdraws its claim every frame, so a strike does not
            // immediately retrigger an attack.
            m_BeActive = false;
            return;
        }
        if (!m_BeActive && m_GlimpseTime < 2.0f)
        {
            // Refilling from the -10 attack sentinel is slow: at 0.2 per second it takes 50
            // seconds to climb back to 0, and another 10 seconds to reach the cap of 2.
            m_GlimpseTime += 0.2f * Time.deltaTime;
        }

        //If we are being shot at, and don't already have LOS, enter with a glimpse, else attack
        if (_aggro.AggroedThisFrame || _aggro.HasAggro)
        {
            // Makes the aggro list pick a current target before its information is read.
            _aggro.EnsureCurrentTarget();

            C_HostileTargetInfo aggro = _aggro.CurrentTargetInformation;
            if (aggro != null)
            {
                // Only targets whose m_Faction is 0 can pull the rider into combat; any other
                // faction ends this frame's check.
                if(aggro.Target.m_Faction != 0)
                    return;
                Debug.DrawLine(transform.position, aggro.Target.transform.position, Color.blue);


                if (aggro.HasLOSThisFrame)
                {
                    Debug.DrawLine(transform.position, aggro.Target.transform.position, Color.red);

                    // Control is requested only on a frame with line of sight; Enter then sets
                    // m_BeActive, which WantsToBeActive reports.
                    _bot.RequestStateChange(this);
                }
            }
        }
    }

    /*======== STATEMACHINESTATE OVERRIDDEN FUNCTIONS ========*/
    public override string StateName { get { return "Attack"; } }
    /// <summary>
    /// Retreat returns 200 and Death 1000, both above this state, while Idle returns 1.
    /// </summary>
    public override int Priority { get { return 100; } }

    public override bool WantsToBeActive { get { return m_BeActive; } }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;//HUNTERS CANNOT STRAFE
        m_StuckTimer = 0;
        // Resetting the stuck baseline here stops movement made before entry from affecting the
        // first stuck check.
        m_LastPos = transform.position;

        //Determine if we need to Glimpse or straight up attack - glimpse takes time, and is paused in p1
        if (m_GlimpseTime > 0)
        {
            // A positive glimpse time means a fresh sighting: the rider barks and then spends its
            // first Act frames staring before it attacks.
            target.BarkFrom(m_GlimpseBarks, BarkVolume, true);
        }
        else
        {
            // A value at or below 0, such as one still rising from -10 after a recent fight, skips
            // the glimpse bark and counts a spotting in the game stats instead.
            C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted++;
        }

            // The first during bark comes one to two intervals after entry.
            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
        m_BeActive = true;
        m_NotSeenFor = 0.0f; 
        m_RepathTime = Time.time;
        m_InBiteRange = false;
        // Sight, range and pinning flags are reset so nothing from the previous engagement carries
        // into this one.
        m_Pinning = false;
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);
        Debug.Log("退出战斗状态");
    }

    /// <summary>
    /// Runs each frame while the state is in control; the glimpse is not refilled here, because
    /// Update only does that while m_BeActive is false.
    /// </summary>
    public override void Act(C_BotAICore botAi)
    {
        _aggro.EnsureCurrentTarget();

        bool hasLOS = false;
        C_HostileTargetInfo aggro = _aggro.CurrentTargetInformation;
        if (aggro != null)
            hasLOS = aggro.HasLOSThisFrame;

        //IF the glimpse is over, we are attacking
        if (m_GlimpseTime == -10f)
        {
            // Once m_GlimpseTime is exactly -10, every frame runs the attack phase: indicator 2,
            // movement, the no-target check and the during barks.
            _bot.m_pCharacter.m_StateIndicator = 2;//combat
            ProcessMovement(botAi);
            ProcessAction(botAi);
            CheckDuringBarks();
            return;
        }

        //glimpsing
        m_GlimpseTime -= (1.0f) * Time.deltaTime;

        // Example: entering with m_GlimpseTime at 2 gives about two seconds of facing the last
        // known position under indicator 1 before the timer crosses 0.
        if (m_GlimpseTime > 0)
        {
            if (aggro != null)
                _bot.m_DesiredFacingDirection = (aggro.LastKnownPosition - transform.position);

            _bot.m_pCharacter.m_StateIndicator = 1;//glimpse

        }
        //else attack
        if (m_GlimpseTime < 0 && m_GlimpseTime != -10f)
        {
            // If the glimpse runs out without sight, the state gives up; if it runs out with
            // sight, the timer snaps to the -10 sentinel so later frames take the attack branch
            // above.
            if (!hasLOS)
            {
                //We have glimpsed, but without LOS
                Debug.Log("丢失目标LOS，无法看见");
                m_BeActive = false;
            }
            else
            {
                //glimpse is done, and we have LOS
                m_GlimpseTime = -10f;

                _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
                m_NextDuringBark = Time.time + 5.0f; //give a few seconds after the entry bark before we start talking again

            }
        }

    }

    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);

            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
        }
    }


    //Actually attack
    private void ProcessAction(C_BotAICore botAi)
    {
        // Drops out of combat as soon as the aggro list has no current target.
        using (new ProfilerSample("Combat.ProcessAction()", botAi.m_myGameObject))
        {
            //if we have no aggro - bugger off
            if (_aggro.CurrentTarget == null)
            {
                //lose aggro
                m_BeActive = false;
            }
        }
    }

    /// <summary>
    /// Facing is set first so that it still applies when pinning, stuck handling or a hand-off
    /// returns early.
    /// </summary>
    private void ProcessMovement(C_BotAICore botAi)
    {
        using (new ProfilerSample("Combat.ProcessMovement()", botAi.m_myGameObject))
        {
            C_HostileTargetInfo aggro = _aggro.CurrentTargetInformation;
            if (aggro != null)
            {
                //First, turn to the player
                Vector3 direction = new Vector3();

                //if player is visible, prefer direct target acquisition
                if (aggro.Target.gameObject.active)
                {
                    // An inactive target GameObject is treated as not visible, so the rider faces
                    // the target's last known position instead.
                    direction = aggro.Target.transform.position - transform.position;
                }
                else//otherwise, go toward the last known position
                {
                    direction = aggro.LastKnownPosition - transform.position;
                }

                _bot.m_DesiredFacingDirection = direction;

                // While pinning, MoveToTarget still steers the rider, but the stuck timer and
                // m_NotSeenFor are not updated.
                if (m_Pinning)
                {
                    //we are pinning, just look at damage sources
                    MoveToTarget(aggro);
                    return;
                }

                //Second, unstick ourselves
                m_StuckTimer += Time.deltaTime;
                // Example: if after 1.02 s the rider is 0.6 units from m_LastPos, it counts as
                // stuck and retreats; at 3 units away the baseline just moves to the current
                // position.
                if (m_StuckTimer > 1.0f)
                {
                    m_StuckTimer = 0.0f;
                    //check position

                    if (Vector3.Distance(m_LastPos, transform.position) < 1.0f)
                    {
                        m_LastPos = transform.position;
                        GotStuck();
                        return;
                    }
                    else
                    {
                        m_LastPos = transform.position;
                    }
                }

                //Then, determine if we have LOS
                m_HasLOS = aggro.HasLOSThisFrame;
                if (aggro.HasLOSThisFrame)
                {
                    m_NotSeenFor = 0.0f;
                }
                else
                {
                    m_NotSeenFor += (1.0f) * Time.deltaTime;
                }

                //Lastly, move to it based on whether we have LOS
                if (m_NotSeenFor < 1.0f)
                {
                    // Under one second of lost sight the rider keeps pursuing, which tolerates
                    // brief occlusion; at 1.0 the chase passes to AI_HunterHunt.
                    MoveToTarget(aggro);
                }
                else
                {
                    if (!m_Pinning)
                    {
                        //do the hunt state instead
                        MoveToHuntState(aggro.Target.gameObject);
                    }
                }

            }
            else
            {
                if (_aggro.HasRecentDamageSource)
                {
                    // With no current target but a recent hit, the rider navigates toward where
                    // the damage came from.
                    SetMovementTowardLastSourceOfDamage();
                }
            }
        }
    }


    /// <summary>
    /// Casts five rays from half a unit below the eye: one from that point and four offset 0.75
    /// along the rider's up, down, left and right axes, each aimed at targetPos with a 500-unit
    /// reach. It reports sight only when all five first hit the player's collider, so any partial
    /// cover fails; the debug lines are magenta for hits and red for blocks.
    /// </summary>
    private bool HasDirectLineWide(Vector3 targetPos)
    {
        Vector3 pos = _bot.m_EyeTransform.position;
        pos.y -= 0.5f;
        int hitCount = 0;
        Vector3 direction;
        bool losYes = false;

        float halfWidth = 0.75f;

        RaycastHit hit;

        //check 5 rays

        //straight forward
        Vector3 startPos = pos;
        direction = targetPos - startPos;

        if (Physics.Raycast(startPos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hitCount++;
                Debug.DrawLine(startPos, hit.point, Color.magenta);
            }
            else
                Debug.DrawLine(startPos, hit.point, Color.red);
        }

        ///////////////////////

        //up
        startPos = pos;
        startPos += (transform.up * halfWidth);
        direction = targetPos - startPos;

        if (Physics.Raycast(startPos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hitCount++;
                Debug.DrawLine(startPos, hit.point, Color.magenta);
            }
            else
                Debug.DrawLine(startPos, hit.point, Color.red);

        }


        ///////////////////////

        //down
        startPos = pos;
        startPos += (-transform.up * halfWidth);
        direction = targetPos - startPos;

        if (Physics.Raycast(startPos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hitCount++;
                Debug.DrawLine(startPos, hit.point, Color.magenta);
            }
            else
                Debug.DrawLine(startPos, hit.point, Color.red);

        }

        ///////////////////////

        //left
        startPos = pos;
        startPos += (-transform.right * halfWidth);
        direction = targetPos - startPos;

        if (Physics.Raycast(startPos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hitCount++;
                Debug.DrawLine(startPos, hit.point, Color.magenta);
            }
            else
                Debug.DrawLine(startPos, hit.point, Color.red);
        }


        ///////////////////////

        //right
        startPos = pos;
        startPos += (transform.right * halfWidth);
        direction = targetPos - startPos;

        if (Physics.Raycast(startPos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hitCount++;
                Debug.DrawLine(startPos, hit.point, Color.magenta);
            }
            else
                Debug.DrawLine(startPos, hit.point, Color.red);

        }

        if (hitCount >= 5)
            losYes = true;

        Debug.Log("马能看到" + hitCount + "玩家5分");
        return (losYes);
    }

    /// <summary>
    /// Single-ray check from eye height above the pivot; true only if the first collider hit within
    /// 500 units belongs to the player.
    /// </summary>
    private bool HasDirectLine(Vector3 targetPos)
    {
        Vector3 pos = transform.position;
        pos.y += _bot.m_EyepointYOffset;
        Vector3 direction = targetPos - pos;
        bool hasLOS = false;

        RaycastHit hit;
        if (Physics.Raycast(pos, direction, out hit, 500))
        {
            if (hit.collider == C_FPSPlayer.m_Instance.collider)
            {
                hasLOS = true;
            }
        }

        return (hasLOS);
    }

    /// <summary>
    /// Acts by distance to the target, or to its last known position if the target object is
    /// inactive: beyond m_PathToRange it charges, inside that range the path is dropped, above 2
    /// units it approaches, and at 2 or less it strikes once.
    /// </summary>
    private void MoveToTarget(C_HostileTargetInfo aggro)
    {
        Vector3 direction = new Vector3();

        //Direct pursuit, or toward the last known position
        if (aggro.Target.gameObject.active)
        {
            direction = aggro.Target.transform.position - transform.position;
        }
        else
        {
            direction = aggro.LastKnownPosition - transform.position;
        }

        
        float distance = direction.magnitude;

        
        if (distance > m_PathToRange)
        {
            //charge at it - we are not in bite range
            m_InBiteRange = false;

            // The charge heads at the target's current transform, even when facing used the last
            // known position.
            _bot.m_DesiredMovementDirection = aggro.Target.transform.position - transform.position;
            _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;

        }
        else
        {
            //IN BITE RANGE - should be attacking, but can miss occasionally if LOS is lost

            m_InBiteRange = true;

            // Stopping the navigator path leaves steering to the direct movement direction set
            // below.
            _bot.m_pC_BotNavigator.StopFollowingPath();


            //Start attack - within attacking distance
            if (distance > 2.0f)
            {
                C_TrappedMonitor monitorIfAny = aggro.Target.GetComponent<C_TrappedMonitor>();

                //if he is in a cage, and not firing - clear off
                if (monitorIfAny != null && !monitorIfAny.m_CanShoot)
                {
                    // A target with a C_TrappedMonitor whose m_CanShoot is false makes the rider
                    // break off with a cooldown and retreat along its current movement direction.
                    m_NextAttackTime = Time.time + m_AttackCooldown;
                    m_BeActive = false;

                    m_pAI_RiderRetreat.StartRetreat(_bot.m_DesiredMovementDirection);
                    return;
                }

                //approach
                _bot.m_DesiredMovementDirection = direction;
            }
            else            
            {
                //Attack!
                if (!m_Pinning)
                {
                    C_AudioLayerManager.PlayClipAtPoint("机器人废语", m_ImpactBark, transform.position);

                    //Do Hit
                    if (aggro.Target.gameObject.active)
                    {
                        // Sends OnPinned with twice m_KnockDownTime to the target and its
                        // children; no receiver is required.
                        aggro.Target.gameObject.BroadcastMessage("OnPinned", m_KnockDownTime * 2.0f, SendMessageOptions.DontRequireReceiver);

                    }

                    // The strike ends this engagement: pinning blocks a second hit, and the
                    // cooldown keeps Update from re-entering.
                    m_Pinning = true;

                    m_BeActive = false;

                    m_NextAttackTime = Time.time + m_AttackCooldown;

                    // The retreat runs along the normalized direction toward the target, so the
                    // 25-unit retreat point lies beyond the target.
                    m_pAI_RiderRetreat.StartRetreat(direction.normalized);

                    if (aggro.Target.gameObject.active)
                    {
                        C_IncomingDamageInformation dmgObj = new C_IncomingDamageInformation(m_AttackDmg, transform.position, gameObject);

                        // Damage goes to the target object alone through SendMessage, unlike the
                        // pin broadcast, and names this rider as its source.
                        aggro.Target.gameObject.SendMessage("ReceiveDamage", dmgObj, SendMessageOptions.DontRequireReceiver);
                    }
                }

            }

           
        }
    }


    /// <summary>
    /// Ignored while pinning; otherwise it ends the attack with a cooldown and retreats along the
    /// rider's forward direction.
    /// </summary>
    private void GotStuck()
    {
        if (m_Pinning)
            return;

        m_BeActive = false;
        m_NextAttackTime = Time.time + m_AttackCooldown;
        //Retreat
        m_pAI_RiderRetreat.StartRetreat(transform.forward);

    }

    /// <summary>
    /// Sends OnReleased to an active current target and its children, the counterpart of the
    /// OnPinned broadcast sent on a strike.
    /// </summary>
    public void Detonate()
    {
        C_HostileTargetInfo aggro = _aggro.CurrentTargetInformation;
        if (aggro != null)
        {
            
            if (aggro.Target.gameObject.active)
            {
                aggro.Target.gameObject.BroadcastMessage("OnReleased", 0, SendMessageOptions.DontRequireReceiver);
                
            }
        }
    }

    /// <summary>
    /// Starts the hunt through the AI_HunterHunt component on this GameObject, so that component
    /// must be present.
    /// </summary>
    private void MoveToHuntState(GameObject target)
    {
        m_BeActive = false;
        GetComponent<AI_HunterHunt>().StartHunting();
    }

    

    private void SetMovementTowardLastSourceOfDamage()
    {
        // Paths toward the aggro list's most recent damage source, using this state's node-hug
        // setting.
        _bot.m_pC_BotNavigator.NavigateTowards(_aggro.MostRecentDamageSource, m_ViewAndMotion.m_PathNodeHug);
    }




}
