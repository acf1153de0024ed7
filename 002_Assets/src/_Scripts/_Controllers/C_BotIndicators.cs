using UnityEngine;

/// <summary>
/// Keeps a fixed pool of indicator sprites and, each frame, places them over characters near the
/// player through the UI camera.
/// </summary>
public class C_BotIndicators : MonoBehaviour 
{
	public Camera m_pFPSCam;
	public Camera m_pUICam;
	public GameObject m_pIndicatorSpritePrefab;
	public GameObject[] m_pSprites;
	public UIStateToggleBtn[] m_pSpriteToggles;
	public bool m_ShowSprites = false;
	public bool m_HasRemovedCollider;
	public int m_MaxNumSprites = 10;
	public float m_MaxRange = 100.0f;
	public float m_ScaleMultiplier = 1.0f;
	
	public static C_BotIndicators m_Instance { get; private set; }

	void Awake()
	{
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		MakeSprites();
	}
	
	/// <summary>
	/// Sizes both arrays from m_MaxNumSprites once. Every loop reads that field again, so it must
	/// not change after Start.
	/// </summary>
	void MakeSprites()
	{
		m_pSprites = new GameObject[m_MaxNumSprites];
		m_pSpriteToggles = new UIStateToggleBtn[m_MaxNumSprites];

		for ( int i = 0; i < m_MaxNumSprites; i++ )
		{
			GameObject go = Instantiate( 
				                 m_pIndicatorSpritePrefab, 
				                 new Vector3(0.0f,0.0f,0.5f), 
				                 Quaternion.identity ) as GameObject;
			
			// Parented to this object, so the pool is destroyed along with it.
			go.transform.parent = transform;
			
			m_pSprites[i] = go;
			m_pSpriteToggles[i] = go.GetComponent<UIStateToggleBtn>();
			m_pSpriteToggles[i].renderer.enabled = false;
		}
		
		m_HasRemovedCollider = false;
	}
	
	public void HideSprites()
	{
		for ( int i = 0; i < m_MaxNumSprites; i++ )
		{
			m_pSpriteToggles[i].renderer.enabled = false;
		}
		
		m_ShowSprites = false;
	}
	
	public void ShowSprites()
	{
		for ( int i = 0; i < m_MaxNumSprites; i++ )
		{
			m_pSpriteToggles[i].renderer.enabled = true;
		}
		
		m_ShowSprites = true;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		// Runs only on the first LateUpdate. It strips the prefab's BoxCollider from every pooled
		// sprite.
		if ( m_HasRemovedCollider == false )
		{
			for ( int i = 0; i < m_MaxNumSprites; i++ )
			{
				Destroy( 
					m_pSprites[i].GetComponent<BoxCollider>() 
					);
			}
			m_HasRemovedCollider = true;
		}
		
		if ( m_ShowSprites == false )
		{
			return;
		}
		
		// Hide the whole pool first, so sprites not reused this frame stay hidden.
		for ( int i = 0; i < m_MaxNumSprites; i++ )
		{
			m_pSpriteToggles[i].renderer.enabled = false;
		}
		
		
		int displayed = 0;
		foreach ( C_Character cc in C_Character.C_CharacterList.Characters ) 
		{
			// Skips the character this component is attached to.
			if ( cc.gameObject == gameObject )
				continue;
			
			// Once every pooled sprite is in use, the remaining characters get no marker.
			if ( displayed >= m_MaxNumSprites )
				break;
			
			if ( cc.m_StateIndicatorPos != null ) 
			{
				// Range is measured from the player's transform, not from the camera.
				float d = Vector3.Distance( 
					cc.m_StateIndicatorPos.position, 
					C_FPSPlayer.m_Instance.transform.position );
				
				if ( d < m_MaxRange )
				{
					DisplayMarker( cc.m_StateIndicatorPos, cc, displayed );
					
					displayed++;
				}
			}
		}
	}
	
