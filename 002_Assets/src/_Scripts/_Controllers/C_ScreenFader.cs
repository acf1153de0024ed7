/*
 * Fades a tinted material between colours. StartFade takes the current _TintColor as the start,
 * stores the target and speed, and resets the timer to 0. Each Update advances the timer by speed
 * × deltaTime, clamps it to 1 and lerps the colour. SetColor jumps straight to a colour by setting
 * the timer to 1. Whenever the tint alpha is 0 or below, the renderer is turned off.
 */
using UnityEngine;

public class C_ScreenFader : MonoBehaviour 
{
	#region Properties
	public Material m_pMyMat;
	public Color m_TargetColor;
	public Color m_LastColor;
	public float m_FadeTimer;
	public float m_FadeSpeed;
	
	public static C_ScreenFader m_Instance { get; private set; }
	#endregion

	#region Methods
	void Awake()
	{
		m_Instance = this;
		m_pMyMat = renderer.material;
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( m_FadeTimer < 1.0f )
		{
			// A speed of 2 finishes the fade in half a second.
			m_FadeTimer += m_FadeSpeed * Time.deltaTime;
			
			if ( m_FadeTimer > 1.0f )
			{
				m_FadeTimer = 1.0f;
			}
			
			SetFade( Color.Lerp ( m_LastColor, m_TargetColor, m_FadeTimer ) );
		}
		
		if ( m_pMyMat.GetColor("_TintColor").a <= 0.0f )
		{
			renderer.enabled = false;
		}
	}
	
	void SetFade( Color color )
	{
		m_pMyMat.SetColor("_TintColor", color );
	}
	
	public void SetColor( Color color )
	{
		m_pMyMat.SetColor("_TintColor", color );
		
		renderer.enabled = true;
		
		m_FadeTimer = 1.0f;
	}
	
	public void StartFade( Color color, float speed )
	{
		renderer.enabled = true;
		
		m_LastColor = m_pMyMat.GetColor("_TintColor");
		
		m_TargetColor = color;
		
		m_FadeSpeed = speed;
		
		m_FadeTimer = 0.0f;
	}
	#endregion

}
