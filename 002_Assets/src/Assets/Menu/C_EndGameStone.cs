/*
 * Fades in an end-game stone effect. Start hides the particle tints. Each frame after that, a fade
 * value rises by 0.05 per second until it passes 0.75, which takes about 15 seconds; it drives
 * this material's alpha, the particle tints and the light, while the main texture scrolls.
 */
using UnityEngine;

public class C_EndGameStone : MonoBehaviour {

	public static C_EndGameStone m_Instance { get; private set; }

	private float m_Fade;
	private Vector2 m_TexOffset;
	public ParticleSystem[] m_pParticles;
	public Light m_pLight;
	
	void Awake() {
		m_Instance = this;
	}
	
	void Start () {
		m_Fade = 0;
		m_TexOffset = Vector2.zero;
		
		for( int i=0; i < m_pParticles.Length; i++ ) {
			if( m_pParticles[i] != null ) {
				m_pParticles[i].gameObject.renderer.material.SetColor( "_TintColor", new Color( 0,0,0,0 ) );
			}
		}
	}
		
	void Update () {
		
		if( m_Fade < 0.75f ) {
			m_Fade+= 0.05f*Time.deltaTime;
		}
		
		renderer.material.SetColor( "_TintColor", new Color( 1,1,1,m_Fade ) );
		
		m_TexOffset.x+= 0.8f*Time.deltaTime;
		m_TexOffset.y+= 0.1f*Time.deltaTime;
		renderer.material.SetTextureOffset( "_MainTex", m_TexOffset );
		
		for( int i=0; i < m_pParticles.Length; i++ ) {
			if( m_pParticles[i] != null ) {
				m_pParticles[i].gameObject.renderer.material.SetColor( "_TintColor", new Color( m_Fade,m_Fade,m_Fade,m_Fade ) );
			}
		}
		
		// The light follows the fade, so its intensity tops out near 0.75 × 6 = 4.5.
		m_pLight.intensity = m_Fade*6;
	}

}
