/*
 * Base behaviour for a generated world region. Init ties the region to a Voronoi cell and fills
 * its C_RegionData with the cell's ground-level centre, type, name and smallest centre-to-corner
 * distance, then creates five empty combine lists. During generation DropProp either queues a
 * prop's mesh into one of those lists by material slot or records it for later instancing, and
 * CombineMeshes merges the queued lists through C_WorldPropTools and flags the combined slots. On
 * load, RebuildProps re-instantiates the recorded props and TryRebuildCombined reads each combined
 * mesh and collider back from the island's save folder.
 */
using UnityEngine;
using System.IO;

public abstract class C_RegionBase : MonoBehaviour {

    public C_RegionData m_Data;
    public GameObject[] m_pPropPrefabs;
    public GameObject m_pAmbientSound;
    public Material[] m_MaterialsToCombine;
    /// <summary>
    /// One list per combine material slot, matched to m_MaterialsToCombine by index; Init refills
    /// it and CombineMeshes sets it to null.
    /// </summary>
    public C_CombineData[] m_CombineData = new C_CombineData[5];

    #region Initialisation
    public virtual void Init( int ID ) {
        if( m_Data == null ) {
            m_Data = new C_RegionData();
        }
        // Sanity area: 
        m_Data.m_HasCombine = new bool[5];
        m_Data.m_RegionID = ID;
        // Centre of this Region
        m_Data.m_Centre = new Vector3(
             C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_TrueCentre.X,
                1f,
             C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_TrueCentre.Y
            );
        // Align the centre to ground level
        m_Data.m_Centre = DropPointToground( m_Data.m_Centre );

        // Set Type
        m_Data.m_RegionType = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_Type;
        // The name comes from the prefab for this cell's type, overwriting whatever the instance
        // held.
        m_Data.m_RegionName = C_RegionManager.m_Instance.m_pRegionPrefabs[m_Data.m_RegionType].GetComponent<C_RegionBase>().m_Data.m_RegionName;

        // Must come after the centre is set, because the radius is measured from it.
        CalculateMinRadius();

        // AddToCombineList writes into these, so props can only be queued after Init.
        for( int i = 0; i < 5; i++ ) {
            m_CombineData[i] = new C_CombineData();
        }

    }

    public virtual void SetupNonDataElements() {
        // Sound
        if( m_pAmbientSound != null ) {
            PlaceSound();
        }
    }

    public virtual void EndInit(bool generating) {
    }
    #endregion

    #region Combining Meshes
    /// <summary>
    /// Only slots with queued meshes are merged and flagged in m_HasCombine; a slot lacking a
    /// material is logged and merged anyway. With m_CombineData null afterwards, Init must run
    /// again before any further queuing or combining.
    /// </summary>
    public void CombineMeshes() {
        int total = m_CombineData.Length;
        for( int i = 0; i < total; i++ ) {
            if (m_CombineData[i].m_CombineMeshes.Count > 0) {
                if (m_MaterialsToCombine[i] == null) {
                    Debug.Log(string.Empty + m_Data.m_RegionName + "希望联合设置" + i + "那个槽没有材料设置");
                }
                C_WorldPropTools.m_Instance.CombineFromListAndSave( this.gameObject, this.gameObject, true, i, m_CombineData[i].m_CombineMeshes, m_CombineData[i].m_CombineColliders, m_CombineData[i].m_CombineMatrix );
                m_Data.m_HasCombine[i] = true;
            }
        }
        m_CombineData = null;
    }
    #endregion

    #region Utility
    
    /// <summary>
    /// Smallest horizontal distance from the centre to any corner of the cell, height ignored;
    /// corners at 12, 8 and 15 give 8. A cell with no corners keeps 9999999.
    /// </summary>
    public void CalculateMinRadius()
    {
       m_Data.m_MinRadius = 9999999f;
        float tempDist = 0;

        Vector3 tempv3; Vector3 centrepos = new Vector3(m_Data.m_Centre.x, 0, m_Data.m_Centre.z);
        int oid;
        C_Point temppoint;
        int count = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes.Count;
        for( int i = 0; i < count; i++ ) {
            oid = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[m_Data.m_RegionID].m_CornerIndexes[i];
            temppoint = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[oid];
            tempv3 = new Vector3(temppoint.X, 0, temppoint.Y);
            tempDist = Vector3.Distance( tempv3, centrepos );
            if( tempDist < m_Data.m_MinRadius )
                m_Data.m_MinRadius = tempDist;
        }
    }
    #endregion

