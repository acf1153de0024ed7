/*
 * Spawns and coordinates a squad of hunter bots. On its first Update it instantiates between the
 * minimum and maximum member count from a prefab, stacks them above the squad's position and gives
 * them the squad's randomly chosen faction. It also hands one member the talking stick and passes
 * every member any guard object. Later Updates rotate the talking stick to a different member at
 * random intervals and run a squad state machine, starting in AI_SquadTravelling, whose Act
 * returns the next state. RemoveMember drops a bot from both member lists and removes this
 * component once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AI_SquadTravelling))]
public class AI_HunterSquad : MonoBehaviour
{
    public int m_Faction;

    public int MaximumInitialMemberCount = 4;
    public int MinimumInitialMemberCount = 1;
    public GameObject InitialMemberPrefab;

    public C_RegionBase CurrentTargetHub;
    
    public GameObject m_pGuardThisObject;

    public float m_TalkingStickInterval;
    public float m_NextStickSwop;

    /// <summary>
    /// Filled together with SquadMemberGameObjects as each member spawns.
    /// </summary>
    internal List<C_BotAICore> SquadMemberAIs = new List<C_BotAICore>();
    internal List<GameObject> SquadMemberGameObjects = new List<GameObject>();

    private C_BaseSquadStateMachineState<AI_HunterSquad> _currentState;

    private bool _initialised;
    [System.Obsolete("This shouldn't actually be used anywhere, it's just for visiblility!")]
    public string CurrentStateName;
    
    private void Awake()
    {
        // Integer Random.Range gives 0 to 99. Values 51 to 99 (49 of 100) set faction 1, and 0 to
        // 50 set faction 2.
        if (Random.Range(0, 100) > 50)
        {
            m_Faction = 1;
        }
        else
        {
            m_Faction = 2;
        }
    }
    
    public void SetToGuard()
    {
        int squadSize = SquadMemberGameObjects.Count;
        for (int i = 0; i < squadSize; i ++)
        {
            // Every member needs AI_HunterGuarding, because a missing component leaves botGuarding
            // null and the call throws.
            AI_HunterGuarding botGuarding = SquadMemberGameObjects[i].GetComponent<AI_HunterGuarding>();
            botGuarding.AssignGuardObject(m_pGuardThisObject);
        }

        // Cleared afterwards, so the object is handed out once. InitialiseSquad only calls this
        // when the field is set.
        m_pGuardThisObject = null;
    }

    private void PickNewTalkingStickHolder()
    {
        int squadSize = SquadMemberAIs.Count;

        // -1 means no member currently holds the stick.
        int oldStickHolder = -1;

        int newStickHolder = -1;

        // With one member or none, nothing changes, including m_NextStickSwop, so Update calls
        // this again every frame.
        if (squadSize > 1)
        {
           for (int i = 0; i < squadSize; i++)
           {
                if(SquadMemberAIs[i].m_HasTalkingStick)
                {
                    oldStickHolder = i;
                }
               SquadMemberAIs[i].m_HasTalkingStick = false;
           }

            newStickHolder = oldStickHolder;
           
           // Rerolls until the holder differs from the old one, and with no previous holder a
           // single roll suffices. For example, with three members and holder 1, rolls of 1 repeat
           // and a roll of 0 or 2 ends the loop.
           while(newStickHolder == oldStickHolder)
           {
               newStickHolder = Random.Range(0, squadSize);
           }


           if(newStickHolder > -1)
           {
               SquadMemberAIs[newStickHolder].m_HasTalkingStick = true;
           }

           // The next swap comes one to two intervals later.
           m_NextStickSwop = Time.time + m_TalkingStickInterval + (Random.Range(0f, m_TalkingStickInterval));
        }
    }

   
    private void Update()
    {
        // The first frame only builds the squad. States start running on the next frame.
        if (!_initialised)
        {
            InitialiseSquad();
            return;
        }


        if (Time.time > m_NextStickSwop)
        {
            PickNewTalkingStickHolder();
        }

        if (_currentState == null)
        {
            SetCurrentState(GetComponent<AI_SquadTravelling>());
        }

        // Act returns the state to switch to. Null, or a state with the same name, keeps the
        // current one, and otherwise the old state exits before the new one enters.
        C_BaseSquadStateMachineState<AI_HunterSquad> newState = _currentState.Act(this);
        if (newState != null
            && newState.Name != _currentState.Name)
        {
            _currentState.Exit(this);
            SetCurrentState(newState);
        }

    }

    public void RemoveMember(C_BotAICore member)
    {
        SquadMemberAIs.Remove(member);
        SquadMemberGameObjects.Remove(member.m_myGameObject);
        // When the last member leaves, only this component is destroyed and the GameObject stays.
        if (SquadMemberAIs.Count == 0)
        {
            Destroy(this);
        }
    }

    private void SetCurrentState(C_BaseSquadStateMachineState<AI_HunterSquad> newState)
    {
        _currentState = newState;
        CurrentStateName = _currentState.Name;
        _currentState.Enter(this);
    }


    private void CreateSquadMembers(Vector3 initialPosition)
    {
        if (InitialMemberPrefab == null)
            Debug.LogError("HunterSquadAI: InitialMemberPrefab not set in inspector.");

        // The integer maximum is exclusive, hence the +1. With the defaults 1 and 4 the squad gets
        // 1 to 4 members, and any result below 1 is raised to 1.
        int squadMemberInitialCount = Random.Range(MinimumInitialMemberCount, MaximumInitialMemberCount + 1);
        if (squadMemberInitialCount < 1)
            squadMemberInitialCount = 1;

        for (int i = 0; i < squadMemberInitialCount; ++i)
        {
            GameObject member = (GameObject)Instantiate(InitialMemberPrefab);
            
            C_BotAICore butlerAi = member.GetComponentInChildren<C_BotAICore>();
            if (butlerAi == null)
            {
                // A member without a C_BotAICore in its hierarchy stops spawning with an
                // exception. Members created before it remain in the lists.
                throw new System.InvalidOperationException("Bot prefab did not have a BotAICore in its hierarchy.");
            }

           

            butlerAi.m_pCharacter.m_Faction = m_Faction;
           
            // Names members after the squad with an index suffix, such as "Squad.Bot0".
            member.name = string.Format("{0}.Bot{1}",gameObject.name,i);
            member.transform.parent = transform;
            member.transform.rotation = transform.rotation;

            SquadMemberGameObjects.Add(member);
            SquadMemberAIs.Add(butlerAi);
            butlerAi.m_Squad = this;

            //修改出生位置在随机
            Vector3 memberGenerationOffset = this.transform.position;
            // Members are stacked 2 units apart, starting 2 units above the squad (2, 4, 6 and 8
            // for four members). Each also gets up to 1 unit of x and z jitter, which keeps spawn
            // points apart.
            memberGenerationOffset.y += 2.0f;
            memberGenerationOffset.y += i * 2.0f;
            memberGenerationOffset.x += Random.Range(-1f, 1f);
            memberGenerationOffset.z += Random.Range(-1f, 1f);

            //修改出生地点
            member.transform.position = memberGenerationOffset;
        }
    }

    /// <summary>
    /// Generates bots around the squad's position, then hands out the talking stick
    /// and assigns the guard object if one is set.
    /// </summary>
    private void InitialiseSquad()
    {
        Vector3 memberGenerationBase = this.transform.position;
        CreateSquadMembers(memberGenerationBase);
        _initialised = true;
        Debug.Log("小队初始化位置" + Time.timeSinceLevelLoad);
        PickNewTalkingStickHolder();

        if (m_pGuardThisObject != null)
        {
            SetToGuard();
        }
    }
    

    /// <summary>
    /// Gathers the regions of each named type from the region manager singleton. With no manager,
    /// or no matches, it logs a warning and returns an empty list.
    /// </summary>
    private List<C_RegionBase> GetPossibleSpawnPoints(List<string> _regionNames)
    {
        List<C_RegionBase> regionsOfCorrectType = new List<C_RegionBase>();
        
        if (C_RegionManager.m_Instance != null)
        {
            foreach (string regionName in _regionNames)
            {
                regionsOfCorrectType.AddRange(C_RegionManager.m_Instance.ReturnRegionsOfType(regionName));
            }
        }

        if (regionsOfCorrectType.Count == 0)
        {
            Debug.LogWarning(string.Format("{0}: 无法找到指定类型的产生点.", gameObject.name));
        }

        return regionsOfCorrectType;
    }
}
