/*
 * Drives a wandering hare that switches between timed idle poses and walking or running between
 * patrol spots, and bolts away from sounds. Each frame Update picks a speed and honours any idle
 * hold. It then asks C_BotNavigator to steer toward m_CurrentDestination and moves the
 * CharacterController along the heading the navigator hands back through
 * ReceiveMovementAndDirection. Patrol spots come from region centres found through
 * C_RegionManager, or from random points near the hare when none are found. A heard sound starts a
 * 30-second panic and sends the hare to a spot on the far side from the noise. Damage replaces it
 * with a ragdoll posed like the model.
 */
using System.Collections.Generic;
using UnityEngine;

public class C_Hare : MonoBehaviour
{	
	private CharacterController m_pController;
    private C_BotAnimManager m_pC_BotAnimManager;
    public GameObject m_myGameObject;

    public C_BotNavigator m_pC_BotNavigator;
    public string m_AnimLayer;
    /// <summary>
    /// -1 means not yet initialised; the first Update sets it to 0 and applies the "Anim_General"
    /// layer.
    /// </summary>
    public int m_State = -1;
    /// <summary>
    /// Absolute Time.time until which Update stops before any navigation, which holds the hare in
    /// its idle pose; zero or any past time means no hold.
    /// </summary>
    public float m_IdleTimeOut;
    public float m_IdleTimePeriod = 10.0f;
    /// <summary>
    /// Vector3.zero doubles as "no destination", so a real target at the world origin would be
    /// treated as unset.
    /// </summary>
    public Vector3 m_CurrentDestination;
    public List<string> m_RegionTypesToPatrol = new List<string>();
    /// <summary>
    /// Update fills this only while it is empty, so it is gathered once and then reused; the flee
    /// logic needs at least one entry.
    /// </summary>
    public List<Vector3> m_PatrolSpots = new List<Vector3>();
    /// <summary>
    /// Index into m_PatrolSpots of the current target, or -1 while none has been picked.
    /// </summary>
    public int m_CurrentRegionTarget = -1;
    public Vector3 m_DesiredFacingDirection;
    public Vector3 m_DesiredMovementDirection;

    public float m_NormalWalkSpeed;
    public float m_NormalRunSpeed;
    public float m_PanicSpeed;    
    public bool m_IsNormalWalk = true;
    private float m_CurrentSpeed;
    /// <summary>
    /// Absolute time of the next idle pose during travel; each time it fires, it is rescheduled 10
    /// to 30 seconds ahead.
    /// </summary>
    public float m_IdleInTransit;
    /// <summary>
    /// Absolute time until which the hare panics: it uses m_PanicSpeed, skips random idles in
    /// PickNewRegionTarget, and ignores most new sounds.
    /// </summary>
    public float m_ScaredTimer;
    /// <summary>
    /// Absolute time of the next walk-or-run coin flip.
    /// </summary>
    private float m_SpeedVarianceTimer;

    public float m_AnimSpeed = 0.5f;

    // Sounds named below will be ignored.
    public int[] m_IgnoreSoundsFrom;

    public GameObject m_pModel;
    public GameObject m_pRagDoll;
    /// <summary>
    /// Set by the first accepted damage so that later ReceiveDamage calls, including ones arriving
    /// before Destroy takes effect, do nothing.
    /// </summary>
    private bool m_Hit;


    private void Awake()
    {
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();
        m_pController = GetComponent<CharacterController>();
        m_myGameObject = gameObject;
        m_pC_BotNavigator = GetComponent<C_BotNavigator>();

        // Update reads m_DesiredMovementDirection right after calling NavigateTowards, so the
        // heading it uses is whatever this callback last wrote.
        m_pC_BotNavigator.SetNavigationDirectionDelegate(ReceiveMovementAndDirection);
    }

    public void ReceiveMovementAndDirection(Vector3 direction)
    {
        m_DesiredMovementDirection = direction;
        m_DesiredFacingDirection = direction;
    }

    private void Start()
    {
        SetBaseAnimation(m_AnimLayer, m_AnimSpeed);
        m_CurrentDestination = Vector3.zero;
        // The first idle during travel comes 10 seconds after start.
        m_IdleInTransit = Time.time + 10.0f;

        // Needs a C_AudioReceiver on the same object; without one, GetComponent returns null and
        // this line throws.
        GetComponent<C_AudioReceiver>().SoundHeard += SoundHeard;
    }