    #region Rebuild
    /// <summary>
    /// Replays the recorded props by index i across all four lists, so each list must hold
    /// m_NumProps entries; every prop gets a one-level LOD group, then combined meshes and ambient
    /// sound follow.
    /// </summary>
    public void RebuildProps() {
      if( C_SaveManager.m_Instance.IsVerbose() ) {
        Debug.Log("Region rebuilding props for " + m_Data.m_RegionName + " with " + m_Data.m_NumProps + "道具");
      }
        GameObject temp;
        int whichid;
        for( int i = 0; i < m_Data.m_NumProps; i++ ) {
            whichid = m_Data.m_PropIDs[i];
            if( C_SaveManager.m_Instance.IsVerbose() ) {
                Debug.Log("放置道具" + i + "是预制槽" + whichid);
            }
            temp = (GameObject)Instantiate( m_pPropPrefabs[m_Data.m_PropIDs[i]], m_Data.m_PropPositions[i], Quaternion.identity );
            temp.transform.eulerAngles = m_Data.m_PropRotations[i];
            temp.transform.parent = this.transform;
            temp.transform.localScale = m_Data.m_PropScales[i];
            AddLOD(temp);
        }
        TryRebuildCombined();
        SetupNonDataElements();
    }

    public void TryRebuildCombined() {
        // A slot is rebuilt only if it was combined and still has a material; the material name
        // picks the physics layer.
        for( int i = 0; i < m_Data.m_HasCombine.Length; i++ ) {
            if( m_Data.m_HasCombine[i] && m_MaterialsToCombine[i] != null ) {
                // Load the combined mesh
                GameObject newgob = new GameObject();
                newgob.transform.parent = this.transform;
                newgob.name = "Combined_Mat" + i;

                // Build up components
                newgob.AddComponent( "MeshFilter" );
                // Build up a renderer
                Renderer newrend = (Renderer)newgob.AddComponent( "MeshRenderer" );
                newrend.sharedMaterial = m_MaterialsToCombine[i];

                // MeshCollider
                newgob.AddComponent( "MeshCollider" );
                newgob.layer = 10;

                // Names are compared exactly and case-sensitively, so any other name falls to
                // layer 10.
                if (m_MaterialsToCombine[i].name == "M_ForestBushes") {
                    newgob.GetComponent<MeshCollider>().isTrigger = true;
                    newgob.layer = 18; // nopath layer            
                }

                else if (m_MaterialsToCombine[i].name == "M_Fence" || m_MaterialsToCombine[i].name == "M_Hedge1" || m_MaterialsToCombine[i].name == "M_Posts" || m_MaterialsToCombine[i].name == "M_IndustrialWall" || m_MaterialsToCombine[i].name == "M_WallShader" || m_MaterialsToCombine[i].name == "M_RockTriplanar") {
                    newgob.layer = 21; // detailsObstacle so you cannot walk into it.
                }
                else {
                    newgob.layer = 10;
                }

                newgob.isStatic = true;
                if (C_SaveManager.m_Instance.IsVerbose()) {
                    Debug.Log("Trying to remake/reload " + base.name);
                }
                ReLoadCombinedMesh(newgob, i);
            }
        }
    }
    /// <summary>
    /// Reads two files per slot from Static/CurrentIsland/, e.g. region 7 slot 2 reads
    /// Region7_Mat2_Mesh and Region7_Mat2_Collider. File.ReadAllBytes throws if either is missing;
    /// a mesh ReadMesh cannot produce is only reported, leaving that component empty.
    /// </summary>
    private void ReLoadCombinedMesh(GameObject gob, int whichMat) {
      string regionDir = C_SaveManager.m_Instance.m_SavePath.Static
        + "/" + C_SaveManager.m_Instance.m_SavePath.CurrentIsland + "/";
      int id = m_Data.m_RegionID;
      string fileName;
      byte[] loadData;

      fileName = string.Format("{0}Region{1}_Mat{2}_Mesh", regionDir, id, whichMat);
      loadData = File.ReadAllBytes(fileName);
      Mesh newmesh = MeshSerializer.ReadMesh(loadData);
      if (!newmesh) {
        print("Failed to load mesh");
      } else {
        MeshFilter mf = (MeshFilter)gob.GetComponent<MeshFilter>();
        mf.mesh = newmesh;
      }

      fileName = string.Format("{0}Region{1}_Mat{2}_Collider", regionDir, id, whichMat);
      loadData = File.ReadAllBytes(fileName);
      Mesh colliders = MeshSerializer.ReadMesh(loadData);
      if (!colliders) {
        print("Failed to load mesh collider");
      } else {
        MeshCollider mc = (MeshCollider)gob.GetComponent<MeshCollider>();
        mc.sharedMesh = colliders;
      }
      
      // Add LOD Group
      LODGroup group = (LODGroup)gob.AddComponent<LODGroup>();            
      LOD[] lods = new LOD[1];
      Renderer[] r1 = new Renderer[1];            
      r1[0] = gob.renderer;

      lods[0] = new LOD(0.0086f,r1);
      group.SetLODS(lods);

      // Combined objects use a separate LOD size from solo props.
      group.size = C_WorldPropTools.m_Instance.m_CombinedLODSize;

    }
    #endregion

