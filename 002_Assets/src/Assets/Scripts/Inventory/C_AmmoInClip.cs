/*
 * Fills an unset ammo capacity and clip at startup: zero capacity becomes one, and an empty clip
 * becomes full.
 */
using UnityEngine;

public class C_AmmoInClip : MonoBehaviour 
{
	public int m_CurrentAmmo	= 0; 
	public int m_MaxAmmo 		= 0;


	void Start () 
	{
		if(m_MaxAmmo == 0)
		{
			m_MaxAmmo = 1;
		}
		
		if(m_CurrentAmmo == 0)
		{
			m_CurrentAmmo = m_MaxAmmo;
		}

	}
}
