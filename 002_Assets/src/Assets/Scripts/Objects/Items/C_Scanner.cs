/*
 * Handheld scanner whose screen sprite points toward the nearest piece reported by the progress
 * manager. Fire toggles it while the FPS player is enabled. While it is on, each frame the bearing
 * relative to the player's yaw becomes a horizontal texture offset, and distance drives the pulse
 * height, the audio clip and its pitch. It also broadcasts a sound to AI at most once per second,
 * and enabling or disabling the component switches it off.
 */
using System;
using UnityEngine;

public class C_Scanner : MonoBehaviour {
	
	
	private GameObject m_pSprite;
	private GameObject m_pPlayer;
	public float m_TexOffsetY;
	public float m_MaxRange = 500.0f;
	public float m_ScaleY = 1.0f;
	public float m_RangeDivs;
	public float m_AngleRange = 180.0f;
	
	public AudioClip m_NoSignalClip;
	public AudioClip m_HasSignalClip;
	
	public bool m_IsEnabled;
	public bool m_IsScannerOn;
	
	public float m_AIPulse;
	public float m_AISoundVol = 80.0f;
	
	// Use this for initialization
	void Start () {
		m_pSprite = transform.Find("ScannerScreen").gameObject;
		m_pPlayer = GameObject.Find("P_PlayerSystem");
		m_RangeDivs = m_MaxRange/4;
		
		audio.Stop();
		
		// Shows m_AngleRange of 360 degrees horizontally, so 180 shows half the texture, and one
		// eighth vertically, selecting one of eight rows.
		float lXDiv = m_AngleRange/360.0f;
		m_pSprite.renderer.material.SetTextureScale("_MainTex", new Vector2(lXDiv,0.125f));
	}
	
	void OnEnable(){
		m_IsEnabled = true;
		ToggleOff();
	}
	
	void OnDisable(){
		m_IsEnabled = false;
		ToggleOff();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!m_IsEnabled)
		{
			return;
		}
		
		if(cInput.GetKeyDown("Fire") && C_FPSPlayer.m_Instance.enabled)
		{	
			if(!m_IsScannerOn){
				ToggleOn();
			}
			else{
				ToggleOff();
			}
		}
		
		if(!m_IsScannerOn)
		{
			m_pSprite.transform.localScale = new Vector3(0,0,0);
			return;
		}
		
		Vector3 lPosition = new Vector3(500,0,500);
		
		if(C_ProgressManager.m_Instance != null)
		{	
			
			lPosition = C_ProgressManager.m_Instance.ReturnNearestPeice(m_pPlayer.transform.position);
		
		
			// A zero result counts as nothing found and is replaced by a far point. With the
			// default range, distance then exceeds it and the no-signal branch runs.
			if(lPosition == Vector3.zero)
			{
				lPosition = new Vector3(-1000,1000,-1000);
			}
		}
		
		Vector3 pPos = new Vector3(m_pPlayer.transform.position.x, 0, m_pPlayer.transform.position.z);
		
		// Bearing to the target in radians, measured from world +z toward +x; a target straight
		// along +x gives PI/2.
		float newAngle = Mathf.Atan2(lPosition.x - m_pPlayer.transform.position.x, lPosition.z - m_pPlayer.transform.position.z);
		
		float yaw = m_pPlayer.transform.eulerAngles.y;
		
		yaw*=Mathf.Deg2Rad;
		// Yaw is wrapped into -PI..PI, and the relative angle is wrapped again after subtracting
		// it. For example, yaw 350 degrees becomes -10, so a target at bearing 0 ends up at +10
		// degrees.
		if(yaw>Mathf.PI)
			yaw -= Mathf.PI*2;
		
		newAngle-=yaw;
		
		if (newAngle > Mathf.PI)
        	newAngle -= Mathf.PI * 2;
    	else if (newAngle < -Mathf.PI)
        	newAngle += Mathf.PI * 2;
		
		// One full turn equals one texture width, and the sign is flipped, so a relative angle of
		// PI/2 gives offset -0.25.
		float texCoord = newAngle;
		texCoord /= (Mathf.PI*2);
		texCoord*=-1;
		
		m_ScaleY = 0.01f;
		
		float distance = Vector3.Distance(lPosition, pPos);
			
		if(distance > m_MaxRange)
		{	m_TexOffsetY = 0;
			
			audio.clip = m_NoSignalClip;
			if(!audio.isPlaying)
			{audio.Play();}
			audio.pitch = 1.0f;
		}
		else{
			
			// Picks row 1-6 of 8 (integer Range excludes 7), scaled by 0.125; row 0 is used only
			// when out of range.
			m_TexOffsetY = UnityEngine.Random.Range(1, 7);
			m_TexOffsetY *= 0.125f;
			
			
			
			audio.clip = m_HasSignalClip;
			if(!audio.isPlaying)
			{audio.Play();}
			
			// Closeness runs from 0 at max range to 1 at the target. Pitch goes from 1 to 2, and
			// height gains up to 0.1. For example, 250 of 500 gives sc 0.5, pitch 1.5 and height
			// 0.01+0.05.
			float sc = (float)distance / m_MaxRange;
            sc = 1.0f - sc;
			audio.pitch = 1.0f+ sc;
			if(sc<0f)
			{
				sc = 0;
			}
			
			m_ScaleY+= sc*0.1f;   
		}
			// A small sine wobble at 4 radians per second is applied in both the signal and
			// no-signal cases.
			m_ScaleY-=0.01f*Mathf.Sin(Time.time*4);
		
			Vector2 newTextOffset = new Vector2(texCoord, m_TexOffsetY);
			m_pSprite.renderer.material.SetTextureOffset("_MainTex", newTextOffset);
		
		m_pSprite.transform.localScale = new Vector3(0.25f, m_ScaleY, 1);
		
		// Limits the AI sound broadcast to once per second while the scanner is on.
		if(Time.time < m_AIPulse){
			return;
		}
		
		m_AIPulse = Time.time+1;
		C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_AISoundVol, 0);
			
	}//end update
		
	void ToggleOn(){
		m_IsScannerOn = true;
		audio.Play();
	}
	
	void ToggleOff(){
		m_IsScannerOn = false;
		audio.Stop();
	}
	
}
