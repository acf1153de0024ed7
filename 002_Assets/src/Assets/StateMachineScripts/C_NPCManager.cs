/*
 * Spawns and paces the island's non-player characters from a time- and progress-driven schedule.
 * Each frame Update advances a schedule clock and, every m_RespawnInterval seconds, re-picks the
 * active release stage and runs a respawn pulse. That pulse counts living characters per faction
 * and calls the TrySpawn methods for each type still below the stage's target. Those methods draw
 * random regions and test them with IsSpawnPointValid before instantiating prefabs under this
 * object. On the first pulse, squads are also posted at teleport caches and doors. Other scripts
 * reach the manager through the static m_Instance, set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Util;
using Path = Pathfinding.Path;

public class C_NPCManager : MonoBehaviour
{
    /// <summary>
    /// Update does nothing past the save/load keys until this is true; Start sets it false, so
    /// another script must switch it on.
    /// </summary>
    public bool m_IsActive;
    public float m_TimeBetweenInterbot = 1.0f;
    public float m_DurationOfInterbot = 0.4f;
    /// <summary>
    /// Time at which UpdateInterbotCombat next flips m_InterbotCombat.
    /// </summary>
    private float m_NextInterbot;
    /// <summary>
    /// Toggles on a fixed cycle: off for m_TimeBetweenInterbot seconds, then on for
    /// m_DurationOfInterbot seconds (1.0 s off, 0.4 s on with the defaults).
    /// </summary>
    public bool m_InterbotCombat;

    /// <summary>
    /// Seconds of schedule time, seeded from the saved difficulty level and increased by
    /// Time.deltaTime in Update; compared against stage times given in minutes.
    /// </summary>
    public float m_ScheduleTime;
    public S_NPCStage m_CurrentStage = new S_NPCStage();
    /// <summary>
    /// Index into m_ReleaseStages for the active stage; -1 until CalculateReleaseStage first finds
    /// one.
    /// </summary>
    public int m_CurrentReleaseStage;
    public int m_CurrentReleaseStageForFrags;
    /// <summary>
    /// Must be above 1 for the returned-fragment triggers to be checked at all, and must not exceed
    /// m_ReleaseStages.Length.
    /// </summary>
    public int m_NumStages;
    public S_NPCStage[] m_ReleaseStages;
    public S_NPCStage[] m_DefaultReleaseStages;
    public C_PickupItem[] m_ItemsToGuard;
    public float m_RespawnInterval = 5.0f;
    private float m_NextRespawnPulse;

    public List<string> m_RegionTypesToSpawnSquadIn = new List<string>();
    public List<C_RegionBase> m_ValidSquadSpawnRegions = new List<C_RegionBase>();
    public int m_NumFactions = 10;
    /// <summary>
    /// Living-character counts indexed by faction number, sized m_NumFactions in Start; every
    /// character's m_Faction must lie in 0..m_NumFactions-1.
    /// </summary>
    public int[] m_NumBotsPerFaction;

    public List<string> m_RegionTypesToSpawnSquireIn = new List<string>();
    public List<C_RegionBase> m_ValidSquireSpawnRegions = new List<C_RegionBase>();
    /// <summary>
    /// Parallel to m_ValidSquireSpawnRegions: entry i is true once a squire has spawned in region
    /// i. The scarecrow and poacher flag lists follow the same pattern.
    /// </summary>
    public List<bool> m_RegionHasSquire = new List<bool>();

    public List<string> m_RegionTypesToSpawnScareCrowIn = new List<string>();
    public List<C_RegionBase> m_ValidScareCrowSpawnRegions = new List<C_RegionBase>();
    public List<bool> m_RegionHasScareCrow = new List<bool>();

    public List<string> m_RegionTypesToSpawnPoacherIn = new List<string>();
    public List<C_RegionBase> m_ValidPoacherSpawnRegions = new List<C_RegionBase>();
    public List<bool> m_RegionHasPoacher = new List<bool>();

    public List<string> m_RegionTypesToSpawnRiderIn = new List<string>();
    public List<C_RegionBase> m_ValidRiderSpawnRegions = new List<C_RegionBase>();

    public List<string> m_RegionTypesToSpawnLandownerIn = new List<string>();
    public List<C_RegionBase> m_ValidLandownerSpawnRegions = new List<C_RegionBase>();


    public bool m_BalloonExists;
    public bool m_LandownerExists;

    public GameObject m_pDogPrefab;
    public GameObject m_pSquadPrefab;
    public GameObject m_pBalloon;
    public GameObject m_pSquirePrefab;
    public GameObject m_pScareCrowPrefab;
    public GameObject m_pPoacherPrefab;
    public GameObject m_pSeaMonster;
    public bool m_SeaMonsterAlive;
    public GameObject m_pRiderPrefab;
    public GameObject m_pLandownerPrefab;

    public GameObject m_pPlayer;

    public float m_SpawnDistance = 100.0f;

    public int m_DoorGuardChance = 50;

    public bool m_InitialGuardsDone = false;
    /// <summary>
    /// Last MonoBehaviour to run Awake becomes the shared instance.
    /// </summary>
    public static C_NPCManager m_Instance { get; private set; }

    void Awake()
    {
        m_Instance = this;
    }

    void Start()
    {
        // Loads the saved schedule before ReadInCurrentDifficulty and CalculateReleaseStage read
        // it.
        C_SaveManager.m_Instance.NPCScheduleLoadData();
        m_IsActive = false;
        m_SeaMonsterAlive = false;
        ReadInCurrentDifficulty();
        Debug.Log("++++++++++++++++++++++=Starting npcmanager");
        // -1 forces the following CalculateReleaseStage to see a change and call
        // UpdateReleaseSchedule, which fills m_CurrentStage.
        m_CurrentReleaseStage = -1;
        CalculateReleaseStage();
        m_NextRespawnPulse = 0.0f;
        m_NumBotsPerFaction = new int[m_NumFactions];
        ResetFactionCount();
        m_pPlayer = GameObject.Find("P_PlayerSystem");
        m_InitialGuardsDone = false;
        m_BalloonExists = false;

        m_InterbotCombat = false;
        // The first combat window opens m_TimeBetweenInterbot seconds after start.
        m_NextInterbot = Time.time + m_TimeBetweenInterbot;
    }

    /// <summary>
    /// Copies the default stage array element by element into a new array, so the two arrays do not
    /// share storage.
    /// </summary>
    public void ResetToDefaultSchedule()
    {
        int NumStages = m_DefaultReleaseStages.Length;
        m_ReleaseStages = new S_NPCStage[NumStages];
        for (int i=0;i<NumStages;i++)
        {
            m_ReleaseStages[i] = m_DefaultReleaseStages[i];
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            C_SaveManager.m_Instance.NPCScheduleSaveData();
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            C_SaveManager.m_Instance.NPCScheduleLoadData();
        }

        if (!m_IsActive)
        {
            return;
        }
        UpdateInterbotCombat();

        // m_NextRespawnPulse is 0 after Start, so the first active frame always runs a pulse.
        if (Time.time > m_NextRespawnPulse)
        {
            // Initial guards are placed once, on the first pulse, after m_CurrentStage has been
            // set.
            if (!m_InitialGuardsDone)
            {
                m_InitialGuardsDone = true;
                DropInitialTeleCacheGuards();
                DropInitialDoorGuards();
            }

            CalculateReleaseStage();
            // A negative stage means no stage applies yet, so nothing respawns.
            if (m_CurrentReleaseStage >= 0)
            {
                RespawnPulse();
            }
            m_NextRespawnPulse = Time.time + m_RespawnInterval;
        }

        m_ScheduleTime += Time.deltaTime;
        C_GameStatsManager.m_Instance.m_GameStatsData.m_TimeAlive = m_ScheduleTime;
    }

    /// <summary>
    /// Flips the flag only when its current window has expired, and each flip schedules the next
    /// one from the present time.
    /// </summary>
    void UpdateInterbotCombat()
    {
        if (Time.time > m_NextInterbot)
        {
            if (!m_InterbotCombat)
            {
                m_InterbotCombat = true;
                m_NextInterbot = Time.time + m_DurationOfInterbot;
            }
            else
            {
                m_InterbotCombat = false;
                m_NextInterbot = Time.time + m_TimeBetweenInterbot;
            }
        }
    }

    public void ReadInCurrentDifficulty()
    {
        if (C_ProgressManager.m_Instance == null)
        {
            return;
        }
        // The saved difficulty level is used directly as the starting schedule time in seconds.
        m_ScheduleTime = C_ProgressManager.m_Instance.m_Data.m_DifficultyLevel;
    }

    public void WriteOutCurrentDifficulty()
    {
        if (C_ProgressManager.m_Instance == null)
        {
            return;
        }
        C_ProgressManager.m_Instance.m_Data.m_DifficultyLevel = m_ScheduleTime;
    }

    /// <summary>
    /// Chooses the active stage as the later of two indices: the last stage whose m_AfterTime
    /// (minutes) has passed, and the last stage whose fragment trigger is met. Example: with
    /// m_AfterTime 0, 2 and 5 and m_ScheduleTime 150, the stage is 1 because 150 &gt; 0 and 150
    /// &gt; 120 but not 150 &gt; 300. If 3 fragments are returned and stage 2 triggers at 3, the
    /// stage rises to 2.
    /// </summary>
    void CalculateReleaseStage()
    {
        int OldReleaseStage = m_CurrentReleaseStage;

        // No break: the loop keeps the highest index that passes. If none passes, the previous
        // value stays.
        for (int i=0;i<m_ReleaseStages.Length;i++)
        {
            if (m_ScheduleTime > m_ReleaseStages[i].m_AfterTime*60.0f)
            {
                m_CurrentReleaseStage = i;
            }
        }

        if (m_NumStages>1)
        {
            // Fragment count comes from saved progress; m_CurrentReleaseStageForFrags keeps its
            // old value when no trigger is met.
            int NumReturnedFrags = C_ProgressManager.m_Instance.m_Data.m_NumReturned;
            for (int i = 0; i < m_NumStages; i++)
            {
                if (NumReturnedFrags >=   m_ReleaseStages[i].m_FragCountTrigger  )
                {
                    m_CurrentReleaseStageForFrags = i;
                }
            }
        }

        if (m_CurrentReleaseStage < m_CurrentReleaseStageForFrags)
        {
            m_CurrentReleaseStage = m_CurrentReleaseStageForFrags;
        }
        // Stage data and voice lines are refreshed only when the index actually changes.
        if (m_CurrentReleaseStage != OldReleaseStage)
        {
            UpdateReleaseSchedule();
        }
            
    }

    void UpdateReleaseSchedule()
    {
        // m_CurrentStage drives every desired count used by RespawnPulse and the initial guard
        // methods.
        m_CurrentStage = m_ReleaseStages[m_CurrentReleaseStage];
        if (m_CurrentReleaseStage==1)
        {
            // Invoke looks up the method by name, so VOObserve, VODogs and VOBeQuiet must keep
            // their names. Each line plays 10 seconds after its stage begins.
            Invoke("VOObserve", 10.0f);
        }
        if (m_CurrentReleaseStage == 2)
        {
            Invoke("VODogs", 10.0f);
        }
        if (m_CurrentReleaseStage == 3)
        {
            Invoke("VOBeQuiet", 10.0f);
        }
    }

    public  void VOObserve()
    {
        C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_Observe);
    }

    public void VODogs()
    {
        C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_Dogs);
    }

    public void VOBeQuiet()
    {
        C_VoiceOverManager.m_Instance.TriggerEvent(VoEvents.m_BeQuiet);
    }

    /// <summary>
    /// Zeroes the counts before each recount in RespawnPulse.
    /// </summary>
    void ResetFactionCount()
    {
        for (int i=0;i<m_NumFactions;i++)
        {
            m_NumBotsPerFaction[i] = 0;
        }
    }

    void RespawnPulse()
    {
        // Region lists are filled lazily here. An empty result is fetched again on later pulses.
        if (m_ValidSquadSpawnRegions.Count == 0)
        {
            m_ValidSquadSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnSquadIn);
        }
        if (m_ValidScareCrowSpawnRegions.Count==0)
        {
            m_ValidScareCrowSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnScareCrowIn);
            // Appends one false flag per found region, keeping flag index i matched to region
            // index i.
            for (int i=0;i<m_ValidScareCrowSpawnRegions.Count;i++)
            {
                m_RegionHasScareCrow.Add(false);
            }
        }
        if (m_ValidSquireSpawnRegions.Count == 0)
        {
            m_ValidSquireSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnSquireIn);
            for (int i = 0; i < m_ValidSquireSpawnRegions.Count; i++)
            {
                m_RegionHasSquire.Add(false);
            }
        }
        if (m_ValidPoacherSpawnRegions.Count == 0)
        {
            m_ValidPoacherSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnPoacherIn);
            for (int i = 0; i < m_ValidPoacherSpawnRegions.Count; i++)
            {
                m_RegionHasPoacher.Add(false);
            }
        }
        if (m_ValidRiderSpawnRegions.Count == 0)
        {
            m_ValidRiderSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnRiderIn);
        }




        ResetFactionCount();
        // Faction numbers map to types here: 1 and 2 are squads, 3 dogs, 4 squires, 5 scarecrows,
        // 6 poachers, 7 riders.
        foreach (C_Character bot in C_Character.C_CharacterList.Characters)
        {
            m_NumBotsPerFaction[bot.m_Faction]++;
        }

        // Each type gets at most one spawn attempt per pulse, so shortfalls are filled gradually,
        // one pulse at a time.
        if (m_NumBotsPerFaction[1] < m_CurrentStage.m_DesiredBotsPerFaction)
        {
            TrySpawnSquad(1);
        }
        if (m_NumBotsPerFaction[2] < m_CurrentStage.m_DesiredBotsPerFaction)
        {
            TrySpawnSquad(2);
        }

        if (m_NumBotsPerFaction[3] < m_CurrentStage.m_DesiredNumDogs)
        {
            TrySpawnSolo(3);
        }
        // m_BalloonExists is set by DropBalloon and not cleared here, so one balloon is dropped at
        // most.
        if (m_CurrentStage.m_HasBalloon && !m_BalloonExists)
        {
            DropBalloon();
        }

        if (m_NumBotsPerFaction[4] < m_CurrentStage.m_DesiredNumSquires)
        {
            TrySpawnSquire();
        }
        if (m_NumBotsPerFaction[5] < m_CurrentStage.m_DesiredNumScareCrows)
        {
            TrySpawnScareCrow();
        }
        if (m_NumBotsPerFaction[6] < m_CurrentStage.m_DesiredNumPoachers)
        {
            TrySpawnPoacher();
        }
        if (m_NumBotsPerFaction[7] < m_CurrentStage.m_DesiredNumRiders)
        {
            TrySpawnRider();
        }

        // Landowner regions are fetched at this point, after the other spawn checks.
        if (m_ValidLandownerSpawnRegions.Count == 0)
        {
            m_ValidLandownerSpawnRegions = GetPossibleSpawnPoints(m_RegionTypesToSpawnLandownerIn);
        }
        if (m_CurrentStage.m_HasLandowner && ! m_LandownerExists)
        {
            TrySpawnLandowner();
        }
    }

    /// <summary>
    /// Makes up to 10 random region picks, which may repeat. It spawns at the first pick that
    /// passes IsSpawnPointValid and has no scarecrow yet. The spawn point is the region centre
    /// shifted 2 units along z, with a random yaw.
    /// </summary>
    void TrySpawnScareCrow()
    {
        Vector3 TryPos = this.transform.position;
        if (m_ValidScareCrowSpawnRegions.Count == 0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn ScareCrow");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidScareCrowSpawnRegions.Count);
            TryPos = m_ValidScareCrowSpawnRegions[Chosen].m_Data.m_Centre;
            TryPos.z += 2.0f;

            if (IsSpawnPointValid(TryPos) && !m_RegionHasScareCrow[Chosen])
            {
                // The flag is never cleared here, so each region receives at most one scarecrow.
                m_RegionHasScareCrow[Chosen] = true;
                GameObject pScareCrow = Instantiate(m_pScareCrowPrefab, TryPos, Quaternion.identity) as GameObject;
                pScareCrow.transform.eulerAngles = new Vector3(0.0f, (float)Random.Range(0, 360), 0.0f);
                pScareCrow.transform.parent = transform;
                // Setting 10 before the increment makes the counter 11, which ends the loop after
                // a success.
                TryCounter = 10;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// Like TrySpawnScareCrow, but the region must also have m_NumProps above 0. The squire is
    /// placed 5 up and 10 along x from the centre, and patrol spots come from the chosen region.
    /// </summary>
    void TrySpawnSquire()
    {
        Vector3 TryPos = this.transform.position;
        if (m_ValidSquireSpawnRegions.Count == 0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn Squire");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidSquireSpawnRegions.Count);
            TryPos = m_ValidSquireSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos) && m_ValidSquireSpawnRegions[Chosen].m_Data.m_NumProps > 0 && !m_RegionHasSquire[Chosen])
            {
                m_RegionHasSquire[Chosen] = true;
                TryPos.y += 5.0f;
                TryPos.x += 10.0f;
                GameObject pSquire = Instantiate(m_pSquirePrefab, TryPos, Quaternion.identity) as GameObject;
                pSquire.transform.parent = transform;
                pSquire.GetComponent<AI_SquirePatrol>().MakePatrolSpots(m_ValidSquireSpawnRegions[Chosen]);
                // The leash point is the shifted spawn position, not the region centre.
                pSquire.GetComponent<AI_SquireLeash>().m_LeashPoint = TryPos;
                TryCounter = 10;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// Same as TrySpawnSquire, but with the poacher prefab, poacher patrol and leash components,
    /// and the m_RegionHasPoacher flags.
    /// </summary>
    void TrySpawnPoacher()
    {
        Vector3 TryPos = this.transform.position;
        if (m_ValidPoacherSpawnRegions.Count == 0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn Poacher");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidPoacherSpawnRegions.Count);
            TryPos = m_ValidPoacherSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos) && m_ValidPoacherSpawnRegions[Chosen].m_Data.m_NumProps > 0 && !m_RegionHasPoacher[Chosen])
            {
                m_RegionHasPoacher[Chosen] = true;
                TryPos.y += 5.0f;
                TryPos.x += 10.0f;
                GameObject pSquire = Instantiate(m_pPoacherPrefab, TryPos, Quaternion.identity) as GameObject;
                pSquire.transform.parent = transform;
                pSquire.GetComponent<AI_PoacherPatrol>().MakePatrolSpots(m_ValidPoacherSpawnRegions[Chosen]);
                pSquire.GetComponent<AI_PoacherLeash>().m_LeashPoint = TryPos;
                TryCounter = 10;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// No riders spawn when the current island template's biome type is 3. Otherwise up to 10 picks
    /// are made, with no per-region flag, so regions can repeat across pulses.
    /// </summary>
    void TrySpawnRider()
    {
        if (C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType == 3)
        {
            return;
        }
        Vector3 TryPos = this.transform.position;
        if (m_ValidRiderSpawnRegions.Count == 0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn Rider");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidRiderSpawnRegions.Count);
            TryPos = m_ValidRiderSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos))
            {
                TryPos.y += 5.0f;
                TryPos.x += 5.0f;
                GameObject pRider = Instantiate(m_pRiderPrefab, TryPos, Quaternion.identity) as GameObject;
                pRider.transform.parent = transform;
                TryCounter = 10;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// m_LandownerExists is set only after a successful spawn, so RespawnPulse keeps retrying on
    /// later pulses until one succeeds.
    /// </summary>
    void TrySpawnLandowner()
    {
        Vector3 TryPos = this.transform.position;
        if (m_ValidLandownerSpawnRegions.Count == 0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn Landowner");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidLandownerSpawnRegions.Count);
            TryPos = m_ValidLandownerSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos))
            {
                TryPos.y += 5.0f;
                TryPos.x += 5.0f;
                GameObject pLandowner = Instantiate(m_pLandownerPrefab, TryPos, Quaternion.identity) as GameObject;
                pLandowner.transform.parent = transform;
                TryCounter = 10;
                m_LandownerExists = true;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// With no squad regions, spawns right away within ±10 units of this object in x and z, without
    /// IsSpawnPointValid. Otherwise up to 10 random region centres are tried.
    /// </summary>
    void TrySpawnSolo(int whichfaction)
    {
        Vector3 TryPos = this.transform.position;
        if (m_ValidSquadSpawnRegions.Count==0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            DropSolo(whichfaction, TryPos);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn squad");
        while (TryCounter < 10)
        {
            int Chosen = Random.Range(0, m_ValidSquadSpawnRegions.Count);
            TryPos = m_ValidSquadSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos))
            {
                DropSolo(whichfaction, TryPos);
                TryCounter = 10;
            }
            TryCounter++;
        }
    }

    /// <summary>
    /// Lifts the position 5 units; only faction 3 (dog) creates an object, and any other faction
    /// drops nothing.
    /// </summary>
    void DropSolo(int whichfaction, Vector3 spawnpos)
    {
        Debug.Log("删除单人NPC");
        spawnpos.y += 5.0f;
        if (whichfaction == 3)
        {
            GameObject pDog = Instantiate(m_pDogPrefab, spawnpos, Quaternion.identity) as GameObject;
            pDog.transform.parent = transform;
        }

    }

    /// <summary>
    /// With no regions, drops a squad near this object without any validity check. Otherwise a
    /// valid centre must also lie on the faction's side of the midpoint m_BoundarySize/2. Faction 1
    /// needs x below it and faction 2 needs x above it. A centre exactly on the midpoint suits
    /// neither faction.
    /// </summary>
    void TrySpawnSquad(int whichfaction)
    {
        Vector3 TryPos = this.transform.position;
        if(m_ValidSquadSpawnRegions.Count==0)
        {

            TryPos.x += Random.Range(-10f, 10f);
            TryPos.z += Random.Range(-10f, 10f);
            DropSquad(whichfaction, TryPos, m_CurrentStage.m_MinSquadSize, m_CurrentStage.m_MaxSquadSize, null);
            Debug.Log("无可用生成区");
            return;
        }
        int TryCounter = 0;
        Debug.Log("TrySpawn squad");
        while(TryCounter<10)
        {
            int Chosen = Random.Range(0, m_ValidSquadSpawnRegions.Count);
             TryPos = m_ValidSquadSpawnRegions[Chosen].m_Data.m_Centre;

            if (IsSpawnPointValid(TryPos))
            {
                // faction 1 spawn on the right, faction 2 on left
                if (whichfaction==1 && TryPos.x < C_WorldGraph.m_Instance.m_BoundarySize / 2.0f)
                {
                    // 99 ends the loop after the increment.
                    TryCounter = 99;
                    DropSquad(whichfaction, TryPos, m_CurrentStage.m_MinSquadSize, m_CurrentStage.m_MaxSquadSize,null);
                }
                else if (whichfaction == 2 && TryPos.x > C_WorldGraph.m_Instance.m_BoundarySize / 2.0f)
                {
                    TryCounter = 99;
                    DropSquad(whichfaction, TryPos, m_CurrentStage.m_MinSquadSize, m_CurrentStage.m_MaxSquadSize,null);
                }
            }
            TryCounter++;
        }
    }
    // returns true if spawn position is far away from player and above sea level
    bool IsSpawnPointValid(Vector3 spawnpos)
    {
        if (Vector3.Distance(m_pPlayer.transform.position, spawnpos)<m_SpawnDistance)
        {
            return false;
        }
        if (spawnpos.y<1.0f)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Squad size is left to AI_HunterSquad via the min/max counts. A null guardThis leaves that
    /// squad's guard target unchanged.
    /// </summary>
    void DropSquad(int whichfaction, Vector3 spawnpos, int minNum, int maxNum,GameObject guardThis)
    {
        Debug.Log("删除小队");
        GameObject pSquad = Instantiate(m_pSquadPrefab, spawnpos, Quaternion.identity) as GameObject;
        pSquad.transform.parent = transform;
        AI_HunterSquad SquadScript = pSquad.GetComponent<AI_HunterSquad>();
        SquadScript.m_Faction = whichfaction;
        SquadScript.MaximumInitialMemberCount = maxNum;
        SquadScript.MinimumInitialMemberCount = minNum;
        if (guardThis !=null)
        {
            SquadScript.m_pGuardThisObject = guardThis;
        }
    }

    /// <summary>
    /// Concatenates the regions of every listed type, so a type listed twice yields duplicates.
    /// Returns an empty list when no region manager exists.
    /// </summary>
    List<C_RegionBase> GetPossibleSpawnPoints(List<string> _regionNames)
    {
        List<C_RegionBase> regions = new List<C_RegionBase>();

        if (C_RegionManager.m_Instance != null)
        {
            foreach (string regionName in _regionNames)
            {
                regions.AddRange(C_RegionManager.m_Instance.ReturnRegionsOfType(regionName));
            }
        }

        if (regions.Count == 0)
        {
            Debug.LogWarning(string.Format("{0}: 无法找到指定类型的产生点.", gameObject.name));
        }

        return regions;
    }

    public void CallSeaMonster()
    {
        if (m_SeaMonsterAlive)
        {
            return;
        }

        // Spawns at the world origin; m_SeaMonsterAlive is not cleared in this class, so repeated
        // calls spawn nothing more.
        GameObject NewMonster = Instantiate(m_pSeaMonster, Vector3.zero, Quaternion.identity) as GameObject;
        NewMonster.transform.parent = transform;
        m_SeaMonsterAlive = true;
    }

    /// <summary>
    /// Draws random angles on a circle centred in the world at height 20, with radius
    /// m_BoundarySize/3. It keeps the first point more than 150 units from the player. Example:
    /// boundary 600 gives centre (300, 20, 300) and radius 200. The loop has no attempt cap and
    /// ends only when such a point is drawn.
    /// </summary>
    void DropBalloon()
    {
        // Set before placement, so RespawnPulse never calls this again.
        m_BalloonExists = true;

        Debug.Log("删除气球");
        GameObject pBalloon;
        Vector3 ChosenPos = new Vector3(C_WorldGraph.m_Instance.m_BoundarySize / 2, 20.0f, C_WorldGraph.m_Instance.m_BoundarySize / 2);
        Vector3 TryPos = ChosenPos;

        float OrbitRadius = C_WorldGraph.m_Instance.m_BoundarySize / 3;

        bool found=false;
        float angle;
        float MinDistanceFromPlayer = 150.0f;
        while (!found)
        {
            angle = Random.Range(0,Mathf.PI*2.0f);
            TryPos = ChosenPos;
            TryPos.x += OrbitRadius * Mathf.Sin(angle);
            TryPos.z += OrbitRadius * Mathf.Cos(angle);
            if (Vector3.Distance(C_FPSPlayer.m_Instance.transform.position,TryPos)>MinDistanceFromPlayer)
            {
                found = true;
            }
        }
        pBalloon = Instantiate(m_pBalloon, TryPos, Quaternion.identity) as GameObject;
        pBalloon.transform.parent = transform;

    }
    // initially drop some door guards
    void DropInitialDoorGuards()
    {
        // make a list of door guardables
        List<C_GuardableItem> DoorGuardList = new List<C_GuardableItem>();
        foreach (GameObject candidateGuard in C_GuardableItem.C_Guardables.Items)
        {
            C_GuardableItem GuardScript = candidateGuard.GetComponent<C_GuardableItem>();
            if (GuardScript.m_IsDoor)
            {
                C_Inventory ScanInventory = GuardScript.transform.GetComponent<C_Inventory>();
                if (ScanInventory!=null)
                {
                    for (int i=0;i< ScanInventory.Items.Count;i++)
                    {
                        for (int j = 0; j < m_ItemsToGuard.Length; j++)
                        {
                            // Setting i and j to 1000 exits both loops, so each door is added once
                            // however many items match.
                            if (ScanInventory.Items[i].ItemName == m_ItemsToGuard[j].ItemName)
                            {
                                DoorGuardList.Add(GuardScript);
                                i = 1000;
                                j = 1000;
                            }
                        }
                    }
                }
            }
        }
        int TryCounter = 0;
        int FoundCounter = 0;
        bool InterlockLimit=false;

        int GuardListSize = DoorGuardList.Count;
        int ChosenIndex;
        GameObject ChosenDoorGuard=null;
        if (GuardListSize>0)
        {
            bool[] Chosen = new bool[GuardListSize];
            // About 21 random draws at most: the iteration that passes 20 sets the limit but still
            // completes. The Chosen flags stop one door getting two squads, and repeated draws of
            // a used door are simply wasted.
            while (!InterlockLimit)
            {
                TryCounter++;
                if (TryCounter>20)
                {
                    InterlockLimit = true;
                }
                ChosenIndex = Random.Range(0, GuardListSize);
                if (!Chosen[ChosenIndex])
                {
                    ChosenDoorGuard = DoorGuardList[ChosenIndex].gameObject;
                    Vector3 TryPos = ChosenDoorGuard.transform.position;
                    TryPos += ChosenDoorGuard.transform.forward * 10.0f;
                    TryPos = ClampVectorToNearestValidNode(TryPos);
                    if (IsSpawnPointValid(TryPos))
                    {
                        Chosen[ChosenIndex] = true;
                        // Random.Range with int arguments excludes the upper bound, so the faction
                        // is 1 or 2.
                        int WhichFaction = Random.Range(1, 3);
                        DropSquad(WhichFaction, TryPos, 2, 2, ChosenDoorGuard);
                        FoundCounter++;
                        // The check is strictly greater, so up to m_DesiredNumGuardedDoors + 1
                        // squads are placed. For example, a desired 2 stops after the third.
                        if (FoundCounter > m_CurrentStage.m_DesiredNumGuardedDoors)
                        {
                            InterlockLimit = true;
                        }
                    }
                }

            }
        }
        Debug.Log("要求"+m_CurrentStage.m_DesiredNumGuardedDoors+ "获得" + FoundCounter);
    }

    /// <summary>
    /// Moves pos onto the nearest walkable graph node in x and z and keeps y. Node positions are
    /// stored scaled by 1000, and the int division truncates, so a node x of 12345 becomes 12.
    /// </summary>
    public Vector3 ClampVectorToNearestValidNode(Vector3 pos)
    {
        GraphNode temp;
        NNConstraint nnConstraint = new NNConstraint();
        nnConstraint.walkable = true;
        temp = AstarPath.active.GetNearest(pos, nnConstraint).node;
        pos.x = temp.position.x / 1000;
        pos.z = temp.position.z / 1000;
        return pos;
    }

    /// <summary>
    /// Walks guardable doors in list order instead of at random. It guards a door only when a
    /// listed item matches, the door has fewer than 2 guards and a roll passes m_DoorGuardChance
    /// percent (50 means half). It uses the exact clamped nearest-node position and returns after
    /// desired + 1 squads.
    /// </summary>
    void DropInitialDoorGuardsOLD()
    {
        int FoundCounter = 0;
        foreach (GameObject candidateGuard in C_GuardableItem.C_Guardables.Items)
        {
            C_GuardableItem GuardScript = candidateGuard.GetComponent<C_GuardableItem>();
            if (GuardScript.m_IsDoor)
            {
                C_Inventory ScanInventory = GuardScript.transform.GetComponent<C_Inventory>();
                if (ScanInventory != null)
                {
                    bool ok = false;
                    for (int i = 0; i < ScanInventory.Items.Count; i++)
                    {
                        for (int j = 0; j < m_ItemsToGuard.Length; j++)
                        {
                            if (ScanInventory.Items[i].ItemName == m_ItemsToGuard[j].ItemName && GuardScript.m_NumGuards < 2 
                                && Random.Range(0,100)< m_DoorGuardChance)
                            {
                                ok = true;
                                i = 1000;
                                j = 1000;
                            }
                        }
                    }
                    if (ok)
                    {
                        // found a door guard item
                        Vector3 GuardPos = GuardScript.transform.position;
                        GuardPos += GuardScript.transform.forward * 10.0f;
                        NNInfo NearestNode;
                        NNConstraint nnConstraint = new NNConstraint();
                        nnConstraint.walkable = true;
                        NearestNode = AstarPath.active.GetNearest(GuardPos,nnConstraint);
                        GuardPos = NearestNode.clampedPosition;


                        if (IsSpawnPointValid(GuardPos))
                        {
                            int WhichFaction = Random.Range(1, 3);
                            DropSquad(WhichFaction, GuardPos, 2, 2, candidateGuard);
                            FoundCounter++;
                            if (FoundCounter > m_CurrentStage.m_DesiredNumGuardedDoors)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts a two-member squad 5 units toward −z from each cache whose content index is 0 or
    /// above. A cache is skipped when it lies within m_SpawnDistance of any of the first five map
    /// bookmarks. The player distance is not checked here.
    /// </summary>
    void DropInitialTeleCacheGuards()
    {
        List<Vector3> AliveCaches = new List<Vector3>();
        AliveCaches = C_ProgressManager.m_Instance.ReturnAliveCaches();
        // AliveCaches is used only for this emptiness check; the loop walks the contents list.
        if (AliveCaches.Count <= 0)
        {
            return;
        }



        Vector3 TryPos = Vector3.zero;
        List<int> AliveCacheContents = C_ProgressManager.m_Instance.ReturnAliveCacheContents();
        float MinDistanceFromSpawn = m_SpawnDistance;

        
        bool GoodSpawn = true;
        int FoundCounter = 0;

        float Separation=0;
        for (int i = 0; i < AliveCacheContents.Count; i++)
        {
            if (AliveCacheContents[i] >= 0)
            {
                // it is a valid pickup
                GameObject ThisTeleCache =  C_ProgressManager.m_Instance.ReturnACache(i);
                if (ThisTeleCache == null)
                {
                    // A missing cache ends the whole method, so later caches get no guards.
                    return;
                }
                
                TryPos = ThisTeleCache.transform.position;
                TryPos.z -= 5.0f;
                GoodSpawn = true;

                for (int j=0;j<5;j++)
                {
                    Separation = Vector3.Distance(C_CompassPoints.m_Instance.m_MapBookMarkLocations[j],TryPos);
                    if (Separation < MinDistanceFromSpawn)
                    {
                        GoodSpawn = false;
                        // Setting 100 exits the bookmark loop at the first one too close.
                        j = 100;
                    }
                }
                if (GoodSpawn)
                {
                        int WhichFaction = Random.Range(1, 3);
                        DropSquad(WhichFaction, TryPos, 2, 2, ThisTeleCache);
                        FoundCounter++;
                        // Strictly greater, so up to m_DesiredNumGuardedPeices + 1 caches are
                        // guarded.
                        if (FoundCounter > m_CurrentStage.m_DesiredNumGuardedPeices)
                        {
                            return;
                        }

                }
                

            }
        }
    }

}
