/*
 * Forwards damage that reaches this head collider to its parent object, multiplied by
 * m_HeadShotMultiplier, unless global settings block damage. Each frame it copies the tracked head
 * transform's position and local rotation.
 */
using UnityEngine;

public class C_HeadCollider : MonoBehaviour {

	public Transform m_pHeadTransform;

	public GameObject m_pParentObject;

	public float m_HeadShotMultiplier = 1.5f;

	void Start ()
	{
		// This needs a parent transform. On a root object, transform.parent is null and this line
		// throws.
		m_pParentObject = transform.parent.gameObject;
	}

	public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
	{
		if (God.Settings.NoDamage)
		{
			// Do nothing.
			return;
		}

		if (God.Settings.NoPlayerDamage && System.Object.ReferenceEquals(gameObject, God.Settings.PlayerGameObject))
		{
			// Do nothing.
			return;
		}

		damageInfo.DamageAmount *= m_HeadShotMultiplier;

		m_pParentObject.SendMessage("ReceiveDamage", damageInfo);
	}

	// Update is called once per frame
	void Update () {

		transform.position = m_pHeadTransform.position;

		transform.localEulerAngles = m_pHeadTransform.localEulerAngles;
	}
}
