/*
 * Search state for a hunter bot. SetSearchPoint, which ReceiveDamage also calls, stores a centre
 * point and a suggested direction, asks the bot to switch states and opens a time window.
 * WantsToBeActive holds for as long as that window lasts. While the state is active, Act sends the
 * bot to random points around the centre, biased toward the suggested direction, waits at each and
 * barks on a timer.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
				public class AI_HunterSearch : C_BasePriorityStateMachineState<C_BotAICore> {
	public float m_MinSearchDist = 8;
	public float m_MaxSearchDist = 10;
	public float m_WidenSearchPerStep = 10;
	/// <summary>
	/// Half-width in degrees of the cone scout points are drawn from. It grows by
	/// m_WidenSearchPerStep with every pick and is not reset between searches.
	/// </summary>
	private float m_SearchAngle = 1;
	public float m_TimeToPauseAtSearchSpot = 2; 
	public Vector3 _SearchAroundPoint = Vector3.zero;
	public Vector3 m_SuggestedDirection = Vector3.zero;
	private float m_WaitForNextSearch;
	public float m_HowLongToSearch	= 6;
	public float m_HowLongToSearchIfGuarding = 3;
	public bool m_WaitingAtSpot	= false;
	private float m_NextDuringBark;
	public List<AudioClip> m_EntryBarks	= new List<AudioClip>();
	public List<AudioClip> m_DuringBarks	= new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
				private float m_SearchTimeout = 0;
	private C_BotAICore _bot;
	private Vector3 m_CurrentDestination;
	
	private void Start() {
		_bot = GetComponent<C_BotAICore>();
		m_SearchTimeout = 0;
	}
	
	public void ReceiveDamage(C_IncomingDamageInformation damageInfo) {
		#region damage settings check
		if(God.Settings.NoDamage) { return; }
		if(God.Settings.NoPlayerDamage && ReferenceEquals(gameObject, God.Settings.PlayerGameObject)) { return; }	//checks for damaging player
		#endregion
		
		// The search centres on the bot's own position, biased toward where the damage came from.
		Vector3 pToDamager = damageInfo.Origin - transform.position;
		pToDamager = pToDamager.normalized;
		SetSearchPoint(transform.position, pToDamager);
	}
	
	public void SetSearchPoint(Vector3 searchPoint, Vector3 direction) {
		_SearchAroundPoint = searchPoint;
		m_CurrentDestination = searchPoint;
		m_SuggestedDirection = direction;
		_bot.RequestStateChange(this);
		
		// The window is 6 seconds by default but only 3 when the bot is guarding a claimed item,
		// so guards return to their post sooner.
		m_SearchTimeout = Time.time + m_HowLongToSearch;
		
		AI_HunterGuarding pHunterGuarding = GetComponent<AI_HunterGuarding>();
		if(pHunterGuarding != null) {
			if(pHunterGuarding.m_pGuardableItem != null) {
				m_SearchTimeout = Time.time + m_HowLongToSearchIfGuarding;
			}
		}
	}
	
	public override void InternalDrawGizmosSelected() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(m_CurrentDestination, m_ViewAndMotion.m_PathNodeHug);
	}
	
	public override string StateName {
		get {
			return "Searching";
		}
	}
	public override int Priority {
		get {
			return (int)ControllerAIStateTypes.E_Searching;
		}
	}
	public override bool WantsToBeActive {
		get {
			// Once the timeout passes, the state stops wanting control, whatever its walking
			// progress.
			return Time.time < m_SearchTimeout;
		}
	}
	public override void Enter(C_BotAICore target, string fromWhichState) {
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		Debug.Log("Searching enter");
		target.m_AllowStrafing 	= false;
		
		_bot.m_pCharacter.m_StateIndicator = StateIndicator.searching;
		
		SetCurrentDestinationToRandomScoutPoint();
		m_WaitForNextSearch = 0;
		m_WaitingAtSpot = false;
		
		_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0, m_DuringBarkInterval);
	}
	public override void Exit(C_BotAICore target, string toWhichState) {
		base.Exit(target, toWhichState);
	}

	public override void Act(C_BotAICore target) {
		base.Act(target);
		SetWalkingPath(target);
		CheckDuringBarks ();
	}
	
	public void  CheckDuringBarks () {
		if (Time.time > m_NextDuringBark)
		{
			_bot.BarkFrom(m_DuringBarks, BarkVolume, false);
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0, m_DuringBarkInterval);
		}
				
	}

	private void SetWalkingPath(C_BotAICore target) {
		// While waiting, the bot does not navigate; after m_TimeToPauseAtSearchSpot seconds it
		// picks the next point.
		if(m_WaitingAtSpot) {
			if(m_WaitForNextSearch < Time.time) {
				SetCurrentDestinationToRandomScoutPoint();
				m_WaitingAtSpot = false;
			}
			return;
		}
		this._bot.m_pC_BotNavigator.NavigateTowards(m_CurrentDestination, m_ViewAndMotion.m_PathNodeHug);
		this._bot.m_DesiredFacingDirection = this._bot.m_DesiredMovementDirection;
		if(this._bot.m_pC_BotNavigator.m_HasReachedPathEnd) {
			m_WaitForNextSearch = Time.time + m_TimeToPauseAtSearchSpot;
			m_WaitingAtSpot = true;
		}
	}
		
		void SetCurrentDestinationToRandomScoutPoint() {
			m_SearchAngle += m_WidenSearchPerStep;
			Vector3 pNewPoint =  _SearchAroundPoint;
			// Atan2(x, z) gives the yaw measured from +z, which matches the Sin-for-x and
			// Cos-for-z offsets below.
			float pOriginalAngle = Mathf.Atan2(m_SuggestedDirection.x, m_SuggestedDirection.z);
			// Starting from 1, the first pick uses an 11-degree half-cone, the next 21, and so on,
			// so later picks spread wider.
			float pSA = m_SearchAngle * Mathf.Deg2Rad;
			// With no horizontal direction, the cone becomes the full circle.
			if(m_SuggestedDirection.x == 0 && m_SuggestedDirection.z == 0) { pSA = Mathf.PI; }
			float pDir = pOriginalAngle+Random.Range(-pSA,pSA);
			float pDist = Random.Range(m_MinSearchDist, m_MaxSearchDist);
			pNewPoint.x += pDist*Mathf.Sin(pDir);
			pNewPoint.z += pDist*Mathf.Cos(pDir);
			m_CurrentDestination = pNewPoint;
		}
	}
