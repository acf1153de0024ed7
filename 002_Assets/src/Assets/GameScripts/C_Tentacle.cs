/*
 * Drives one tentacle of a sea monster through rise, idle, strike and submerge animation states,
 * choosing transitions each frame from time, its appearance phase and the parent monster's flags.
 * Every state change goes through MovetoNewAnimState, which writes the Animator's "MoveTo"
 * integer; Update resets it to -1 once 0.3 seconds have passed. In the second appearance, a claw
 * above the player deals damage within 13 units, paced by a cooldown. Once the parent monster is
 * dying, the tentacle submerges and marks itself dead two seconds later.
 */
using UnityEngine;

public class C_Tentacle : MonoBehaviour
{
	
	public Animator m_pAnimator;	
	public int m_MoveToTrigger = -1;
	
	public int m_State;
	public enum TentState { rise = 0, idle = 1, strike = 2, submerge = 3 } // m_State
	
	public int m_WhichIdle;

	public float m_AnimChangePeriod = 3f;
	public float m_AnimChangeTimer;	 
	
	public float m_StartTime;
	public float m_RetreatTime;
	public float m_ReappearTime;

	public int m_WhichAppearance = 1;
	public enum TentAppearance { first = 1, face = 2 } // m_WhichAppearance

	public bool m_IsStriker;
	
	public Transform m_pClawTransform;

	public float m_ClawCooldown;
	
	public float m_ClawDamage = 10f;

	public bool m_Dying;

	public float m_SubMergeTime = 2f;

	public bool m_Dead;

	public C_SeaMonster m_pParentMonster;

	public AudioClip m_StrikeSound;

	public AudioClip m_RoarSound;

	public float m_AnimCD;

	// Use this for initialization
	void Start ()
	{
		m_pAnimator = GetComponent<Animator>();

		m_Dying = false;
		m_Dead = false;

		
		m_AnimChangeTimer = Time.time + 4f + Random.Range(0f, 0.6f);
		
		m_State = 0;
		MovetoNewAnimState(0);


		PickNewIdle();
		
		// The random offset of up to 0.6 seconds staggers retreat and reappear times between
		// tentacles.
		m_StartTime = (Time.time + Random.Range(0f, 0.6f));
		
		m_WhichAppearance = 1;
		
		Vector3 Euler = new Vector3(0f, Random.Range(0,360), 0f);
		transform.eulerAngles = Euler;
		
		Vector3 camPosition = transform.position;
		camPosition.y -= Random.Range(0f, 3f);
		
		float size = Random.Range(5f, 8f);
		transform.localScale = new Vector3(size, size, size);
	}

