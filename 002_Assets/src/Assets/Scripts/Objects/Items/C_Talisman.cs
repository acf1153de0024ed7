/*
 * Activates its talisman type for m_EffectDuration through the shared buff manager. It plays its
 * clip and returns false only when activation succeeds; otherwise it returns true.
 */
using UnityEngine;

public class C_Talisman : C_UsableItem {
	
	public int m_TalismanType = 1;
	public float m_EffectDuration = 20.0f;
	
	public AudioClip m_AudioClip;
	
	public override bool Use(Ray ignored, GameObject user){
		
		if(C_TalismanBuffs.m_Instance.ActivateTalisman(m_TalismanType, m_EffectDuration))
		{
			C_AudioLayerManager.PlayClipAtPoint("玩家系统", m_AudioClip, user.transform.position);
			return false;
		}
		
		return true;
	}
		
}
