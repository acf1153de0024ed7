using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Tools the regions share while an island is made: walls, hedges and fences laid along a line or round a cell
/// (by wall type, each type a prefab of one wall unit), and the combining of a region's props into one mesh and one
/// collider per material slot, written as {Static}/{Island}/Region{id}_Mat{slot}_Mesh and _Collider in MeshSerializer's
/// format, which C_RegionBase reads back when the island is loaded.
/// Wall units go into their region's combine list for the slot whose material is the unit's, so they are saved with it.
/// </summary>
public class C_WorldPropTools : MonoBehaviour
{
	public static C_WorldPropTools m_Instance { get; private set; }

	// wall types: 0 stone wall, 1 hedge, 2 fence, 3 village wall, 4 industrial wall, 5 posts, 6 canal wall,
	// 7 earthwork/keep wall, 8-12 keep wall pieces and foundations
	public GameObject[] m_pWallPrefabs = new GameObject[13];
	public float m_WallUnitLength = 4.0f;		// length of one wall unit along its wall
	public float m_GateWidth = 5.0f;			// the opening left for a gate
	public float m_WallInset = 2.0f;			// how far a cell's walls stand in from its edges

	public float m_CombinedLODSize = 400.0f;	// LOD size of a region's combined meshes
	public float m_SoloLODSize = 10.0f;			// LOD size of a single prop

	public int m_NumWallUnits;					// wall units laid since Init
	public int m_NumCombinedFiles;				// combined mesh files written since Init

	void Awake()
	{
		m_Instance = this;
	}

	/// <summary>
	/// Made ready for the regions of a new island.
	/// </summary>
	public void Init()
	{
		m_NumWallUnits = 0;
		m_NumCombinedFiles = 0;
		for (int i = 0; i < m_pWallPrefabs.Length; i++)
		{
			if (m_pWallPrefabs[i] == null)
			{
				Debug.Log("C_WorldPropTools: no prefab for wall type " + i);
			}
		}
	}

	/// <summary>
	/// a moved dist towards 'towards' (no further than it).
	/// </summary>
	public Vector3 ShrinkAtoB(Vector3 a, Vector3 towards, float dist)
	{
		Vector3 difference = towards - a;
		float length = difference.magnitude;
		if (length <= dist || length <= 0.0f)
		{
			return towards;
		}
		return a + difference * (dist / length);
	}

	#region Walls
	/// <summary>
	/// Walls all round a Voronoi cell, standing in from its edges; with gates, each edge that has a gate keeps its opening.
	/// </summary>
	public int BuildWallsForCell(int cellID, GameObject parent, int wallType, bool gates)
	{
		C_WorldGraphData graph = C_WorldGraph.m_Instance.m_Data;
		C_VoronoiCell cell = graph.m_C_VoronoiCellList[cellID];
		Vector3 middle = new Vector3(cell.m_CentrePoint.X, 0.0f, cell.m_CentrePoint.Y);

		int units = 0;
		int count = cell.m_EdgeIndexes.Count;
		for (int i = 0; i < count; i++)
		{
			C_Edge edge = graph.m_VoronoiEdgeList[cell.m_EdgeIndexes[i]];
			C_Point corner1 = cell.GetEdgeCorner1(i);
			C_Point corner2 = cell.GetEdgeCorner2(i);

			Vector3 pos1 = ShrinkAtoB(new Vector3(corner1.X, 0.0f, corner1.Y), middle, m_WallInset);
			Vector3 pos2 = ShrinkAtoB(new Vector3(corner2.X, 0.0f, corner2.Y), middle, m_WallInset);

			float gate = gates ? edge.hasgate : 0.0f;
			units += DropWallSection(pos1, pos2, gate, parent, wallType, gates);
		}
		return units;
	}

