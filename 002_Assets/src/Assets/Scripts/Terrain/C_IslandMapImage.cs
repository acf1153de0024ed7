using UnityEngine;

/// <summary>
/// Shows the island map being drawn while a new world is made. It lives through the reloads of the generation scene
/// and is removed with C_IslandMaps after the last island.
/// </summary>
public class C_IslandMapImage : MonoBehaviour
{
	public static C_IslandMapImage m_Instance { get; private set; }

	public Renderer m_pRenderer;
	public Texture2D m_pShownMap;

	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
		if (m_pRenderer == null)
		{
			m_pRenderer = GetComponent<Renderer>();
		}
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	public void Show(Texture2D map)
	{
		m_pShownMap = map;
		if (m_pRenderer != null)
		{
			m_pRenderer.material.mainTexture = map;
		}
	}
}