    public void SetBaseAnimation(string animName, float animSpeed)
    {
        // An empty layer name leaves the animator unchanged.
        if (!string.IsNullOrEmpty(animName))
        {
            m_pC_BotAnimManager.SetLayer(animName, animSpeed);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Set puppet to sentry state
        if (m_State == -1)
        {
            m_State = 0;
            SetBaseAnimation("Anim_General", m_AnimSpeed);
        }

        // Panic speed overrides the walk/run choice for the whole 30-second window.
        if (m_ScaredTimer > Time.time)
        {
            m_CurrentSpeed = m_PanicSpeed;
        }
        else if (m_IsNormalWalk)
        {
            m_CurrentSpeed = m_NormalWalkSpeed;
        }
        else
        {
            m_CurrentSpeed = m_NormalRunSpeed;
        }

        // The gait is re-rolled every 2 to 4 seconds. Random.Range(0, 100) yields 0..99, so values
        // 51..99 choose walking, about 49 percent of the time.
        if (m_SpeedVarianceTimer < Time.time)
        {
            m_SpeedVarianceTimer = Time.time + Random.Range(2.0f, 4.0f);
            if (Random.Range(0, 100) > 50)
            {
                m_IsNormalWalk = true;
            }
            else
            {
                m_IsNormalWalk = false;
            }
        }

        // While idling, only the speed bookkeeping above runs; there is no navigation or movement
        // this frame.
        if (m_IdleTimeOut > Time.time)
        {
            return;
        }

        // Resets the idle selector once the hold is over, so the animator leaves the idle pose.
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);
        if (m_IdleInTransit < Time.time)
        {
            PickIdle();
            m_IdleInTransit = Time.time + Random.Range(10.0f, 30.0f);
        }
        // request points to move towards within the current region.
        if (m_PatrolSpots.Count == 0)
        {
            // Runs only while the list is empty, so spots are gathered once per hare.
            GetPossiblePatrolPoints(m_RegionTypesToPatrol);
        }

        // Zero means no destination yet, as on the first active frame.
        if (m_CurrentDestination == Vector3.zero)
        {
            PickNewRegionTarget();
        }

        // Nullify Movement
        m_DesiredMovementDirection = new Vector3(0f, -1f, 0f);

        // Allow bot to decide whether it wishes to follow given directions
        if (m_CurrentDestination != Vector3.zero)
        {
            // Calling the navigator here gives its callback the chance to replace the
            // straight-down default before the direction is read below.
            m_pC_BotNavigator.NavigateTowards(m_CurrentDestination, 2.0f);
        }

        // Only allow bot to follow if the navigator told it to. Default is to sit still.
        Vector3 desiredMoveDir = m_DesiredMovementDirection.normalized;
        // Facing follows the normalised movement and replaces whatever facing the callback set.
        m_DesiredFacingDirection = desiredMoveDir;
        // Scaling by Time.deltaTime turns the speeds into units per second.
        desiredMoveDir *= (m_CurrentSpeed * Time.deltaTime);
                 
        // A squared distance above 4 means farther than 2 units; within that range the navigator
        // is told to stop following its path.
        if((transform.position - m_CurrentDestination).sqrMagnitude > 4.0f)
        {
			m_pC_BotNavigator.NavigateTowards( m_CurrentDestination, 2.0f );
		}
		else
		{
			m_pC_BotNavigator.StopFollowingPath();
		}

		// When the navigator flags the end of its path, a fresh target is chosen, which may also
		// start an idle.
		if( m_pC_BotNavigator.m_HasReachedPathEnd)
		{
			PickNewRegionTarget();
		}


        if (desiredMoveDir != Vector3.zero)
        {
            // The vertical part is forced to -1 per frame whatever the speed, which presses the
            // controller onto the ground; the horizontal speed comes from the scaling above.
            desiredMoveDir.y = -1f;
            m_pController.Move(desiredMoveDir);

            // Zeroing the quaternion's x and z leaves mostly the yaw, so the hare stays upright
            // when the heading has a vertical part.
            var targetRotation = Quaternion.LookRotation(m_DesiredFacingDirection);
            targetRotation.x = 0;
            targetRotation.z = 0;
            // Lerp to avoid instantaneous rotation
            m_myGameObject.transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5.0f);
        }
    }

    private void PickIdle()
    {
        // The hold lasts between one and two idle periods; with the default of 10 it ends 10 to 20
        // seconds from now.
        m_IdleTimeOut = Time.time + m_IdleTimePeriod + Random.Range(0.0f, m_IdleTimePeriod);
        // Integer Range excludes the maximum, so the pose index is 1, 2 or 3, while 0 is the
        // moving state set in Update.
        int whichIdle = Random.Range(1, 4);
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", whichIdle);
    }
	
	/// <summary>
	/// Chooses a random patrol spot as the next destination, after a roughly 49 percent chance of
	/// idling first when not panicking. Without a chosen index it falls back to a point at integer
	/// offsets of -10..9 on x and z.
	/// </summary>
	private void PickNewRegionTarget()
    {
        // Chance to pick idle randomly at a new destination, only if we're not running away
        if (m_ScaredTimer < Time.time && Random.Range(0,100) > 50)
        {
            PickIdle();
        }

        if (m_PatrolSpots.Count > 0)
        {
            // The pick is uniform, so the previous spot can be chosen again.
            m_CurrentRegionTarget = Random.Range(0, m_PatrolSpots.Count);
            m_CurrentDestination = m_PatrolSpots[m_CurrentRegionTarget];
        }

        if (m_CurrentRegionTarget == -1)
        {
			Vector3 dest = transform.position;
			dest.x += Random.Range(-10,10);
            dest.z += Random.Range(-10, 10);
            m_CurrentDestination = dest;
        }
	}
	
	/// <summary>
	/// Appends to m_PatrolSpots rather than replacing it, gathering regions of every listed type; a
	/// region returned for two types becomes two spots.
	/// </summary>
	private void GetPossiblePatrolPoints(List<string> _regionNames)
    {
        List<C_RegionBase> possibleRegions = new List<C_RegionBase>();

        if (C_RegionManager.m_Instance != null)
        {
            foreach (string t in _regionNames)
            {
                possibleRegions.AddRange( C_RegionManager.m_Instance.ReturnRegionsOfType(t) );
            }
        }
        // With no manager or no matching regions, two random spots at integer offsets of -15..14
        // on x and z keep the hare moving.
        if (possibleRegions.Count == 0)
        {
            Debug.LogWarning(string.Format("{0}: 无法找到指定类型的产生点.", gameObject.name));
            for (int index = 0; index < 2; index++)
            {
                Vector3 temp = transform.position;
                temp.x += Random.Range(-15, 15);
                temp.z += Random.Range(-15, 15);
                m_PatrolSpots.Add(temp);
            }
        }
        else
        {
            for (int index = 0; index < possibleRegions.Count; index++)
            {
                // Each region contributes its centre as one spot.
                m_PatrolSpots.Add((possibleRegions[index] as C_RegionBase).m_Data.m_Centre);
            }
        }
    }

    /// <summary>
    /// New sounds are dropped for the first 25 seconds of a panic: after a scare at t = 100 the
    /// timer is 130, so sounds are ignored until t = 125. Sounds from the hare itself and any type
    /// listed in m_IgnoreSoundsFrom are also dropped.
    /// </summary>
    private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
    {
        // Allow the hare to recognise that something bad has happened - reset the timer, so it won't be checking for more for a few seconds.
        if (m_ScaredTimer - 5.0f > Time.time)
        {
            return;
        }

        // ReferenceEquals compares object identity and bypasses Unity's overloaded equality.
        if (ReferenceEquals(e.Source, gameObject))
        {
            return;
        }

        for (int index = 0; index < m_IgnoreSoundsFrom.Length; index++)
        {
            if (e.Type == m_IgnoreSoundsFrom[index])
            {
                return;
            }
        }
        m_ScaredTimer = Time.time + 30.0f;
        // Flees from the sound maker's current position rather than from e.Position, so e.Source
        // must be non-null.
        FindDestinationAwayFromPoint(e.Source.transform.position);
    }

    /// <summary>
    /// Picks the first patrol spot that lies on the opposite side of the hare from the danger on
    /// both x and z, otherwise a random spot, and clears the idle hold so the hare leaves at once.
    /// Example: hare at (0, 0) and danger at (5, 5) leave xMax and zMax false, so only spots with x
    /// &lt; 0 and z &lt; 0 qualify, such as (-3, -4).
    /// </summary>
    private void FindDestinationAwayFromPoint(Vector3 dangerpoint)
    {
        // Get relative location - find a patrol point in the opposite direction Direction. 
        // Return if we have no points.
        if (m_PatrolSpots.Count <= 0)
        {
            return;
        }

        // Leave the patrol mode!
        m_IdleTimeOut = 0.0f;

        Vector3 testPoint = Vector3.zero;
        int newPointIndex = -1;
        // True when the danger has a smaller x than the hare, so an escape spot needs a larger x;
        // zMax plays the same role on z.
        bool xMax = false;

        if (dangerpoint.x < transform.position.x)
        {
            xMax = true;
        }

        bool zMax = false;

        if (dangerpoint.z < transform.position.z)
        {
            zMax = true;
        }

        if (m_PatrolSpots.Count > 0)
        {
            // The four checks below cover the four side combinations; a spot exactly level with
            // the hare on either axis never qualifies.
            for (int loop = 0; loop < m_PatrolSpots.Count; loop++)
            {
                testPoint = m_PatrolSpots[loop];

                // Get opposite point if this is valid!
                if (testPoint.x < transform.position.x &&
                    xMax == false)
                {
                    // We're max.
                    if (testPoint.z < transform.position.z &&
                        zMax == false)
                    {
                        newPointIndex = loop;
                    }
                }

                if (testPoint.x > transform.position.x &&
                     xMax == true)
                {
                    // We're max.
                    if (testPoint.z > transform.position.z &&
                         zMax == true)
                    {
                        newPointIndex = loop;
                    }
                }

                if (testPoint.x > transform.position.x &&
                     xMax == true)
                {
                    // We're max.
                    if (testPoint.z < transform.position.z &&
                         zMax == false)
                    {
                        newPointIndex = loop;
                    }
                }

                if (testPoint.x < transform.position.x &&
                     xMax == false)
                {
                    // We're max.
                    if (testPoint.z > transform.position.z &&
                         zMax == true)
                    {
                        newPointIndex = loop;
                    }
                }

                // Takes the first match in list order, not the farthest one.
                if (newPointIndex > -1)
                {
                    break;
                }

            }
            // Didn't find one!
            if (newPointIndex == -1)
            {
                // When no spot lies behind the hare, any spot is taken, possibly one toward the
                // danger.
                newPointIndex = Random.Range(0, m_PatrolSpots.Count);
            }

            m_CurrentRegionTarget = newPointIndex;
            m_CurrentDestination = m_PatrolSpots[m_CurrentRegionTarget];
        }

        if (m_CurrentRegionTarget == -1)
        {
            testPoint = transform.position;
            testPoint.x += Random.Range(-10, 10);
            testPoint.z += Random.Range(-10, 10);
            m_CurrentDestination = testPoint;
        }

    }

    /// <summary>
    /// Damage of 100 goes out through BroadcastMessage to this object and its children, so this
    /// component's own ReceiveDamage gets it; DontRequireReceiver avoids an error when nothing
    /// handles it.
    /// </summary>
    public void OnTrapped(float timetrapped)
    {
        // Simulate a GREAT deal of damage.
        C_IncomingDamageInformation damageInfo = new C_IncomingDamageInformation(100, transform.position + transform.forward, null);
        transform.BroadcastMessage("ReceiveDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Copies world position and rotation from src to dst, then recurses into each dst child whose
    /// name matches a direct child of src; unmatched children keep their pose. Sibling names under
    /// src must be unique, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;
        var dict = new Dictionary<string, Transform>();
        foreach (Transform child in src)
        {
            dict.Add(child.name, child);
        }

        foreach (Transform child in dst)
        {
            Transform curSrc;
            if (dict.TryGetValue(child.name, out curSrc))
            {
                CopyTransformsRecurse(curSrc, child);
            }
        }
    }

    /// <summary>
    /// Any non-negative amount, zero included, ends the hare on the first hit; negative amounts are
    /// ignored and do not set m_Hit.
    /// </summary>
    private void ReceiveDamage(C_IncomingDamageInformation damageInfo)
    {
        if (m_Hit)
        {
            return;
        }

        if (damageInfo.DamageAmount >= 0)
        {
            m_Hit = true;

            // Without a ragdoll prefab the hare simply disappears.
            if (m_pRagDoll)
            {
                var rag = Instantiate(m_pRagDoll, transform.position, Quaternion.identity) as GameObject;
                // The ragdoll spawns with identity rotation, so this pose copy is what lines it up
                // with the model.
                CopyTransformsRecurse(m_pModel.transform, rag.transform);
            }

            // Destroy takes effect at the end of the frame, which is why m_Hit guards against
            // repeat calls until then.
            Destroy(gameObject);
        }
    }
}