    /// <summary>
    /// Ambient sound sits at the region centre, with pitch spread between 0.8 and 1.2 so
    /// neighbouring regions do not sound identical.
    /// </summary>
    public void PlaceSound() {
        GameObject newSound = (GameObject)Instantiate( m_pAmbientSound, m_Data.m_Centre, Quaternion.identity );
        newSound.transform.parent = this.transform;
        newSound.audio.pitch = 1f + Random.Range( -0.2f, 0.2f );
    }

    #region Debug
    // Mostly to debug the 'PatrolPoints' but any Vector3 will work
    void OnDrawGizmos() {
        // Draws a 10-unit cross at the centre and a 1-unit line along x at each patrol point.
        Vector3 tp1, tp2;
        tp1 = m_Data.m_Centre;
        tp2 = m_Data.m_Centre;
        tp1.x -= 5f;
        tp2.x += 5f;
        Gizmos.color = Color.white;

        Gizmos.DrawLine( tp1, tp2 );
        tp1 = m_Data.m_Centre;
        tp2 = m_Data.m_Centre;
        tp1.z -= 5f;
        tp2.z += 5f;

        Gizmos.DrawLine( tp1, tp2 );
        Gizmos.color = Color.magenta;
        for( int i = 0; i < m_Data.m_PatrolPoints.Count; i++ ) {
            tp1 = m_Data.m_PatrolPoints[i];
            tp2 = m_Data.m_PatrolPoints[i];
            tp1.x -= 0.5f;
            tp2.x += 0.5f;
            Gizmos.DrawLine( tp1, tp2 );
        }
    }

    #endregion

    /// <summary>
    /// Only x and z of the input matter: the ray starts at height 500 and reaches 600 units down.
    /// Returns (0,-99,0) when truncated x or z falls outside 0..m_BoundarySize or the terrain is
    /// missed.
    /// </summary>
    public Vector3 DropPointToground(Vector3 spawnpos) {
        // Drop the centre point down to the ground
        Vector3 returnPos = new Vector3( 0, -99, 0 );

        if( (int)spawnpos.x < 0 || (int)spawnpos.z < 0 || (int)spawnpos.x > C_WorldGraph.m_Instance.m_BoundarySize || (int)spawnpos.z > C_WorldGraph.m_Instance.m_BoundarySize ) {
            return returnPos;
        }

        RaycastHit dropHit;
        Ray newray = new Ray();

        dropHit = new RaycastHit();
        Vector3 liftedvec = spawnpos;
        liftedvec.y = 500f;
        newray.origin = liftedvec;
        newray.direction = new Vector3( 0, -1, 0 );
        
        if (C_WorldTerrain.m_Instance.transform.collider.Raycast(newray, out dropHit, 600f)) {
            returnPos = dropHit.point;
        }
        return returnPos;
    }

