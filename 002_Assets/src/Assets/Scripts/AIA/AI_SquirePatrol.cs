/*
 * Walks the squire between patrol points. MakePatrolSpots fills m_LocalPatrolNodes from the home
 * region or, failing that, makes five points around it, and SelectDestinationFromPatrolNodes picks
 * random far nodes as targets. Update re-requests this state every frame while m_IsActive is set,
 * and switches m_IsActive back on once the idle timeout from PausePatrol passes. A pause, whether
 * taken here at a path end or from AI_SquireInvestigate, therefore lets lower states such as Idle
 * run for a while. Act also plays ambient barks and waves at a nearby player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(C_BotAICore))]
public class AI_SquirePatrol : C_BasePriorityStateMachineState<C_BotAICore>
{
	private void Start()
	{
		this._bot = base.GetComponent<C_BotAICore>();
		this.m_IdleTimeOut = 0f;
		this.m_WaveCooldown = 0f;
		this.m_IsActive = true;
		// -1 matches no index, so the first pick accepts any node farther than 8 units.
		this.m_CurrentNodeDest = -1;
	}

	private void Update()
	{
		// m_IdleTimeOut starts at 0, so the state is active from the first frame.
		if (Time.time > this.m_IdleTimeOut)
		{
			this.m_IsActive = true;
		}
		if (this.m_IsActive)
		{
			this._bot.RequestStateChange(this);
		}
	}

	public override string StateName
	{
		get
		{
			return "Patrol";
		}
	}

	public override int Priority
	{
		get
		{
			return 10;
		}
	}

	public override bool WantsToBeActive
	{
		get
		{
			return this.m_IsActive;
		}
	}

	public override void Enter(C_BotAICore target, string fromWhichState)
	{
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		target.m_AllowStrafing = false;
		this._bot.m_pCharacter.m_StateIndicator = C_CharacterBase.EStateIndicators.ESI_Patrol;
		this.m_IntroPause = 0f;
		this._bot.BarkFrom(this.m_EntryBarks, this.BarkVolume, true);
		this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
		// The wave cooldown starts on entry, so no wave happens during the first
		// m_WaveCooldownPeriod seconds of patrolling.
		this.m_WaveCooldown = Time.time + this.m_WaveCooldownPeriod;
		this.SelectDestinationFromPatrolNodes();
	}

	public override void Exit(C_BotAICore target, string toWhichState)
	{
		base.Exit(target, toWhichState);
	}

	public override void Act(C_BotAICore target)
	{
		this.CheckDuringBarks();
		this.CheckWaving();
		if (this.m_IsActive)
		{
			this._bot.m_pC_BotNavigator.NavigateTowards(this._currentDestination, this.m_ViewAndMotion.m_PathNodeHug);
			this._bot.m_DesiredFacingDirection = this._bot.m_DesiredMovementDirection;
		}
		if (this._bot.m_pC_BotNavigator.m_HasReachedPathEnd && this.m_IsActive)
		{
			// Random.Range(0, 100) gives 0 to 99, so m_IdleChance 50 pauses on half of the
			// arrivals; a new destination is chosen either way and is used once patrol resumes.
			if (UnityEngine.Random.Range(0, 100) < this.m_IdleChance)
			{
				this.PausePatrol();
			}
			this.SelectDestinationFromPatrolNodes();
			return;
		}
	}

	public void PausePatrol()
	{
		// The pause lasts a random time between half and all of m_IdlePause: with 10 it is 5 to 10
		// seconds, and with the default 0 it ends at once.
		this.m_IdleTimeOut = Time.time + UnityEngine.Random.Range(this.m_IdlePause / 2f, this.m_IdlePause);
		this.m_IsActive = false;
	}

	public void CheckWaving()
	{
		if (C_FPSPlayer.m_Instance == null)
		{
			return;
		}
		float playerDistance = Vector3.Distance(base.transform.position, C_FPSPlayer.m_Instance.transform.position);
		// The bot waves only when the cooldown has passed, it can see the player within 8 units,
		// and its AI_SquireAttack is passive.
		if (Time.time > this.m_WaveCooldown && C_FPSPlayer.m_Instance != null && this._bot.CanSee(C_FPSPlayer.m_Instance.gameObject) && playerDistance < 8f && base.GetComponent<AI_SquireAttack>().m_Passive)
		{
			this._bot.PlayAnimation("Anim_Wave", 2f);
			this.m_WaveCooldown = Time.time + this.m_WaveCooldownPeriod;
			this._bot.BarkFrom(this.m_WavingBarks, this.BarkVolume, true);
		}
	}

	public void CheckDuringBarks()
	{
		if (Time.time > this.m_NextDuringBark)
		{
			this._bot.BarkFrom(this.m_DuringBarks, this.BarkVolume, false);
			this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
		}
	}

	private bool SelectDestinationFromPatrolNodes()
	{
		if (this.m_LocalPatrolNodes == null || this.m_LocalPatrolNodes.Count == 0)
		{
			return false;
		}
		int picked = this.m_CurrentNodeDest;
		int candidate = 0;
		float distance = 0f;
		int tries = 0;
		// Loops until it draws a node that differs from the current index and lies more than 8
		// units away. On the 21st draw it stops and takes any random node, which may be near or
		// even the current one.
		while (picked == this.m_CurrentNodeDest)
		{
			candidate = UnityEngine.Random.Range(0, this.m_LocalPatrolNodes.Count);
			distance = Vector3.Distance(base.transform.position, this.m_LocalPatrolNodes[candidate]);
			if (distance > 8f)
			{
				this._currentDestination = this.m_LocalPatrolNodes[candidate];
				picked = candidate;
			}
			tries++;
			if (tries > 20)
			{
				candidate = UnityEngine.Random.Range(0, this.m_LocalPatrolNodes.Count);
				this._currentDestination = this.m_LocalPatrolNodes[candidate];
				break;
			}
		}
		// Stores the index of the node now targeted, for the next pick to avoid.
		this.m_CurrentNodeDest = candidate;
		return true;
	}

	public void MakePatrolSpots(C_RegionBase targetRegion)
	{
		this.m_HomeRegion = targetRegion;
		this.m_LocalPatrolNodes = new List<Vector3>();
		if (this.m_HomeRegion != null)
		{
			this.m_LocalPatrolNodes = this.m_HomeRegion.m_Data.m_PatrolPoints;
		}
		// Fallback points are made only when the region supplies none: five points offset on x and
		// z from the region centre, or from (520, 10, 520) when there is no region. Each axis
		// moves by +2 to +10 or by −5 to −15. Random.Range(0, 100) > 50 holds for 49 of the 100
		// values, so the negative side is slightly more likely.
		if (this.m_LocalPatrolNodes.Count <= 0)
		{
			for (int i = 0; i < 5; i++)
			{
				Vector3 tempPoint;
				if (this.m_HomeRegion != null)
				{
					tempPoint = this.m_HomeRegion.m_Data.m_Centre;
				}
				else
				{
					tempPoint = new Vector3(520f, 10f, 520f);
				}
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					tempPoint.x += UnityEngine.Random.Range(2f, 10f);
				}
				else
				{
					tempPoint.x -= UnityEngine.Random.Range(5f, 15f);
				}
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					tempPoint.z += UnityEngine.Random.Range(2f, 10f);
				}
				else
				{
					tempPoint.z -= UnityEngine.Random.Range(5f, 15f);
				}
				this.m_LocalPatrolNodes.Add(tempPoint);
			}
		}
	}

	public float m_IntroPause;

	public float m_IdlePause;

	private float m_IdleTimeOut;

	public bool m_IsActive;

	public C_RegionBase m_HomeRegion;

	private float m_NextDuringBark;

	private C_BotAICore _bot;

	private bool _hasExternallySetDestination;

	private Vector3 _currentDestination;

	public List<Vector3> m_LocalPatrolNodes;

	public int m_CurrentNodeDest;

	public List<AudioClip> m_EntryBarks = new List<AudioClip>();

	public List<AudioClip> m_DuringBarks = new List<AudioClip>();

	public float BarkVolume = 8f;

	public float m_DuringBarkInterval = 2f;

	public int m_IdleChance = 50;

	public List<AudioClip> m_WavingBarks = new List<AudioClip>();

	public float m_WaveCooldownPeriod;

	private float m_WaveCooldown;
}
