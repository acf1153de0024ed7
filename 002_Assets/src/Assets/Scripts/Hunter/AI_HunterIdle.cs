/*
 * Drives a hunter bot's idle behaviour inside a priority state machine. On Enter it resets the
 * idle choices, plays an entry bark and, if the bot is in a squad, turns the bot toward a randomly
 * chosen squadmate. Each Act keeps the bot in place and re-rolls a major idle pose every 20 to 30
 * seconds and a sub-pose every 5 to 7 seconds, then pushes both to the animator as integers.
 * Changing the major pose swaps the prop held on its anchor, and Exit destroys any spawned prop so
 * it does not outlive the state.
 */
using System;
using UnityEngine;


public class AI_HunterIdle : C_BasePriorityStateMachineState<C_BotAICore>
{
    public C_HunterGear m_pC_HunterGear;
    public C_BotAnimManager m_pC_BotAnimManager;

	/// <summary>
	/// Major idle pose, sent to the animator as "WhichIdle". Enter and Act only ever set it to 0, 1
	/// or 2, and it also decides the prop and the range of sub-poses.
	/// </summary>
	public int m_WhichIdle;
	public int m_WhichSubIdle;
	/// <summary>
	/// Time.time after which Act picks a new major pose. Enter zeroes it, so the first Act picks a
	/// pose at once.
	/// </summary>
	public float m_IdleAnimChangeTimer;
	public float m_IdleSubAnimChangeTimer;

    public GameObject m_pTrophyProp;
    public Transform m_pTrophyAnchor;
	
	public GameObject m_pTeaProp;
    public Transform m_pTeaAnchor;
	
	public GameObject[] m_pPipeProps;
    public Transform m_pPipeAnchor;
	
	
	
	/// <summary>
	/// Prop spawned by UpdateProps for the current pose, or null when that pose has no prop.
	/// </summary>
	public GameObject m_pCurentProp;


	
	




    private float m_NextDuringBark;

    private C_BotAICore _bot;

    public System.Collections.Generic.List<AudioClip> m_EntryBarks = new System.Collections.Generic.List<AudioClip>();
    public System.Collections.Generic.List<AudioClip> m_DuringBarks = new System.Collections.Generic.List<AudioClip>();
    public float BarkVolume = 8;
    public float m_DuringBarkInterval = 2;


    private void Start()
    {
        //可以避免去判断是否为空了.直接获取该组件
        _bot = GetComponent<C_BotAICore>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
    }


    //这是状态机必须要写的 从父类继承而来 作为是否工作的空间
    public override string StateName
    {
        get
        {
            return "Idle";
        }
    }

    public override int Priority
    {
        get
        {
            // Together with WantsToBeActive returning true, this lets the state take control
            // whenever no higher-priority state wants it.
            return 0; //默认级别
        }
    }

    public override bool WantsToBeActive
    {
        get
        {
            return true;
        }
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);

        target.m_AllowStrafing = false;

		m_WhichIdle = 0;
		m_WhichSubIdle = 0;
		m_IdleAnimChangeTimer = 0;
		
        _bot.m_pCharacter.m_StateIndicator = 0;

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        // The next during-bark falls between one and two intervals away. With the default of 2,
        // that is 2 to 4 seconds after Enter.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + (UnityEngine.Random.Range(0f, m_DuringBarkInterval));

