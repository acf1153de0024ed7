/*
 * Drives one bot every frame. It picks the highest-priority state component that wants to run and
 * lets that state act. It then turns the desired speed, movement direction and facing, written by
 * states and by the navigator delegate, into CharacterController motion and rotation. CanSee tests
 * distance, view-cone angle and a raycast, and for the player it stretches or shrinks the distance
 * by stealth visibility and lean cover. GetVisibleHostiles caches its result until LateUpdate
 * clears it, and GetKnownHostiles merges in what nearby squad members see. The squad list also
 * feeds separation and bot-collision checks while moving, and SetCurrentState zeroes the desired
 * fields on every state change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a Seeker automatically when this component is added to an object that lacks one.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class C_BotAICore : MonoBehaviour
{
    /// <summary>
    /// Upper bound on the player detection distance after stealth and lean adjustments; the lower
    /// bound is fixed at 4.
    /// </summary>
    public float MaxViewClamp = 40;
    /// <summary>
    /// While Time.time has not passed this value, ProcessMovementAndLookDirection skips horizontal
    /// motion and forces the adjusted speed to 0.
    /// </summary>
    private float m_WaitUntilTime;
    /// <summary>
    /// Ramps toward m_AdjustedMovementSpeed at m_Acceleration units per second, both up and down.
    /// </summary>
    public float m_CurrentSpeed;	
	/// <summary>
	/// Set by states and CopyViewAndMotion, zeroed on each state change; it also scales the
	/// separation push in ApplySeperation.
	/// </summary>
	public float m_DesiredMovementSpeed;
    /// <summary>
    /// Recomputed every frame from the desired speed, the navigator's slow zone and whether a
    /// direction exists.
    /// </summary>
    public float m_AdjustedMovementSpeed;
    /// <summary>
    /// When true the heading check is bypassed, so the bot moves along its desired direction
    /// whatever way it faces.
    /// </summary>
    public bool m_AllowStrafing;

	/// <summary>
	/// Half-angle of the cone, because CanSee compares it with the full angle off the eye's forward
	/// axis; 45 gives a 90 degree cone.
	/// </summary>
	public float m_ViewConeAngleInDegrees;

	/// <summary>
	/// A zero vector means keep the current rotation.
	/// </summary>
	public Vector3 m_DesiredFacingDirection;
	public Quaternion m_CurrentFacingDirection;
	public Vector3 m_DesiredMovementDirection;
	/// <summary>
	/// Per-second velocity after separation, stored before it is scaled by deltaTime.
	/// </summary>
	public Vector3 m_LastMoveVector;

    /// <summary>
    /// Base sight range; for the player CanSee adds stealth visibility, may subtract lean cover,
    /// then clamps the result.
    /// </summary>
    public float m_ViewConeDistance;
    public float m_EyepointYOffset;

	public C_BotAggroList m_AggroList;
	
    private CharacterController	m_Controller;
    private TextMesh m_DebugText;

    /// <summary>
    /// Converts the half-angle for DrawViewCone's trigonometry; 45 degrees gives about 0.785
    /// radians.
    /// </summary>
    public float m_ViewConeAngleInRadians
    {
        get
        {
            return m_ViewConeAngleInDegrees * Mathf.Deg2Rad;
        }
    }
	
	public C_Character m_pCharacter;
	public AI_HunterSquad m_Squad;
	private C_BotAnimManager m_pC_BotAnimManager;
	public GameObject m_myGameObject;
	public C_BotNavigator m_pC_BotNavigator;
    public Transform m_EyeTransform;

    //hack test
    public float m_Acceleration = 1;

    public float m_TurnSpeed = 2;
    /// <summary>
    /// CheckBotCollisions is skipped until Time.time passes this; each hit pushes it 2 seconds
    /// ahead.
    /// </summary>
    private float m_BotAvoidCooldown;

    /// <summary>
    /// Null when no state wants to be active; CanSee, TempActualViewDistance and DrawViewCone all
    /// bail out in that case.
    /// </summary>
    private C_BasePriorityStateMachineState<C_BotAICore> m_CurrentState;
    /// <summary>
    /// Gathered once in Awake, so state components added later are never considered.
    /// </summary>
    private IEnumerable<C_BasePriorityStateMachineState<C_BotAICore>> m_States;
    [System.Obsolete("This shouldn't actually be used anywhere, it's just for visiblility!")]
    public string m_CurrentStateName;
	
	/// <summary>
	/// Per-frame cache: null means GetVisibleHostiles must rebuild it, and ClearFrameVariables
	/// resets it in LateUpdate.
	/// </summary>
	private List<C_Character> m_VisibleCharacters;
    private bool m_DeactivateNextFrame;

    /// <summary>
    /// Multiplied with the desired speed to scale the separation push.
    /// </summary>
    public float m_AvoidanceStrength = 1;
    public float m_AvoidanceDistance = 1;
    /// <summary>
    /// Radius within which squad members share sightings; compared squared in GetKnownHostiles.
    /// </summary>
    public float InfoSharingDistanceLimit = 20;

	/// <summary>
	/// Non-interrupting barks play only while this is true.
	/// </summary>
	public bool m_HasTalkingStick = true;
    public AudioSource m_pBarkAudioSource;
    /// <summary>
    /// Time the last non-interrupting bark finishes; later non-interrupting barks wait for it.
    /// </summary>
    private float m_BarkEndTime;

    /// <summary>
    /// Every lookup is on this object or its named children, so those components and children must
    /// exist before the bot runs.
    /// </summary>
    void Awake()
    {
    	m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
		m_myGameObject = gameObject;
        m_pC_BotNavigator = GetComponent<C_BotNavigator>();
        // From here on the navigator writes m_DesiredMovementDirection through
        // ReceiveNavigationDirection.
        m_pC_BotNavigator.SetNavigationDirectionDelegate(ReceiveNavigationDirection);
		m_pCharacter = GetComponent<C_Character>();
        m_Controller = GetComponent<CharacterController>();
		// Needs a child named "debug-text" holding a TextMesh; FindChild returns null otherwise
		// and the .gameObject access throws.
		m_DebugText = transform.FindChild("debug-text").gameObject.GetComponent<TextMesh>();
		
		// Returns every component deriving from the generic state base, so each concrete state on
		// the object takes part in selection.
		m_States = GetComponents<C_BasePriorityStateMachineState<C_BotAICore>>();
		m_AggroList = GetComponent<C_BotAggroList>();
        // The same child name CanSee accepts as a hit on a target's head.
        m_pBarkAudioSource = transform.FindChild("HeadCollider").gameObject.GetComponent<AudioSource>();

        m_HasTalkingStick = true;
        m_BotAvoidCooldown = 0;
    }
	
    void Start () 
    {
        SetDebugText(string.Empty);
		
		// Without an assigned eye, sight rays and cone angles start from the object's own pivot.
		if (m_EyeTransform == null)
		{
			m_EyeTransform = transform;
			Debug.LogWarning("未发现头 - 使用中央变形.");
		}

        m_HeadTransformUpwardsVector = m_EyeTransform.InverseTransformPoint(Vector3.up);
		
        m_CurrentSpeed = 0;
        // Overrides any inspector value, so separation only reacts to mates closer than half a
        // unit.
        m_AvoidanceDistance = 0.5f;
    }
	
	void Update()
	{
		// With cheats on, keypad minus hides and keypad plus shows the debug text, also toggling
		// the per-frame distance display.
		if (God.m_Instance.m_CheatsOn)
		{
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                transform.Find("debug-text").renderer.enabled = false;
                _debugTextEnabled = false;
            }
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                transform.Find("debug-text").renderer.enabled = true;
                _debugTextEnabled = true;
            }
		}
		
        // Reselection happens only when the current state stops wanting to run; a higher-priority
        // state must call RequestStateChange to preempt a running one.
        if (m_CurrentState == null || !m_CurrentState.WantsToBeActive)
        {
            using (new ProfilerSample("Selecting State", m_myGameObject))
            {
                SelectAvailableState();
            }
        }

        // Act runs in the same frame as a switch, after the new state's Enter.
        if (m_CurrentState != null)
        {
            using (new ProfilerSample("_currentState.Act()", m_myGameObject))
            {
                m_CurrentState.Act(this);
            }
        }

        // Runs even when no state is active, using whatever the desired fields were last set to.
        ProcessMovementAndLookDirection();

        if (_debugTextEnabled)
        {
            // Add debug info to the head - can easily put up by the eyes with strafing and sharing info though!
            float distance = Vector3.Distance(transform.position, C_FPSPlayer.m_Instance.transform.position);
            float calculateVisionDistance = TempActualViewDistance(C_FPSPlayer.m_Instance.gameObject);
            // The doubled braces print a literal "{}", so a bot in a state named Patrol, 12 units
            // from the player with a sight distance of 20, shows "Patrol", a newline, then
            // "12{}20".
            SetDebugText(string.Format("{0}\n{1}{{}}{2}", m_CurrentState.StateName, (int)distance, (int)calculateVisionDistance));
        }
    }

    void LateUpdate()
    {
        // Clearing here makes every Update in the next frame, including squad mates' calls,
        // rebuild the hostile list once and share it.
        ClearFrameVariables();
    }
	
	/// <summary>
	/// Priority must be strictly higher: an equal-priority request leaves the current state
	/// running. On a switch the old state's Exit runs before the new state's Enter.
	/// </summary>
	public void RequestStateChange(C_BasePriorityStateMachineState<C_BotAICore> requestingState)
    {
        if (m_CurrentState == null || m_CurrentState.Priority < requestingState.Priority)
        {
            SetCurrentState(requestingState);
        }
    }
	
	/// <summary>
	/// The first call each frame builds the list and later calls return the same list. If no state
	/// is active, CanSee fails for every target, so the cached list stays empty for that frame.
	/// </summary>
	public IEnumerable<C_Character> GetVisibleHostiles()
	{
		if (m_VisibleCharacters == null)
		{
			using (new ProfilerSample("GetVisibleHostiles", gameObject))
			{
				m_VisibleCharacters = new List<C_Character>();
		        foreach (var character in C_Character.C_CharacterList.Characters)
		        {
		            if (character.gameObject == gameObject) 
					{
						continue;
					}

					// The player is dropped only when the invisibility setting is on and this
					// exact object is the one being checked.
					if (God.Settings.Invisible && object.ReferenceEquals(God.Settings.PlayerGameObject, character.gameObject))
					{
						continue;
					}

					if (character.m_Faction == m_pCharacter.m_Faction)
					{
						continue;
					}
					
					// Ignorant Faction Check
					if (character.m_Faction == C_Character.EnumFaction.Faction3)
					{
						continue;
					}
					
		            // Sight is tested against the character's collider object, which is what the
		            // raycast in CanSee must hit.
		            if (CanSee(character.ColliderGameObject))
		            {
						m_VisibleCharacters.Add(character);
					}
		        }
			}
		}
		
		return m_VisibleCharacters;
	}
	
    /// <summary>
    /// We use this list to share invisible enemy info (used in search states etc)
    /// </summary>
    public IEnumerable<C_Character> GetKnownHostiles()
    {
        // Just return the normal visible codes if not in a squad
        if (m_Squad == null) return GetVisibleHostiles(); 

        // Check for invisible codes - They can't be that far away....
        List<C_Character> array = new List<C_Character>();

        // Our own sightings go in first; squad sightings are appended only if Contains finds them
        // missing, so each character appears once.
        array.AddRange(GetVisibleHostiles());

        // Squared so no square root is needed: with the default 20 the limit is 400, so a mate 15
        // away (225) shares its sightings and one 25 away (625) does not.
        float limitSquared = InfoSharingDistanceLimit * InfoSharingDistanceLimit;

        foreach (C_BotAICore member in m_Squad.SquadMemberAIs)
        {
            // Member is dead
            if (member == null) continue;

            // Ignore ourselves
            if (member == this) continue;

            // A little lazy but since this is sort of a rarity it's probably ok.
            if (Vector3.SqrMagnitude(this.gameObject.transform.position - member.gameObject.transform.position) < limitSquared)
            {
                // This may build and cache the mate's own list for the frame, seen from that
                // mate's eyes and view cone.
                foreach(C_Character target in member.GetVisibleHostiles())
                {
                    if (!array.Contains(target))
                        array.Add(target);
                }
            }
        }

        return array;
    }
	
    /// <summary>
    /// After leaving the squad, no other bot's separation, collision or sighting loops see this
    /// bot.
    /// </summary>
    public void Detonate()
    {
        if (m_Squad != null) m_Squad.RemoveMember(this);
        m_DeactivateNextFrame = true;
    }
	
	/// <summary>
	/// Ignores an empty name and a missing anim manager, so a view profile without an anim layer
	/// keeps the current layer.
	/// </summary>
	public void SetBaseAnimation(string animName, float animSpeed)
    {
        if (!string.IsNullOrEmpty(animName) && m_pC_BotAnimManager != null)
        {
            m_pC_BotAnimManager.SetLayer(animName, animSpeed);
        }
    }

    /// <summary>
    /// An empty name is ignored; unlike SetBaseAnimation there is no check on the anim manager.
    /// </summary>
    public void PlayAnimation(string animName, float timer)
    {
        using (new ProfilerSample("C_BotAICore.PlayAnimation()", m_myGameObject))
        {
            if (!string.IsNullOrEmpty(animName))
            {
                m_pC_BotAnimManager.StartOverlayAnimation(animName, timer);
            }
        }
    }

    public void StopAnimation(string animName)
    {
        using (new ProfilerSample("C_BotAICore.PlayAnimation()", m_myGameObject))
        {
            if (!string.IsNullOrEmpty(animName))
            {
                m_pC_BotAnimManager.StopOverlayAnimation(animName);
            }
        }
    }

    /// <summary>
    /// Does nothing when the bark source is disabled or the list is empty. An interrupting bark
    /// plays at once, ignoring m_HasTalkingStick and m_BarkEndTime, and leaves m_BarkEndTime
    /// unchanged. A non-interrupting bark at t=10 with a 2.5 second clip blocks further
    /// non-interrupting barks until t passes 12.5.
    /// </summary>
    public void BarkFrom(List<AudioClip> barks, float volume, bool interrupt)
    {		
    	// If our bark source audio is off, jsut return without doing anything
    	if (m_pBarkAudioSource.enabled == false)
    		return;
    		
        if ( barks.Count > 0 )
        {
	    	if(interrupt)
	    	{
		        // Random.Range on ints excludes its upper bound, so the index runs from 0 to
		        // Count-1.
		        int barkid = Random.Range( 0, barks.Count );
		        m_pBarkAudioSource.clip = barks[barkid];
		        m_pBarkAudioSource.Play();
            }
			// Otherwise, don't allow one bark to cut off another, and if we have an item, play!
			else if (Time.time > m_BarkEndTime && m_HasTalkingStick)
			{
				int barkid = Random.Range(0, barks.Count);
				m_pBarkAudioSource.clip = barks[barkid];
				m_pBarkAudioSource.Play();
				// Save off bark length as updated end time
				m_BarkEndTime = Time.time + barks[barkid].length;
			}
        }
    }

    /// <summary>
    /// Starts off and is switched only by the cheat keys in Update.
    /// </summary>
    bool _debugTextEnabled = false;

    /// <summary>
    /// Returns false when no state is active. A player target is sighted at eye height, and the
    /// range becomes base plus stealth visibility, minus the lean bonus when lean-hidden, clamped
    /// between 4 and MaxViewClamp. For example, 15 plus 10 visibility gives 25, and lean-hidden
    /// with a bonus of 8 gives 17. Other targets are sighted at their eye point when they carry
    /// this component.
    /// </summary>
    public bool CanSee(GameObject target)
    {
        if (m_CurrentState == null)
        {
            Debug.Log("Returning from CanSee coz there is no active AI state");
            return false;
        }
        float distanceFromTargetToShoot = m_ViewConeDistance;
        Vector3 targetpoint = target.transform.position;
        Vector3 eyepoint = m_EyeTransform.position;

        // Let's use our own stealth systems instead of setting the value on the character.

        // This will be tweaked by character speed, light level etc later
        if (target == C_FPSPlayer.m_Instance.gameObject)
        {
            // Visibility can be negative, which shrinks the range; a result at or below 4 is
            // raised to 4, so the player is always visible up close.
            distanceFromTargetToShoot += C_PlayerStealthMonitor.m_Instance.m_Visibility;
            targetpoint.y += C_FPSPlayer.m_Instance.m_CurrentEyeHeight;

            if (C_FPSPlayer.m_Instance.m_LeanCoolDown != 0)
            {
                if (IsTargetLeanHidden(target, eyepoint, targetpoint))
                {
                    distanceFromTargetToShoot -= C_FPSPlayer.m_Instance.m_LeanCoverBonus;
                }
            }

            // Clamp codes stealth - just reasonable values to ensure this works with - sunglasses etc..
            if (distanceFromTargetToShoot <= 4) 
            { 
                distanceFromTargetToShoot = 4; 
            }
            else if (distanceFromTargetToShoot > MaxViewClamp) 
            { 
                distanceFromTargetToShoot = MaxViewClamp; 
            }
        }
        else
        {
            // Caches the GetComponent result per target, nulls included, so targets without a bot
            // component are never looked up twice.
            if (!_npcAiCache.ContainsKey(target))
            {
                _npcAiCache.Add(target, target.GetComponent<C_BotAICore>());
            }

            var otherNpc = _npcAiCache[target];

            if (otherNpc != null)
            {
                targetpoint = otherNpc.m_EyeTransform.position;
            }
        }

        Vector3 vectorToTarget = targetpoint - eyepoint;

        bool hasSeenTarget = false;

        Vector3 normal = (targetpoint - eyepoint);
        normal = normal.normalized;

        // Squared distance against the squared range avoids a square root; a target exactly at the
        // range is outside.
        if (vectorToTarget.sqrMagnitude < distanceFromTargetToShoot * distanceFromTargetToShoot)
        {                
            float angle;

            // Vector3.Angle returns 0 to 180 degrees regardless of side, which is why the field is
            // a half-angle.
            angle = Vector3.Angle(m_EyeTransform.forward, vectorToTarget);

            if (angle < m_ViewConeAngleInDegrees)
            {   
                Vector3 directionRay = targetpoint - eyepoint;
                RaycastHit hit;
                int layerMask = 1 << 20; // only galvenized objects
                layerMask = ~layerMask; // invert layerMask , so we hit everythiing else (layerMask = 11111111111011111111111111111111 )

                // The ray stops at the range and reports only the first collider. It counts as a
                // sighting only if that collider belongs to the target or is a child named
                // HeadCollider under the target, so anything in between blocks sight.
                if (Physics.Raycast(eyepoint, directionRay, out hit, distanceFromTargetToShoot, layerMask))
                {
                    if (hit.collider == target.collider)
                    {
                        hasSeenTarget = true;
                    }                    
                    else if (hit.collider.name == "HeadCollider" && hit.collider.transform.parent.gameObject == target)
                    {
                        hasSeenTarget = true;
                    }

                    if (hasSeenTarget == true)
                    {
                        Debug.DrawLine(m_EyeTransform.position, m_EyeTransform.position + vectorToTarget, Color.green);
                    }
                }
            }                                                        
        }

        return hasSeenTarget;
        
    }

    private Dictionary<GameObject, C_BotAICore> _npcAiCache = new Dictionary<GameObject, C_BotAICore>();

    /// <summary>
    /// Ignores the passed target point and aims instead at half eye height, shifted half a unit
    /// sideways on the side chosen by the sign of the lean. It returns true only when something
    /// other than the target's collider is hit first. A ray that hits nothing counts as exposed.
    /// </summary>
    public bool IsTargetLeanHidden(GameObject target, Vector3 eyepoint, Vector3 targetpoint)
    {
        float hiddenHeight = 1;

        // Raycast to head only (we need to check for small angles!), could use a ray from camera position only but render will look weird.

        targetpoint = target.transform.position;
        // Aims at mid-body rather than eye height, so cover that only hides the body still counts.
        targetpoint.y += C_FPSPlayer.m_Instance.m_CurrentEyeHeight / 2;

        if (C_FPSPlayer.m_Instance.m_LeanCoolDown < 0)
        {
            hiddenHeight = -0.5f;
        }
        else
        {
            hiddenHeight = 0.5f;
        }

        // A negative lean moves the point half a unit along the target's right, and a positive
        // lean half a unit to its left.
        targetpoint -= target.transform.right * hiddenHeight;

        Vector3 directionRay = targetpoint - eyepoint;

        // This will have to be reconsidered (we always use hte same peek logic in the game - so this is cool right now)
        // Should we have a version that can look at the "angle" of a character to see if they can be hit from the angle of the this look point?
        // - Would have to do 3 raycasts to really corver the lean angle, point an angle of rotation could do a few more....
        // -- It would have to be accurate to the head roataing or it will be off and snaps would look weird
        // -- That seems a bit silly for now, the objects boudns should be big enough for most peek angles to hit.

        RaycastHit hit;

        float distanceToPeekTargetPoint = directionRay.magnitude;

        // Cast one unit past the point with no layer mask, unlike CanSee, so every layer can
        // block.
        if (Physics.Raycast(eyepoint, directionRay, out hit, distanceToPeekTargetPoint + 1))
        {
            if (hit.collider == target.collider)
            {
                Debug.DrawRay(eyepoint, directionRay, Color.magenta, 5);
                return false; // We are EXPOSED
            }
            else
            {
                Debug.DrawLine(eyepoint, targetpoint, Color.green);
                return true; // We are HIDDEN
            }
        }
        else
        {
            Debug.DrawLine(eyepoint, targetpoint, Color.green);
            Debug.DrawRay(eyepoint, directionRay, Color.magenta, 5);
            return false;
        }
    }

    /// <summary>
    /// Picks the highest priority among states that want to run; ties keep whichever came first,
    /// because the comparison is strict. With none wanting, it still calls SetCurrentState(null),
    /// which exits the old state and leaves the bot stateless.
    /// </summary>
    private void SelectAvailableState()
    {
        C_BasePriorityStateMachineState<C_BotAICore> selectedState = null;

        foreach (var state in m_States)
        {
            if (state.WantsToBeActive)
            {
                if (selectedState == null || selectedState.Priority < state.Priority)
                {
                    selectedState = state;
                }
            }
        }

        if (selectedState == null)
        {
            Debug.LogWarning("未找到任何可用状态 - 至少应该有一个'闲置'状态.");
        }

        SetCurrentState(selectedState);
    }
	
    /// <summary>
    /// Exit receives the new state's name and Enter the old one's; each is empty when there is no
    /// such state.
    /// </summary>
    private void SetCurrentState(C_BasePriorityStateMachineState<C_BotAICore> newState)
    {
        string oldStateName = string.Empty;
        string newStateName = string.Empty;

        if (m_CurrentState != null)
        {
            newStateName = newState != null ? newState.StateName : string.Empty;
            oldStateName = m_CurrentState.StateName;
            m_CurrentState.Exit(this,newStateName);
        }

		// Zeroed before Enter so the new state starts from stillness and sets its own speed,
		// direction and facing.
		m_DesiredMovementSpeed	= 0;
		m_DesiredMovementDirection = Vector3.zero;
		m_DesiredFacingDirection= Vector3.zero;
	
        m_CurrentState = newState;
		
        if (m_CurrentState != null)
        {
            // Kept for inspector display only; it keeps the old name when the state becomes null.
            m_CurrentStateName = m_CurrentState.StateName;
            SetDebugText(m_CurrentState.StateName);
            m_CurrentState.Enter(this,oldStateName);
        }
    }
	
	/// <summary>
	/// Repeats CanSee's range calculation without the cone or raycast, for the debug text. It
	/// returns 0 with no state and the unmodified m_ViewConeDistance for non-player targets.
	/// </summary>
	private float TempActualViewDistance(GameObject target)
    {
        if (m_CurrentState == null)
        {
            Debug.Log("Returning from CanSee coz there is no active AI state");
            return 0;
        }

        float distanceFromTargetToShoot = m_ViewConeDistance;
        Vector3 targetpoint = target.transform.position;
        Vector3 eyepoint = m_EyeTransform.position;

        // Let's use our own stealth systems instead of setting the value on the character.

        // This will be tweaked by character speed, light level etc later
        if (target == C_FPSPlayer.m_Instance.gameObject)
        {
            distanceFromTargetToShoot += C_PlayerStealthMonitor.m_Instance.m_Visibility;
            targetpoint.y += C_FPSPlayer.m_Instance.m_CurrentEyeHeight;

            if (C_FPSPlayer.m_Instance.m_LeanCoolDown != 0)
            {
                if (IsTargetLeanHidden(target, eyepoint, targetpoint))
                {
                    distanceFromTargetToShoot -= C_FPSPlayer.m_Instance.m_LeanCoverBonus;
                }
            }            

            // Clamp codes stealth - just reasonable values to ensure this works with - sunglasses etc..
            if (distanceFromTargetToShoot <= 4)
            {
                distanceFromTargetToShoot = 4;
            }
            else if (distanceFromTargetToShoot > MaxViewClamp)
            {
                distanceFromTargetToShoot = MaxViewClamp;
            }

            return distanceFromTargetToShoot;
        }
        return distanceFromTargetToShoot;
    }
	
	Vector3 m_HeadTransformUpwardsVector;
	
	/// <summary>
	/// The bot accelerates and moves horizontally only when its flattened facing is within 40
	/// degrees of the desired direction, so it turns before walking unless strafing. Slowing down
	/// happens regardless of angle. A one-unit downward Move follows every frame to keep the
	/// controller grounded, even when horizontal motion is skipped.
	/// </summary>
	private void ProcessMovementAndLookDirection()
	{
        float angleInDegrees = 40.0f;

        Vector3 fwrd = transform.forward;
		Vector3 aimDir = m_DesiredMovementDirection.normalized;
		
		fwrd.y = 0; aimDir.y = 0;
		// Both vectors have y removed, so only yaw counts; for example, desired movement directly
		// sideways gives 90 and blocks movement.
		float difference = Vector3.Angle(fwrd, aimDir);

        if (m_AllowStrafing)
            difference = 0;
	
        // Inside the navigator's slow distance the speed is fixed at 1.5, even when the desired
        // speed is lower.
        if (m_pC_BotNavigator.m_IsWithinSlowDistance)
        {
            m_AdjustedMovementSpeed = 1.5f;
        }
        else
        {
            m_AdjustedMovementSpeed = m_DesiredMovementSpeed;
        }

        // hack - don't move if we don't have desired direction to prevent them charging off or something...
        // They should be facing forward when reaching their end point however, sometimes this is a problem with funny look angles...
        if (m_DesiredMovementDirection == Vector3.zero) m_AdjustedMovementSpeed = 0;
	
		// Movement
		if(difference < angleInDegrees && m_CurrentSpeed < m_AdjustedMovementSpeed)
		{
			// With an acceleration of 1 and a deltaTime of 0.02, speed rises 0.02 per frame and is
			// clamped so it never overshoots the target.
			m_CurrentSpeed += m_Acceleration * Time.deltaTime;
			if (m_CurrentSpeed > m_AdjustedMovementSpeed)
			{
				m_CurrentSpeed = m_AdjustedMovementSpeed;
			}
		}
		
		// Deceleration uses the same rate, so dropping from 3 to 0 takes 3 seconds at an
		// acceleration of 1.
		if (m_CurrentSpeed > m_AdjustedMovementSpeed)
		{
			m_CurrentSpeed -= m_Acceleration * Time.deltaTime;
			if(m_CurrentSpeed < m_AdjustedMovementSpeed)
			{
				m_CurrentSpeed = m_AdjustedMovementSpeed;
			}
		}
		
		if (m_WaitUntilTime < Time.time)
        {
			Vector3 movementVector = m_DesiredMovementDirection.normalized;			
			movementVector *= m_CurrentSpeed;

            Vector3 seperatedVector = movementVector;

            // The separation push is added to the per-second velocity before deltaTime scaling, so
            // it also grows with the desired speed.
            seperatedVector = ApplySeperation(seperatedVector);

            // don't avoid for a couple of seconds to allow seperation to happen.
            if (m_BotAvoidCooldown < Time.time)
            {
                // The collision rays follow transform.forward; a hit resets the navigator's stuck
                // time and starts a 2 second cooldown.
                CheckBotCollisions(seperatedVector);
            }

            m_LastMoveVector = seperatedVector;

            seperatedVector *= Time.deltaTime;

            // Re-checks the heading so a bot facing more than 40 degrees away does not slide while
            // turning.
            if (difference < angleInDegrees && seperatedVector.magnitude != 0 )
            {
                m_Controller.Move(seperatedVector);
            }
        }
        else
        {
			m_AdjustedMovementSpeed = 0; // just a hack to fix waitUntilTime not to trigger moving animations etc
        }
		
		// Grounding
		m_Controller.Move(-Vector3.up);
		
		// Rotation
		if (m_DesiredFacingDirection.sqrMagnitude != 0 && m_DesiredFacingDirection != Vector3.zero)
		{
			// Facing points along the desired facing direction, not the movement direction.
			Quaternion temp = Quaternion.LookRotation(m_DesiredFacingDirection);
			// Dropping the x and z components leaves only y and w, which describe a turn about the
			// vertical axis, so pitch from a sloped facing direction is discarded.
			temp.x = 0;
			temp.z = 0;
			
			// Moves a fraction deltaTime times turn speed of the remaining angle each frame; with
			// a turn speed of 2 at 60 frames per second that is about 3.3 percent, easing in
			// without an exact finish.
			m_CurrentFacingDirection = Quaternion.Slerp(m_CurrentFacingDirection,temp,Time.deltaTime * m_TurnSpeed);
			m_myGameObject.transform.rotation = m_CurrentFacingDirection;
		}

        Debug.DrawLine(transform.position + new Vector3(0, 1, 0), transform.position + (m_DesiredMovementDirection * 10) + new Vector3(0, 1, 0), Color.yellow);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + Vector3.up, transform.position + m_DesiredMovementDirection * 10 + Vector3.up);
    }

    /// <summary>
    /// Adds the view cone and the active state's own gizmos only for selected bots.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DrawViewCone();

        if(m_CurrentState != null)
        {
            m_CurrentState.InternalDrawGizmosSelected();
        }
    }
	
    /// <summary>
    /// Draws the two cone edges at the base m_ViewConeDistance, without the player stealth
    /// adjustments, red for Faction1 and blue otherwise.
    /// </summary>
    private void DrawViewCone()
    {
        if (m_CurrentState == null)
        {
            return;
        }

        Vector3 eyepoint = m_EyeTransform.position;

        Vector3 sideOfViewConeTranslationVector = new Vector3(0, 0, 0);

        // Only the eye's yaw is used, so the cone is drawn flat whatever the head's pitch.
        float eyepointRotationInRadians = m_EyeTransform.eulerAngles.y * Mathf.Deg2Rad;

        if (m_pCharacter.m_Faction == C_Character.EnumFaction.Faction1)
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.blue;
        }

        // Sine goes to x and cosine to z because yaw 0 faces +z; the edge sits at yaw plus the
        // half-angle and the next pair at yaw minus it.
        sideOfViewConeTranslationVector.z = m_ViewConeDistance * Mathf.Cos(eyepointRotationInRadians + m_ViewConeAngleInRadians);
        sideOfViewConeTranslationVector.x = m_ViewConeDistance * Mathf.Sin(eyepointRotationInRadians + m_ViewConeAngleInRadians);
        Gizmos.DrawLine(eyepoint, eyepoint + sideOfViewConeTranslationVector);

        sideOfViewConeTranslationVector.z = m_ViewConeDistance * Mathf.Cos(eyepointRotationInRadians - m_ViewConeAngleInRadians);
        sideOfViewConeTranslationVector.x = m_ViewConeDistance * Mathf.Sin(eyepointRotationInRadians - m_ViewConeAngleInRadians);
        Gizmos.DrawLine(eyepoint, eyepoint + sideOfViewConeTranslationVector);
    }

    /// <summary>
    /// Checks only squad mates that are enabled and within 3 units.
    /// </summary>
    private void CheckBotCollisions(Vector3 direction)
    {
        #region 2 raycasts to check against bots (doesn't support moving bots!)
        float range = 3;

        if (m_Squad != null)
        {
            foreach (C_BotAICore member in m_Squad.SquadMemberAIs)
            {
                if (member == null) continue;

                if(member.gameObject == null) continue;

                // Ignore ourselves
                if (member.gameObject == gameObject) continue;

                if (!member.enabled) continue;

                // Only if close
                Vector3 dist = transform.position - member.transform.position;

                // Uses full 3D distance, so height differences count toward the 3 unit range.
                if (dist.magnitude < range)
                {
                    Ray r;
                    r = new Ray();

                    int hits = 0;
                    RaycastHit hitInfo;
                    hitInfo = new RaycastHit();
					
                    r.origin = transform.position;
                    r.direction = transform.forward;

                    // Rays start 0.4 units to each side of the pivot, roughly covering body width.
                    r.origin = transform.position + transform.right * 0.4f;

                    Debug.DrawLine(r.origin, r.origin + r.direction * range, Color.magenta);

                    // Raycasts against this one mate's collider only, so other geometry cannot
                    // block or trigger it; each ray reaches 4 units.
                    if (member.collider.Raycast(r, out hitInfo, range + 1))
                    {        
                        hits++;
                    }

                    r.origin = transform.position - transform.right * 0.4f;

                    Debug.DrawLine(r.origin, r.origin + r.direction * range, Color.magenta);

                    if (member.collider.Raycast(r, out hitInfo, range + 1))
                    {
                        hits++;
                    }

                    if (hits > 0)
                    {
                        Debug.DrawLine(member.transform.position, transform.position, Color.red);

                        // Allows us to shift aside when stuck with these bots
                        m_pC_BotNavigator.m_StuckTime = 0;

                        // Set bot avoid cooldown
                        m_BotAvoidCooldown = Time.time + 2;
                    }
                }
            }
        }

        #endregion
    }

    #region Seperation from Advanced Steering Seperation Tutorial

    /// <summary>
    /// Each enabled mate within m_AvoidanceDistance adds its away direction divided by its
    /// distance, so closer mates push harder. The sum is averaged and scaled by desired speed times
    /// strength. One mate 0.25 away gives a push of magnitude 4, and with a desired speed of 2 and
    /// a strength of 1 that becomes 8 units per second.
    /// </summary>
    private Vector3 ApplySeperation(Vector3 direction)
    {
        Vector3 diff;
        Vector3 avg = Vector3.zero;
        int count = 0;

        // allow strength control with the strength variable
        float strength = (m_DesiredMovementSpeed) * m_AvoidanceStrength;

        #region Simple (But possibly expensive) force system

        if (m_Squad != null)
        {
            foreach (C_BotAICore member in m_Squad.SquadMemberAIs)
            {
                if (member == null) continue;

                // Our own game object
                if (member.gameObject == gameObject) continue;

                if (!member.enabled) continue;

                diff = transform.position - member.transform.position;

                // The greater-than-zero check skips a mate standing exactly on us, which would
                // divide by zero.
                if (diff.magnitude < m_AvoidanceDistance && diff.magnitude > 0)
                {
                    avg += diff.normalized / diff.magnitude;
                    count++;
                }
            }
        }

        if (count > 0)
        {
            // Averaging keeps the push from growing just because more mates are inside the radius.
            avg /= (float) count;
            avg *= strength;

            direction += avg;
        }

        #endregion
        return direction;
    }

    /// <summary>
    /// Horizontal distance only: (0,0,0) to (3,5,4) gives 5, because the height of 5 is dropped.
    /// </summary>
    public float GetLateralDistance(Vector3 a, Vector3 b)
        {
            a.y = 0;
            b.y = 0;

            return Vector3.Distance(a, b);
        }

    #endregion

    /// <summary>
    /// Loads a view and motion profile into the sight and movement fields and applies its base
    /// animation layer. A profile without an anim layer name leaves the current layer.
    /// </summary>
    public void CopyViewAndMotion (C_ViewAndMotion pViewAndMotion)
    {
        m_ViewConeDistance = pViewAndMotion.m_ViewConeDistance;
        m_ViewConeAngleInDegrees = pViewAndMotion.m_ViewConeAngleInDegrees;
        m_DesiredMovementSpeed = pViewAndMotion.m_Speed;
        m_Acceleration = pViewAndMotion.m_Acceleration;
        m_TurnSpeed = pViewAndMotion.m_TurnSpeed;

        SetBaseAnimation(pViewAndMotion.m_AnimLayer, pViewAndMotion.m_AnimSpeed);

        // If our AI has been given a blather clip, play it now
        if (pViewAndMotion.m_BlatherClip != null)
        {
            // Plays on the object's own AudioSource, separate from the head bark source, so it
            // neither checks nor updates the bark timing.
            audio.clip = pViewAndMotion.m_BlatherClip;
            audio.Play();
        }
    }

    /// <summary>
    /// Registered as the navigator's direction delegate in Awake; the value is used as is, and
    /// ProcessMovementAndLookDirection normalizes it.
    /// </summary>
    public void ReceiveNavigationDirection(Vector3 direction)
    {
        m_DesiredMovementDirection = direction;
    }
	
    /// <summary>
    /// Forces GetVisibleHostiles to rebuild on its next call.
    /// </summary>
    private void ClearFrameVariables()
    {
        m_VisibleCharacters = null;
    }
	
	/// <summary>
	/// Does nothing without the debug TextMesh; the text colour follows the faction, red for
	/// Faction1 and blue otherwise, as in DrawViewCone.
	/// </summary>
	private void SetDebugText(string text)
    {
        if (m_DebugText != null)
        {
            m_DebugText.text = text;

            if (m_pCharacter.m_Faction == C_Character.EnumFaction.Faction1)
            {
                m_DebugText.gameObject.renderer.material.SetColor("_Color", Color.red);
            }
            else
            {
                m_DebugText.gameObject.renderer.material.SetColor("_Color", Color.blue);
            }
        }
    }
}