	/// <summary>
	/// A wall of wallType units from start to end. With leaveGate, a gate's opening is left where 'gate' says along it
	/// (0 none, 0.5 the middle). Units outside the island are left out. Returns how many units were laid.
	/// </summary>
	public int DropWallSection(Vector3 start, Vector3 end, float gate, GameObject parent, int wallType, bool leaveGate)
	{
		if (wallType < 0 || wallType >= m_pWallPrefabs.Length || m_pWallPrefabs[wallType] == null)
		{
			Debug.Log("C_WorldPropTools: no wall prefab of type " + wallType);
			return 0;
		}

		Vector3 flatStart = new Vector3(start.x, 0.0f, start.z);
		Vector3 flatEnd = new Vector3(end.x, 0.0f, end.z);
		Vector3 direction = flatEnd - flatStart;
		float length = direction.magnitude;
		if (length < 0.01f)
		{
			return 0;
		}
		direction /= length;

		float unitLength = Mathf.Max(m_WallUnitLength, 0.1f);
		bool hasGate = leaveGate && gate > 0.0f;
		float gateCentre = length * Mathf.Clamp01(gate);
		float gateHalf = m_GateWidth / 2.0f;

		int units = 0;
		for (float along = unitLength / 2.0f; along < length; along += unitLength)
		{
			if (hasGate && Mathf.Abs(along - gateCentre) < gateHalf)
			{
				continue;
			}
			if (DropWallUnit(flatStart + direction * along, direction, parent, wallType))
			{
				units++;
			}
		}
		return units;
	}

	bool DropWallUnit(Vector3 pos, Vector3 direction, GameObject parent, int wallType)
	{
		float mapSize = C_WorldGraph.m_Instance != null ? C_WorldGraph.m_Instance.m_BoundarySize : float.MaxValue;
		if (pos.x < 0.0f || pos.z < 0.0f || pos.x > mapSize || pos.z > mapSize)
		{
			return false;
		}

		C_RegionBase region = parent != null ? parent.GetComponent<C_RegionBase>() : null;

		// stand it on the ground
		if (region != null && C_WorldTerrain.m_Instance != null)
		{
			Vector3 ground = region.DropPointToground(pos);
			if (ground.y > -99.0f)
			{
				pos = ground;
			}
		}

		GameObject prefab = m_pWallPrefabs[wallType];
		Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
		Vector3 scale = prefab.transform.localScale;

		MeshFilter filter = prefab.GetComponent<MeshFilter>();
		Mesh mesh = filter != null ? filter.sharedMesh : null;
		if (region != null && region.m_CombineData != null && mesh != null)
		{
			MeshCollider meshCollider = prefab.GetComponent<MeshCollider>();
			Mesh colliderMesh = (meshCollider != null && meshCollider.sharedMesh != null) ? meshCollider.sharedMesh : mesh;
			Matrix4x4 matrix = new Matrix4x4();
			matrix.SetTRS(pos, rotation, scale);
			region.AddToCombineList(mesh, colliderMesh, matrix, FindCombineSlot(region, prefab));
		}
		else
		{
			// nothing to combine it into: a unit of its own
			GameObject unit = (GameObject)Instantiate(prefab, pos, rotation);
			if (parent != null)
			{
				unit.transform.parent = parent.transform;
			}
		}
		m_NumWallUnits++;
		return true;
	}

	/// <summary>
	/// The region's combine slot whose material is the prefab's, else slot 0.
	/// </summary>
	int FindCombineSlot(C_RegionBase region, GameObject prefab)
	{
		Renderer rend = prefab.GetComponent<Renderer>();
		Material material = rend != null ? rend.sharedMaterial : null;
		if (material != null && region.m_MaterialsToCombine != null)
		{
			int slots = Mathf.Min(region.m_MaterialsToCombine.Length, region.m_CombineData.Length);
			for (int i = 0; i < slots; i++)
			{
				Material slotMaterial = region.m_MaterialsToCombine[i];
				if (slotMaterial != null && (slotMaterial == material || slotMaterial.name == material.name))
				{
					return i;
				}
			}
		}
		return 0;
	}
	#endregion

