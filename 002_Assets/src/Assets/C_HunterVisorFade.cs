/*
 * Tints a visor's material more strongly as the player object found by name moves farther away.
 * The alpha is zero inside m_FadeMinRange and rises linearly to 0.2 at m_FadeMaxRange and beyond.
 */
using UnityEngine;

public class C_HunterVisorFade : MonoBehaviour 
{
	public Transform	m_pPlayerTransform;
	
	public float		m_FadeMinRange;
	public float		m_FadeMaxRange;
	public Color		m_VisorColor;
	private float		m_FadeRange;
	
	private Material	m_pVisorMat;
	//
	void		Start()
	{
		m_pPlayerTransform	=	GameObject.Find( "P_PlayerSystem" ).transform;
		m_pVisorMat			=	renderer.material;
		m_FadeRange			=	m_FadeMaxRange - m_FadeMinRange;
	}
	
	void	Update()
	{
		CheckLOD();
	}
	
	void	CheckLOD()
	{
		float Dist	=	Vector3.Distance( transform.position, m_pPlayerTransform.position );
		float Percent=	0f;
		if ( Dist > m_FadeMinRange )
		{
			Percent	=	Dist - m_FadeMinRange;
			Percent	/=	m_FadeRange;
			if ( Percent > 1f )
			{
				Percent	=	1f;
			}
		}
		
		// With ranges 10 and 30 and a distance of 20, Percent is 0.5 and alpha is 0.1.
		m_VisorColor.a	=	Percent / 5f;
		m_pVisorMat.SetColor( "_TintColor", m_VisorColor );
	}

}
