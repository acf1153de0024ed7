/*
 * Sends the squire to look at where it heard a sound. C_AudioReceiver raises SoundHeard, and the
 * handler filters the sound, keeps it only if it is clearly louder than the current focus, stores
 * a leash-constrained destination and requests this state. While the state is active, Act drops
 * the focus once the attention window passes and walks toward the destination. On arrival or path
 * end it clears all focus fields and pauses AI_SquirePatrol. StopInvestigations, called from
 * AI_SquireHunt, clears the same fields from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(C_BotAICore))]
[RequireComponent(typeof(C_AudioReceiver))]
public class AI_SquireInvestigate : C_BasePriorityStateMachineState<C_BotAICore>
{
	private void Start()
	{
		this._bot = base.GetComponent<C_BotAICore>();
		base.GetComponent<C_AudioReceiver>().SoundHeard += new EventHandler<C_AudioReceiver.SoundHeardEventArgs>(this.SoundHeard);
	}

	public override string StateName
	{
		get
		{
			return "Investigate";
		}
	}

	public override int Priority
	{
		get
		{
			return 50;
		}
	}

	public override bool WantsToBeActive
	{
		get
		{
			// _wantToBeActiveUntilTime is only ever set to the current time in this class, so once
			// set it is already past and the focus flag decides.
			return this._hasCurrentFocus || this._wantToBeActiveUntilTime > Time.time;
		}
	}

	public override void Enter(C_BotAICore target, string fromWhichState)
	{
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		target.m_AllowStrafing = false;
		this._bot.m_pCharacter.m_StateIndicator = C_CharacterBase.EStateIndicators.ESI_Search;
		this._bot.BarkFrom(this.m_EntryBarks, this.BarkVolume, true);
		this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
	}

	public override void Exit(C_BotAICore target, string toWhichState)
	{
		base.Exit(target, toWhichState);
	}

	public override void Act(C_BotAICore target)
	{
		base.Act(target);
		if (this.CheckAttentionSpan())
		{
			this.ProcessMovement(target);
			this.CheckDuringBarks();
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

	private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
	{
		// Player sounds are ignored for m_InvestigateCooldownPeriod seconds after a player sound
		// was last taken up.
		if (C_FPSPlayer.m_Instance != null && e.Source == C_FPSPlayer.m_Instance.gameObject && Time.time < this.m_InvestigateCooldown)
		{
			return;
		}
		// The bot's own sounds never draw its attention.
		if (object.ReferenceEquals(e.Source, base.gameObject))
		{
			return;
		}
		for (int i = 0; i < this.m_IgnoreSoundsFrom.Length; i++)
		{
			if (e.Type == this.m_IgnoreSoundsFrom[i])
			{
				return;
			}
		}
		// A new sound must beat the current focus by AudioInterrupVolumeFactor: with 1.2 and a
		// focus heard at 10, it needs more than 12. With no focus the stored volume is 0, so any
		// sound louder than 0 is accepted.
		if (e.PerceivedVolume > this._currentFocusPerceivedVolume * this.AudioInterrupVolumeFactor)
		{
			this.m_AttentionUntilTime = Time.time + this.AudioAttentionBaseTime + this.AudioAttentionVolumeFactor * e.PerceivedVolume;
			this._currentFocusPerceivedVolume = e.PerceivedVolume;
			this._currentFocus = e.Position;
			this._currentDestination = e.Position;
			// The destination is the sound position clamped by the leash, while _currentFocus
			// keeps the raw position.
			this._currentDestination = this.m_pAI_SquireLeash.ConstrainMoveToLeash(this._currentDestination);
			this._hasCurrentFocus = true;
			this._bot.RequestStateChange(this);
			// Attention lasts ten seconds from the accepted sound, after which CheckAttentionSpan
			// clears the focus.
			this.m_AttentionUntilTime = Time.time + 10f;
			if (C_FPSPlayer.m_Instance != null && e.Source == C_FPSPlayer.m_Instance.gameObject)
			{
				this.m_InvestigateCooldown = Time.time + this.m_InvestigateCooldownPeriod;
			}
		}
	}

	public void StopInvestigations()
	{
		this.m_AttentionUntilTime = Time.time;
		this._wantToBeActiveUntilTime = Time.time;
		this._currentDestination = Vector3.zero;
		this._currentFocus = Vector3.zero;
		this._currentFocusPerceivedVolume = 0f;
		this._hasCurrentFocus = false;
	}

	/// <summary>
	/// Returns whether a focus is still held, first discarding it if the attention window has
	/// passed.
	/// </summary>
	private bool CheckAttentionSpan()
	{
		if (Time.time > this.m_AttentionUntilTime)
		{
			this._currentDestination = Vector3.zero;
			this._currentFocus = Vector3.zero;
			this._currentFocusPerceivedVolume = 0f;
			this._hasCurrentFocus = false;
		}
		return this._hasCurrentFocus;
	}

	private void ProcessMovement(C_BotAICore target)
	{
		if (this._hasCurrentFocus)
		{
			// Reaching the path end ends the investigation even if the bot is still more than 2
			// units from the destination.
			if (this._bot.m_pC_BotNavigator.m_HasReachedPathEnd)
			{
				this.FinishInvestigateState();
				return;
			}
			if (Vector3.Distance(base.transform.position, this._currentDestination) > 2f)
			{
				this._bot.m_pC_BotNavigator.NavigateTowards(this._currentDestination, this.m_ViewAndMotion.m_PathNodeHug);
				this._bot.m_DesiredFacingDirection = this._bot.m_DesiredMovementDirection;
			}
			else
			{
				this._bot.m_pC_BotNavigator.StopFollowingPath();
				this.FinishInvestigateState();
			}
		}
		else
		{
			// Without a focus the bot is stopped and the state gives up straight away.
			target.m_DesiredMovementDirection = Vector3.zero;
			this.FinishInvestigateState();
		}
	}

	private void FinishInvestigateState()
	{
		this._wantToBeActiveUntilTime = Time.time;
		this._currentDestination = Vector3.zero;
		this._currentFocus = Vector3.zero;
		this._currentFocusPerceivedVolume = 0f;
		this._hasCurrentFocus = false;
		// Pausing patrol leaves AI_SquirePatrol inactive for a random idle spell, so the bot stays
		// at the spot before patrolling resumes.
		base.GetComponent<AI_SquirePatrol>().PausePatrol();
	}

	public int[] m_IgnoreSoundsFrom;

	public float m_InvestigateCooldown;

	private float _wantToBeActiveUntilTime;

	private bool _hasCurrentFocus;

	private Vector3 _currentDestination = Vector3.zero;

	private Vector3 _currentFocus = Vector3.zero;

	private float _currentFocusPerceivedVolume;

	public float AudioAttentionBaseTime = 5f;

	public float AudioAttentionVolumeFactor = 1f;

	public float AudioInterrupVolumeFactor = 1.2f;

	public float m_AttentionUntilTime;

	public float m_InvestigateCooldownPeriod = 5f;

	public List<AudioClip> m_EntryBarks = new List<AudioClip>();

	public List<AudioClip> m_DuringBarks = new List<AudioClip>();

	public float BarkVolume = 8f;

	private float m_NextDuringBark;

	public float m_DuringBarkInterval = 2f;

	private C_BotAICore _bot;

	public AI_SquireLeash m_pAI_SquireLeash;
}
