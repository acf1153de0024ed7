// Stand-in for UFPS: vp_DecalManager (keeps the bullet-hole decals, removing the oldest beyond a limit).
using System.Collections.Generic;
using UnityEngine;

public static class vp_DecalManager
{
	public static int MaxDecals = 100;

	private static readonly Queue<GameObject> s_Decals = new Queue<GameObject>();

	/// <summary>
	/// registers a decal; when there are more than MaxDecals, the oldest ones are destroyed.
	/// </summary>
	public static void Add(GameObject decal)
	{
		if (decal == null)
			return;
		s_Decals.Enqueue(decal);
		while (s_Decals.Count > MaxDecals)
		{
			GameObject oldest = s_Decals.Dequeue();
			if (oldest != null)
				Object.Destroy(oldest);
		}
	}
}
