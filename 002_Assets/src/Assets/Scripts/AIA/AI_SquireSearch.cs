/*
 * Sweeps an area after a hunt times out or when the squire takes damage. SetSearchPoint stores a
 * centre and a suggested heading, requests this state and opens a window of m_HowLongToSearch
 * seconds, which WantsToBeActive reports. Enter and every path end pick a new scout point 8 to 10
 * units from the centre, inside a cone around the heading that widens with each pick. Every
 * destination is clamped by the leash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_SquireSearch : C_BasePriorityStateMachineState<C_BotAICore>
{
	private void Start()
	{
		this._bot = base.GetComponent<C_BotAICore>();
		this.m_SearchTimeout = 0f;
	}

	private void Update()
	{
	}

	public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
	{
		if (God.Settings.NoDamage)
		{
			return;
		}
		if (God.Settings.NoPlayerDamage && object.ReferenceEquals(base.gameObject, God.Settings.PlayerGameObject))
		{
			return;
		}
		// The search is centred on the bot's own position, with the heading pointing toward the
		// damage origin.
		Vector3 direction = damageInfo.Origin - base.transform.position;
		direction = direction.normalized;
		this.SetSearchPoint(base.transform.position, direction);
	}

	public void SetSearchPoint(Vector3 searchPoint, Vector3 direction)
	{
		this._SearchAroundPoint = searchPoint;
		this.m_CurrentDestination = searchPoint;
		this.m_CurrentDestination = this.m_pAI_SquireLeash.ConstrainMoveToLeash(this.m_CurrentDestination);
		this.m_SuggestedDirection = direction;
		this._bot.RequestStateChange(this);
		// Each call restarts the window: with m_HowLongToSearch 6, searching lasts 6 seconds from
		// the latest call.
		this.m_SearchTimeout = Time.time + this.m_HowLongToSearch;
	}

	public override void InternalDrawGizmosSelected()
	{
		// Draws a green wire sphere at the current destination, with radius m_PathNodeHug, when
		// the object is selected in the editor.
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(this.m_CurrentDestination, this.m_ViewAndMotion.m_PathNodeHug);
	}

	public override string StateName
	{
		get
		{
			return "Searching";
		}
	}

	public override int Priority
	{
		get
		{
			return 40;
		}
	}

	public override bool WantsToBeActive
	{
		get
		{
			return Time.time < this.m_SearchTimeout;
		}
	}

	public override void Enter(C_BotAICore target, string fromWhichState)
	{
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		target.m_AllowStrafing = false;
		this._bot.m_pCharacter.m_StateIndicator = C_CharacterBase.EStateIndicators.ESI_Search;
		this.SetCurrentDestinationToRandomScoutPoint();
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
		this.SetWalkingPath(target);
		this.CheckDuringBarks();
	}

	public void CheckDuringBarks()
	{
		if (Time.time > this.m_NextDuringBark)
		{
			this._bot.BarkFrom(this.m_DuringBarks, this.BarkVolume, false);
			this.m_NextDuringBark = Time.time + this.m_DuringBarkInterval + UnityEngine.Random.Range(0f, this.m_DuringBarkInterval);
		}
	}

	private void SetWalkingPath(C_BotAICore target)
	{
		if (Vector3.Distance(base.transform.position, this.m_CurrentDestination) > 2f)
		{
			this._bot.m_pC_BotNavigator.NavigateTowards(this.m_CurrentDestination, this.m_ViewAndMotion.m_PathNodeHug);
			this._bot.m_DesiredFacingDirection = this._bot.m_DesiredMovementDirection;
		}
		else
		{
			this._bot.m_pC_BotNavigator.StopFollowingPath();
		}
		// Whenever the navigator reports a path end, a fresh scout point is drawn.
		if (this._bot.m_pC_BotNavigator.m_HasReachedPathEnd)
		{
			this.SetCurrentDestinationToRandomScoutPoint();
		}
	}

	private void SetCurrentDestinationToRandomScoutPoint()
	{
		// m_SearchAngle is never reset, so the cone keeps widening across picks and searches: 11°,
		// 21° and 31° on the first three picks.
		this.m_SearchAngle += this.m_WidenSearchPerStep;
		Vector3 position = this._SearchAroundPoint;
		// Atan2(x, z) measures the heading from +z toward +x, which matches the Sin and Cos
		// offsets below. For example, direction (1, 0, 0) gives π/2, so the first pick lands 8 to
		// 10 units east of the centre within ±11°.
		float theta = Mathf.Atan2(this.m_SuggestedDirection.x, this.m_SuggestedDirection.z);
		float searchVariance = this.m_SearchAngle * Mathf.Deg2Rad;
		// A zero horizontal direction has no heading, so the full circle (±π) is searched.
		if (this.m_SuggestedDirection.x == 0f && this.m_SuggestedDirection.z == 0f)
		{
			searchVariance = Mathf.PI;
		}
		float heading = theta + UnityEngine.Random.Range(-searchVariance, searchVariance);
		float dist = UnityEngine.Random.Range(this.m_MinSearchDist, this.m_MaxSearchDist);
		position.x += dist * Mathf.Sin(heading);
		position.z += dist * Mathf.Cos(heading);
		this.m_CurrentDestination = position;
		this.m_CurrentDestination = this.m_pAI_SquireLeash.ConstrainMoveToLeash(this.m_CurrentDestination);
	}

	public float m_MinSearchDist = 8f;

	public float m_MaxSearchDist = 10f;

	public float m_WidenSearchPerStep = 10f;

	private float m_SearchAngle = 1f;

	private C_BotAICore _bot;

	private Vector3 m_CurrentDestination;

	public float m_HowLongToSearch = 6f;

	public List<AudioClip> m_EntryBarks = new List<AudioClip>();

	public List<AudioClip> m_DuringBarks = new List<AudioClip>();

	public float BarkVolume = 8f;

	private float m_NextDuringBark;

	public float m_DuringBarkInterval = 2f;

	private float m_SearchTimeout;

	public Vector3 _SearchAroundPoint = Vector3.zero;

	public AI_SquireLeash m_pAI_SquireLeash;

	public Vector3 m_SuggestedDirection = Vector3.zero;
}