	#region Combining
	/// <summary>
	/// Combines the meshes (and the colliders) placed by their matrices into one world-space mesh each, writes both for
	/// gob's region and material slot, and with makeObject shows them as "Combined_Mat{slot}" under parent.
	/// </summary>
	public void CombineFromListAndSave(GameObject gob, GameObject parent, bool makeObject, int matSlot, List<Mesh> meshes, List<Mesh> colliders, List<Matrix4x4> matrices)
	{
		C_RegionBase region = gob.GetComponent<C_RegionBase>();
		int id = (region != null && region.m_Data != null) ? region.m_Data.m_RegionID : 0;

		Mesh combined = CombineMeshList(meshes, matrices, null);
		combined.name = "Region" + id + "_Mat" + matSlot + "_Mesh";
		Mesh combinedCollider = CombineMeshList(colliders, matrices, meshes);
		combinedCollider.name = "Region" + id + "_Mat" + matSlot + "_Collider";

		string regionDir = CombinedMeshFolder();
		if (!Directory.Exists(regionDir))
		{
			Directory.CreateDirectory(regionDir);
		}
		File.WriteAllBytes(CombinedMeshFile(regionDir, id, matSlot, "Mesh"), MeshSerializer.WriteMesh(combined, true));
		File.WriteAllBytes(CombinedMeshFile(regionDir, id, matSlot, "Collider"), MeshSerializer.WriteMesh(combinedCollider, true));
		m_NumCombinedFiles += 2;

		if (makeObject && parent != null)
		{
			GameObject newgob = new GameObject("Combined_Mat" + matSlot);
			newgob.transform.parent = parent.transform;
			newgob.AddComponent<MeshFilter>().sharedMesh = combined;
			MeshRenderer rend = newgob.AddComponent<MeshRenderer>();
			if (region != null && region.m_MaterialsToCombine != null && matSlot < region.m_MaterialsToCombine.Length)
			{
				rend.sharedMaterial = region.m_MaterialsToCombine[matSlot];
			}
			newgob.AddComponent<MeshCollider>().sharedMesh = combinedCollider;
			newgob.isStatic = true;
		}
	}

	/// <summary>
	/// {Static}/{Island}/, where the combined meshes of the island's regions are kept.
	/// </summary>
	public string CombinedMeshFolder()
	{
		return C_SaveManager.m_Instance.m_SavePath.Static + "/" + C_SaveManager.m_Instance.m_SavePath.CurrentIsland + "/";
	}

	public static string CombinedMeshFile(string regionDir, int regionID, int matSlot, string kind)
	{
		return string.Format("{0}Region{1}_Mat{2}_{3}", regionDir, regionID, matSlot, kind);
	}

	/// <summary>
	/// One mesh of every mesh in the list placed by its matrix (a missing one is taken from fallbacks).
	/// </summary>
	public static Mesh CombineMeshList(List<Mesh> meshes, List<Matrix4x4> matrices, List<Mesh> fallbacks)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();

		int count = Mathf.Min(meshes.Count, matrices.Count);
		for (int i = 0; i < count; i++)
		{
			Mesh mesh = meshes[i];
			if (mesh == null && fallbacks != null && i < fallbacks.Count)
			{
				mesh = fallbacks[i];
			}
			if (mesh == null)
			{
				continue;
			}

			Matrix4x4 matrix = matrices[i];
			Vector3[] meshVertices = mesh.vertices;
			Vector3[] meshNormals = mesh.normals;
			Vector2[] meshUVs = mesh.uv;
			int[] meshTriangles = mesh.triangles;
			int offset = vertices.Count;

			for (int v = 0; v < meshVertices.Length; v++)
			{
				vertices.Add(matrix.MultiplyPoint3x4(meshVertices[v]));
				if (meshNormals != null && meshNormals.Length == meshVertices.Length)
				{
					normals.Add(matrix.MultiplyVector(meshNormals[v]).normalized);
				}
				else
				{
					normals.Add(Vector3.up);
				}
				if (meshUVs != null && meshUVs.Length == meshVertices.Length)
				{
					uvs.Add(meshUVs[v]);
				}
				else
				{
					uvs.Add(Vector2.zero);
				}
			}
			for (int t = 0; t < meshTriangles.Length; t++)
			{
				triangles.Add(meshTriangles[t] + offset);
			}
		}

		Mesh combined = new Mesh();
		combined.vertices = vertices.ToArray();
		combined.normals = normals.ToArray();
		combined.uv = uvs.ToArray();
		combined.triangles = triangles.ToArray();
		combined.RecalculateBounds();
		return combined;
	}
	#endregion
}
