/*
 * Turns a mounted rider bot into physics debris when it dies. Detonate runs once: it drops the hat
 * as a timed physics prop, plays a random death sound and replaces the bot with rider and horse
 * ragdoll prefabs. Those ragdolls are posed from the live model and pushed along the bot's heading
 * in proportion to its speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_RiderRagdoll : C_DropsAndDolls
{
	private bool m_hasDetonated = false;
	public GameObject m_HorseRagDollPrefab;
	public GameObject m_pHorseModel;
	
	public GameObject m_HunterRagDollPrefab;
	public GameObject m_pHunterModel;
	
	public GameObject m_pHat;
	
	public List<AudioClip> m_DieSounds = new List<AudioClip>();
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Turns a piece of the model into loose debris: it is moved under the drops parent, given a
	/// rigidbody and a convex collider built from its own mesh, and removed by KillMe after 10 to
	/// 15 seconds.
	/// </summary>
	public void DropWithCollider(GameObject gob)
	{
		gob.transform.parent = _dropsParent;
		gob.AddComponent<Rigidbody>();
		gob.AddComponent<MeshCollider>();
		gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
		// Unity needs a convex mesh collider on a non-kinematic rigidbody.
		gob.GetComponent<MeshCollider>().convex = true;
		gob.AddComponent<KillMe>();
		gob.GetComponent<KillMe>().TimeTilDeath = 10.0f + UnityEngine.Random.Range(0.0f, 5.0f);
	}
	
	
	public void Detonate()
	{
		// The flag makes repeated Detonate calls do nothing after the first.
		if (!m_hasDetonated)
		{
			Debug.Log ("人偶大炮引爆");
			m_hasDetonated = true;
			DropWithCollider(m_pHat);
			// Destroy takes effect at the end of the frame, so transform and components are still
			// read below.
			Destroy(gameObject);
			
			if( m_DieSounds.Count > 0 )
			{
				AudioClip gotClip = m_DieSounds[UnityEngine.Random.Range(0,m_DieSounds.Count)];
				C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", gotClip, transform.position);
			}
			
			// The push starts as the unit forward vector and is scaled by the bot's current speed
			// before being applied at a factor of 100.
			Vector3 vel = transform.forward;
			if( m_HunterRagDollPrefab != null )
			{
				GameObject curBody = Instantiate(m_HunterRagDollPrefab, transform.position, transform.rotation) as GameObject;
				curBody.name = "HorseHunterRagDoll";
				curBody.transform.parent = _ragdollParent;
				// Copying the live pose makes the ragdoll start in the same stance the model had
				// at death.
				CopyTransformsRecurse(m_pHunterModel.transform, curBody.transform);
				vel *= GetComponent<C_BotAICore>().m_CurrentSpeed;
				curBody.transform.Find("hunterRoot/horsePelvis/riderPelvis").rigidbody.AddForce(vel*100);
			}
			if( m_HorseRagDollPrefab != null )
			{
				GameObject curBody = Instantiate(m_HorseRagDollPrefab, transform.position, transform.rotation) as GameObject;
				curBody.name = "HorseRagDoll";
				curBody.transform.parent = _ragdollParent;
				CopyTransformsRecurse(m_pHunterModel.transform, curBody.transform);
				vel *= GetComponent<C_BotAICore>().m_CurrentSpeed;
				curBody.transform.Find("hunterRoot/horsePelvis").rigidbody.AddForce(vel*100);
			}
		}
	}
	
	/// <summary>
	/// Copies world position and rotation from src to dst, then recurses into children matched by
	/// name. Children of dst with no same-named child in src keep their own pose, and src children
	/// must have unique names because Dictionary.Add throws on a duplicate key.
	/// </summary>
	void CopyTransformsRecurse(Transform src, Transform dst) 
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		Dictionary<string, Transform> srcChild = new Dictionary<string, Transform>();
		foreach (Transform child in src) 
			srcChild.Add(child.name, child);
		foreach (Transform curDst in dst)
		{
			Transform curSrc;
			if (srcChild.TryGetValue(curDst.name, out curSrc)) 
				CopyTransformsRecurse(curSrc, curDst);
		}
	}
}
