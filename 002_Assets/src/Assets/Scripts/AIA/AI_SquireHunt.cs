/*
 * Drives the squire's chase state. Once StartHunting or the state machine activates it, each Act
 * keeps the aggro list's current target selected and steers the bot toward that target's
 * leash-constrained position, re-reading it every two seconds. m_IsActive and m_HuntTimeOut are
 * the shared state, and WantsToBeActive simply reports m_IsActive. When the hunt window runs out,
 * the state hands the target's position and heading to AI_SquireSearch, cancels
 * AI_SquireInvestigate and clears m_IsActive so another state takes over. Losing the target
 * entirely also clears m_IsActive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_SquireHunt : C_BasePriorityStateMachineState<C_BotAICore>
{
	private void Start()
	{
		this._bot = base.GetComponent<C_BotAICore>();
		this._aggro = base.GetComponent<C_BotAggroList>();
		this.m_IsActive = false;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Opens a hunt window of m_HuntingTime seconds (4 by default) and marks the state as wanting
	/// to be active; Enter sets the same two values again.
	/// </summary>
	public void StartHunting()
	{
		this._bot.RequestStateChange(this);
		this.m_HuntTimeOut = Time.time + this.m_HuntingTime;
		this.m_IsActive = true;
	}

	public override string StateName
	{
		get
		{
			return "Hunting";
		}
	}

	/// <summary>
	/// 95 compares with Investigate 50, Search 40, Patrol 10 and Idle 0.
	/// </summary>
	public override int Priority
	{
		get
		{
			return 95;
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
		this.m_HuntTimeOut = Time.time + this.m_HuntingTime;
		this.m_IsActive = true;
		this._aggro.EnsureCurrentTarget();
		// Clearing the remembered target makes PsychicMoveTowardTarget treat the first target it
		// meets as new and take a fresh chase position.
		this._lastChasedTarget = null;
		// The first periodic refresh of the chase position comes two seconds after entry.
		this.m_PsychicPulse = Time.time + 2f;
		this._bot.m_pCharacter.m_StateIndicator = C_CharacterBase.EStateIndicators.ESI_Hunt;
		this._bot.BarkFrom(this.m_EntryBarks, this.BarkVolume, true);
		// The next ambient bark falls between one and two intervals from now: with
		// m_DuringBarkInterval 2, that is 2 to 4 seconds.
		this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
	}

	public override void Exit(C_BotAICore target, string toWhichState)
	{
		UnityEngine.Debug.Log("退出狩猎状态");
		base.Exit(target, toWhichState);
	}

	public override void Act(C_BotAICore target)
	{
		base.Act(target);
		this._aggro.EnsureCurrentTarget();
		C_HostileTargetInfo currentTargetInformation = this._aggro.CurrentTargetInformation;
		if (currentTargetInformation != null)
		{
			// The timeout is checked before chasing, so on the first frame past m_HuntTimeOut the
			// bot stops chasing and starts a search instead.
			if (Time.time > this.m_HuntTimeOut && this.m_IsActive)
			{
				this.MoveToSearch(currentTargetInformation);
			}
			else if (this.m_IsActive)
			{
				this.PsychicMoveTowardTarget(currentTargetInformation);
				this.CheckDuringBarks();
			}
		} else {
			// With no target the hunt ends at once and WantsToBeActive turns false.
			this.m_HuntTimeOut = Time.time;
			this.m_IsActive = false;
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

	private void MoveToSearch(C_HostileTargetInfo targetAggro)
	{
		// The search is seeded with the target's live position rather than the leash-constrained
		// chase point, since SetSearchPoint applies the leash itself; direction runs from bot to
		// target, normalised.
		this._targetChasePosition = targetAggro.Target.transform.position;
		Vector3 direction = this._targetChasePosition - base.transform.position;
		direction = direction.normalized;
		base.GetComponent<AI_SquireSearch>().SetSearchPoint(this._targetChasePosition, direction);
		base.GetComponent<AI_SquireInvestigate>().StopInvestigations();
		this.m_HuntTimeOut = Time.time;
		this.m_IsActive = false;
	}

	private void PsychicMoveTowardTarget(C_HostileTargetInfo targetAggro)
	{
		// Targets are compared by reference, so a different C_HostileTargetInfo instance counts as
		// a new target and resets the chase point immediately.
		if (this._lastChasedTarget != targetAggro)
		{
			this._lastChasedTarget = targetAggro;
			this._reachedPositionOfLastChasedTarget = false;
			this._reachedFirstChasePosition = false;
			this._targetChasePosition = targetAggro.Target.transform.position;
			this._targetChasePosition = this.m_pAI_SquireLeash.ConstrainMoveToLeash(this._targetChasePosition);
		}
		if (Time.time > this.m_PsychicPulse)
		{
			this.m_PsychicPulse = Time.time + 2f;
			this._targetChasePosition = targetAggro.Target.transform.position;
			this._targetChasePosition = this.m_pAI_SquireLeash.ConstrainMoveToLeash(this._targetChasePosition);
		}
		// With m_RunRange 15, a chase point 20 units away sets m_RunSpeed (60), while one 10 units
		// away uses the ViewAndMotion speed.
		if (Vector3.Distance(this._targetChasePosition, base.transform.position) > this.m_RunRange)
		{
			this._bot.m_DesiredMovementSpeed = this.m_RunSpeed;
		}
		else
		{
			this._bot.m_DesiredMovementSpeed = this.m_ViewAndMotion.m_Speed;
		}
		// Within 2 units the bot stops following the path and holds position, and the facing
		// direction is left as it was.
		if (Vector3.Distance(base.transform.position, this._targetChasePosition) > 2f)
		{
			this._bot.m_pC_BotNavigator.NavigateTowards(this._targetChasePosition, this.m_ViewAndMotion.m_PathNodeHug);
			this._bot.m_DesiredFacingDirection = this._bot.m_DesiredMovementDirection;
		}
		else
		{
			this._bot.m_pC_BotNavigator.StopFollowingPath();
		}
	}

	public float m_RunSpeed = 60f;

	public float m_RunRange = 15f;

	public float m_HuntingTime = 4f;

	private float m_HuntTimeOut;

	public bool m_IsActive;

	private C_BotAICore _bot;

	private C_BotAggroList _aggro;

	private float m_PsychicPulse = 2f;

	private Vector3 _currentDestination;

	private C_HostileTargetInfo _lastChasedTarget;

	private bool _reachedPositionOfLastChasedTarget;

	private bool _reachedFirstChasePosition;

	public Vector3 _targetChasePosition;

	public List<AudioClip> m_EntryBarks = new List<AudioClip>();

	public List<AudioClip> m_DuringBarks = new List<AudioClip>();

	public float BarkVolume = 8f;

	private float m_NextDuringBark;

	public float m_DuringBarkInterval = 2f;

	public AI_SquireLeash m_pAI_SquireLeash;
}
