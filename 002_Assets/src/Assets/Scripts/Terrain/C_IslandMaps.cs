using UnityEngine;
using System.IO;

/// <summary>
/// Draws each island's map while a new world is made, from the generated maps: the sea, the land shaded by height
/// (MakeNextMap, once the height and splat arrays are made) and then the ground cover, roads and paths the regions laid
/// (MakeNextSplatMap, once the regions are made). Each drawing is written as {Static}/{Island}Map.png, where C_MenuMapRead
/// reads it, and shown on C_IslandMapImage. It lives through the reloads of the generation scene and is removed after the last island.
/// </summary>
public class C_IslandMaps : MonoBehaviour
{
	public static C_IslandMaps m_Instance { get; private set; }

	public int m_MapSize = 512;
	public Color m_SeaColour = new Color(0.16f, 0.27f, 0.38f, 1.0f);
	public Color m_ShoreColour = new Color(0.76f, 0.70f, 0.50f, 1.0f);
	public Color[] m_SplatColours =
	{
		new Color(0.42f, 0.55f, 0.28f, 1.0f),	// 0 grass
		new Color(0.55f, 0.58f, 0.35f, 1.0f),	// 1 rough grass
		new Color(0.50f, 0.44f, 0.32f, 1.0f),	// 2 earth
		new Color(0.45f, 0.43f, 0.40f, 1.0f),	// 3 rock, roads
		new Color(0.66f, 0.58f, 0.42f, 1.0f),	// 4 paths
		new Color(0.55f, 0.55f, 0.55f, 1.0f)	// 5 stone
	};

	public Texture2D m_MapTexture;
	public int m_NumMapsMade;
	public string m_LastMapFile = string.Empty;

	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/// <summary>
	/// Starts a new set of island maps (with the first island of a new world).
	/// </summary>
	public void Init()
	{
		m_MapTexture = new Texture2D(m_MapSize, m_MapSize, TextureFormat.ARGB32, false);
		m_NumMapsMade = 0;
		m_LastMapFile = string.Empty;
	}

	/// <summary>
	/// The current island's land and sea, shaded by height.
	/// </summary>
	public void MakeNextMap()
	{
		DrawMap(false);
		m_NumMapsMade++;
	}

	/// <summary>
	/// The current island's map again, now with its ground cover, roads and paths.
	/// </summary>
	public void MakeNextSplatMap()
	{
		DrawMap(true);
	}

	void DrawMap(bool withSplats)
	{
		if (m_MapTexture == null)
		{
			Init();
		}
		if (C_WorldMaps.m_Instance == null || C_WorldMaps.m_Instance.m_Data == null || C_WorldMaps.m_Instance.m_Data.m_HeightArray == null)
		{
			Debug.Log("No island maps to draw the map from");
			return;
		}

		C_WorldMapsData maps = C_WorldMaps.m_Instance.m_Data;
		int dim = maps.m_HeightArray.m_Dim;
		float maxHeight = C_WorldMaps.m_Instance.m_MaxHeight;
		if (maxHeight <= 0.0f)
		{
			maxHeight = 1.0f;
		}

		for (int py = 0; py < m_MapSize; py++)
		{
			int z = py * dim / m_MapSize;
			for (int px = 0; px < m_MapSize; px++)
			{
				int x = px * dim / m_MapSize;
				m_MapTexture.SetPixel(px, py, MapColour(maps, x, z, maxHeight, withSplats));
			}
		}
		m_MapTexture.Apply();

		WriteMap();

		if (C_IslandMapImage.m_Instance != null)
		{
			C_IslandMapImage.m_Instance.Show(m_MapTexture);
		}
	}

	Color MapColour(C_WorldMapsData maps, int x, int z, float maxHeight, bool withSplats)
	{
		float height = maps.m_HeightArray.Read(x, z);
		if (height < 0.01f)
		{
			return m_SeaColour;
		}

		Color ground = m_ShoreColour;
		if (height >= 0.02f)
		{
			ground = m_SplatColours[0];
			if (withSplats && maps.m_SplatArray != null && m_SplatColours.Length > 0)
			{
				int splat = (int)maps.m_SplatArray.Read(x, z);
				ground = m_SplatColours[Mathf.Clamp(splat, 0, m_SplatColours.Length - 1)];
			}
		}

		// higher ground is drawn lighter
		float shade = Mathf.Lerp(0.75f, 1.15f, Mathf.Clamp01(height / maxHeight));
		return new Color(Mathf.Clamp01(ground.r * shade), Mathf.Clamp01(ground.g * shade), Mathf.Clamp01(ground.b * shade), 1.0f);
	}

	void WriteMap()
	{
		if (C_SaveManager.m_Instance == null)
		{
			return;
		}
		C_SaveManager.m_Instance.EnsureWorldFolder(true);
		C_SavePath savePath = C_SaveManager.m_Instance.m_SavePath;
		string island = savePath.CurrentIsland;
		if (C_ChangeIslands.m_Instance != null)
		{
			island = C_ChangeIslands.m_Instance.m_CurrentIsland;
		}

		m_LastMapFile = savePath.Static + "/" + island + "Map.png";
		File.WriteAllBytes(m_LastMapFile, m_MapTexture.EncodeToPNG());
	}
}
