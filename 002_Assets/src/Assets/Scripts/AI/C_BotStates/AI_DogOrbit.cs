/*
 * Bot state that attaches the bot to an owner character and keeps it circling near that owner. On
 * Start and on every Update until one is found, it picks a random C_DogOwner with room for another
 * dog, registers with it and asks the bot to enter this state. While active, Act alternates two
 * legs, going to the owner's position and then roaming to a random point 5 to 15 units around the
 * owner, with occasional pauses and timed barks. WantsToBeActive stays false until an owner
 * position has been recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_DogOrbit : C_BasePriorityStateMachineState<C_BotAICore>
{
	public float m_WalkSpeed = 3f;
	public float m_RunSpeed = 6f;
	
	public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public float BarkVolume = 8f;
	public float m_DuringBarkInterval = 2f;
	
	public float m_PauseTime = 0f;
	/// <summary>
	/// Time before which UpdateMovement only tracks the owner's position and issues no movement.
	/// </summary>
	private float m_PauseUntil = 0f;
	
	public float m_HeelDist = 1f;
	public float m_MaxStrayDist = 1f;
	
	public GameObject m_pOwner = null;
	public Vector3 m_pOwnerPos = Vector3.zero;
	
	/// <summary>
	/// True while heading to a scout point, false while heading back to the owner.
	/// </summary>
	public bool m_Roaming = false;
	
	public int m_ShiftablePriority = 45;
	
	private float m_NextDuringBark = 0;
	private C_BotAICore _bot;
	/// <summary>
	/// Either the owner position captured by GoToOwner or a scout point; it does not follow the
	/// owner as the owner moves.
	/// </summary>
	public Vector3 _currentDestination;
	
    void Start()
    {
        _bot = GetComponent<C_BotAICore>();
		m_pOwner = null;
		m_PauseUntil = 0;
		CheckOwnerExists();
		m_Roaming = true;
    }
    void Update()
    {
		CheckOwnerExists();
    }
	private void CheckOwnerExists()
	{
        if (m_pOwner == null)
        {
			FindOwner();
        }
	}
	
	/// <summary>
	/// Owners already at m_MaxDogs are skipped, any owner with m_Priority above 0 beats all others,
	/// and the pick within the chosen group is uniform.
	/// </summary>
	public void FindOwner()
	{
		C_DogOwner OwnerScript = null;

		List<C_Character> PotentialOwners = new List<C_Character>();
		List<C_Character> PotentialPriorityOwners = new List<C_Character>();

        foreach(C_Character target in C_Character.C_CharacterList.Characters)
        {
			if (target.gameObject == gameObject)
			{
				continue;
			}
			
			OwnerScript = target.gameObject.GetComponent<C_DogOwner>();
			
			if (OwnerScript != null)
			{
				if (OwnerScript.CountDogs() < OwnerScript.m_MaxDogs)
				{
					if (OwnerScript.m_Priority > 0)
					{
						PotentialPriorityOwners.Add(target);
					}
					else
					{
						PotentialOwners.Add(target);
					}
				}
			}
        }
		
		if (PotentialOwners.Count == 0 && PotentialPriorityOwners.Count == 0)
		{
			return;
		}

		int whichIndex=0;
		
		if(PotentialPriorityOwners.Count > 0)
		{
			whichIndex = Random.Range(0, PotentialPriorityOwners.Count);
			m_pOwner = PotentialPriorityOwners[whichIndex].gameObject;
			m_pOwner.GetComponent<C_DogOwner>().AddDog(this.gameObject);
		}
		else
		{
			whichIndex = Random.Range(0, PotentialOwners.Count);
			m_pOwner = PotentialOwners[whichIndex].gameObject;
			m_pOwner.GetComponent<C_DogOwner>().AddDog(this.gameObject);
		}
		
		m_Roaming = true;
		GoToOwner();
	}

	/// <summary>
	/// Needs a non-null owner and the bot reference set in Start.
	/// </summary>
	public void GoToOwner()
	{
		m_pOwnerPos = m_pOwner.transform.position;
		_currentDestination = m_pOwnerPos;
		_bot.RequestStateChange(this);
	}
	
	public void OnDisable()
	{
		
	}
	
	#region State callback methods
	
    public override string StateName { get { return "FollowOwner"; } }
    public override int Priority { get { return m_ShiftablePriority; } }
	
    /// <summary>
    /// A recorded owner position exactly at the world origin would also read as no owner.
    /// </summary>
    public override bool WantsToBeActive { get { return m_pOwnerPos != Vector3.zero; } }
	
    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

		m_ViewAndMotion.m_Speed = m_WalkSpeed;
        target.CopyViewAndMotion(m_ViewAndMotion);
		target.m_AllowStrafing = false;
		_bot.m_pCharacter.m_StateIndicator = 0;			//don't show a state indicator for this! That's REALLY annoying!


		Debug.Log("ENTER FOLLOW owner");
		
		CheckOwnerExists();
		
		if(m_pOwner!=null)
		{
			GoToOwner();
		}

		m_Roaming = true;
		
		_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
		// The next bark comes one to two intervals later: with 2 s, between 2 and 4 s from now.
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0,m_DuringBarkInterval);
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
	{
        base.Act(target);

		CheckOwnerExists();

		if(m_pOwner==null)
		{
			return;
		}
		
		UpdateMovement(target);
		CheckDuringBarks();
	}
	
	public void CheckDuringBarks()
	{
        if (Time.time > m_NextDuringBark)
		{
	        _bot.PlayAnimation("Anim_Barking", 1f);
			_bot.BarkFrom(m_DuringBarks, BarkVolume, false);
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0,m_DuringBarkInterval);
		}
	}
	
	
    #endregion
    #region Utility

    private void UpdateMovement(C_BotAICore bot)
    { 
        m_pOwnerPos = m_pOwner.transform.position;
		
		if (m_PauseUntil > Time.time)
		{
			return;		//paused
		}

		bot.m_DesiredFacingDirection = bot.m_DesiredMovementDirection;
		
		float Dist = Vector3.Distance(m_pOwnerPos, transform.position);
		
		
		if (m_Roaming)
		{
			// Straying beyond m_MaxStrayDist from the owner cuts roaming short and sends the bot
			// running back.
			if (Dist > m_MaxStrayDist)
			{
				m_ViewAndMotion.m_Speed = m_RunSpeed;
				bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
				m_Roaming = false;
				
				GoToOwner();
				m_PauseUntil = Time.time;	//no pause
				return;
			}
		}
		
		//ok, so work out if we're close enough as per current targtet	
		
		Dist = Vector3.Distance (_currentDestination, transform.position);

		if (!m_Roaming)
		{
			if (Dist < m_HeelDist)
			{
				//We're close enough, so wander through my scout points randomly
				m_Roaming = true;
				bot.m_pC_BotNavigator.StopFollowingPath();
				SetCurrentDestinationToRandomScoutPoint();
				
				// Random.Range with integers yields 0 to 99, so 81 to 99 trigger a pause, 19 times
				// in 100, lasting from half to one and a half m_PauseTime.
				if (Random.Range(0,100) > 80)
				{
					m_PauseUntil = Time.time + m_PauseTime / 2f + Random.Range(0f, m_PauseTime);
				}

				// Scout points more than 8 units away are run to, nearer ones walked to.
				if (Vector3.Distance(_currentDestination,transform.position)>8)
				{
					m_ViewAndMotion.m_Speed = m_RunSpeed;
				}
				else
				{
					m_ViewAndMotion.m_Speed = m_WalkSpeed;
				}
				
				
				bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
				
			}
			else
			{
				bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
			}
		}
		else
		{
			if (Dist < m_HeelDist)
			{
				bot.m_pC_BotNavigator.StopFollowingPath();
				
				m_Roaming = false;
				
				GoToOwner();
				if (Random.Range(0,100) > 80)
				{
					m_PauseUntil = Time.time + m_PauseTime / 2f + Random.Range(0f, m_PauseTime);
				}
				
				m_ViewAndMotion.m_Speed = m_WalkSpeed;
				bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;
			}
			else
			{
				bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
			}
		}
    }
	
	/// <summary>
	/// Offsets the owner's position by a random 5 to 15 units horizontally, with a random whole
	/// number from 0 to 359 passed to Mathf.Cos and Mathf.Sin for the direction; y stays at the
	/// owner's height.
	/// </summary>
	private void SetCurrentDestinationToRandomScoutPoint()
	{
		Vector3 NewScoutPoint = m_pOwnerPos;

		float radangle = Random.Range(0,360);
		float Distance = Random.Range(5f, 15f);
		
		NewScoutPoint.x += Distance*Mathf.Cos(radangle);
		NewScoutPoint.z += Distance*Mathf.Sin(radangle);
		
		_currentDestination = NewScoutPoint;
    }

    #endregion
	
}
