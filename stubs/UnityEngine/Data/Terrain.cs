// Stand-in for the Unity engine: UnityEngine.Terrain, TerrainData and the prototypes (keep heights, splat maps, detail layers and trees; heights are sampled bilinearly; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum DetailRenderMode
	{
		GrassBillboard = 0,
		VertexLit = 1,
		Grass = 2,
	}

	public sealed class SplatPrototype
	{
		public Texture2D texture;
		public Texture2D normalMap;
		public Vector2 tileSize = new Vector2(15f, 15f);
		public Vector2 tileOffset = Vector2.zero;
	}

	public sealed class DetailPrototype
	{
		public GameObject prototype;
		public Texture2D prototypeTexture;
		public float minWidth = 1f;
		public float maxWidth = 2f;
		public float minHeight = 1f;
		public float maxHeight = 2f;
		public float noiseSpread = 0.1f;
		public float bendFactor = 0.1f;
		public Color healthyColor = new Color(67f / 255f, 249f / 255f, 42f / 255f, 1f);
		public Color dryColor = new Color(205f / 255f, 188f / 255f, 26f / 255f, 1f);
		public DetailRenderMode renderMode = DetailRenderMode.Grass;
		public bool usePrototypeMesh;
	}

	public sealed class TreePrototype
	{
		public GameObject prefab;
		public float bendFactor;
	}

	public struct TreeInstance
	{
		public Vector3 position;
		public float widthScale;
		public float heightScale;
		public Color color;
		public Color lightmapColor;
		public int prototypeIndex;
	}

	public sealed class TerrainData : Object
	{
		private int m_HeightmapResolution;
		private float[,] m_Heights;
		private Vector3 m_Size = new Vector3(2000f, 600f, 2000f);

		private int m_AlphamapResolution;
		private SplatPrototype[] m_SplatPrototypes = new SplatPrototype[0];
		private float[,,] m_Alphamaps;

		private DetailPrototype[] m_DetailPrototypes = new DetailPrototype[0];
		private int m_DetailResolution;
		private int m_DetailResolutionPerPatch = 8;
		private List<int[,]> m_DetailLayers = new List<int[,]>();

		private TreePrototype[] m_TreePrototypes = new TreePrototype[0];
		private TreeInstance[] m_TreeInstances = new TreeInstance[0];

		public int baseMapResolution = 1024;
		public float wavingGrassStrength = 0.5f;
		public float wavingGrassAmount = 0.5f;
		public float wavingGrassSpeed = 0.5f;
		public Color wavingGrassTint = new Color(0.7f, 0.6f, 0.5f, 0f);

		public TerrainData()
		{
			heightmapResolution = 513;
			alphamapResolution = 512;
			SetDetailResolution(1024, 8);
		}

		// ---- Heights ----

		// Rounded up to a power of two plus one (33 to 4097), as Unity does; the heights are cleared.
		public int heightmapResolution
		{
			get { return m_HeightmapResolution; }
			set
			{
				int n = 32;
				while (n < 4096 && n + 1 < value) n *= 2;
				m_HeightmapResolution = n + 1;
				m_Heights = new float[m_HeightmapResolution, m_HeightmapResolution];
			}
		}

		public int heightmapWidth { get { return m_HeightmapResolution; } }
		public int heightmapHeight { get { return m_HeightmapResolution; } }

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		// World size of one height-map cell (y: the full height).
		public Vector3 heightmapScale
		{
			get
			{
				float cells = Mathf.Max(1, m_HeightmapResolution - 1);
				return new Vector3(m_Size.x / cells, m_Size.y, m_Size.z / cells);
			}
		}

		// heights[y, x], 0..1 of size.y.
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			CheckRect(xBase, yBase, width, height, m_HeightmapResolution, m_HeightmapResolution);
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					result[y, x] = m_Heights[yBase + y, xBase + x];
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			int height = heights.GetLength(0), width = heights.GetLength(1);
			CheckRect(xBase, yBase, width, height, m_HeightmapResolution, m_HeightmapResolution);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					m_Heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
		}

		// World height (above the terrain's base) of one sample.
		public float GetHeight(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_HeightmapResolution - 1);
			y = Mathf.Clamp(y, 0, m_HeightmapResolution - 1);
			return m_Heights[y, x] * m_Size.y;
		}

		// World height at normalised coordinates (0..1 across the terrain), bilinear between the samples.
		public float GetInterpolatedHeight(float x, float y)
		{
			int last = m_HeightmapResolution - 1;
			float fx = Mathf.Clamp01(x) * last;
			float fy = Mathf.Clamp01(y) * last;
			int x0 = Mathf.Min((int)fx, last - 1);
			int y0 = Mathf.Min((int)fy, last - 1);
			float tx = fx - x0, ty = fy - y0;
			float h00 = m_Heights[y0, x0], h10 = m_Heights[y0, x0 + 1];
			float h01 = m_Heights[y0 + 1, x0], h11 = m_Heights[y0 + 1, x0 + 1];
			float h = (h00 * (1f - tx) + h10 * tx) * (1f - ty) + (h01 * (1f - tx) + h11 * tx) * ty;
			return h * m_Size.y;
		}

		// Surface normal at normalised coordinates, from the slopes of the interpolated heights.
		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			float cells = Mathf.Max(1, m_HeightmapResolution - 1);
			float du = 1f / cells;
			float dx = GetInterpolatedHeight(x + du, y) - GetInterpolatedHeight(x - du, y);
			float dz = GetInterpolatedHeight(x, y + du) - GetInterpolatedHeight(x, y - du);
			float stepX = 2f * m_Size.x / cells;
			float stepZ = 2f * m_Size.z / cells;
			return new Vector3(-dx / stepX, 1f, -dz / stepZ).normalized;
		}

		// Slope in degrees at normalised coordinates.
		public float GetSteepness(float x, float y)
		{
			return Vector3.Angle(GetInterpolatedNormal(x, y), Vector3.up);
		}

		// ---- Splat maps ----

		// Rounded to a power of two (16 to 2048); the maps are reset (all weight on the first layer).
		public int alphamapResolution
		{
			get { return m_AlphamapResolution; }
			set
			{
				int n = 16;
				while (n < 2048 && n < value) n *= 2;
				m_AlphamapResolution = n;
				ResetAlphamaps();
			}
		}

		public int alphamapWidth { get { return m_AlphamapResolution; } }
		public int alphamapHeight { get { return m_AlphamapResolution; } }
		public int alphamapLayers { get { return m_SplatPrototypes.Length; } }

		public SplatPrototype[] splatPrototypes
		{
			get { return (SplatPrototype[])m_SplatPrototypes.Clone(); }
			set
			{
				m_SplatPrototypes = value == null ? new SplatPrototype[0] : (SplatPrototype[])value.Clone();
				ResetAlphamaps();
			}
		}

		private void ResetAlphamaps()
		{
			int layers = m_SplatPrototypes.Length;
			m_Alphamaps = new float[m_AlphamapResolution, m_AlphamapResolution, layers];
			if (layers > 0)
				for (int y = 0; y < m_AlphamapResolution; y++)
					for (int x = 0; x < m_AlphamapResolution; x++)
						m_Alphamaps[y, x, 0] = 1f;
		}

		// map[y, x, layer].
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			CheckRect(x, y, width, height, m_AlphamapResolution, m_AlphamapResolution);
			int layers = m_SplatPrototypes.Length;
			float[,,] result = new float[height, width, layers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < layers; l++)
						result[j, i, l] = m_Alphamaps[y + j, x + i, l];
			return result;
		}

		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int height = map.GetLength(0), width = map.GetLength(1), layers = map.GetLength(2);
			if (layers != m_SplatPrototypes.Length)
				throw new ArgumentException("Splat map has " + layers + " layers; the terrain has " + m_SplatPrototypes.Length + " splat prototypes.");
			CheckRect(x, y, width, height, m_AlphamapResolution, m_AlphamapResolution);
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < layers; l++)
						m_Alphamaps[y + j, x + i, l] = map[j, i, l];
		}

		// ---- Details ----

		public DetailPrototype[] detailPrototypes
		{
			get { return (DetailPrototype[])m_DetailPrototypes.Clone(); }
			set
			{
				m_DetailPrototypes = value == null ? new DetailPrototype[0] : (DetailPrototype[])value.Clone();
				ResetDetailLayers();
			}
		}

		public int detailResolution { get { return m_DetailResolution; } }
		public int detailWidth { get { return m_DetailResolution; } }
		public int detailHeight { get { return m_DetailResolution; } }
		public int detailResolutionPerPatch { get { return m_DetailResolutionPerPatch; } }

		// The detail layers are cleared, as in Unity.
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			m_DetailResolution = Mathf.Clamp(detailResolution, 0, 4048);
			m_DetailResolutionPerPatch = Mathf.Clamp(resolutionPerPatch, 8, 128);
			ResetDetailLayers();
		}

		private void ResetDetailLayers()
		{
			m_DetailLayers = new List<int[,]>();
			for (int i = 0; i < m_DetailPrototypes.Length; i++)
				m_DetailLayers.Add(new int[m_DetailResolution, m_DetailResolution]);
		}

		// details[y, x]: how many of the layer's details stand in each cell.
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			CheckLayer(layer);
			CheckRect(xBase, yBase, width, height, m_DetailResolution, m_DetailResolution);
			int[,] source = m_DetailLayers[layer];
			int[,] result = new int[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					result[y, x] = source[yBase + y, xBase + x];
			return result;
		}

		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			CheckLayer(layer);
			int height = details.GetLength(0), width = details.GetLength(1);
			CheckRect(xBase, yBase, width, height, m_DetailResolution, m_DetailResolution);
			int[,] target = m_DetailLayers[layer];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					target[yBase + y, xBase + x] = Mathf.Clamp(details[y, x], 0, 16);
		}

		private void CheckLayer(int layer)
		{
			if (layer < 0 || layer >= m_DetailLayers.Count)
				throw new ArgumentException("Detail layer " + layer + " is out of range (the terrain has " + m_DetailLayers.Count + ").");
		}

		// ---- Trees ----

		public TreePrototype[] treePrototypes
		{
			get { return (TreePrototype[])m_TreePrototypes.Clone(); }
			set { m_TreePrototypes = value == null ? new TreePrototype[0] : (TreePrototype[])value.Clone(); }
		}

		public TreeInstance[] treeInstances
		{
			get { return (TreeInstance[])m_TreeInstances.Clone(); }
			set { m_TreeInstances = value == null ? new TreeInstance[0] : (TreeInstance[])value.Clone(); }
		}

		public int treeInstanceCount { get { return m_TreeInstances.Length; } }

		public TreeInstance GetTreeInstance(int index) { return m_TreeInstances[index]; }

		public void SetTreeInstance(int index, TreeInstance instance) { m_TreeInstances[index] = instance; }

		public void RefreshPrototypes() { }

		private static void CheckRect(int x, int y, int width, int height, int maxWidth, int maxHeight)
		{
			if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > maxWidth || y + height > maxHeight)
				throw new ArgumentException("Rectangle (" + x + ", " + y + ", " + width + ", " + height + ") is out of bounds of the " + maxWidth + "x" + maxHeight + " map.");
		}

		protected internal override Object CloneAsset()
		{
			TerrainData copy = (TerrainData)base.CloneAsset();
			copy.m_Heights = (float[,])m_Heights.Clone();
			copy.m_Alphamaps = (float[,,])m_Alphamaps.Clone();
			copy.m_DetailLayers = new List<int[,]>();
			foreach (int[,] layer in m_DetailLayers)
				copy.m_DetailLayers.Add((int[,])layer.Clone());
			copy.m_TreeInstances = (TreeInstance[])m_TreeInstances.Clone();
			return copy;
		}
	}

	public class Terrain : MonoBehaviour
	{
		private static Terrain s_Active;

		public TerrainData terrainData;
		public float treeDistance = 5000f;
		public float treeBillboardDistance = 50f;
		public float treeCrossFadeLength = 5f;
		public int treeMaximumFullLODCount = 50;
		public float detailObjectDistance = 80f;
		public float detailObjectDensity = 1f;
		public float heightmapPixelError = 5f;
		public int heightmapMaximumLOD;
		public float basemapDistance = 1000f;
		public int lightmapIndex = -1;
		public bool castShadows = true;
		public Material materialTemplate;
		public bool drawTreesAndFoliage = true;
		public bool editorRenderFlags;

		private Terrain m_Left, m_Top, m_Right, m_Bottom;
		private int m_FlushCount;

		// The terrain last enabled in the scene.
		public static Terrain activeTerrain
		{
			get
			{
				if (s_Active != null && s_Active.isActiveAndEnabled)
					return s_Active;
				s_Active = null;
				foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
					if (t.enabled)
						s_Active = t;
				return s_Active;
			}
		}

		public static Terrain[] activeTerrains
		{
			get
			{
				List<Terrain> list = new List<Terrain>();
				foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
					if (t.enabled)
						list.Add(t);
				return list.ToArray();
			}
		}

		private void OnEnable() { s_Active = this; }

		private void OnDisable() { if (ReferenceEquals(s_Active, this)) s_Active = null; }

		// Height of the ground under the world position, above the terrain's base (Unity leaves out the terrain's own y).
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null)
				return 0f;
			Vector3 local = worldPosition - transform.position;
			Vector3 size = terrainData.size;
			float u = size.x != 0f ? local.x / size.x : 0f;
			float v = size.z != 0f ? local.z / size.z : 0f;
			return terrainData.GetInterpolatedHeight(u, v);
		}

		public Vector3 GetPosition() { return transform.position; }

		// Tells the terrain its data changed: nothing is cached here, so it only counts.
		public void Flush() { m_FlushCount++; }

		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			m_Left = left;
			m_Top = top;
			m_Right = right;
			m_Bottom = bottom;
		}

		public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
		{
			GameObject go = new GameObject("Terrain");
			Terrain terrain = go.AddComponent<Terrain>();
			terrain.terrainData = assignTerrain;
			TerrainCollider collider = go.AddComponent<TerrainCollider>();
			collider.terrainData = assignTerrain;
			return go;
		}
	}
}
