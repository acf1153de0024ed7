/*
 * Plays its clip at the user and broadcasts an AI-audible sound of m_AISoundVol from there.
 * Further uses are ignored until the clip's length has passed, and Use always returns true.
 */
using UnityEngine;

public class C_NoiseMaker : C_UsableItem {
	
	public AudioClip m_AudioClip;
	public float m_AISoundVol;
	public float m_ReadyTime;
	
	
	public override bool Use(Ray ignored, GameObject user){
		
		if(Time.time < m_ReadyTime)
		{
			return true;
		}
		
		C_AudioLayerManager.PlayClipAtPoint("世界杂项", m_AudioClip, user.transform.position);
		m_ReadyTime = Time.time + m_AudioClip.length;
		
		
		C_AudioBroadcaster.MakeSound(user, user.transform.position, m_AISoundVol, 0);
		
		return true;
	}
		
}
