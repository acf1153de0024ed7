/*
 * Fires a throwable projectile from an equippable item and keeps the item's equippable state
 * matched to the player's ammo. Each frame Update asks C_PlayerEquipmentController how many
 * m_AmmoName items remain. When the count reaches zero, Update marks the item unequippable and
 * switches the player to no weapon if it was held. Use spawns ProjectilePrefab under one shared
 * "__Projectiles" transform. The _isBetweenShots flag links Use, CanUse and the FinishShooting
 * coroutine, so CanUse refuses until SecondsBetweenShots has passed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(C_EquippableItem))]

public class C_ThrowObject : C_UsableItem
{
    public float SecondsBetweenShots = 1.0f;
    public string m_AmmoName;
    public AudioClip ShotSound;
    public GameObject ProjectilePrefab;
    
    /// <summary>
    /// _isBetweenShots is set by Use and cleared only by FinishShooting.
    /// </summary>
    private vp_FPSShooter _shooter;
    private C_EquippableItem _equippableItem;
    private bool _isBetweenShots = false;

    private static object _syncRoot = new object();
    /// <summary>
    /// This is static, so every instance parents its projectiles to the same scene object.
    /// </summary>
    internal static Transform _projectileParent;

    // Use this for initialization
    private void Awake()
    {
        if (null == _projectileParent)
        {
            // The null check runs again inside the lock, so only one "__Projectiles" object is
            // created even if two callers pass the outer check together.
            lock (_syncRoot)
            {
                if (null == _projectileParent)
                {
                    _projectileParent = new GameObject("__Projectiles").transform;
                }
            }
        }
    }

    private void Start()
    {
        _equippableItem = GetComponent<C_EquippableItem>();
    }

    public void Update()
    {

        // if we can't see the player equipment, bail out
        if (null == C_PlayerEquipmentController.m_Instance)
        {
            return;
        }

        // Passing false only asks for the count. A positive result means at least one throw is
        // available.
        if (0 < C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, false))
        {
            _equippableItem.m_CurrentlyEquippable = true;
        }
        else
        {
            // Unequipping first keeps the player from holding an item that has just been marked
            // unusable.
            if (_equippableItem.m_IsEquipped)
            {
                C_PlayerEquipmentController.m_Instance.TryEquipNoWeapon();
            }
            _equippableItem.m_CurrentlyEquippable = false;

        }


    }

    void HideWeapon()
    {
    }

    public override bool CanUse(Ray usePosition)
    {
        // we were just in the action of throwing one of these, just skip to
        // be safe
        if (_isBetweenShots)
        {
            return false;
        }
        

        return true;
    }

    public override bool Use(Ray usePosition, GameObject user)
    {
        using (new ProfilerSample("Gun.Use()", user))
        {
            _isBetweenShots = true;
            bool bDidAmmo = true;

            // The true call comes only after a positive count check.
            if (0 < C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, false))
            {
                C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, true);
                MakeGunshotSound(usePosition.origin, user);
                ThrowObject(usePosition, user);
                StartCoroutine(FinishShooting());
            }

            // This returns true whether or not anything was thrown.
            return true;
        }
    }

    void IsThereAmmo()
    {
        
    }


    private void MakeGunshotSound(Vector3 position, GameObject user)
    {
        if (ShotSound != null)
        {
            // The clip plays on the AudioSource of the user's child named "FPSCamera", so the user
            // must have that child.
            AudioSource source = user.transform.Find("FPSCamera").GetComponent<AudioSource>();
            source.clip = ShotSound;
            source.Play();
        }
    }

    void ThrowObject(Ray shotDirection, GameObject user)
    {
        // Spawning half a unit along the normalised aim keeps the projectile just ahead of the ray
        // origin. An origin of (0,1,0) aimed along (0,0,2) spawns at (0,1,0.5).
        Vector3 pos = shotDirection.origin + shotDirection.direction.normalized * 0.5f;
        GameObject newBullet = GameObject.Instantiate(ProjectilePrefab, pos, Quaternion.LookRotation(shotDirection.direction)) as GameObject;
        newBullet.transform.parent = _projectileParent;
    }

    private IEnumerator FinishShooting()
    {
        // Clearing the flag only after the wait is what spaces out throws.
        yield return new WaitForSeconds(SecondsBetweenShots);
        _isBetweenShots = false;
    }
}
