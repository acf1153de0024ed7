/*
 * Replaces a scarecrow bot with a ragdoll prefab at its pose on the first Detonate call, parenting
 * the ragdoll when a parent is set.
 */
using UnityEngine;

public class C_ScareCrowRagDoll : C_DropsAndDolls
{
	public GameObject m_RagDollPrefab;
	private bool m_hasDetonated = false;

	public void Detonate()
	{
		if (!m_hasDetonated)
		{
			m_hasDetonated = true;
			Destroy(gameObject);
			if( m_RagDollPrefab != null )
			{
				GameObject curBody = Instantiate(m_RagDollPrefab, transform.position, transform.rotation) as GameObject;
				curBody.name = "RaggyDoll";

				if( _ragdollParent != null )
					curBody.transform.parent = _ragdollParent;
			}
		}
	}
}
