/*
 * Runs a sea monster made of tentacles, which surfaces near the player in open water, chases them
 * and submerges. Start picks a spawn spot and spawns tentacles in a ring, marking two of them as
 * strikers. Update follows tentacle 0: its submerge state triggers retreat, and its face
 * appearance triggers surfacing and chasing. CheckForLand or CallForSubmerge start a retreat, and
 * KillMe removes the monster once every tentacle is dead and the death timer has passed.
 */
using UnityEngine;

public class C_SeaMonster : MonoBehaviour {
	public GameObject m_pTentaclePrefab;
	public C_Tentacle[] m_pTentacles;	
	
	public int m_NumArms = 4;
	public float m_AngleToPlayer;
	
	public float m_KeepRange = 10.0f;
	/// <summary>
	/// 0 before the monster has surfaced and 1 after; while it is 0 the looping sound is kept
	/// playing.
	/// </summary>
	public int m_State;
	public float m_ChaseSpeed = 5;
	
	public bool m_Dying;
	
	public float m_DeathTimer;
	
	public AudioClip m_ClipEmerge;
	public AudioClip m_ClipAttack;
	public AudioClip m_ClipRetreat;
	public AudioSource m_pAudio;
	public AudioSource m_pAudioLoop;
	
	public ParticleSystem m_pBaseParticles;
	public ParticleSystem m_pSurfaceParticles;
	
	/// <summary>
	/// Loop volume factor, moved each frame by m_LoopLevelMod: +0.5 per second fades in and -0.5
	/// per second fades out.
	/// </summary>
	public float m_LoopLevel;
	public float m_LoopLevelMod;
	
	public bool m_Passive;
	// Use this for initialization
	void Start () 
	{
		m_DeathTimer = 0;
		m_State = 0;
		m_LoopLevel = 0;
		m_Dying = false;
		if(!PickSpot())
		{
			// Destroy is deferred, so the rest of Start still runs after a failed spot search.
			KillMe();
		}
		m_LoopLevelMod = 0.5f;
		m_pAudio.clip = m_ClipEmerge;
		m_pAudio.Play();
		
		m_pTentacles = new C_Tentacle[m_NumArms];
		
		GameObject curTentacle;
		Vector3 position;
		
		float angle = 0;
		float mindist = 2.0f;
		float distrange = 2.0f;
		float seperationangle;
		seperationangle = 2* (float)System.Math.PI; 
		// The step divides a full turn by one less than the arm count, so the ring runs from 0 to
		// 2π; with 4 arms the step is 2π/3.
		seperationangle /= m_NumArms - 1;
		float dist;
		int i = 0;
		while(angle <= 2*(float)System.Math.PI)
		{
			dist = mindist + Random.Range(0f, distrange);
			position = transform.position;
    		position.x += dist * Mathf.Sin(angle);
    		position.z += dist * Mathf.Cos(angle);
			
			curTentacle = Instantiate(m_pTentaclePrefab, position, Quaternion.identity) as GameObject;
			curTentacle.transform.parent = transform;
			
			angle += seperationangle;
			
			// The guard keeps tentacles beyond the array size from being stored; they are still
			// spawned and parented.
			if(i < m_NumArms)
			{
				m_pTentacles[i] = curTentacle.GetComponent<C_Tentacle>();
				m_pTentacles[i].m_pParentMonster = this;
			}
			i++;
		}
		
		// Needs at least 3 arms, or these indexes fall outside the array.
		m_pTentacles[0].m_IsStriker = true;
		m_pTentacles[2].m_IsStriker = true;
		

	}
	
	
	bool PickSpot()
	{
		// A passive monster keeps the position it was placed at.
		if(m_Passive)
		{
			return true;
		}
		
		bool locatedspot = false;
		Vector3 spawnpos = new Vector3(0,0,0);
		Vector3 testpos;
		float terrainheight;
		Vector3 tmpos;
		
		float seperationangle;
		seperationangle = 2* (float)System.Math.PI; 
		seperationangle /= m_NumArms - 1;
		float angle;
		int attempts = 0;
		angle = 0;
		// The first try is m_KeepRange straight ahead of where the player faces; later tries use
		// random angles.
		angle = Mathf.Atan2(C_FPSPlayer.m_Instance.transform.forward.x, 
			C_FPSPlayer.m_Instance.transform.forward.z);
		m_AngleToPlayer = angle;
		while(!locatedspot)
		{
			spawnpos.x = m_KeepRange * Mathf.Sin(m_AngleToPlayer);
			spawnpos.z = m_KeepRange * Mathf.Cos(m_AngleToPlayer);
			spawnpos += C_FPSPlayer.m_Instance.transform.position;
			attempts++;
			
			Debug.Log ("尝试号码" + attempts + "在位置" + spawnpos);
			angle = 0;
			bool allwater = true;
			// A spot counts as water only if every test point 6 units around it has terrain height
			// minus 2 at or below 1; setting i to 999 ends the loop at the first land point.
			for(float i = 0; i < m_NumArms; i++)
			{
				testpos = spawnpos;
				
				testpos.x += 6 * Mathf.Sin(angle);
	    		testpos.z += 6 * Mathf.Cos(angle);
				
				terrainheight = Terrain.activeTerrain.SampleHeight(testpos);
				terrainheight -= 2; //for sealevel stuff
				Debug.Log ("高度" + terrainheight);
				if(terrainheight > 1)
				{
					allwater = false;
					i = 999;
				}
				angle += seperationangle;
			}
			if(allwater)
			{
				locatedspot = true;
			}
			// The search gives up after the 11th attempt.
			if(attempts > 10)
			{
				locatedspot = true;
			}
			
			m_AngleToPlayer = Random.Range(0, 2*(float)System.Math.PI);
		}
		
		// A search that used 10 or more attempts reports failure, and no spot is applied.
		if(attempts >= 10)
		{
			return false;
		}
		terrainheight = Terrain.activeTerrain.SampleHeight(spawnpos);
		// The monster sits at the sampled terrain height minus 2.
		spawnpos.y = terrainheight - 2;
		transform.position = spawnpos;
		return true;
	}
	
