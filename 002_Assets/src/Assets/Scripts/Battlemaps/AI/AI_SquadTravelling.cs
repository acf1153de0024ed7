/*
 * Moves a hunter squad between randomly chosen regions of the configured hub types. On entry it
 * picks a region, snaps the region's centre to the nearest walkable pathfinding node, and sends
 * each enabled member there with staggered start delays and a set of local patrol spots. Update
 * then watches for the first member to begin local roaming. That starts a timed chain of search,
 * regroup and idle waits, which ends by picking the next region, so the cycle repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AI_SquadTravelling : C_BaseSquadStateMachineState<AI_HunterSquad>
{
    /// <summary>
    /// Latched while the arrival chain runs so that Update does not start a second one. Enter and
    /// PickNewDestination clear it.
    /// </summary>
    public bool m_HasAnyoneArrived;
    public override string Name { get { return "Travelling"; } }
    public Transform Destination;
    public float ProximityCheckInterval = 5f;
    public float ProximityDistance = 10f;
    private AI_HunterSquad _squadAi;
    private C_BaseSquadStateMachineState<AI_HunterSquad> _nextState;
    private Vector3 _targetPosition;
    /// <summary>
    /// Built on the first Enter and reused afterwards.
    /// </summary>
    private List<C_RegionBase> _possibleDestinations;
    // list of valid types of hub to travel (will fill in automatically if empty)
    public List<string> HubTypesToVisit = new List<string>();
    public List<Vector3> m_PatrolSpots = new List<Vector3>();

    //this is islnad one
    public bool m_InIdle;

    public float m_HowLongToLocalSearch = 10;
    public float m_HowLongToWaitForRegroup = 10;
    /// <summary>
    /// Replaced by the current NPC stage's idle time whenever the idle wait starts and an NPC
    /// manager exists.
    /// </summary>
    public float m_HowLongToIdle = 10;
    //end of island one


    public override void Enter(AI_HunterSquad target)
    {
        base.Enter(target);
        _squadAi = target;

        _nextState = null;
        m_HasAnyoneArrived = false;

        // if this state has been re-entered pick a new destination..
        if (_possibleDestinations == null) PopulatePossibleDestinations();
        if (_possibleDestinations != null && _possibleDestinations.Count > 0)
            PickNewDestination();
        else
            Debug.LogWarning("旅行状态无法设置目的地.");
    }

    public override C_BaseSquadStateMachineState<AI_HunterSquad> Act(AI_HunterSquad target)
    {

        // A Destination assigned from outside is applied once and then cleared.
        if (Destination != null)
        {
            SetSquadDestination(Destination.position);
            Destination = null;
        }
        return _nextState;
    }

    public override void Exit(AI_HunterSquad target)
    {
        base.Exit(target);
    }

    public void PickNewDestination()
    {
        m_InIdle = false;
        C_RegionBase regionToGo;
        // Rerolls while the pick equals the squad's current hub, but only if more than one region
        // exists, so a single-region list still ends the loop. Example: with regions A and B and
        // current hub A, it draws until it gets B.
        do
        {
            int id = Random.Range(0, _possibleDestinations.Count);

            regionToGo = _possibleDestinations[id];
        } while (regionToGo == _squadAi.CurrentTargetHub && _possibleDestinations.Count > 1);
        // pick a random destination hub from the list.

        if (regionToGo == null)
            Debug.LogWarning(string.Format("{0}: can't find a hub to path to.", gameObject.name));
        else
        {
            _squadAi.CurrentTargetHub = regionToGo;
            _targetPosition = regionToGo.m_Data.m_Centre;
            _targetPosition = ClampVectorToNearestValidNode(_targetPosition);
            SetSquadDestination(_targetPosition);
        }

        m_HasAnyoneArrived = false;
    }


    //fort islnad one
    public Vector3 ClampVectorToNearestValidNode(Vector3 pos)
    {

        Pathfinding.NNInfo info;
        Pathfinding.NNConstraint constraint = new Pathfinding.NNConstraint();
        constraint.walkable = true;

        info = AstarPath.active.GetNearest(pos, constraint);
        // A* node positions are integer coordinates scaled by 1000, so dividing returns world
        // units and y keeps the input height. Example: node x 12345 gives 12.
        pos.x = info.node.position.x / 1000;

        pos.z = info.node.position.z / 1000;
        return pos;
    }

    public void MakePatrolSpots(C_RegionBase CurrentTargetHub)
    {
        m_PatrolSpots = new List<Vector3>();
        if (CurrentTargetHub != null)
        {
            // Uses the hub's own patrol list. When that list is empty, the spots generated below
            // are added to that same list, so the hub keeps them for later calls.
            m_PatrolSpots = CurrentTargetHub.m_Data.m_PatrolPoints;
        }

        if (m_PatrolSpots.Count <= 0)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector3 spot;

                // Four spots are scattered around the hub centre, or around a fixed point when
                // there is no hub.
                if (CurrentTargetHub != null)
                    spot = CurrentTargetHub.m_Data.m_Centre;
                else
                    spot = new Vector3(520, 10, 520);

                // Random.Range(0, 100) returns 0–99, so > 50 has a 49 in 100 chance. The offset is
                // +2–10 or −5–15; for example, centre x 100 gives 102–110 or 85–95.
                if (Random.Range(0, 100) > 50)
                    spot.x += Random.Range(2f, 10f);
                else
                    spot.x -= Random.Range(5f, 15f);


                if (Random.Range(0, 100) > 50)
                    spot.z += Random.Range(2f, 10f);
                else
                    spot.z -= Random.Range(5f, 15f);


                m_PatrolSpots.Add(spot);
            }

        }
    }

    //port island one
    public void Update()
    {
        // Polled every frame; the flag keeps only one search/regroup/idle chain running at a time.
        if (!m_HasAnyoneArrived && HasAnyoneArrived())
            StartCoroutine(WaitAndThenRegroup());
    }

    public bool HasAnyoneArrived()
    {
        if (_squadAi == null)
            return false;

        if (_squadAi.SquadMemberAIs == null)
            return false;

        // A single active member in local roam mode is enough; null and inactive members are
        // ignored.
        bool hasAnyoneArrived = false;
        foreach (C_BotAICore bot in _squadAi.SquadMemberAIs)
        {
            if (bot != null)
            {
                if (bot.gameObject.active)
                {
                    if (bot.GetComponent<AI_HunterIslandRoam>().m_IsLocalRoaming == true)
                    {
                        hasAnyoneArrived = true;
                    }

                }
            }
        }

        return hasAnyoneArrived;
    }


    IEnumerator WaitAndThenRegroup()
    {
        m_HasAnyoneArrived = true;
        Debug.Log("Search and then regroup");
        yield return new WaitForSeconds(m_HowLongToLocalSearch);

        CallForRegroup();
        StartCoroutine(WaitForRegroup());

    }

    IEnumerator WaitForRegroup()
    {
        Debug.Log("等待重组");
        yield return new WaitForSeconds(m_HowLongToWaitForRegroup);

        CallForIdle();
        StartCoroutine(WaitForIdleThenMoveOut());

    }

    IEnumerator WaitForIdleThenMoveOut()
    {
        Debug.Log("等待空闲时间");

        if (C_NPCManager.m_Instance != null)
        {
            m_HowLongToIdle = C_NPCManager.m_Instance.m_CurrentStage.m_PatrolIdleAtHubTime;
        }

        yield return new WaitForSeconds(m_HowLongToIdle);

        // Clears m_HasAnyoneArrived and m_InIdle so that the next arrival restarts the chain.
        PickNewDestination();

    }


    public void CallForIdle()
    {
        m_InIdle = true;

        foreach (C_BotAICore bot in _squadAi.SquadMemberAIs)
        {
            if (bot != null)
            {
                if (bot.enabled)
                {
                    bot.GetComponent<AI_HunterIslandRoam>().GoToIdle();
                }

            }
        }

    }

    public void CallForRegroup()
    {

        foreach (C_BotAICore bot in _squadAi.SquadMemberAIs)
        {
            if (bot != null)
            {
                if (bot.enabled)
                {
                    // Regroup uses the raw hub centre, not the node-clamped position sent with the
                    // travel order.
                    bot.GetComponent<AI_HunterIslandRoam>().SetRegroupPoint(_squadAi.CurrentTargetHub.m_Data.m_Centre);
                }

            }
        }
    }


    //end isnalnd one

    private void SetSquadDestination(Vector3 destination)
    {
        _targetPosition = destination;

        // Patrol spots are rebuilt for the current hub on every order, including orders that come
        // from an external Destination.
        MakePatrolSpots(_squadAi.CurrentTargetHub);

        float delay = 0;

        foreach (C_BotAICore bot in _squadAi.SquadMemberAIs)
        {
            if (bot != null)
            {
                if (bot.enabled)
                {
                    bot.GetComponent<AI_HunterIslandRoam>().SetDestination(_targetPosition, delay);

                    // Staggers departures: the first bot leaves at 0 s, the second at 3.5–4.5 s
                    // and the third at 7–9 s, since each gap is 3.5 s plus up to 1 s.
                    delay = delay + 3.5f + Random.Range(0f, 1f);

                    bot.GetComponent<AI_HunterIslandRoam>().SetLocalPatrol(m_PatrolSpots);


                }

            }
        }
    }

    private void PopulatePossibleDestinations()
    {
        if (C_RegionManager.m_Instance != null)
        {
            var possibleDestinations = new List<C_RegionBase>();
            // Concatenates the regions of every listed type, so a type listed twice is picked more
            // often. An empty HubTypesToVisit gives an empty list and the warning below.
            foreach (string desiredHubType in HubTypesToVisit)
                possibleDestinations.AddRange(C_RegionManager.m_Instance.ReturnRegionsOfType(desiredHubType));
            _possibleDestinations = possibleDestinations;
        }

        if (_possibleDestinations == null || _possibleDestinations.Count == 0)
            Debug.LogWarning(string.Format("{0}: can't any possible destinations of specified types.", gameObject.name));
    }
}
