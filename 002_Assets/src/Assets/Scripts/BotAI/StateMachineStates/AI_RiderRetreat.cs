/*
 * Drives the rider away after an engagement. StartRetreat picks a point 25 units along a given
 * direction, snaps it to a navigation node, marks the state active and asks the bot core to switch
 * to it. Act then navigates toward that point until within 15 units, stops and faces back toward
 * where the retreat began for two seconds, and then deactivates; a 10-second cap from StartRetreat
 * deactivates it in any case. m_Active, m_TurnUntilTime and _currentDestination carry the state
 * between StartRetreat and the per-frame movement.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_RiderRetreat : C_BasePriorityStateMachineState<C_BotAICore>
{
    //sound
    public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8.0f;

    /// <summary>
    /// Speed restored to the bot when the turn-back phase ends.
    /// </summary>
    public float Speed = 2.0f;
    public float m_DuringBarkInterval = 2.0f;

    //These variables will be accessed and set by the parent handler depending on what the current state is and how
    //badly this state needs to fight to take control
    public float m_TurnUntilTime = 0.0f;
    public Vector3 m_StartPos = new Vector3();
    public float m_MaxRetreatDist = 0.0f;
    public bool m_Active = false;
    public float m_ActiveUntilTime = 0.0f;
    private C_BotAICore _bot = null;
    private float m_NextDuringBark = 0.0f;
    public Vector3 _currentDestination = new Vector3();
    

    // Use this for initialization
    void Start()
    {
        _bot = GetComponent<C_BotAICore>();
        m_Active = false;
        m_TurnUntilTime = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnDisable()
    {

    }

    /*======== STATEMACHINESTATE OVERRIDDEN FUNCTIONS ========*/
    public override string StateName { get { return "Retreat"; } }
    public override int Priority { get { return 200; } }
    public override bool WantsToBeActive { get { return m_Active; } }

    /// <summary>
    /// The destination is ready before control is requested, and m_TurnUntilTime at 0 puts movement
    /// in the run-away phase.
    /// </summary>
    public void StartRetreat(Vector3 dir)
    {
        m_ActiveUntilTime = Time.time + 10f;
            m_StartPos = transform.position;
            m_Active = true;
        SetCurrentDestinationToRetreatPoint(dir);
        _bot.RequestStateChange(this);
            m_TurnUntilTime = 0.0f;

        
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;//HUNTERS CANNOT STRAFE
         _bot.m_pCharacter.m_StateIndicator = 0;//"default"

        Debug.Log("进入撤退");
        
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);

        

            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        base.Act(target);
        UpdateMovement(target);
        CheckDuringBarks();
        // Hard cap: even if the retreat point is never reached, the state stops wanting control 10
        // seconds after StartRetreat.
        if(Time.time > m_ActiveUntilTime)
        {
            m_Active = false;
        }
    }

    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);

            m_NextDuringBark = Time.time + m_DuringBarkInterval + Random.Range(0.0f, m_DuringBarkInterval);
        }
    }

    private void UpdateMovement(C_BotAICore bot)
    {
        //TURN BACK
        if (m_TurnUntilTime > 0.0f)
        {
            if (Time.time < m_TurnUntilTime)
            {
                // For two seconds the rider stands still and turns toward the spot where the
                // retreat started.
                _bot.m_DesiredFacingDirection = (m_StartPos - transform.position);
                _bot.m_DesiredMovementSpeed = 0f;
            }
            else
            {
                m_ActiveUntilTime = 0.0f;
                m_Active = false;
                m_TurnUntilTime = 0.0f;
                _bot.m_DesiredMovementSpeed = Speed;
            }
        }
        //RUN AWAY
        else
        {
            //head for the retreat point until we are close to it
            float distInside = Vector3.Distance(_currentDestination, transform.position);
            // Example: with an unsnapped destination 25 units away, the rider runs about 10 units
            // before turning; if the node snap lands within 15 units, it turns back on the first
            // frame.
            if(distInside < 15f)
            {
                               
                //turn back
                bot.m_pC_BotNavigator.StopFollowingPath();

                Debug.Log("至道路尽头");

                m_TurnUntilTime = Time.time + 2f;

            }
            else
            {   
                bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
                // Facing follows the movement direction produced by the navigator.
                bot.m_DesiredFacingDirection = bot.m_DesiredMovementDirection;

            }
        }
        
    }

    /// <summary>
    /// Aims a ray from eye height at a point 2 units below the terrain surface under targetPos;
    /// true when the first hit within 500 units is the active terrain's collider. The debug ray
    /// stays drawn for 100 seconds.
    /// </summary>
    private bool HasDirectLine(Vector3 targetPos)
    {
        Vector3 pos = transform.position;
        pos.y += _bot.m_EyepointYOffset;

        float ht = Terrain.activeTerrain.SampleHeight(targetPos);

        targetPos.y = ht - 2.0f;

        Vector3 direction = targetPos - pos;
        Debug.DrawRay(pos, direction, Color.magenta, 100);

        bool hasLOS = false;

        RaycastHit hit;
        if (Physics.Raycast(pos, direction, out hit, 500))
        {
            if (hit.collider == Terrain.activeTerrain.collider)
            {
                hasLOS = true;
            }
        }

        return (hasLOS);
    }

    private void SetCurrentDestinationToRetreatPoint(Vector3 dir)
    {                	
        dir = dir.normalized;
        // Normalizing a zero vector leaves it at zero, so a missing direction is replaced by a
        // horizontal one built from the cosine and sine of a random integer angle from 0 to 359.
        if (dir.magnitude < 0.01f)
        {
            float angle = Random.Range(0, 360);
            dir.x += 1f * Mathf.Cos(angle);
            dir.z += 1f * Mathf.Sin(angle);
        }

        Vector3 spot = transform.position + (dir * 25f);

        // The 25-unit point is snapped to the nearest valid navigation node, so the actual
        // distance can differ.
        spot = GetComponent<C_BotNavigator>().ClampVectorToNearestValidNode(spot);

        _currentDestination = spot;



    }
}
