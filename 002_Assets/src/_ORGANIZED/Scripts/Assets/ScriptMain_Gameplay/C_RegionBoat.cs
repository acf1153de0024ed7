using UnityEngine;

/// <summary>
/// The boat regions (BoatN, BoatS, BoatE, BoatW) on the coast: each lays its boat (prop 0, kept as the region's first prop,
/// where the player arrives from that side) facing out to sea, and tells the boat's C_BoatTravel which way it goes.
/// </summary>
public class C_RegionBoat : C_RegionBase
{
	public override void Init(int ID)
	{
		base.Init(ID);

		if (m_pPropPrefabs == null || m_pPropPrefabs.Length == 0)
		{
			return;
		}

		Vector3 spawnpos = m_Data.m_Centre;
		spawnpos.y = 0.0f;
		Vector3 outwards = spawnpos - IslandCentre();
		outwards.y = 0.0f;
		float heading = 0.0f;
		if (outwards.sqrMagnitude > 0.0f)
		{
			heading = Mathf.Atan2(outwards.x, outwards.z) * Mathf.Rad2Deg;
		}
		DropProp(0, spawnpos, new Vector3(0.0f, heading, 0.0f), Vector3.one, -1);
	}

	/// <summary>
	/// North, South, East or West: the side of the island this boat sails from, and so the way it goes.
	/// </summary>
	public string GetDirection()
	{
		string name = m_Data != null ? m_Data.m_RegionName : null;
		if (name == "BoatN")
		{
			return "North";
		}
		if (name == "BoatS")
		{
			return "South";
		}
		if (name == "BoatE")
		{
			return "East";
		}
		if (name == "BoatW")
		{
			return "West";
		}

		// otherwise the side of the island it lies on
		Vector3 outwards = (m_Data != null ? m_Data.m_Centre : transform.position) - IslandCentre();
		if (Mathf.Abs(outwards.x) > Mathf.Abs(outwards.z))
		{
			return outwards.x > 0.0f ? "East" : "West";
		}
		return outwards.z > 0.0f ? "North" : "South";
	}

	Vector3 IslandCentre()
	{
		float half = 0.0f;
		if (C_WorldGraph.m_Instance != null)
		{
			half = C_WorldGraph.m_Instance.m_BoundarySize / 2.0f;
		}
		return new Vector3(half, 0.0f, half);
	}
}
