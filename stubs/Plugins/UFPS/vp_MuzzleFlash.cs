// Stand-in for UFPS: vp_MuzzleFlash (the flash at a gun's muzzle: shown on a shot, then fading out; nothing is drawn).
using UnityEngine;

public class vp_MuzzleFlash : MonoBehaviour
{
	public float FadeSpeed = 0.075f;	// alpha lost per 1/60 s

	protected float m_Alpha = 0.0f;

	/// <summary>
	/// shows the flash at full strength; it then fades by FadeSpeed.
	/// </summary>
	public void Shoot()
	{
		m_Alpha = 1.0f;
	}

	void Update()
	{
		if (m_Alpha > 0.0f)
			m_Alpha = Mathf.Max(0.0f, m_Alpha - FadeSpeed * Time.deltaTime * 60.0f);
	}
}
