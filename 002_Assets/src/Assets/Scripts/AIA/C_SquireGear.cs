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
		gob.GetComponent<MeshCollider>().convex = true;
		gob.AddComponent<KillMe>();
		gob.GetComponent<KillMe>().TimeTilDeath = 10f + UnityEngine.Random.Range(0f, 5f);
	}

	public void Detonate()
	{
		if (!this.m_hasDetonated)
		{
			UnityEngine.Debug.Log("人偶大炮引爆");
			this.m_hasDetonated = true;
			UnityEngine.Object.Destroy(base.gameObject);
			if (this.m_DieSounds.Count >= 1)
			{
				AudioClip clip = this.m_DieSounds[UnityEngine.Random.Range(0, this.m_DieSounds.Count)];
				C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", clip, base.transform.position);
			}
			if (this.m_RagDollPrefab != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(this.m_RagDollPrefab, base.transform.position, base.transform.rotation) as GameObject;
				gameObject.name = "RaggyDoll";
				gameObject.transform.parent = C_DropsAndDolls._ragdollParent;
				this.CopyTransformsRecurse(this.m_pModel.transform, gameObject.transform);
				Vector3 desiredMovementDirection = base.GetComponent<C_BotAICore>().m_DesiredMovementDirection;
				desiredMovementDirection.y = 0f;
			}
		}
	}

	private void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		Dictionary<string, Transform> dictionary = new Dictionary<string, Transform>();
		foreach (object obj in src)
		{
			Transform transform = (Transform)obj;
			dictionary.Add(transform.name, transform);
		}
		foreach (object obj2 in dst)
		{
			Transform transform2 = (Transform)obj2;
			Transform src2;
			if (dictionary.TryGetValue(transform2.name, out src2))
			{
				this.CopyTransformsRecurse(src2, transform2);
			}
		}
	}

	private bool m_hasDetonated;

	public List<AudioClip> m_DieSounds = new List<AudioClip>();

	public GameObject m_RagDollPrefab;

	public GameObject m_pModel;
}
