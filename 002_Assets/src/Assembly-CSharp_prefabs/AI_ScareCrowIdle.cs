/*
 * Runs a scarecrow bot's idle state, the low-priority fallback that always asks to be active. The
 * bot stays in place facing m_LookDir, and each damage event that gets past the damage settings
 * turns that direction to a random heading. Any higher-priority state that wants control, such as
 * the active state, takes over.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_ScareCrowIdle : C_BasePriorityStateMachineState<C_BotAICore>
{
	private C_BotAICore _bot;
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
	private float m_NextDuringBark;
	/// <summary>
	/// Stays zero until the first damage, and normalizing zero leaves the facing direction at zero.
	/// </summary>
	public Vector3 m_LookDir = Vector3.zero;
	
	
	// Use this for initialization
	void Start ()
	{
		_bot = GetComponent<C_BotAICore>();	
	}
	
	public override string StateName
	{
		get { return "IdleScare"; }
	}
	
	
	public override int Priority
	{
		// Priority 0 with a constant true WantsToBeActive makes this the state used whenever no
		// other state wants control.
		get { return 0; }
	}
	
	
	public override bool WantsToBeActive
	{
		get 
		{ 
			return true; 
		}
	}
	
	
	public override void Enter( C_BotAICore target, string fromWhichState )
	{
		base.Enter( target, fromWhichState );
		target.CopyViewAndMotion( m_ViewAndMotion );
		target.m_AllowStrafing = false;
		_bot.m_pCharacter.m_StateIndicator = 5;
		
		_bot.BarkFrom( m_EntryBarks, BarkVolume, true );
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );
	}

	
	public override void Exit( C_BotAICore target, string toWhichState )
	{
		base.Exit( target, toWhichState );
	}

	
	public override void Act( C_BotAICore target )
	{
		base.Act( target );
		
		// A straight-down movement direction requests no horizontal motion.
		_bot.m_DesiredMovementDirection = new Vector3(0,-1,0);
		_bot.m_DesiredFacingDirection = m_LookDir.normalized;
		
		
	}
	
	
	// How the bot does during turned into functions
	public void CheckDuringBarks()
	{
		// Delays run from one to two intervals after the last bark; with the default 2, that is 2
		// to 4 seconds.
		if( Time.time > m_NextDuringBark )
		{
			_bot.BarkFrom( m_DuringBarks, BarkVolume, false );
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );
		}
	}
	
	
	public void ReceiveDamage( C_IncomingDamageInformation damageInfo)
	{
		if(God.Settings.NoDamage)
		{
			return;
		}
		
		if(God.Settings.NoPlayerDamage && ReferenceEquals(gameObject,God.Settings.PlayerGameObject))
		{
			return;
		}
		
		RandomLookDir();
	}
	
	public void RandomLookDir()
	{
		// The vector lies in the ground plane with length 1; an angle of π/2 gives (1, 0, 0).
		m_LookDir = Vector3.zero;
		float angle = Random.Range(0,2*(float)System.Math.PI);
		m_LookDir.x = 1*Mathf.Sin(angle);
		m_LookDir.z = 1*Mathf.Cos(angle);
	}

}
