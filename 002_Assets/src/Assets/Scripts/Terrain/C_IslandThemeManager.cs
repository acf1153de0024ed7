using UnityEngine;

/// <summary>
/// Dresses a loaded island in its template's theme (0 town, 1 countryside, 2 fens, 3 industrial, 4 castle):
/// only that theme's objects are active, and the fog takes the theme's colour and density when they are given.
/// </summary>
public class C_IslandThemeManager : MonoBehaviour
{
	public static C_IslandThemeManager m_Instance { get; private set; }

	public GameObject[] m_pThemeObjects = new GameObject[0];	// one root per theme, may be empty
	public Color[] m_FogColours = new Color[0];
	public float[] m_FogDensities = new float[0];

	public int m_CurrentTheme = -1;

	void Awake()
	{
		m_Instance = this;
	}

	public void SetTheme(int which)
	{
		m_CurrentTheme = which;

		for (int i = 0; i < m_pThemeObjects.Length; i++)
		{
			if (m_pThemeObjects[i] != null)
			{
				m_pThemeObjects[i].SetActive(i == which);
			}
		}

		if (which >= 0 && which < m_FogColours.Length)
		{
			RenderSettings.fogColor = m_FogColours[which];
		}
		if (which >= 0 && which < m_FogDensities.Length)
		{
			RenderSettings.fogDensity = m_FogDensities[which];
		}
	}
}
