/*
 * Drives a poacher bot's patrol: it walks between patrol nodes in random order, and at each node
 * it reaches it works for about three seconds before toggling a mantrap there. Toggling places a
 * trap where none is and removes one that is. Update lays the initial traps once nodes exist,
 * polls the traps for a caught player, and keeps asking the C_BotAICore to run this state unless
 * an idle pause is active; the core then calls Enter, Act and Exit. MakePatrolSpots supplies
 * m_LocalPatrolNodes, and with no nodes no traps are laid and no destination is chosen. Traps are
 * parented under the "__Projectiles" object and matched to nodes by position.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(C_BotAICore))]
public class AI_PoacherPatrol : C_BasePriorityStateMachineState<C_BotAICore>
{	
    public C_BotAnimManager m_pC_BotAnimManager;

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8.0f;
    /// <summary>
    /// Background barks come every m_DuringBarkInterval to twice that many seconds, so 2.0 gives a
    /// gap of 2 to 4 s.
    /// </summary>
    public float m_DuringBarkInterval = 2.0f;
    public float m_IntroPause;

    public float m_IdlePause;
    public int m_IdleChance = 50;
    private float m_IdleTimeOut;

    public bool m_IsActive;

    public C_RegionBase m_HomeRegion;

    private float m_NextDuringBark;
    private C_BotAICore _bot;
    private bool _hasExternallySetDestination;
    private Vector3 _currentDestination;

    public List<Vector3> m_LocalPatrolNodes;
    // Trap stuff
    public GameObject m_pMantrapPrefab;
    /// <summary>
    /// Per node, true when the node counts as trapped; SetInitialTraps fills it and
    /// DropOrRetrieveTrap flips it, and a true entry can have a null m_pTraps slot.
    /// </summary>
    public bool[] m_NodeHasTrap;
    public GameObject[] m_pTraps;
    public bool m_HasSetInitialTraps;
    public int m_NumNodes;
    /// <summary>
    /// Compared with Random.Range(0, 100), which yields 0 to 99, so 100 traps every empty node and
    /// 50 traps about 51 in 100.
    /// </summary>
    public float m_PercentageOfInitialTraps = 100.0f;
    public float m_TimeForTrapWork;

    /// <summary>
    /// Trap work phase read by Act: 0 is walking, 1 is working toward the m_TimeForTrapWork
    /// deadline, and 2 means the trap was toggled and the state is waiting for that deadline.
    /// </summary>
    public int m_InvestigatingTrap;
    /// <summary>
    /// Node being worked on, or -1 when none; Act only faces it while it is above -1.
    /// </summary>
    public int m_InvestigatingNode;
    public int m_CurrentNode;
    private GameObject m_pTrapHolder;
    
    // Use this for initialization
    void Start()
	{
        _bot = GetComponent<C_BotAICore>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        m_IdleTimeOut = 0;        
        m_IsActive = true;
        m_HasSetInitialTraps = false;
        m_InvestigatingTrap = 0;
        m_InvestigatingNode = -1;
	}

    /// <summary>
    /// Checks each trapped node's C_ManTrap and, when its victim is the player, passes that trap's
    /// position and node index to AI_PoacherInvestigate. Because this runs every frame, the call
    /// repeats for as long as the trap holds the player.
    /// </summary>
    int HasTrapSprung()
    {
        int whichSprung = -1;
        for (int t = 0; t < m_NumNodes; t++)
        {
            if (m_NodeHasTrap[t])
            {
                if (m_pTraps[t] != null)
                {
                    GameObject victim = m_pTraps[t].GetComponent<C_ManTrap>().m_pVictim;
                    if (victim != null)
                    {
                        if (victim == C_FPSPlayer.m_Instance.gameObject)
                            transform.GetComponent<AI_PoacherInvestigate>().TrapSprung(m_pTraps[t].transform.position,t);
                    }
                }
            }
                
        }

        return whichSprung;
    }

    /// <summary>
    /// Sizes the trap arrays to the node list, reuses a P_ManTrap already standing at a node and
    /// otherwise places a new trap by chance. Leaving early on an empty node list keeps
    /// m_HasSetInitialTraps false, so Update tries again next frame.
    /// </summary>
    void SetInitialTraps()
    {
        m_pTrapHolder = GameObject.Find("__Projectiles");

        if (m_LocalPatrolNodes.Count <= 0)
            return;

        //Set all the traps down...

        m_NumNodes = m_LocalPatrolNodes.Count;
        m_NodeHasTrap = new bool[m_NumNodes];
        m_pTraps = new GameObject[m_NumNodes];
        GameObject go;
        for (int t = 0; t < m_NumNodes; t++)
        {
            if (DoesNodeHaveTrap(t))
                m_NodeHasTrap[t] = true;
            else
            {
                //reroll the %... make sure it looks a bit different...
                if (UnityEngine.Random.Range(0, 100) <= m_PercentageOfInitialTraps)
                {
                    m_NodeHasTrap[t] = true;
                    go = Instantiate(m_pMantrapPrefab, m_LocalPatrolNodes[t], Quaternion.identity) as GameObject;
                    go.transform.parent = m_pTrapHolder.transform;
                    go.name = "P_ManTrap";
                    m_pTraps[t] = go;
                }
                else
                {
                    m_pTraps[t] = null;
                    m_NodeHasTrap[t] = true; // dont use this node for traps as a player probably trapped himself on it and the chap will just sit there otherwise...
                }

            }
        }

        m_HasSetInitialTraps = true;
    }

    /// <summary>
    /// Looks for a P_ManTrap child of the trap holder within 1 unit of the node and stores the
    /// first match in m_pTraps, so a trap already at the node is reused instead of stacked.
    /// </summary>
    bool DoesNodeHaveTrap(int nodeID)
    {
        GameObject go;
        for (int t = 0; t < m_pTrapHolder.transform.childCount; t++)
        {
            go = m_pTrapHolder.transform.GetChild(t).gameObject;
            if (go.name == "P_ManTrap")
            {
                if (Vector3.Distance(go.transform.position, m_LocalPatrolNodes[nodeID]) < 1.0f)
                {
                    m_pTraps[nodeID] = go;
                    return true;
                }
            }
        }
        return false;
    }
	
	// Update is called once per frame
	void Update()
	{
        // Retried every frame until patrol nodes exist.
        if (!m_HasSetInitialTraps)
            SetInitialTraps();

        HasTrapSprung();
		
		// Check for idle expires
		if(Time.time > m_IdleTimeOut)
			m_IsActive = true;
		
		// Always request activation unless the idle is active
		if(m_IsActive)
            _bot.RequestStateChange(this);
	}


    #region Properties
    public override string StateName
    {
        get { return "Patrol"; }
    }

    public override int Priority
    {
        get { return 10; }
    }

    /// <summary>
    /// Reports false during an idle pause set by PausePatrol, until Update reactivates the state.
    /// </summary>
    public override bool WantsToBeActive
    {
        get { return m_IsActive; }
    }
    #endregion



    #region Interface

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;
        _bot.m_pCharacter.m_StateIndicator = (int) StateIndicator.ICON.kNONE;

        // Zero lets Act run from the first frame, since Time.time is never below it.
        m_IntroPause = 0.0f;

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);

        // Example: an interval of 2 at time 10 schedules the first background bark between 12 and
        // 14.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);

        SelectDestinationFromPatrolNodes();
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        // Resets the work animation set by InvestigateTrap so it does not carry into the next
        // state.
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);
        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        if (Time.time < m_IntroPause)
            return;

        // Phase 1 ends one second before the deadline: InvestigateTrap at t=10 sets the deadline
        // to 13, so the trap is toggled once t passes 12, and phase 2 then waits until t passes
        // 13.
        if(m_InvestigatingTrap == 1)
        {
            if (Time.time + 1.0f > m_TimeForTrapWork)
            {
                m_InvestigatingTrap = 2;
                DropOrRetrieveTrap();
            }

            if (m_InvestigatingNode > -1)
            {
                // Keeps the bot turned toward the worked node.
                target.m_DesiredFacingDirection = m_LocalPatrolNodes[m_InvestigatingNode] - transform.position;
            }
        }

        if (m_InvestigatingTrap == 2)
        {
            if (Time.time > m_TimeForTrapWork)
            {
                m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);
                m_InvestigatingTrap = 0;
                SelectDestinationFromPatrolNodes();
            }

        }

        // No barks and no movement while any trap work is under way.
        if (m_InvestigatingTrap != 0)
        {
            return;
        }

        CheckDuringBarks();

        if (m_IsActive)
        {
            // Move toward the next emem
            _bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
            _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
        }

        // Go to an alternative patrol node
        if (_bot.m_pC_BotNavigator.m_HasReachedPathEnd && m_IsActive)
        {

            // Reaching the path end starts trap work at the node just reached.
            if (!InvestigateTrap())
            {
                
                SelectDestinationFromPatrolNodes();

                if (UnityEngine.Random.Range(0, 100) > m_IdleChance)
                {
                    PausePatrol();
                }
            }            
            
            return;
        }
    }

    /// <summary>
    /// Starts phase 1: sets a 3 s deadline, switches the animator to the work idle and targets
    /// m_CurrentNode.
    /// </summary>
    bool InvestigateTrap()
    {
        m_TimeForTrapWork = Time.time + 3.0f;
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 1);
        m_InvestigatingTrap = 1;
        m_InvestigatingNode = m_CurrentNode;
        return true;
    }

    /// <summary>
    /// Toggles the trap at the worked node: an existing trap is destroyed and its flag cleared,
    /// otherwise a new trap is spawned 0.2 units above the node under the trap holder. Setting
    /// m_InvestigatingNode back to -1 ends Act's facing step.
    /// </summary>
    bool DropOrRetrieveTrap()
    {

        if (m_NodeHasTrap[m_InvestigatingNode])
        {
            Destroy(m_pTraps[m_InvestigatingNode]);
            m_NodeHasTrap[m_InvestigatingNode] = false;
        }
        else
        {
            m_NodeHasTrap[m_InvestigatingNode] = true;

            Vector3 spawnLoc = m_LocalPatrolNodes[m_InvestigatingNode];
            spawnLoc.y += 0.2f;
            GameObject go = Instantiate(m_pMantrapPrefab, spawnLoc, Quaternion.identity) as GameObject;
            go.name = "P_ManTrap";
            go.transform.parent = m_pTrapHolder.transform;
            m_pTraps[m_InvestigatingNode] = go;
        }

        m_InvestigatingNode = -1;
        return true;    
    }

    public void PausePatrol()
    {
        // Example: m_IdlePause 6 gives a pause of 3 to 6 s, after which Update reactivates the
        // state.
        m_IdleTimeOut = Time.time + UnityEngine.Random.Range(m_IdlePause / 2.0f, m_IdlePause);
        m_IsActive = false;
    }

    #endregion


    public void CheckDuringBarks()
    {
        // Give a background bark
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);
        }
    }


    /// <summary>
    /// Picks a random node index other than m_CurrentNode by rerolling, or 0 when there is one
    /// node. Example: with 4 nodes and current node 2, Random.Range(0, 4) is drawn until it gives
    /// 0, 1 or 3.
    /// </summary>
    private bool SelectDestinationFromPatrolNodes()
    {
        if (m_LocalPatrolNodes == null || m_LocalPatrolNodes.Count == 0)
        {
            Debug.Log("Poacher has no local nodes");
            return false;
        }

        int prev = m_CurrentNode;
        if (m_LocalPatrolNodes.Count == 1)
            prev = 0;
        while (prev == m_CurrentNode && m_LocalPatrolNodes.Count > 1)
            prev = UnityEngine.Random.Range(0, m_LocalPatrolNodes.Count);

        m_CurrentNode = prev;
        _currentDestination = m_LocalPatrolNodes[prev];
        return true;
    }



    /// <summary>
    /// Takes the region's patrol points; when there are none, or no region, it builds four points
    /// scattered around the region centre or around a fixed fallback point.
    /// </summary>
    public void MakePatrolSpots(C_RegionBase targetRegion)
    {
        m_HomeRegion = targetRegion;
        m_LocalPatrolNodes = new List<Vector3>();

        if (m_HomeRegion != null)
            m_LocalPatrolNodes = m_HomeRegion.m_Data.m_PatrolPoints;

        if (m_LocalPatrolNodes.Count <= 0)
        {
		
            // If this region has no patrol nodes then set some up
            Vector3 tempPoint;
			
            for(int i = 0; i < 4; i++)
            {
				
				if(m_HomeRegion != null)
					tempPoint = m_HomeRegion.m_Data.m_Centre;
				else
					tempPoint = new Vector3(520.0f, 10.0f, 520.0f);


                
                // Each axis shifts either +2 to +10 or -5 to -15; Range(0, 100) > 50 picks the
                // positive side 49 times in 100.
                if (UnityEngine.Random.Range(0, 100) > 50)
                    tempPoint.x += UnityEngine.Random.Range(2.0f, 10.0f);
                else
                    tempPoint.x -= UnityEngine.Random.Range(5.0f, 15.0f);

                if (UnityEngine.Random.Range(0, 100) > 50)
                    tempPoint.z += UnityEngine.Random.Range(2.0f, 10.0f);
                else
                    tempPoint.z -= UnityEngine.Random.Range(5.0f, 15.0f);

                m_LocalPatrolNodes.Add(tempPoint);
            }
        }
		
    }

}
