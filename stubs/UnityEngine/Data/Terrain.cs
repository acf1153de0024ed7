// Stand-in for the Unity engine: UnityEngine.Terrain, TerrainData and the prototypes (keep heights, splat maps, detail layers and trees; heights are sampled bilinearly; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// No members here, unlike Unity's DetailRenderMode, which has GrassBillboard, VertexLit and
	/// Grass.
	/// </summary>
	public enum DetailRenderMode
	{
	}

	/// <summary>
	/// Only texture is kept; Unity's SplatPrototype also carries normalMap, tileSize and
	/// tileOffset.
	/// </summary>
	public sealed class SplatPrototype
	{
		public Texture2D texture;
	}

	/// <summary>
	/// Only prototypeTexture is kept; Unity's DetailPrototype also has prototype, minWidth,
	/// maxWidth, renderMode and more.
	/// </summary>
	public sealed class DetailPrototype
	{
		public Texture2D prototypeTexture;
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's TreePrototype, which has prefab and bendFactor.
	/// </summary>
	public sealed class TreePrototype
	{
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's TreeInstance, which carries position, prototypeIndex,
	/// widthScale, heightScale and colours.
	/// </summary>
	public struct TreeInstance
	{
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

		/// <summary>
		/// Unity's TerrainData exposes treeInstances and treePrototypes, but this one has neither,
		/// so this array stays empty and is touched only by CloneAsset.
		/// </summary>
		private TreeInstance[] m_TreeInstances = new TreeInstance[0];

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

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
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

		public int detailWidth { get { return m_DetailResolution; } }
		public int detailHeight { get { return m_DetailResolution; } }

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

	/// <summary>
	/// Derives from MonoBehaviour in this stub; Unity's Terrain derives from Behaviour.
	/// </summary>
	public class Terrain : MonoBehaviour
	{
		private static Terrain s_Active;

		public TerrainData terrainData;
		public float detailObjectDistance = 80f;
		public float detailObjectDensity = 1f;
		public bool castShadows = true;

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