        // and if they're part of a squad, they might want to face a squad member
        if (target.m_Squad != null)
        {
            // Member count. The random pick only runs with at least two members, because with one
            // member the retry loop could only land on this bot.
            int indexToStartCheck = target.m_Squad.SquadMemberAIs.Count;
            int targetSquadMemberToFaceIndex = -1;
            int randomChecksPerformed = 0;

            if (indexToStartCheck > 1)
            {
                // Retries random indices until it finds a member other than this bot. When the
                // loop ends, randomChecksPerformed holds the same index as
                // targetSquadMemberToFaceIndex.
                while (targetSquadMemberToFaceIndex == -1)
                {
                    randomChecksPerformed = UnityEngine.Random.Range(0, indexToStartCheck);

                    if (target.m_Squad.SquadMemberAIs[randomChecksPerformed] != target)
                    {
                        targetSquadMemberToFaceIndex = randomChecksPerformed;
                    }
                }
            }

            if (targetSquadMemberToFaceIndex > -1)
            {
                // Unnormalised direction from this bot to the chosen member. Its length is the
                // distance between them.
                Vector3 newFacingDirection = target.m_Squad.SquadMemberAIs[randomChecksPerformed].transform.position - transform.position;

                target.m_DesiredFacingDirection = newFacingDirection;
            }
        } 
    }
	
    public override void Exit(C_BotAICore target, string toWhichState)
    {
			// Removes the prop so it does not stay parented to its anchor while another state
			// runs.
			if(m_pCurentProp != null)
			{
				Destroy(m_pCurentProp);
			}

        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        base.Act(target);

		// The desired movement has no horizontal component, so the bot stays put while idling. The
		// major branch below zeroes the sub timer, so the next Act re-rolls the sub-pose within
		// the new pose's range.
		_bot.m_DesiredMovementDirection = new Vector3(0,-1,0);if(Time.time > m_IdleSubAnimChangeTimer)
		{
			m_IdleSubAnimChangeTimer = Time.time + 5f + UnityEngine.Random.Range(0,2f);
			m_WhichSubIdle = GetSubAnim();
		}
		
		if(Time.time > m_IdleAnimChangeTimer)
		{
			Debug.Log ("NEW MAJOR IDLE");
			
			// Each new major pose lasts 20 to 30 seconds.
			m_IdleAnimChangeTimer = Time.time + 20f + UnityEngine.Random.Range(0,10f);
			
			
			int checkIdle = m_WhichIdle;
			// Forces a pose different from the current one. Because Enter resets the pose to 0,
			// the first pick after Enter is 1 or 2.
			while(m_WhichIdle == checkIdle)
			{
				m_WhichIdle = UnityEngine.Random.Range(0,3);
			}
			
			m_IdleSubAnimChangeTimer = 0;
			
			UpdateProps();
		}
		
		m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", m_WhichIdle);
		m_pC_BotAnimManager.SetAnimatorInt("WhichSubIdle", m_WhichSubIdle);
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
    /// Destroys the current prop, then spawns the one for the new pose: tea for 1, trophy for 2,
    /// nothing for 0. The new prop is parented to its anchor and zeroed locally so it follows the
    /// anchor.
    /// </summary>
    public void UpdateProps()
    {
			if(m_pCurentProp != null)
			{
				Destroy(m_pCurentProp);
			}
		
		if(m_WhichIdle == 1)
		{
			m_pCurentProp = Instantiate(m_pTeaProp,
		                 		m_pTeaAnchor.position, Quaternion.identity) as GameObject;
			
			m_pCurentProp.transform.parent = m_pTeaAnchor;
			m_pCurentProp.transform.localPosition = Vector3.zero;
			m_pCurentProp.transform.localRotation = Quaternion.identity;
			m_pCurentProp.transform.localScale = Vector3.one;
		}
		
		if(m_WhichIdle == 2)
		{
			m_pCurentProp = Instantiate(m_pTrophyProp,
		                 		m_pTrophyAnchor.position, Quaternion.identity) as GameObject;
			
			m_pCurentProp.transform.parent = m_pTrophyAnchor;
			m_pCurentProp.transform.localPosition = Vector3.zero;
			m_pCurentProp.transform.localRotation = Quaternion.identity;
		}
    }
	
	/// <summary>
	/// Integer Random.Range excludes its upper bound. Pose 0 gives sub-poses 0 to 3, pose 1 gives 1
	/// to 3, pose 2 gives 1 to 2, and any other value gets a fixed result.
	/// </summary>
	public int GetSubAnim()
	{
		if(m_WhichIdle == 0)
		{
			return UnityEngine.Random.Range(0,4);
		}
		
		if(m_WhichIdle == 1)
		{
			return UnityEngine.Random.Range(1,4);
		}
		
		if(m_WhichIdle == 2)
		{
			return UnityEngine.Random.Range(1,3);
		}
		
		if(m_WhichIdle == 3)
		{
			return 1;
		}
		
		return 0;
	}
}
