/*
 * Keeps a poacher bot near m_LeashPoint. Update recomputes the beyond-leash and margin flags every
 * frame and requests this state while m_BeActive is set. The attack state reads m_IsAtLeashMargin
 * and ConstrainMoveToLeash, and sets m_BeActive when it hands off. Act then paths back toward the
 * leash point and clears m_BeActive once within 10 units.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(C_BotAICore))]
public class AI_PoacherLeash : C_BasePriorityStateMachineState<C_BotAICore> {
	
	public bool m_BeActive = false;
	public float m_IntroPause = 0;
	public float m_IdlePause = 0;
	public float m_IdleTimeOut = 0;
	public Vector3 m_LeashPoint;
	
	public float m_DestinationHug = 2.0f;
	
	public float m_LeashDist = 20;
	
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;	
	private float m_NextDuringBark = 0.0f;
	
	private C_BotAICore _bot;
	
	void Start () {
		m_IsBeyondLeash = false;
		m_IsAtLeashMargin = false;
		m_BeActive = false;
		
		_bot = GetComponent<C_BotAICore>();
		m_IdleTimeOut = 0;
	}
	
	/// <summary>
	/// With the default distance and margin both at 20, the margin flag is true at any distance
	/// above zero.
	/// </summary>
	public float m_LeashMargin = 20.0f;
	public bool m_IsBeyondLeash;
	public bool m_IsAtLeashMargin;
	
	void Update () {
		CheckLeash();	
		if (m_BeActive) {
			_bot.RequestStateChange(this);
		}
	}
	
	public override string StateName {
		get { return "Leash"; }
	}
	
	public override int Priority {
		get { return 12; }
	}
	
	public override bool WantsToBeActive {
		get { return m_BeActive; }
	}
	
	public override void Enter(C_BotAICore target, string fromWhichState) {
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(m_ViewAndMotion);
		target.m_AllowStrafing = false;
		_bot.m_pCharacter.m_StateIndicator = 0;
		m_IntroPause = Time.time;
		
		_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
		m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0f, m_DuringBarkInterval);
	}
	
	public override void Exit(C_BotAICore target, string toWhichState) {
		base.Exit(target, toWhichState);
	}
	
	public override void Act(C_BotAICore target) {
		
		// Enter sets m_IntroPause to the current time, so this wait ends on entry.
		if (Time.time < m_IntroPause) {
			return;
		}
		
		CheckDuringBarks();
		_bot.m_pC_BotNavigator.NavigateTowards(m_LeashPoint, m_ViewAndMotion.m_PathNodeHug);
		
		_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
		
		var dist = Vector3.Distance(transform.position , m_LeashPoint);
		// Arrival is a fixed 10 units from the leash point, independent of m_LeashDist.
		if (dist < 10) {
			_bot.m_pC_BotNavigator.StopFollowingPath();
			m_BeActive = false;
			return;			
		}
	}
	
	public void CheckDuringBarks() {
		if ( Time.time > m_NextDuringBark ) {
			_bot.BarkFrom(m_DuringBarks, BarkVolume, false);
			m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0f, m_DuringBarkInterval);
		}
	}

	private void CheckLeash() {
		var dist = Vector3.Distance(transform.position , m_LeashPoint);
		
		if (dist > m_LeashDist) {
			m_IsBeyondLeash = true;			
		} else {
			m_IsBeyondLeash = false;					
		}
		// Example: with m_LeashDist 30 and margin 20, the flag turns on beyond 10 units.
		if (dist > m_LeashDist - m_LeashMargin) {
			m_IsAtLeashMargin = true;			
		} else {
			m_IsAtLeashMargin = false;					
		}
	}
	
	/// <summary>
	/// Destinations farther than m_LeashDist from the leash point are pulled onto the same
	/// direction at m_LeashDist - 5. With a distance of 20, a goal 30 units out becomes 15 units
	/// out; closer goals are returned unchanged.
	/// </summary>
	public Vector3 ConstrainMoveToLeash(Vector3 dest) {
			Debug.DrawLine(transform.position, m_LeashPoint, Color.white);
			
			Vector3 returnVector = dest;
			Vector3 tempVector = (dest - m_LeashPoint);
			float dist = tempVector.magnitude;
			
			if (dist > m_LeashDist) {
				Debug.DrawLine(m_LeashPoint , returnVector , Color.red);
				returnVector = tempVector.normalized;
				returnVector = returnVector * (m_LeashDist -5);
				returnVector = m_LeashPoint + returnVector;
			} else {
				Debug.DrawLine(m_LeashPoint , returnVector , Color.blue);
			}
				Debug.DrawLine(m_LeashPoint , returnVector , Color.green);
			return returnVector;
	}
	
	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(m_LeashPoint , m_LeashDist);
	}
}
