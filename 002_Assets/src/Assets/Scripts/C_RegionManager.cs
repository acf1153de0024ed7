/*
 * Keeps one scene-wide region manager that builds a name-to-index lookup and rarity weights from
 * the region prefabs, picks region types by weighted random draw, and turns each Voronoi cell of
 * the world graph into a child holder instantiated from the prefab for that cell's type.
 * BuildDictionary must run before FindType, PickType or PickMinorType, and LoadRarities can then
 * replace the weights with island template data. MakeRegionHolders creates the holders and must
 * come before RegionHoldersGenerate or RegionHolderGenerate, which name village cells and call
 * each region's Init. RegionsEndInit and CombineRegionHolder finish the regions, and
 * FindNearestRegion and ReturnRegionsOfType query them.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_RegionManager : MonoBehaviour {

    #region Instance
    /// <summary>
    /// Set in Awake, so Start methods elsewhere can already read it; a second manager in the scene
    /// would replace the first.
    /// </summary>
    public static C_RegionManager m_Instance { get; private set; }
    void Awake() { m_Instance = this; }
    #endregion

    public bool m_GenerationDone;
    public GameObject[] m_pRegionPrefabs;
    public GameObject[] m_pRegionHolders;
    /// <summary>
    /// Rarity weight per prefab, parallel to m_pRegionPrefabs; m_SelectionTotal is their sum and
    /// sets the range of every random draw.
    /// </summary>
    private int[] m_SelectionWeights;
    private int m_SelectionTotal;
    /// <summary>
    /// Region component of each holder, indexed by Voronoi cell just like m_pRegionHolders.
    /// </summary>
    public C_RegionBase[] m_pC_RegionScripts;

    public int m_NumRegions;

    // Culling
    public float m_ViewDistance;
    private float m_DesiredViewDistance;

    public float m_PathNodeYOffset;

    //Specials Identities
    public int m_VillageType;
    /// <summary>
    /// Set with m_VillageType by BuildDictionary through FindType, so a missing name leaves 0, the
    /// same index as the first prefab.
    /// </summary>
    public int m_VillageIndustrialType;

    public Dictionary<string,int> m_RegionDictionary;

    /// <summary>
    /// Fifty flags each, reset to all false by Init and by MakeRegionHolders.
    /// </summary>
    public bool[] m_SoloBuildingsPlaced;
    public bool[] m_SoloSmallBuildingsPlaced;

    void Start() {
        Init();
    }

    public void Init() {
        // Turns true only at the end of RegionHoldersGenerate.
        m_GenerationDone = false;
        m_SoloBuildingsPlaced = new bool[50];
        m_SoloSmallBuildingsPlaced = new bool[50];
        for(int i = 0; i < 50; i++)
        {
           m_SoloBuildingsPlaced[i] = false;
           m_SoloSmallBuildingsPlaced[i] = false;
        }
    }

    public void TurnOnLOD() {
    }

    public void TurnOffLOD() {
    }

    #region Dictionary
    public void BuildDictionary()
    {
        m_RegionDictionary = new Dictionary<string,int>();
        // Set up the selection values
        m_SelectionWeights = new int[m_pRegionPrefabs.Length];
        m_SelectionTotal = 0;
        string tname;
        string info = "Regions found=";
        // Every prefab needs both C_RegionBase and C_RegionSettings, and names must be unique,
        // since Dictionary.Add throws on a repeated key and stops the build partway.
        for( int c = 0; c < m_pRegionPrefabs.Length; c++ ) {
            tname = m_pRegionPrefabs[c].GetComponent<C_RegionBase>().m_Data.m_RegionName;
            info += " "+c + "=" + tname;
            m_RegionDictionary.Add( tname, c );
            // Weights {3,0,5} give a total of 8; a weight of 0 can never be drawn.
            m_SelectionWeights[c] = m_pRegionPrefabs[c].GetComponent<C_RegionSettings>().m_Rarity;
            m_SelectionTotal += m_SelectionWeights[c];
        }
        Debug.Log( info );
        m_VillageType = FindType( "Village" );
        m_VillageIndustrialType = FindType( "VillageIndustrial" );
    }
    #endregion

    #region Xml Rarity Setup
    /// <summary>
    /// Reads the island template's m_Rarity by prefab index, so that array needs at least as many
    /// entries as there are prefabs.
    /// </summary>
    public void LoadRarities() {
        Debug.Log( "Loading Rarity values from xml for" + C_ChangeIslands.m_Instance.m_CurrentIsland );
        m_SelectionWeights = new int[m_pRegionPrefabs.Length];
        // Using XML data:
        if( C_ChangeIslands.m_Instance != null ) {
            m_SelectionTotal = 0;
            for( int c = 0; c < m_pRegionPrefabs.Length; c++ ) {
                m_SelectionWeights[c] = C_ChangeIslands.m_Instance.m_IslandTemplateData.m_Rarity[c];
                m_SelectionTotal += m_SelectionWeights[c];
            }
        }
        string tname;
        // Only logs each weight beside its region name when saving runs verbose.
        for( int c = 0; c < m_SelectionWeights.Length; c++ ) {
            tname = m_pRegionPrefabs[c].GetComponent<C_RegionBase>().m_Data.m_RegionName;
            if (C_SaveManager.m_Instance.IsVerbose()) {
                Debug.Log( " " + tname + "稀有性:" + m_SelectionWeights[c] );
            }
        }
    }
    #endregion

    /// <summary>
    /// Draws val in [0, total) and walks the running sum; with weights {3,0,5}, val 0 to 2 returns
    /// 0 and val 3 to 7 returns 2. With a total of 0, Random.Range(0,0) returns 0, no index matches
    /// and the fallback 0 is returned.
    /// </summary>
    public int PickType() {
        // Return a random, weighted by rarity
        int val = UnityEngine.Random.Range( 0, m_SelectionTotal );
        int cumsum = 0;
        for( int i = 0; i < m_SelectionWeights.Length; i++ ) {
            cumsum += m_SelectionWeights[i];
            if( val < cumsum )
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Type 2 picks from fixed odds: DecidForest on three of six outcomes, Copse, Rocks and
    /// Foundations on one each. Any other type takes the rarity-weighted draw below, limited to
    /// prefabs whose settings allow road lines.
    /// </summary>
    public int PickMinorType(int whichtype ) {
        if (whichtype == 2) {
            int newtype = 0;
            int val = Random.Range(0, 6);
            if (val == 0)
                newtype = m_Instance.FindType("Copse");
            else if (val == 1)
                newtype = m_Instance.FindType("DecidForest");
            else if (val == 2)
                newtype = m_Instance.FindType("Rocks");
            else if (val == 3)
                newtype = m_Instance.FindType("Foundations");
            else if (val == 4)
                newtype = m_Instance.FindType("DecidForest");
            else
                newtype = m_Instance.FindType("DecidForest");

            return newtype;
        }

        // The minor types that connect together by road are a rarity weighted random choice
        int rnd; int cumsum;
        int answer = -1;
        while (answer == -1) {
            rnd = UnityEngine.Random.Range(0, m_SelectionTotal);
            cumsum = 0;
            for (int i = 0; i < m_SelectionWeights.Length; i++) {
                cumsum += m_SelectionWeights[i];
                // A drawn prefab that cannot line roads passes to the next one that can: weights
                // {2,3,5} with index 1 not allowed and rnd 3 skip index 1 and return 2. Only when
                // no later prefab qualifies is a fresh number drawn.
                if (rnd < cumsum && m_pRegionPrefabs[i].GetComponent<C_RegionSettings>().m_CanLineRoads) {
                    string tname = m_pRegionPrefabs[i].GetComponent<C_RegionBase>().m_Data.m_RegionName;
                    answer = i;
                    return answer;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// TryGetValue writes its out argument even when the key is missing, so an unknown name returns
    /// 0 rather than the initial -1; BuildDictionary must have run first.
    /// </summary>
    public int FindType(string type) {
        int value = -1;
        m_RegionDictionary.TryGetValue(type,out value);
        return value;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount holds steady through the loop
    /// and every child is removed, though the children still exist until then.
    /// </summary>
    public void KillChildren() {
        for (int i = 0; i < transform.childCount; i++ )
            Destroy(transform.GetChild(i).gameObject);
    }

    #region Make Holders and Call The Generations For 'em
    /// <summary>
    /// One holder per Voronoi cell, placed at the origin and parented here; each cell's m_Type must
    /// be a valid prefab index. The holder's C_RegionSettings is removed, and this class reads
    /// settings only from the prefabs.
    /// </summary>
    public void MakeRegionHolders() {
        // Reset building and small building pools
        m_SoloBuildingsPlaced = new bool[50];
        m_SoloSmallBuildingsPlaced = new bool[50];
        KillChildren();
        m_NumRegions = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count;

        m_pRegionHolders = new GameObject[m_NumRegions];
        m_pC_RegionScripts = new C_RegionBase[m_NumRegions];

        GameObject newholder;
        for( int i = 0; i < m_NumRegions; i++ ) {
            // Generate the holder
            int whichprefab = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_Type;
            newholder = (GameObject)Instantiate( m_pRegionPrefabs[whichprefab], Vector3.zero, Quaternion.identity );
            newholder.transform.parent = this.transform;
            // Cell 3 of type Village becomes "Region 3 Village".
            newholder.name = "Region " + i + " " + m_pRegionPrefabs[whichprefab].GetComponent<C_RegionBase>().m_Data.m_RegionName;
            m_pRegionHolders[i] = newholder;
            m_pC_RegionScripts[i] = m_pRegionHolders[i].GetComponent<C_RegionBase>();
            // Remove the Settings component
            Destroy( m_pRegionHolders[i].GetComponent<C_RegionSettings>() );
        }
    }

    /// <summary>
    /// Village cells get a generated name before their region's Init runs with the cell index.
    /// </summary>
    public void RegionHoldersGenerate() {
        // Build all the holders
        int whichtype;
        for( int i = 0; i < m_NumRegions; i++ ) {
            whichtype = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_Type;
            if (whichtype == m_VillageType ) {
                C_VillageNameGen.m_Instance.GenerateName(i);
            }
            if (whichtype == m_VillageIndustrialType) {
                C_VillageNameGen.m_Instance.GenerateName(i);
            }
            m_pC_RegionScripts[i].Init( i );
        }
        m_GenerationDone = true;
    }

    /// <summary>
    /// Same steps as RegionHoldersGenerate for one cell, but m_GenerationDone is left untouched.
    /// </summary>
    public void RegionHolderGenerate(int which) {
      if ( C_SaveManager.m_Instance.IsVerbose() ) {
        Debug.Log("Generating Region " + which + " " + m_pC_RegionScripts[which].m_Data.m_RegionName);
      }
        int whichtype = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[which].m_Type;
        if (whichtype == m_VillageType) {
            C_VillageNameGen.m_Instance.GenerateName(which);
        }
        if (whichtype == m_VillageIndustrialType) {
            C_VillageNameGen.m_Instance.GenerateName(which);
        }
        m_pC_RegionScripts[which].Init(which);
    }

    /// <summary>
    /// The region's CombineMeshes nulls its combine lists, so this runs once per region after its
    /// Init.
    /// </summary>
    public void CombineRegionHolder(int which) {
        m_pC_RegionScripts[which].CombineMeshes();
    }
    #endregion
    
    // Some regions will have generation process that need to be done after their main one.
    public void RegionsEndInit( bool generating ) {
        // Walks the cells in index order once all holders exist and have run Init.
        for( int i = 0; i < m_NumRegions; i++ ) {
            m_pC_RegionScripts[i].EndInit( generating );
        }
    }

    public List<C_RegionBase> ReturnRegionsOfType( string type ) {
        List<C_RegionBase> results = new List<C_RegionBase>();
        for( int i = 0; i < m_pC_RegionScripts.Length; i++ ) {
            // Case-insensitive name match, so "village" finds Village regions; no match gives an
            // empty list.
            if( string.Compare( m_pC_RegionScripts[i].m_Data.m_RegionName, type, true ) == 0 ) {
                results.Add( m_pC_RegionScripts[i] );
            }
        }
        return results;
    }

    #region Find Region Closest to FPS Player Position
    /// <summary>
    /// Linear scan by straight-line distance to each region's ground-level centre. Returns -1 when
    /// there are no regions or every centre lies at least 1,000,000 units away; on a tie the lower
    /// index wins because the test is strict.
    /// </summary>
    public int FindNearestRegion(Vector3 testpoint) {
        int returnval = -1;
        int numRegs = m_pC_RegionScripts.Length;
        float nearestDist = 1000000f;
        float tdist;
        int nearestID = -1;
        for( int i = 0; i < numRegs; i++ ) {
            tdist = Vector3.Distance( testpoint, m_pC_RegionScripts[i].m_Data.m_Centre );
            if( tdist < nearestDist ) {
                nearestID = i;
                nearestDist = tdist;
            }
        }
        if( nearestID == -1 ) {
            returnval = -1;
        } else {
            if( returnval != nearestID ) { // Changed regions!
                returnval = nearestID;
            }
        }
        return returnval;
    }
    #endregion
}
