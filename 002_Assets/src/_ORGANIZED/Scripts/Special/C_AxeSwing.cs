/*
 * Delivers an axe hit after a delay: StartSwing starts a coroutine that waits, then damages
 * everything inside a sphere in front of the player camera. The user, colliders named HeadCollider
 * or P_Terrain, and every target while C_TrappedMonitor reports m_ByDog are skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_AxeSwing : MonoBehaviour
{
    public float m_AxeColliderSize;
    public float m_AxeEdgeDist = 3;
    public float m_Damage = 10;

    public List<AudioClip> m_ImpactSounds = new List<AudioClip>();
    public float ImpactAIVolume = 10f;
    
    void Start ()
    {

	}
	
	void Update ()
    {
	
	}

    public void StartSwing(Ray shotDirection, GameObject user, float ShotDelayTime)
    {
        StartCoroutine(WaitToSwing(shotDirection, user, ShotDelayTime)); 
    }

    IEnumerator WaitToSwing(Ray shotDirection, GameObject user, float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector3 shotOrigin = C_FPSPlayer.m_Instance.transform.position;
        // The sphere centre is the player's position moved m_AxeEdgeDist units along the camera's
        // forward; with 3, it sits 3 units ahead.
        shotOrigin += C_FPSPlayer.m_Instance.m_pvp_FPSCamera.transform.forward.normalized * m_AxeEdgeDist;

        Collider[] hitColliders = Physics.OverlapSphere(shotOrigin, m_AxeColliderSize);
        for (int i = 0; i < hitColliders.Length; i++) 
        {
            if (hitColliders[i].gameObject != user && hitColliders[i].gameObject.name != "HeadCollider" && hitColliders[i].gameObject.name != "P_Terrain" && !C_TrappedMonitor.m_Instance.m_ByDog)
            {
                // The damage origin is the swing ray's origin, not the sphere centre.
                C_IncomingDamageInformation dmgInfo = new C_IncomingDamageInformation(m_Damage, shotDirection.origin, user);
                hitColliders[i].gameObject.SendMessage("ReceiveDamage", dmgInfo, SendMessageOptions.DontRequireReceiver);
                Debug.Log("斧头击中" + hitColliders[i].gameObject.name);

                // spawn clips
                if(m_ImpactSounds.Count > 0)
                {
                    // Sound and AI noise are emitted once per damaged collider, so a swing
                    // touching several colliders plays several sounds.
                    C_AudioLayerManager.PlayClipAtPoint("玩家装备", m_ImpactSounds[UnityEngine.Random.Range(0, m_ImpactSounds.Count)], shotOrigin);
                    C_AudioBroadcaster.MakeSound(this.gameObject, shotOrigin, ImpactAIVolume, 0); 
                }
            }
        }
    }
}
