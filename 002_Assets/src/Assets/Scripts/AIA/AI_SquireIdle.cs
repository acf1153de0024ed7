/*
 * Fallback behaviour for the squire: WantsToBeActive is always true at priority 0, so this state
 * runs whenever no other state takes over. Each Act turns the bot to face the player when the
 * player is within 50 units and, every 2 to 4 seconds, rolls a random idle animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_SquireIdle : C_BasePriorityStateMachineState<C_BotAICore>
{
	private void Start()
	{
		this._bot = base.GetComponent<C_BotAICore>();
		this.m_pC_BotAnimManager = base.GetComponent<C_BotAnimManager>();
		this.m_IsActive = true;
	}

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
			return 0;
		}
	}

	private void Update()
	{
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
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		target.m_AllowStrafing = false;
		// The first animation roll comes 1 to 3 seconds after entering.
		this.m_IdleAnimChangeTimer = Time.time + 1f + UnityEngine.Random.Range(0f, 2f);
		this._bot.BarkFrom(this.m_EntryBarks, this.BarkVolume, true);
		this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
		this._bot.m_pC_BotNavigator.HasReachedPathEnd();
	}

	public override void Exit(C_BotAICore target, string toWhichState)
	{
		base.Exit(target, toWhichState);
	}

	public override void Act(C_BotAICore target)
	{
		base.Act(target);
		bool playerIsNear = false;
		if (C_FPSPlayer.m_Instance != null)
		{
			float playerDistance = Vector3.Distance(base.transform.position, C_FPSPlayer.m_Instance.transform.position);
			if (playerDistance < 50f)
			{
				playerIsNear = true;
			}
		}
		// Facing is recomputed every frame while the player is within 50 units, as a normalised
		// vector from bot to player.
		if (playerIsNear)
		{
			this._bot.m_DesiredFacingDirection = C_FPSPlayer.m_Instance.transform.position - base.transform.position;
			this._bot.m_DesiredFacingDirection = this._bot.m_DesiredFacingDirection.normalized;
			this.m_WhichIdle = 0;
		}
		if (Time.time > this.m_IdleAnimChangeTimer)
		{
			this.m_IdleAnimChangeTimer = Time.time + 2f + UnityEngine.Random.Range(0f, 2f);
			// Random.Range with ints excludes the maximum, so this yields 0 to 3; values 0, 1 and
			// 2 each play an animation and 3 plays none this cycle. It also overwrites the 0 set
			// above when the timer fires.
			this.m_WhichIdle = UnityEngine.Random.Range(0, 4);
			if (this.m_WhichIdle == 0)
			{
				this._bot.PlayAnimation("Anim_CheckWatch", 3.17f);
			}
			if (this.m_WhichIdle == 1)
			{
				this._bot.PlayAnimation("Anim_Wave", 2f);
			}
			if (this.m_WhichIdle == 2)
			{
				this._bot.PlayAnimation("Anim_Casual", 6f);
			}
		}
	}

	/// <summary>
	/// Once m_NextDuringBark has passed, plays one bark from m_DuringBarks and schedules the next
	/// one 1 to 2 intervals later.
	/// </summary>
	public void CheckDuringBarks()
	{
		if (Time.time > this.m_NextDuringBark)
		{
			this._bot.BarkFrom(this.m_DuringBarks, this.BarkVolume, false);
			this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
		}
	}

	public C_BotAnimManager m_pC_BotAnimManager;

	public int m_WhichIdle;

	public float m_IdleAnimChangeTimer;

	public float m_StareAtPlayerUntilRange = 50f;

	public List<AudioClip> m_EntryBarks = new List<AudioClip>();

	public List<AudioClip> m_DuringBarks = new List<AudioClip>();

	public float BarkVolume = 8f;

	private float m_NextDuringBark;

	public float m_DuringBarkInterval = 2f;

	private C_BotAICore _bot;

	public bool m_IsActive;
}