    /// <summary>
    /// Entry k of the collider, mesh and matrix lists describes the same piece, so all three grow
    /// together.
    /// </summary>
    public void AddToCombineList( Mesh pMesh, Mesh pCollider, Matrix4x4 pMat, int whichList ) {
        m_CombineData[whichList].m_CombineColliders.Add( pCollider );
        m_CombineData[whichList].m_CombineMeshes.Add( pMesh );
        m_CombineData[whichList].m_CombineMatrix.Add( pMat );
    }

    /// <summary>
    /// Sinks the point 2 units below terrain height and paints a splat there. Only a prefab with a
    /// direct child named V_LootDoor is instantiated at once, with identity rotation, and returned;
    /// otherwise null. Independently, a CombineMaterialID of 0 or more queues the mesh and collider
    /// into that slot, while -1 records the prop for RebuildProps, so a door prefab is also queued
    /// or recorded.
    /// </summary>
    public GameObject DropProp( int whichprefab, Vector3 spawnpos, Vector3 rotation, Vector3 scale, int CombineMaterialID = -1 ) {
        // An out-of-range ID is only logged; execution carries on.
        if( whichprefab >= m_pPropPrefabs.Length ) {
            Debug.Log( "ERROR:Prop ID" + whichprefab + " is out of bound for array of " + m_pPropPrefabs.Length );
        }

        GameObject returnDoor = null;

        // Lower it into the ground a bit by default to avoid flying hats
        Vector3 liftvec = spawnpos;
        float targetheight = Terrain.activeTerrain.SampleHeight( spawnpos );
        liftvec.y = targetheight - 2f;
 
        // Check for children
        bool hasDoor = false;
        int totkids = m_pPropPrefabs[whichprefab].transform.childCount;
        for( int ii = 0; ii < totkids; ii++ ) {
            if( m_pPropPrefabs[whichprefab].transform.GetChild( ii ).name == "V_LootDoor" ) {
                hasDoor = true;
                break;
            }
        }
        // DoorScript
        if( hasDoor ) { // Prefab Has Door
            returnDoor = (GameObject)Instantiate( m_pPropPrefabs[whichprefab], liftvec, Quaternion.identity );
        }

        C_WorldMaps.m_Instance.MakeSplat( liftvec, 4, 2 );

        // Prop Combining:
        if( CombineMaterialID > -1 ) {
            Matrix4x4 matrix = new Matrix4x4();
            Quaternion quat = Quaternion.identity;
            quat = Quaternion.Euler( rotation );
            matrix.SetTRS( liftvec, quat, scale );
            // The prefab needs both a MeshFilter and a MeshCollider for queuing.
            AddToCombineList( m_pPropPrefabs[whichprefab].GetComponent<MeshFilter>().sharedMesh, m_pPropPrefabs[whichprefab].GetComponent<MeshCollider>().sharedMesh, matrix, CombineMaterialID );
        } else { // Save it for the serialization to instantiate all of these in one place and have combining
            AddPropRecord(whichprefab, liftvec, rotation, scale);
        }
        return returnDoor;
    }

    /// <summary>
    /// A single LOD level, so the object is culled once its screen height falls below the given
    /// fraction; size comes from m_SoloLODSize.
    /// </summary>
    public void AddLOD(GameObject gob) {
        LODGroup group = (LODGroup)gob.AddComponent<LODGroup>();
        LOD[] lods = new LOD[1];
        Renderer[] r1 = new Renderer[1];
        r1[0] = gob.renderer;

        lods[0] = new LOD(0.0086f,r1);
        group.SetLODS(lods);

        group.size = group.size = C_WorldPropTools.m_Instance.m_SoloLODSize;
    }

    #region Serialization

    /// <summary>
    /// Keeps the four lists and m_NumProps in step for RebuildProps.
    /// </summary>
    public void AddPropRecord( int whichprefab, Vector3 spawnpos, Vector3 rotation, Vector3 scale ) {
        m_Data.m_PropIDs.Add( whichprefab );
        m_Data.m_PropPositions.Add( spawnpos );
        m_Data.m_PropRotations.Add( rotation );
        m_Data.m_PropScales.Add( scale );
        m_Data.m_NumProps++;
    }

    #endregion

    public void AddPatrolPoint( Vector3 pos ) {
        // An off-map point is stored as (0,-99,0), not rejected.
        pos = DropPointToground( pos );
        m_Data.m_PatrolPoints.Add( pos );
    }
}
