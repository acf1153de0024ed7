using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class handles the effect of an axe swing's collider
/// when it next touches something in the scene.
/// </summary>
public class C_AxeCollider : MonoBehaviour
{
    public UnityEngine.Ray m_ShotDirection;
    public GameObject m_User;

    //  Variables
    public List<AudioClip> m_ImpactSounds = new List<AudioClip>();

    public float m_Damage = 10.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Init must be called before the first trigger contact. The ray origin becomes the damage
    /// source, and the user is the one object the swing ignores.
    /// </summary>
    public void Init(Ray shotDirection, GameObject user)
    {
        m_ShotDirection = shotDirection;
        m_User = user;
    }

    /// <summary>
    /// Helper function to let the collider know it hit something.  This can
    /// be a button, a lever, another character, etc.
    /// </summary>
    /// <param name="other">Collider that was touched.</param>
    void OnTriggerStay(Collider other)
    {        
        //If I hit myself, bail out
        if (other.gameObject == m_User)
        {
            // This returns without destroying, so the swing can still hit something else while it
            // overlaps its own wielder. Any other contact damages once and then destroys the
            // swing.
            return;
        }

        //Create damage info
        C_IncomingDamageInformation damageInfo = new C_IncomingDamageInformation(m_Damage, m_ShotDirection.origin, m_User);

        //Send damage to the object that was just hit
        other.gameObject.BroadcastMessage("ReceiveDamage", damageInfo, SendMessageOptions.DontRequireReceiver);

        //If there is an impact sound, play it here
        if (m_ImpactSounds.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index always falls within
            // the list.
            C_AudioLayerManager.PlayClipAtPoint("玩家装备", m_ImpactSounds[UnityEngine.Random.Range(0, m_ImpactSounds.Count)], transform.position);
        }

        //Done.  Destroy this game object.
        GameObject.Destroy(gameObject);
    }
}
