/*
 * Resolves a bullet as soon as its object starts: one raycast along the object's forward axis, up
 * to Range and limited to ShootableLayerMask, decides the outcome. A miss, or a hit on FiringUser
 * or its direct child, destroys the object. Any other hit sends ReceiveDamage, turns the bullet
 * into a decal attached to the target, pushes a non-kinematic rigidbody, spawns effects under
 * C_Gun._projectileParent and plays an impact sound.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class C_HitscanBullet : MonoBehaviour
{
    
	public GameObject m_ImpactPrefab;
	public GameObject m_DustPrefab;
	public GameObject m_SparkPrefab;
	public GameObject m_DebrisPrefab;
    public GameObject m_BotHitPrefab;

    /// <summary>
    /// Must be set before Start runs; it filters self-hits and is passed as the damage source.
    /// </summary>
    public GameObject FiringUser { get; set; }

    public float Range = 100f;
    public float Force = 100f;
	public float Damage = 10f;
	public float m_SparkFactor = 0.5f;
    /// <summary>
    /// ~0 sets every bit, so by default all layers can be hit.
    /// </summary>
    public LayerMask ShootableLayerMask = ~0;

    public List<AudioClip> m_ImpactSounds = new List<AudioClip>();
    public Vector2 SoundImpactPitch = new Vector2(1f, 1.5f);

    void Start()
    {
        Ray shotDirection = new Ray(transform.position, transform.forward);

        if(God.Settings.DrawGunshots)
        {
            Debug.DrawRay(shotDirection.origin, (shotDirection.direction.normalized * Range), Color.red, .3f);
        }
        RaycastHit hitInfo;

        if (Physics.Raycast(shotDirection, out hitInfo, Range, ShootableLayerMask))
        {
            GameObject recipient = hitInfo.collider.gameObject;
            if (recipient == FiringUser)
            {
                Destroy(gameObject);
                return;
            }

            // Only the immediate parent is checked, so a collider nested two levels under the user
            // is still hit.
            if (recipient.transform.parent != null && recipient.transform.parent.gameObject == FiringUser)
            {
                Destroy(gameObject);
                return;
            }

            var dmgInfo = new C_IncomingDamageInformation(Damage, shotDirection.origin, FiringUser);
            using (var damageSample = new ProfilerSample("Broadcasting ReceiveDamage", FiringUser))
            {
                hitInfo.transform.gameObject.SendMessage("ReceiveDamage", dmgInfo, SendMessageOptions.DontRequireReceiver);
            }

            Vector3 origScale = transform.localScale;

            transform.parent = hitInfo.transform;
            // With the bullet now parented to the hit transform, the hit point in that transform's
            // local space places the decal at the impact.
            transform.localPosition = hitInfo.transform.InverseTransformPoint(hitInfo.point);
            transform.rotation = Quaternion.LookRotation(hitInfo.normal);

            // On an unscaled parent the decal gets a random spin about its facing axis; on a
            // scaled parent it is detached, given back the scale recorded before parenting, and
            // reattached so Unity recomputes its local scale.
            if (hitInfo.transform.lossyScale == Vector3.one)
                transform.Rotate(Vector3.forward, Random.Range(0, 360), Space.Self);
            else
            {
                transform.parent = null;
                transform.localScale = origScale;
                transform.parent = hitInfo.transform;
            }

            vp_DecalManager.Add(gameObject);

            using (var physicsSample = new ProfilerSample("Applying physics", FiringUser))
            {
                // Try and find an rigidbody component and add force to it.
                Rigidbody recipientBody = hitInfo.collider.attachedRigidbody;
                if (recipientBody != null && !recipientBody.isKinematic)
                {
                    // Force acts along the shot direction at the impact point, so off-centre hits
                    // also add torque.
                    Vector3 forceVector = shotDirection.direction * Force;
                    recipientBody.AddForceAtPosition(forceVector, hitInfo.point);
                }
            }

            using (var effectsSample = new ProfilerSample("生成效果", FiringUser))
            {
                // Instantiate effects.
                if (m_ImpactPrefab != null)
                {
                    GameObject impact = Instantiate(m_ImpactPrefab, transform.position, transform.rotation) as GameObject;
                    impact.transform.parent = C_Gun._projectileParent;
                }

                if (m_DustPrefab != null)
                {
                    GameObject dust = Instantiate(m_DustPrefab, transform.position, transform.rotation) as GameObject;
                    dust.transform.parent = C_Gun._projectileParent;
                }

                // With m_SparkFactor 0.5, Random.value falls below it about half the time.
                if (m_SparkPrefab != null && Random.value < m_SparkFactor)
                {
                    GameObject spark = Instantiate(m_SparkPrefab, transform.position, transform.rotation) as GameObject;
                    spark.transform.parent = C_Gun._projectileParent;
                }

                if (m_DebrisPrefab != null)
                {
                    GameObject debris = Instantiate(m_DebrisPrefab, transform.position, transform.rotation) as GameObject;
                    debris.transform.parent = C_Gun._projectileParent;
                }

                // Layers 14 and 16 get an extra prefab parented to the hit collider rather than
                // the shared projectile parent, so it moves with the target.
                if (hitInfo.collider.gameObject.layer == 16 || hitInfo.collider.gameObject.layer == 14)
                {
                    if (m_BotHitPrefab != null)
                    {
                        GameObject thatPrefab = Instantiate(m_BotHitPrefab, transform.position, transform.rotation) as GameObject;
                        thatPrefab.transform.parent = hitInfo.collider.transform;
                    }
                }
            }

            // Create a sound effect if needed.
            if (m_ImpactSounds.Count > 0)
            {
                this.audio.playOnAwake = false;
                this.audio.minDistance = 3f;
                this.audio.maxDistance = 50f;
                this.audio.dopplerLevel = 0;
                // Pitch is drawn between SoundImpactPitch.x and .y, 1 to 1.5 by default.
                this.audio.pitch = Random.Range(SoundImpactPitch.x, SoundImpactPitch.y);
                this.audio.PlayOneShot(m_ImpactSounds[Random.Range(0, m_ImpactSounds.Count)]);
            }



        }
        else
        {
            Destroy(gameObject);
        }
    }
}
