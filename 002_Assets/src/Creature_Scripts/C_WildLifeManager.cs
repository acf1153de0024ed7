using System.Collections.Generic;
using UnityEngine;

// Keeps the island stocked with hares once it is loaded (C_ChangeIslands sets m_IsActive): fills the empty slots of
// m_Hares at the centres of the regions hares live in, and refills a slot some time after its hare is gone.
public class C_WildLifeManager : MonoBehaviour
{
	public static C_WildLifeManager m_Instance;

	public bool m_IsActive;
	public GameObject m_pHarePrefab;
	public int m_NumHares = 6;
	public GameObject[] m_Hares = new GameObject[0];
	public List<string> m_RegionTypesToSpawnHaresIn = new List<string>();
	public float m_RespawnInterval = 30.0f;
	public float m_SpawnSpread = 10.0f;

	private float m_NextRespawnPulse;

	void Awake()
	{
		m_Instance = this;
	}

	void Update()
	{
		if (!m_IsActive || m_pHarePrefab == null)
		{
			return;
		}

		if (m_Hares.Length != m_NumHares)
		{
			GameObject[] hares = new GameObject[m_NumHares];
			for (int i = 0; i < hares.Length && i < m_Hares.Length; i++)
			{
				hares[i] = m_Hares[i];
			}
			m_Hares = hares;
		}

		if (Time.time < m_NextRespawnPulse)
		{
			return;
		}
		m_NextRespawnPulse = Time.time + m_RespawnInterval;

		List<C_RegionBase> regions = new List<C_RegionBase>();
		if (C_RegionManager.m_Instance != null)
		{
			foreach (string regionType in m_RegionTypesToSpawnHaresIn)
			{
				regions.AddRange(C_RegionManager.m_Instance.ReturnRegionsOfType(regionType));
			}
		}

		for (int i = 0; i < m_Hares.Length; i++)
		{
			if (m_Hares[i] == null)
			{
				m_Hares[i] = SpawnHare(regions);
			}
		}
	}

	private GameObject SpawnHare(List<C_RegionBase> regions)
	{
		Vector3 spawnPos = transform.position;
		if (regions.Count > 0)
		{
			spawnPos = regions[Random.Range(0, regions.Count)].m_Data.m_Centre;
		}
		spawnPos.x += Random.Range(-m_SpawnSpread, m_SpawnSpread);
		spawnPos.z += Random.Range(-m_SpawnSpread, m_SpawnSpread);
		spawnPos.y += 5.0f;		// dropped onto the ground, as the NPC manager drops its bots

		GameObject hare = Instantiate(m_pHarePrefab, spawnPos, Quaternion.identity) as GameObject;
		hare.transform.parent = transform;
		return hare;
	}
}
