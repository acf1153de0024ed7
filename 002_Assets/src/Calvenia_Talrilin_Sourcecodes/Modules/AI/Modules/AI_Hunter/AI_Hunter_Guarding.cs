/*
 * Guarding state for a hunter bot. Each frame, Update scans the shared registry of guardable items
 * for one the bot can see that has fewer than m_MaxNumGuards guards, claims it and sets a guard
 * point. That point makes WantsToBeActive true, and the bot is asked to switch into this state.
 * While active, Act walks the bot back and forth between the guard point and scout points around
 * it, pausing at each stop and barking on a timer. C_GuardableItem keeps the static registry and
 * the per-item guard count that claiming and OnDisable adjust.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
				public class AI_HunterGuarding : C_BasePriorityStateMachineState<C_BotAICore> {
	public float m_WanderAngle = 0;
	public float m_PauseTime;
	/// <summary>
	/// Time before which SetWalkingPath does nothing, so the bot stands still for a while after
	/// reaching each destination.
	/// </summary>
	private float m_PauseUntil;
	public bool m_Waiting = false;
	
	public C_GuardableItem m_pGuardableItem = null;
	public float m_DistanceToStrayFromGuardObject = 1f;
	public bool m_FoundThingToGuard = false;
	public int m_MaxNumGuards = 2;
	
	public C_HunterGear m_pC_HunterGear = null;
	
	private float m_NextDuringBark;
	public List<AudioClip> m_EntryBarks	= new List<AudioClip>();
	public List<AudioClip> m_DuringBarks	= new List<AudioClip>();
	public float BarkVolume = 8.0f;
	public float m_DuringBarkInterval = 2.0f;
	
	private C_BotAICore _bot;
	public Vector3 _currentDestination;
	/// <summary>
	/// Vector3.zero doubles as "no guard point", so a point exactly at the world origin would leave
	/// WantsToBeActive false.
	/// </summary>
	private Vector3 _guardPoint = Vector3.zero;
	
	private void Awake() {
		_bot = GetComponent<C_BotAICore>();
		m_pC_HunterGear = GetComponent<C_HunterGear>();
		m_pGuardableItem = null;
		m_FoundThingToGuard = false;
	}
	private void Start() {
		_bot = GetComponent<C_BotAICore>();
		m_PauseUntil = 0;
		m_Waiting = false;
		m_pC_HunterGear = GetComponent<C_HunterGear>();
		m_WanderAngle = -1f;
	}
	
	private void Update() {
		if(m_FoundThingToGuard) {
			// The claimed item's object was destroyed, so the claim is dropped and the next frames
			// may search for a new item.
			if(m_pGuardableItem == null) {
				m_FoundThingToGuard = false;
				_guardPoint = Vector3.zero;
			}
		} else if(m_pGuardableItem == null) {
			// The first registered item that is under the guard cap and visible to the bot is
			// claimed; the others are not checked.
			if(_guardPoint == Vector3.zero) {
				foreach(var item in C_GuardableItem.C_Guardables.ItemComponents) {
					if(item.m_NumGuards < m_MaxNumGuards && _bot.CanSee(item.gameObject)) {
						AssignGuardObject(item.gameObject);
						break;
					}
				}
			}
		}
	}
	
	public void AssignGuardObject(GameObject pGuardableObject) {
		// SetGuardPoint already requests the state change, before the claim count is raised and
		// the wander angle is applied.
		SetGuardPoint(pGuardableObject.transform.position);
		m_pGuardableItem = pGuardableObject.GetComponent<C_GuardableItem>();
		m_pGuardableItem.m_NumGuards++;
		m_FoundThingToGuard = true;
		FindAngleForWander();
	}
	
	public void FindAngleForWander () {
		// -999 marks "no facing": only items with a parent transform get a directed wander angle.
		m_WanderAngle = -999f;
		GameObject pGuardableParent = m_pGuardableItem.transform.parent != null ? m_pGuardableItem.transform.parent.gameObject : null;
		if(pGuardableParent != null) {
			m_WanderAngle = m_pGuardableItem.transform.eulerAngles.y;
			// The item's yaw becomes radians, and the guard point moves 3 units along that facing;
			// for example, 90 degrees gives 1.571 rad and shifts x by +3.
			m_WanderAngle *= Mathf.Deg2Rad;
			Vector3 pNewPoint = _guardPoint;
			pNewPoint.x += 3f*Mathf.Sin(m_WanderAngle);
			pNewPoint.z += 3f*Mathf.Cos(m_WanderAngle);
			_guardPoint = pNewPoint;
			return;
		}
	}
	
	public void OnDisable() {
		if(m_pGuardableItem != null) {
			// Releases this bot's slot so another hunter can claim the item.
			m_pGuardableItem.m_NumGuards--;
		}
	}
	
	public void SetGuardPoint(Vector3 guardPoint) {
		_guardPoint = guardPoint;
		_currentDestination = guardPoint;
		_bot.RequestStateChange(this);
	}
	
	public override string StateName {
		get {
			return "Guarding";
		}
	}
	public override int Priority {
		get {
			return (int)ControllerAIStateTypes.E_Guard;
		}
	}
	public override bool WantsToBeActive {
		get {
			return _guardPoint != Vector3.zero;
		}
	}
	public override void Enter(C_BotAICore target, string fromWhichState) {
		base.Enter(target, fromWhichState);
		target.CopyViewAndMotion(this.m_ViewAndMotion);
		target.m_AllowStrafing 	= false;
		
		// The first leg always heads to a scout point, not to the guard point itself.
		SetCurrentDestinationToRandomScoutPoint();
		
		if(m_pC_HunterGear != null) { m_pC_HunterGear.CrackGun(); }
		
		_bot.m_pCharacter.m_StateIndicator = StateIndicator.none;
		_bot.PlayAnimation("Anim_SearchHand", 2.2f);
		
		_bot.BarkFrom(m_EntryBarks, BarkVolume, true);
		// The next bark comes one to two intervals from now; with an interval of 2, that is 2 to 4
		// seconds.
		m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0, m_DuringBarkInterval);
	}
	public override void Exit(C_BotAICore target, string toWhichState) {
		base.Exit(target, toWhichState);
		if(m_pC_HunterGear != null) { m_pC_HunterGear.UnCrackGun(); }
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
		if(m_PauseUntil > Time.time) { return; }
		if(m_Waiting) {
			// Right after standing at the guard point, the bot always scouts; otherwise it scouts
			// on a roll of 51 to 99 (49 in 100) and returns to the guard point on the rest.
			if(_currentDestination == _guardPoint) {
				SetCurrentDestinationToRandomScoutPoint();
			} else if(Random.Range(0,100) > 50) {
				SetCurrentDestinationToRandomScoutPoint();
			} else {
				_currentDestination = _guardPoint;
			}
			_bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
			_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
			m_Waiting = false;
		}
		// This runs on the same frame a new destination was set, so the navigator's end flag from
		// the old path decides whether the bot moves or pauses again.
		if(!_bot.m_pC_BotNavigator.m_HasReachedPathEnd) {
			_bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
			_bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
		} else {
			// The pause lasts from half to one and a half m_PauseTime; with m_PauseTime 2, that is
			// 1 to 3 seconds.
			m_PauseUntil = Time.time + m_PauseTime/2 + Random.Range(0, m_PauseTime);
			m_Waiting = true;
		}
	}
				
				void SetCurrentDestinationToRandomScoutPoint() {
					Vector3 pNewPoint =  _guardPoint;
					// With no facing, the point lies 8 to 15 units away in any direction, at the
					// bot's own height.
					if(m_WanderAngle == -999f) {
						float pDir = Random.Range(0f,360f);
						float pDist = Random.Range(8f, 15f);
						pNewPoint.x += pDist*Mathf.Cos(pDir);
						pNewPoint.z += pDist*Mathf.Sin(pDir);
						_currentDestination = pNewPoint;
						_currentDestination.y = transform.position.y;
						return;
					}
					// With a facing, the point lies 7 to 12 units out, within about 3 radians on
					// either side of the item's facing.
					float pAAngle = Random.Range(-3f, 3f);
					float pADist = Random.Range(7f, 12f);
					pNewPoint.x += pADist*Mathf.Sin(m_WanderAngle+pAAngle);
					pNewPoint.z += pADist*Mathf.Cos(m_WanderAngle+pAAngle);
					_currentDestination = pNewPoint;
					_currentDestination.y = transform.position.y;
				}
			}
		
		
		
/// <summary>
/// Marks an object hunters may guard. Enabling adds it to the static registry, and disabling
/// removes it. m_NumGuards counts the bots that currently claim it.
/// </summary>
public class C_GuardableItem : MonoBehaviour {
			
			public int m_NumGuards = 0;
			public bool m_IsDoor = false;
			
			void OnEnable() {
				C_Guardables.Register(this);
			}
			void OnDisable() {
				C_Guardables.Deregister(this);
			}
			
			public static class C_Guardables {
				
				private static List<GameObject> 	m_GuardableItems = new List<GameObject>();
				private static List<C_GuardableItem> m_GuardableItemComponents = new List<C_GuardableItem>();
				
				public static void  Register(C_GuardableItem item) {
					// Both lists skip duplicates, so repeated enable calls register an item only
					// once.
					if(!m_GuardableItems.Contains(item.gameObject)) {
						m_GuardableItems.Add(item.gameObject);
					}
					if(!m_GuardableItemComponents.Contains(item)) {
						m_GuardableItemComponents.Add(item);
					}
				}
				
				public static void Deregister(C_GuardableItem item) {
					if(m_GuardableItems.Contains(item.gameObject)) {
						m_GuardableItems.Remove(item.gameObject);
					}
					if(m_GuardableItemComponents.Contains(item)) {
						m_GuardableItemComponents.Remove(item);
					}
				}
				
				/// <summary>
				/// Both properties hand out the live lists, so callers see later registrations.
				/// </summary>
				public static IEnumerable<GameObject> Items {
					get {
						return m_GuardableItems;
					}
				}
				public static IEnumerable<C_GuardableItem> ItemComponents {
					get {
						return m_GuardableItemComponents;
					}
				}
			}
		}