	void KillMe()
	{
		if(C_NPCManager.m_Instance != null)
		{
			C_NPCManager.m_Instance.m_SeaMonsterAlive = false;
		}
		Destroy(gameObject);		
	}
	
	public void CallForSubmerge()
	{
		if(m_Dying)
			return;
		
		m_Dying = true;
		
		m_pBaseParticles.enableEmission = false;
		m_pSurfaceParticles.enableEmission = false;
		// Only the first call sets the timer, so the monster is removed at least 5 seconds after
		// retreat begins.
		if(m_DeathTimer == 0)
		{
			m_DeathTimer = Time.time + 5;
		}
		
		m_pAudio.clip = m_ClipRetreat;
		m_pAudio.Play();	
		
		m_LoopLevelMod = -0.5f;
	}
	
	/// <summary>
	/// Tests the same ring of points as PickSpot around the current position and starts a retreat
	/// if any of them is land.
	/// </summary>
	void CheckForLand()
	{
		float seperationangle;
		seperationangle = 2* (float)System.Math.PI; 
		seperationangle /= m_NumArms - 1;
		float angle;
		angle = 0;
		bool allwater = true;
		
		Vector3 testpos;
		float terrainheight;
		
		for(float i = 0; i < m_NumArms; i++)
			{
				testpos = transform.position;
				
				testpos.x += 6 * Mathf.Sin(angle);
	    		testpos.z += 6 * Mathf.Cos(angle);
				
				terrainheight = Terrain.activeTerrain.SampleHeight(testpos);
				terrainheight -= 2; //for sealevel stuff
				if(terrainheight > 1)
				{
					allwater = false;
					i = 999;
				}
				angle += seperationangle;
			}
		if(!allwater)
		{
			CallForSubmerge();
		}
	}
	
	void Update () 
	{
		
		
		if(m_LoopLevelMod != 0)
		{
			if(m_LoopLevelMod > 0 && m_LoopLevel < 1)
			{
				m_LoopLevel += m_LoopLevelMod * Time.deltaTime;
			}
			else if(m_LoopLevelMod < 0 && m_LoopLevel >-1)
			{
				m_LoopLevel += m_LoopLevelMod * Time.deltaTime;
			}
			m_pAudioLoop.volume = m_LoopLevel * C_AudioLayerManager.GetLayerVolume("机器人海野兽");
		}
		
		bool deadtentacles = true;
		for(int i = 0; i < m_NumArms; i++)
		{
			if(!m_pTentacles[i].m_Dead)
			{
				deadtentacles = false;
			}
		}
		
		// Before any retreat the timer is 0, so the monster is removed as soon as all tentacles
		// are dead.
		if(deadtentacles && Time.time > m_DeathTimer)
		{
			KillMe();
		}
		
		// While dying, only the volume fade and the death check above run.
		if(m_Dying)
			return;


		CheckForLand();
		Vector3 spos = m_pSurfaceParticles.transform.position;
		spos.y = 1; //sea level
		m_pSurfaceParticles.transform.position = spos;

		
		if(m_pTentacles[0].m_State == (int)C_Tentacle.TentState.submerge)
		{
			
			m_pSurfaceParticles.enableEmission = false;
			m_pBaseParticles.enableEmission = false;
			
			if(m_pAudio.clip != m_ClipRetreat || !m_pAudio.isPlaying)
			{
				m_pAudio.clip = m_ClipRetreat;
				m_pAudio.Play();	
			}
			
			m_LoopLevelMod = -0.5f;
		}
		
		// Tentacle 0 showing its face marks the moment of surfacing.
		if(m_pTentacles[0].m_WhichAppearance == (int)C_Tentacle.TentAppearance.face)
		{
			if(m_Passive)
			{
				CallForSubmerge();
				return;
			}
			
			if(m_State == 0)
			{
				m_State = 1;
				// On surfacing the monster jumps to a fresh spot near the player.
				if(!PickSpot())
				{
					KillMe();
				}
				
				//pop out
				m_pAudio.clip = m_ClipEmerge;
				m_pAudio.Play();
				
				m_pSurfaceParticles.enableEmission = true;
				m_pBaseParticles.enableEmission = true;
			}
		}
		
		if(m_State == 0 && !m_pAudioLoop.isPlaying)
		{
			m_pAudioLoop.Play();
		}
		
		float distance;

		Vector3 ppos = C_FPSPlayer.m_Instance.transform.position;
		Vector3 mpos = transform.position;
		// Distances are measured on the ground plane.
		ppos.y = 0;
		mpos.y = 0;
		if(m_pTentacles[0].m_WhichAppearance == (int)C_Tentacle.TentAppearance.face)
		{
			distance = Vector3.Distance(mpos, ppos);
			if(distance > m_KeepRange)
			{
				Vector3 vel = ppos-mpos;
				vel = vel.normalized;
				mpos = transform.position;
				// The monster moves m_ChaseSpeed units toward the player each frame while farther
				// than m_KeepRange, without scaling by frame time.
				mpos = mpos + (vel * m_ChaseSpeed);
				transform.position = mpos;
			}
		}
	}
	
}
