/*
 * Runs a scarecrow bot's active state, which stays in place, stares at the player and jumps behind
 * them when unseen. Update and ReceiveDamage switch the state on when the player is within
 * m_ActiveRange. Act then faces the player and, whenever IsOutOfVision reports the scarecrow
 * hidden, calls Teleport, which is limited by a cooldown. During-barks and teleports also
 * broadcast a sound through AIAlert so other bots can hear it. The eye renderer is lit only while
 * the state is active.
 */
using UnityEngine;
using System.Collections;				// For COROUTINES
using System.Collections.Generic;		// For LISTS

public class AI_ScareCrowActive : C_BasePriorityStateMachineState<C_BotAICore>
{
	private C_BotAICore _bot;
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public List<AudioClip> m_TeleBarks = new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
	
	/// <summary>
	/// The player's view and the scarecrow's position are tested against these extremity points;
	/// more points give a finer visibility check.
	/// </summary>
	public float m_PlayerAngleDif;
	
	public bool m_BeActive = false;
	public bool m_WasSeenLastFrame = false;
	public float m_TeleCooldown = 0;
	public float m_TeleCooldownInterval = 5;
	
	/// <summary>
	/// Seconds that no extremity has had a clear line to the player; IsOutOfVision treats it as
	/// hidden once this passes 0.5.
	/// </summary>
	public float m_BehindThingTimer;
	
	public float m_ActiveRange = 50;
	/// <summary>
	/// Within this distance of the player no teleport is attempted.
	/// </summary>
	public float m_TooCloseToPort = 5;
	private float m_NextDuringBark;
	
	public float m_AIVolume = 10;
	
	public Transform[] m_Extremities;

	private C_BotAggroList _aggro;
	public C_BotNavigator m_pC_BotNavigator;
	
	public Renderer m_pEyeRenderer;

	// Use this for initialization
	void Start () 
	{
		_bot = GetComponent<C_BotAICore>();	
		_aggro = GetComponent<C_BotAggroList>();	
		
		m_pC_BotNavigator = GetComponent<C_BotNavigator>();
		
		m_BeActive = false;
		m_WasSeenLastFrame = false;
		m_pEyeRenderer.enabled = false;
		m_BehindThingTimer = 0;
	}
	
	void Update () 
	{
		if( _aggro.AggroedThisFrame || _aggro.HasAggro )
		{
			_aggro.EnsureCurrentTarget();
			C_HostileTargetInfo curInfo = _aggro.CurrentTargetInformation;
			if( curInfo != null )
			{
				// Only targets of faction 0 can wake this state.
				if( curInfo.Target.m_Faction != 0 )
					return;
				
				Debug.DrawLine(transform.position, curInfo.Target.transform.position, Color.blue);
				
				if( curInfo.HasLOSThisFrame )
				{
					Debug.DrawLine(transform.position, curInfo.Target.transform.position, Color.red);
					
					float distance = Vector3.Distance(transform.position, C_FPSPlayer.m_Instance.transform.position);
					// The range test measures distance to the player, not to the aggro target.
					if(IsInRange())
					{
						m_BeActive = true;
						_bot.RequestStateChange( this );
					}
				}
			}
		}	
	}
	
	
	public bool IsInRange()
	{
		float distance = Vector3.Distance(transform.position, C_FPSPlayer.m_Instance.transform.position);
		// The test is strict: a player exactly m_ActiveRange away counts as out of range.
		if(distance < m_ActiveRange)
			return true;
		return false;
	}
		
	public override string StateName
	{
		get { return "Active"; }
	}
	
	
	public override int Priority
	{
		// Both the active and idle states are driven by WantsToBeActive; with priority 10 this
		// state wins over the idle state's 0 whenever m_BeActive is set.
		get { return 10; }
	}
	
	
	public override bool WantsToBeActive
	{
		get 
		{ 
			return m_BeActive; 
		}
	}
	
	
	public override void Enter( C_BotAICore target, string fromWhichState )
	{
		base.Enter( target, fromWhichState );
		target.CopyViewAndMotion( m_ViewAndMotion );
		target.m_AllowStrafing = false;
		_bot.m_pCharacter.m_StateIndicator = 0;
		
		_bot.BarkFrom( m_EntryBarks, BarkVolume, true );
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );

		m_pEyeRenderer.enabled = true;
	}

	
	public override void Exit( C_BotAICore target, string toWhichState )
	{
		base.Exit( target, toWhichState );
		m_pEyeRenderer.enabled = false;
	}

	
	public override void Act( C_BotAICore target )
	{
		base.Act( target );

		// Without a player or with the invisibility cheat on, the state stands down at once.
		if( C_FPSPlayer.m_Instance == null )
		{
			m_BeActive = false;
			return;
		}
		
		if(God.m_Instance.cheats.Invisible)
		{
			m_BeActive = false;
			return;
		}
		
		float distance = Vector3.Distance(transform.position, C_FPSPlayer.m_Instance.transform.position);
		if(distance > m_ActiveRange)
		{
			// Leaving range only clears the flag; the rest of this frame still runs, so the
			// scarecrow keeps facing the player until it is switched out.
			m_BeActive = false;			
		}
		
		m_pEyeRenderer.enabled = true;

		_bot.m_DesiredFacingDirection = C_FPSPlayer.m_Instance.transform.position - transform.position;
		_bot.m_DesiredFacingDirection = _bot.m_DesiredFacingDirection.normalized;
		
		if(distance > m_TooCloseToPort)
		{
			if(IsOutOfVision())
			{
				if(!m_WasSeenLastFrame)
				{
					// A cooldown of zero lets the first teleport happen at once after the
					// scarecrow drops out of view.
					m_TeleCooldown = 0.0f;
				}
				m_WasSeenLastFrame = true;
				Teleport();
			}
			else
			{
				m_WasSeenLastFrame = true;				
			}
		}
		
		// Pointing the desired movement straight down requests no horizontal motion, so the
		// scarecrow only turns on the spot.
		_bot.m_DesiredMovementDirection = new Vector3(0,-1,0);
		
		// any during type stuff, call CheckDuringBarks();
		CheckDuringBarks();

	}
	
	
	
	// How the bot does during turned into functions
	public void CheckDuringBarks()
	{
		if( Time.time > m_NextDuringBark )
		{
			_bot.BarkFrom( m_DuringBarks, BarkVolume, false );
			AIAlert();
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );
		}
	}
	
	
	public bool IsOutOfVision()
	{
		Vector3 viewportPoint = new Vector3();
		int numVisible = 0;
		// An extremity counts here when its viewport point lies outside 0 to 1 on x or y, that is,
		// off screen.
		for(int i = 0; i < m_Extremities.Length; i++)
		{
			viewportPoint = Camera.main.WorldToViewportPoint(m_Extremities[i].position);
			if(viewportPoint.x <0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1)
			{
				numVisible++;
			}
		}
		
		// With every extremity off screen, or with none set, the scarecrow is taken as out of
		// view.
		if(numVisible >= m_Extremities.Length)
		{
			return true;
		}
		
		else
		{
			int numBlocked = 0;
			RaycastHit hit;
			Vector3 scPoint;
			Vector3 dir;
			Ray ray;
			Vector3 playerPoint = C_FPSPlayer.m_Instance.transform.position;
			// Rays aim at the player's eye height rather than their feet.
			playerPoint.y += C_FPSPlayer.m_Instance.m_CurrentEyeHeight;
			
			for(int i = 0; i < m_Extremities.Length; i++)
			{
				scPoint = m_Extremities[i].position;
				dir = new Vector3(playerPoint.x - scPoint.x, playerPoint.y - scPoint.y, playerPoint.z - scPoint.z);
				dir = dir.normalized;
				ray = new Ray(scPoint, dir);
				
				// A ray that reaches the player's own collider means a clear line of sight from
				// that extremity.
				if(Physics.Raycast(ray, out hit, m_ActiveRange + 50))
				{
					if(hit.collider == C_FPSPlayer.m_Instance.collider)
						numBlocked++;
				}

			}
				
			
			// The hidden verdict needs more than half a second of blocked sight, so a brief
			// occlusion does not cause a jump; any clear ray resets the timer.
			if(numBlocked <= 0)
			{
				m_BehindThingTimer += 1 * Time.deltaTime;
				if(m_BehindThingTimer > 0.5f)
				{
					return true;
				}
			}
			else
			{
				m_BehindThingTimer = 0;
			}
		}

		
		return false;
	
	}
	
	public void Teleport()
	{
		// The cooldown stores the earliest time of the next teleport, not a duration.
		if(m_TeleCooldown > Time.time)
			return;
		
		Vector3 tgtpos = C_FPSPlayer.m_Instance.transform.position;
		Vector3 playerdir = -C_FPSPlayer.m_Instance.transform.forward;
		
		// The angle is taken from the reverse of the player's facing, so the point lands directly
		// behind them on the ground plane.
		float randangle = Mathf.Atan2(playerdir.x, playerdir.z);
		
		// Random.Range with integers excludes 7, giving a distance of 3 to 9 units; for a player
		// at the origin facing +z the target is between z = -3 and z = -9.
		float teledist = 3+ Random.Range(0, 7);
	    tgtpos.x += teledist * Mathf.Sin(randangle);
		tgtpos.z += teledist * Mathf.Cos(randangle);
		
		float terrainheight = Terrain.activeTerrain.SampleHeight(tgtpos);
		terrainheight -= 2; 
		// A target whose terrain height minus 2 is below zero is rejected, but the cooldown still
		// starts, so the next try waits a full interval.
		if(terrainheight < 0)
		{
			m_TeleCooldown = Time.time + m_TeleCooldownInterval;
			return;
		}
		
		// The target keeps the player's height.
		transform.position = tgtpos;
		m_TeleCooldown = Time.time + m_TeleCooldownInterval;
		_bot.BarkFrom( m_TeleBarks, BarkVolume, false );
		AIAlert();
	}
	
	
	
	public void ReceiveDamage( C_IncomingDamageInformation damageInfo)
	{
		if(God.Settings.NoDamage)
		{			
			return;
		}
		
		// Damage is ignored when damage is globally off, or when this object is the player and
		// player damage is off.
		if(God.Settings.NoPlayerDamage && ReferenceEquals(gameObject,God.Settings.PlayerGameObject))
		{
			return;
		}
		
		if(IsInRange())
		{
			m_BeActive = true;
			_bot.RequestStateChange( this );
		}
	}
	
	/// <summary>
	/// AIs the alert any AI that can hear this ai in gameobject will be alerted that they have to find me
	/// </summary>
	private void AIAlert()
	{
		C_AudioBroadcaster.MakeSound(gameObject, gameObject.transform.position, m_AIVolume,0);
	}

}