	// Gets the screen position of the marker
	// Converts that to ray so we can use cameras to position hud
	// Sets position of hud in front of camera, Inline with ray
	void DisplayMarker( Transform Ctransform, C_Character character, int spriteIndex )
	{
		Vector3 thisPos = Ctransform.position; 
		
		// scale the distance so that it is always the same size as the ray shot
		float d = Vector3.Distance( thisPos, 
		                           C_FPSPlayer.m_Instance.transform.position );
		    
		Vector3 fwd = thisPos - C_FPSPlayer.m_Instance.transform.position;
		
		Vector3 fwdVector = C_FPSPlayer.m_Instance.transform.position;
			
		fwdVector += m_pFPSCam.transform.forward * d;
		
		Vector3 fwdVector2 = fwdVector;
		
		fwdVector2.y += 1;
		
		fwdVector = m_pFPSCam.WorldToViewportPoint( fwdVector );
		fwdVector2 = m_pFPSCam.WorldToViewportPoint( fwdVector2 );
		
		// Viewport height of a one-unit vertical step at the marker's distance straight ahead, so
		// markers shrink with distance. The sign comes out negative and is made positive below.
		float baseScale = ( fwdVector.y - fwdVector2.y );
		
		baseScale *= m_ScaleMultiplier;
		
		thisPos.y += 0.75f;
		
		Vector3 monsterPos = m_pFPSCam.WorldToViewportPoint(  thisPos );
		
		// Determine if monster is to be displayed on left of screen, or right
		Vector3 dva = thisPos - C_FPSPlayer.m_Instance.transform.position;
		float angle = Vector3.Angle( dva, C_FPSPlayer.m_Instance.transform.forward );
		
		// Above 90 degrees the target is behind the player. Viewport x is mirrored, pushed out
		// toward a side and snapped to the top edge.
		if ( angle > 90.0f )
		{
			monsterPos.x = 1.0f - monsterPos.x;
		
			Vector2 tPos = new Vector2( monsterPos.x, monsterPos.y );
		
			monsterPos = new Vector3( 0.5f, 0.5f );
		
			//So we cross over without walking on the player
			monsterPos.y += tPos.y;
		
			// Example: tPos (0.3, 0.4) normalizes to (0.6, 0.8), which gives x = 1.1. The clamp
			// below then pulls it back to 0.98.
			tPos.Normalize();
		
			// How far from screen edge when snapped
			tPos *= 1.0f;
		
			monsterPos.x += tPos.x;
		
			monsterPos.y = 0.98f;
		}
		
		if ( baseScale < 0.0f )
		{
			baseScale *= -1;
		}
		
		// Caps the marker at twice the prefab size when the target is very close.
		if ( baseScale > 2.0f )
		{
			baseScale = 2.0f;
		}
		
		// Scaling
		m_pSprites[spriteIndex].transform.localScale = 
					new Vector3( 
						baseScale,
						baseScale,
						baseScale ); 
		
		// Clamp Ui to screen edges
		if ( monsterPos.x < 0.02f )
		{
			monsterPos.x = 0.02f;
		}
		else if ( monsterPos.x > 0.99f )
		{
			monsterPos.x = 0.98f;
		}
		
		if ( monsterPos.y < 0.02f )
		{
			monsterPos.y = 0.02f;
		}
		else if ( monsterPos.y > 0.98f )
		{
			monsterPos.y = 0.98f;
		}

		monsterPos = m_pUICam.ViewportToWorldPoint( monsterPos );
		
		// Fixed depth in front of the UI camera, matching the z used when the pool was spawned.
		monsterPos.z = 0.5f;
		
		// Position in world for UI camera
		m_pSprites[spriteIndex].transform.position = monsterPos;
		
		// show it
		m_pSprites[spriteIndex].renderer.enabled = true;
		
		// Set the state
		m_pSpriteToggles[spriteIndex].SetState(character.m_StateIndicator);
	}
}
