/*
 * Runs a bot's roaming state, which walks to a patrol region, waits, then heads for another. Start
 * gathers patrol regions by type name, and Enter picks the first destination. Act steers toward
 * the destination until the bot is near it. GoToIdle then clears m_IsGlobalRoaming so the state
 * stops asking to be active, and a coroutine sets it again after a random wait and picks a new
 * destination. It then asks the bot core to switch back into this state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;				// For LISTS

[RequireComponent(typeof(C_BotAICore))]
public class AI_RiderIslandRoam : C_BasePriorityStateMachineState<C_BotAICore>
{
	private C_BotAICore _bot;
	public float m_IntroPause;
	public List<AudioClip> m_EntryBarks = new List<AudioClip>();
	public List<AudioClip> m_DuringBarks = new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
	/// <summary>
	/// Time after which the next during-bark may play; set in Enter and pushed forward each time
	/// CheckDuringBarks fires.
	/// </summary>
	private float m_NextDuringBark;
	public bool m_IsGlobalRoaming;
	public List<string> m_PatrolRegionTypes = new List<string>();
	/// <summary>
	/// Index of the last patrol node chosen, or -1 before any choice;
	/// SelectDestinationFromPatrolNodes uses it to avoid picking the same node twice in a row.
	/// </summary>
	public int m_WhichDestination;
	public Vector3 m_CurrentDestination;
	public List<C_RegionBase> m_GlobalPatrolNodes;

	// Use this for initialization
	void Start ()
	{
		_bot = GetComponent<C_BotAICore>();	
		
		// A list filled in the inspector is kept; only an empty one is replaced by a lookup of the
		// regions named in m_PatrolRegionTypes.
		if( m_GlobalPatrolNodes.Count == 0 )
		{
			m_GlobalPatrolNodes = GetPossiblePatrolPoints( m_PatrolRegionTypes );
		}
		
		// A zero destination means none is chosen yet, which makes the first Enter call pick one.
		m_CurrentDestination = Vector3.zero;
		m_IsGlobalRoaming = true;
		m_WhichDestination = -1;
	}
	
	public override string StateName
	{
		get { return "IslandRoam"; }
	}
	
	
	public override int Priority
	{
		get { return 10; }
	}
	
	
	public override bool WantsToBeActive
	{
		get 
		{ 
			return m_IsGlobalRoaming; 
		}
	}
	
	
	public override void Enter( C_BotAICore target, string fromWhichState )
	{
		base.Enter( target, fromWhichState );
		target.CopyViewAndMotion( m_ViewAndMotion );
		target.m_AllowStrafing = false;
		_bot.m_pCharacter.m_StateIndicator = 0;
		
		_bot.BarkFrom( m_EntryBarks, BarkVolume, true );
		// Gives a delay between one and two intervals: with the default 2 the first during-bark
		// comes 2 to 4 seconds after entry.
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );

		if( m_CurrentDestination == Vector3.zero )
		{
			SelectDestinationFromPatrolNodes();		
		}
	}

	
	public override void Exit( C_BotAICore target, string toWhichState )
	{
		base.Exit( target, toWhichState );
	}

	
	public override void Act( C_BotAICore target )
	{
		// any during type stuff, call CheckDuringBarks();
		CheckDuringBarks();
		
		// The path-node hug value from the state's view-and-motion settings also sets the arrival
		// radius below.
		_bot.m_pC_BotNavigator.NavigateTowards( m_CurrentDestination, m_ViewAndMotion.m_PathNodeHug );
		_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
		float tempDistFrom = _bot.GetLateralDistance( transform.position, m_CurrentDestination );
		// Arrival is tested on lateral distance with 5 units of slack added to the hug value, so
		// with a hug of 3 the bot stops within 8 units.
		if( tempDistFrom < ( m_ViewAndMotion.m_PathNodeHug + 5.0f ) )
		{
			Debug.Log( "前往全球漫游目的地" );
			_bot.m_pC_BotNavigator.StopFollowingPath();
			// GoToIdle clears the roaming flag, so WantsToBeActive turns false until the coroutine
			// sets it again.
			GoToIdle();
			return;
		}
		
		
	}
	
	
	public void GoToIdle()
	{
		m_IsGlobalRoaming = false;
		StartCoroutine( WaitAndThenRoam() );
	}
	
	
	
	
	IEnumerator WaitAndThenRoam()
	{
		// The integer overload of Random.Range excludes its maximum, so the wait is a whole number
		// of seconds from 5 to 9.
		yield return new WaitForSeconds( Random.Range( 5, 10 ) );
		m_IsGlobalRoaming = true;
		SelectDestinationFromPatrolNodes(); 
		// The new destination is chosen before this request, so Enter sees a non-zero destination
		// and keeps it.
		_bot.RequestStateChange( this );
	}
	
	
	// How the bot does during turned into functions
	public void CheckDuringBarks()
	{
		if( Time.time > m_NextDuringBark )
		{
			_bot.BarkFrom( m_DuringBarks, BarkVolume, false );
			m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range( 0.0f, m_DuringBarkInterval );
		}
	}

	
	private bool SelectDestinationFromPatrolNodes()
	{
		// With no patrol regions the bot just walks to a fixed offset from where it stands, and
		// the caller gets false.
		if( m_GlobalPatrolNodes == null || m_GlobalPatrolNodes.Count == 0 )
		{
			Debug.Log( "选择漫游的随机位置" );
			m_CurrentDestination = transform.position;
			m_CurrentDestination -= new Vector3(10, 0, 20);
			return false;			
		}
		bool step1 = false;
		int tempStartPoint = m_WhichDestination;
		// Starting from a random offset and stepping round the list tries each node at most once.
		int tempOffset = Random.Range( 0, m_GlobalPatrolNodes.Count );
		int tempTries = 0;
		while(!step1 && tempTries < m_GlobalPatrolNodes.Count)
		{
			// Example: with 4 nodes and offset 2 the order tried is 2, 3, 0, 1.
			m_WhichDestination = ( tempOffset + tempTries ) % m_GlobalPatrolNodes.Count;
			tempTries++;
			m_CurrentDestination = m_GlobalPatrolNodes[m_WhichDestination].m_Data.m_Centre;
			// A node is accepted only if its centre is above height 1 and it is not the previous
			// destination; if none passes, the last node tried stays as the destination.
			if(m_CurrentDestination.y > 1 && m_WhichDestination != tempStartPoint)
				step1 = true;
		}
		return true;
	}

	
	private List<C_RegionBase> GetPossiblePatrolPoints( List<string> _regionNames )
	{
		List<C_RegionBase> returnList = new List<C_RegionBase>();
		// Without a region manager the result is empty and the warning below is logged.
		if( C_RegionManager.m_Instance != null )
		{
			foreach( string curString in _regionNames )
			{
				returnList.AddRange( C_RegionManager.m_Instance.ReturnRegionsOfType( curString ) );	
			}
		}
		
		if( returnList.Count == 0 )
			Debug.LogWarning( string.Format( "{0}: 无法找到指定类型的产生点.", gameObject.name ) );

		return returnList;
	}	
}
