/*
 * Moves a hunter bot between destinations as a priority state with three modes kept in flags:
 * global roaming toward a set destination, local roaming among patrol nodes, and regrouping at a
 * point. SetDestination schedules ActivateState after a delay, which turns on global roaming and
 * asks the bot to switch to this state. On arrival, Act drops to local roaming and keeps choosing
 * random patrol nodes. Enter cracks the gun, plays a search animation and pauses Act for a few
 * seconds, and Exit uncracks the gun. GoToIdle clears every mode, so the state no longer wants to
 * run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(C_BotAICore))]
public class AI_HunterIslandRoam : C_BasePriorityStateMachineState<C_BotAICore>
{

    /// <summary>
    /// Distance below which the bot counts as having arrived at its destination.
    /// </summary>
    public float m_DestinationHug = 2.0f;
    public bool m_IsGlobalRoaming;
    public bool m_IsLocalRoaming;
    public bool m_IsRegrouping;
    public float m_IntroPause;
    public C_HunterGear m_pC_HunterGear;

    private float m_NextDuringBark;



    private C_BotAICore _bot;

    private bool _hasExternallySetDestination;
    private Vector3 _currentDestination;
    public List<Vector3> m_LocalPatrolNodes;
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8;
    public float m_DuringBarkInterval = 2;

    private void Awake()
    {
        _bot = GetComponent<C_BotAICore>();
        m_pC_HunterGear = GetComponent<C_HunterGear>();
    }

    private void Start()
    {
        _bot = GetComponent<C_BotAICore>();

        // Start clears all mode flags, so the state does not want to run until a mode is set.
        m_IsGlobalRoaming = false;
        m_IsLocalRoaming = false;
        m_IsRegrouping = false;


        m_pC_HunterGear = GetComponent<C_HunterGear>();
    }

    /// <summary>
    /// 调用了这个方法 巡逻
    /// </summary>
    /// <param name="destination"></param>
    public void SetDestination(Vector3 destination, float queuePos)
    {
        _currentDestination = destination;
        // queuePos is a delay in seconds before ActivateState runs, so bots given different values
        // start roaming at different times.
        Invoke("ActivateState", queuePos);
    }

    public void ActivateState()
    {
        m_IsGlobalRoaming = true;
        m_IsLocalRoaming = false;
        m_IsRegrouping = false;
        _hasExternallySetDestination = true;
        _bot.RequestStateChange(this);
    }

    public void SetRegroupPoint(Vector3 destination)
    {
        // Switches to regroup mode without calling RequestStateChange. The state relies on
        // WantsToBeActive turning true instead.
        m_IsGlobalRoaming = false;
        m_IsLocalRoaming = false;
        m_IsRegrouping = true;
        _currentDestination = destination;
    }

    public void SetLocalPatrol(List<Vector3> nodes)
    {
        m_LocalPatrolNodes = nodes;
    }

    public override string StateName
    {
        get
        {
            return "IslandRoam";
        }
    }

    public override int Priority
    {
        get
        {
            return 10; //巡逻
        }
    }

    public override bool WantsToBeActive
    {
        get
        {
            return m_IsLocalRoaming || m_IsGlobalRoaming || m_IsRegrouping;
        }
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);

        target.m_AllowStrafing = false;

        _bot.m_pCharacter.m_StateIndicator = 0;

        
        if (m_pC_HunterGear != null)
        {
            m_pC_HunterGear.CrackGun();
        }

        _bot.PlayAnimation("Anim_SearchHand", 5.1f);

        // Act does nothing until this time, which is 5.33 seconds plus up to 4 more. That outlasts
        // the 5.1-second search animation started above.
        m_IntroPause = Time.time + 5.33f;
        m_IntroPause += UnityEngine.Random.Range(0, 4f);

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + (UnityEngine.Random.Range(0f, m_DuringBarkInterval));
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);

        if (m_pC_HunterGear != null)
        {
            m_pC_HunterGear.UnCrackGun();
        }
    }

    public override void Act(C_BotAICore target)
    {

        if (Time.time < m_IntroPause)
        {
            return;
        }

        CheckDuringBarks();


        // Straight-line distance, height included.
        float distToDestination = Vector3.Distance(transform.position, _currentDestination);

        // Keeps navigating in every case except regrouping within m_DestinationHug, where the bot
        // holds position at the regroup point.
        if(!((distToDestination < m_DestinationHug) && m_IsRegrouping))
        {
            _bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
        }
        
        
        
        // Face the direction the bot is moving.
        _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;

        // Reaching the global destination switches to local roaming and picks the first patrol
        // node. If there are no nodes, the destination stays where it is.
        if (distToDestination < m_DestinationHug && m_IsGlobalRoaming)
        {
            _bot.m_pC_BotNavigator.StopFollowingPath();
            m_IsLocalRoaming = true;
            m_IsGlobalRoaming = false;
            SelectDestinationFromPatrolNodes();
            return;
        }

        // In local roaming, each path end picks another random node, which can be the same node
        // again.
        if(_bot.m_pC_BotNavigator.m_HasReachedPathEnd)
        {
            if (m_IsLocalRoaming)
            {
                SelectDestinationFromPatrolNodes();
                return;
            }
        }
    }


    /// <summary>
    /// 探索
    /// </summary>
    public void Distracted()
    {
		// Only turns on local roaming and leaves the other flags as they are.
		m_IsLocalRoaming = true;
        
	}

    public void GoToIdle()
    {
        m_IsLocalRoaming = false;
        m_IsGlobalRoaming = false;
        m_IsRegrouping = false;
    }

    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + (UnityEngine.Random.Range(0f, m_DuringBarkInterval));

        }
    }

    /// <summary>
    /// 选择下一个目的地
    /// </summary>
    private bool SelectDestinationFromPatrolNodes()
    {
        // Returns false and leaves _currentDestination unchanged when there are no patrol nodes.
        if (m_LocalPatrolNodes == null || m_LocalPatrolNodes.Count == 0)
        {
            return false;
        }

        int index = UnityEngine.Random.Range(0, m_LocalPatrolNodes.Count);
        _currentDestination = m_LocalPatrolNodes[index];
        return true;
    }
}
