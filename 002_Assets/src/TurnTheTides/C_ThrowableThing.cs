/*
 * Drives a thrown physics object from launch to removal. Start gives the rigidbody one impulse and
 * one spin. Each collision plays a bounce clip and sends a sound to AI listeners. After
 * LifetimeInSeconds, Detonate removes the object, and an explosive one first pushes and damages
 * everything within expPhysradius.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class C_ThrowableThing : MonoBehaviour
{
    public Vector3 InitialForce = new Vector3(0, 0.1f, 1);
    public float LifetimeInSeconds = 5.0f;
    public float BroadcastBounceVolume = 15.0f;

    public bool isExplosive;
    public ParticleSystem Explosion;
    public AudioClip ExplosionSFX;

    public List<AudioClip> BounceSounds = new List<AudioClip>();

    public float expAIVolume = 10;
    public float expPhysradius = 5.0f;
    public float expPhyspower = 10.0f;
    public float expDamage = 10.0f;

    // Use this for initialization
    void Start()
    {
        // The same InitialForce vector is used in local space for both the push and the spin.
        GetComponent<Rigidbody>().AddRelativeForce(InitialForce, ForceMode.Impulse);
        GetComponent<Rigidbody>().AddRelativeTorque(InitialForce, ForceMode.Impulse);

        // A lifetime of zero or less starts no timer, so the object stays until something else
        // removes it.
        if (LifetimeInSeconds > 0)
        {
            StartCoroutine(DestroyAfterTime(LifetimeInSeconds));
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        Vector3 ContactPoint = collision.contacts[0].point;

        // The index is only used when at least one clip exists, and the pitch varies from 0.8 to
        // 1.2 so repeated bounces sound different.
        int index = UnityEngine.Random.Range(0, BounceSounds.Count);

        if (BounceSounds.Count > 0)
        {
            audio.clip = BounceSounds[index];
            audio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            audio.Play();
        }

        //BroadcastBounceVolume
        C_AudioBroadcaster.MakeSound(gameObject, ContactPoint, BroadcastBounceVolume);
    }

    IEnumerator DestroyAfterTime(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        Detonate();
    }

    void Detonate()
    {
        if (isExplosive)
        {
            ParticleSystem clone = Instantiate(Explosion, transform.position, transform.rotation) as ParticleSystem;

            C_AudioBroadcaster.MakeSound(gameObject, transform.position, expAIVolume);

            Vector3 explosionPos = transform.position;
            // Each collider in the sphere is handled separately, so an object with two colliders
            // in range receives ReceiveDamage twice.
            Collider[] colliders = Physics.OverlapSphere(explosionPos, expPhysradius);
            foreach (Collider hit in colliders)
            {
                // Only colliders with a rigidbody are pushed, with an upward modifier of 3, but
                // every collider's object is sent damage.
                if (hit && hit.rigidbody)
                    hit.rigidbody.AddExplosionForce(expPhyspower, explosionPos, expPhysradius, 3.0F);

                GameObject origin = null;
                // Damage is credited to the player singleton, whoever threw the object.
                origin = C_FPSPlayer.m_Instance.transform.gameObject;
                C_IncomingDamageInformation damageInfo = new C_IncomingDamageInformation(expDamage, transform.position, origin);

                hit.gameObject.BroadcastMessage("ReceiveDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Runs for explosive and non-explosive objects alike.
        Destroy(this.gameObject);
    }
}