	void Submerge()
	{
		if(m_Dying)
		{
			return;
		}
		m_Dying = true;
		if(!m_pParentMonster.m_Passive)
			MovetoNewAnimState(3);
		
		m_SubMergeTime = Time.time + 2f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Clears the MoveTo parameter back to -1 after 0.3 seconds, so a transition is requested
		// only briefly.
		if(Time.time > m_AnimCD && m_MoveToTrigger != -1)
		{
			MovetoNewAnimState(-1);
		}

		if(m_Dying && Time.time > m_SubMergeTime)
		{
			m_Dead = true;
		}
		
		if(m_pParentMonster.m_Dying)
		{
			Submerge();
		}
		
		if(C_FPSPlayer.m_Instance != null && m_State == 2)
		{
			Vector3 direction = C_FPSPlayer.m_Instance.transform.position - transform.position;
			Quaternion newrotation = Quaternion.LookRotation(direction);
			// Zeroing x and z aims to keep the strike turn around the vertical axis only.
			newrotation.x = 0;
			newrotation.z = 0;
			transform.rotation = Quaternion.Slerp(transform.rotation, newrotation, Time.deltaTime * 7f);
		}
	

		// A dying tentacle still turns toward the player above, but deals no damage and changes no
		// state.
		if(m_Dying)
		{
			return;
		}
		
		
		if(m_WhichAppearance == 2)
		{
			if(m_pClawTransform.position.y > C_FPSPlayer.m_Instance.transform.position.y && !m_pParentMonster.m_Passive)
			{
				if(m_ClawCooldown > 0f)
				{
					m_ClawCooldown -= Time.deltaTime;
				}
				
				if(m_ClawCooldown <= 0f)
				{
					float distance = Vector3.Distance(m_pClawTransform.position, C_FPSPlayer.m_Instance.transform.position);
					
					if(distance < 13f)
					{
						C_IncomingDamageInformation damageInformation = new C_IncomingDamageInformation(m_ClawDamage, m_pClawTransform.position, this.gameObject);
						
						C_FPSPlayer.m_Instance.transform.gameObject.SendMessage("ReceiveDamage", damageInformation, SendMessageOptions.DontRequireReceiver);
						
						// Adding to the cooldown keeps any overshoot, for example -0.02 becomes
						// 0.98.
						m_ClawCooldown += 1f;
						
						if(!this.audio.isPlaying)
						{
							this.audio.Play();
						}
						
					}
				}
			}
		}
		
		if(m_State == 1)
		{
			CheckIdle();
		}
		
		

		
		// Once the reappear time has passed while submerged, the tentacle rises again in the
		// second appearance.
		if(Time.time > (m_StartTime + m_ReappearTime) && m_State == 3)
		{
			if(!m_pParentMonster.m_Passive)
				MovetoNewAnimState(0);
			m_State = 0;
			m_AnimChangeTimer = Time.time + m_AnimChangePeriod;
			m_WhichAppearance = 2;
			
			if(m_IsStriker)
			{
				this.audio.clip = m_StrikeSound;
			}
				
			return;
		}
		
		// In the first appearance, an idling tentacle submerges after its retreat time.
		if(m_WhichAppearance == 1 && Time.time > (m_StartTime + m_RetreatTime) && m_State == 1)
		{
			MovetoNewAnimState(3);
			m_State = 3;
			return;
		}
		
		// In the second appearance, strikers go straight from idle to strike.
		if(m_WhichAppearance == 2 && m_State == 1 && m_IsStriker && !m_pParentMonster.m_Passive)
		{
			MovetoNewAnimState(2);
			m_State = 2;
			return;
		}
		
		// Non-strikers are forced into idle, with a fresh idle choice, whenever they are in any
		// other state.
		if( m_WhichAppearance == 2 && m_State != 1 && !m_IsStriker && !m_pParentMonster.m_Passive)
		{
			PickNewIdle();
			MovetoNewAnimState(1);
			m_State = 1;
			return;
		}
		
		// Leaving rise only sets the state and WhichIdle; no MoveTo value is sent.
		if(m_State == 0 && Time.time > m_AnimChangeTimer)
		{
			PickNewIdle();
			m_State = 1;
		}
		
	}
	
	void MovetoNewAnimState(int which)
	{
		// Nothing is written to the Animator while the object is inactive, and the trigger and its
		// timer stay unchanged.
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		m_pAnimator.SetInteger("MoveTo", which);
		m_MoveToTrigger = which;
		m_AnimCD = Time.time + 0.3f;
	}
	
	void CheckIdle()
	{
		// In the second appearance, a passive monster keeps its current idle.
		if(m_pParentMonster.m_Passive && m_WhichAppearance == 2)
		{
			return;
		}
		
		if(Time.time > m_AnimChangeTimer)
		{
			PickNewIdle();
		}
	}
	
	void PickNewIdle()
	{
		m_AnimChangeTimer = Time.time + m_AnimChangePeriod + Random.Range(0f, 2f);
		
		int OldIdle = m_WhichIdle;
		// Random.Range(1, 4) returns 1 to 3, and the loop repeats until the value differs from the
		// last idle. From the starting value of 0, one pass is enough.
		while(m_WhichIdle == OldIdle)
		{
			m_WhichIdle = Random.Range(1, 4);
		}
		
		if(gameObject.activeSelf)
		{
			m_pAnimator.SetInteger("WhichIdle", m_WhichIdle);
		}
		
		// Each new idle makes a non-striker roar.
		if(!m_IsStriker)
		{
			this.audio.clip = m_RoarSound;
			this.audio.Play();
		}
	}
}
