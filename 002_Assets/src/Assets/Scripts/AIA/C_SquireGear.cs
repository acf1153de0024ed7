/*
 * Handles the squire's death effects. Detonate runs once: it destroys the squire, plays a random
 * death sound and spawns a ragdoll posed like the live model. DropWithCollider turns a loose part
 * into a short-lived physics object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class C_SquireGear : C_DropsAndDolls
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void SetRandomGear()
	{
	}

	public void DropWithCollider(GameObject gob)
	{
		gob.transform.parent = C_DropsAndDolls._dropsParent;
		gob.AddComponent<Rigidbody>();
		gob.AddComponent<MeshCollider>();
		gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
		// Unity lets a MeshCollider work with a non-kinematic Rigidbody only when it is convex.
		gob.GetComponent<MeshCollider>().convex = true;
		gob.AddComponent<KillMe>();
		// Sets the removal delay to a random 10 to 15 seconds.
		gob.GetComponent<KillMe>().TimeTilDeath = 10f + UnityEngine.Random.Range(0f, 5f);
	}

	public void Detonate()
	{
		if (!this.m_hasDetonated)
		{
			UnityEngine.Debug.Log("人偶大炮引爆");
			this.m_hasDetonated = true;
			// Destroy takes effect at the end of the frame, so the transform and model are still
			// readable below.
			UnityEngine.Object.Destroy(base.gameObject);
			if (this.m_DieSounds.Count >= 1)
			{
				AudioClip clip = this.m_DieSounds[UnityEngine.Random.Range(0, this.m_DieSounds.Count)];
				C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", clip, base.transform.position);
			}
			if (this.m_RagDollPrefab != null)
			{
				GameObject go = UnityEngine.Object.Instantiate(this.m_RagDollPrefab, base.transform.position, base.transform.rotation) as GameObject;
				go.name = "RaggyDoll";
				go.transform.parent = C_DropsAndDolls._ragdollParent;
				// Copies the world pose bone by bone, so the ragdoll starts in the squire's
				// current pose.
				this.CopyTransformsRecurse(this.m_pModel.transform, go.transform);
				Vector3 direction = base.GetComponent<C_BotAICore>().m_DesiredMovementDirection;
				direction.y = 0f;
			}
		}
	}

	private void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		// Children are matched by name. Destination children without a match keep their pose, and
		// two source children with the same name make Dictionary.Add throw an ArgumentException.
		Dictionary<string, Transform> src_children = new Dictionary<string, Transform>();
		foreach (Transform child in src)
		{
			src_children.Add(child.name, child);
		}
		foreach (Transform dst_child in dst)
		{
			Transform src_child;
			if (src_children.TryGetValue(dst_child.name, out src_child))
			{
				this.CopyTransformsRecurse(src_child, dst_child);
			}
		}
	}

	private bool m_hasDetonated;

	public List<AudioClip> m_DieSounds = new List<AudioClip>();

	public GameObject m_RagDollPrefab;

	public GameObject m_pModel;
}
