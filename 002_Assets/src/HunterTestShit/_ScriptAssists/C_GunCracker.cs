using UnityEngine;

public class C_GunCracker : MonoBehaviour {
	
	public Transform m_pGunBarrel;
	
	// Use this for initialification
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void CrackGun()
	{
		// Sets an absolute local rotation of 70 degrees about Z, so repeated calls have no extra
		// effect.
		m_pGunBarrel.localEulerAngles = new Vector3(0,0,70);
	}
	
	public void UnCrackGun()
	{
		// Resets all three local angles to zero, not just Z.
		m_pGunBarrel.localEulerAngles = new Vector3(0,0,0);
	}
}
