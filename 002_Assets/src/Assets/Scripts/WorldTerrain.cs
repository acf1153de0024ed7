/*
 * Singleton exposing the terrain object, whose collider other scripts raycast.
 */
using UnityEngine;

public class C_WorldTerrain : MonoBehaviour 
{
	public static C_WorldTerrain m_Instance { get; private set; }
	
	void Awake ()
	{
		m_Instance = this;
	}
}
