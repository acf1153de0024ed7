/*
 * Places copies of a prefab on the surface the user aims at, as long as the player holds the named
 * ammo item. Update keeps the item equippable only while ammo exists and unequips it when ammo
 * runs out. Use raycasts up to 8 units, spawns the prefab, consumes one ammo item and plays the
 * sound, then CanUse blocks reuse until SecondsBetweenShots has passed. Every spawned object is
 * parented under one shared __Projectiles object.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(C_EquippableItem))]
public class C_PlaceObject : C_UsableItem {
	
	public string m_AmmoName;
	public AudioClip ShotSound;
	public float SecondsBetweenShots = 1.0f;
	public GameObject ProjectilePrefab;
	
	
	private vp_FPSShooter _shooter;
	private C_EquippableItem _equippableItem;
	private bool _isBetweenShots;
	/// <summary>
	/// Shared by all instances and created by whichever Awake runs first.
	/// </summary>
	internal static Transform _projectileParent;
	
	private static object _syncRoot = new object();	
	
	void Awake()
	{
		if (_projectileParent == null)
		{
			lock(_syncRoot)
			{
				if(_projectileParent == null)
				{
					GameObject go = new GameObject("__Projectiles");
					_projectileParent = go.transform;
				}
			}
		}
	}
	
	private void Start()
	{
		_equippableItem = GetComponent<C_EquippableItem>();
	}
	
	// Update is called once per frame
	
	public void Update () {
		
		// Called with false here and at the start of Use to test for ammo, and with true only
		// after a successful placement.
		if(C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, false)>0)
		{
			_equippableItem.m_CurrentlyEquippable = true;
		}
		else{
			if(_equippableItem.m_IsEquipped)
			{
				C_PlayerEquipmentController.m_Instance.TryEquipNoWeapon();
			}
			_equippableItem.m_CurrentlyEquippable = false;
		}
		
	}
	
	private void HideWeapon()
	{
	}
	
	public override bool CanUse(Ray usePosition)
	{
		if(_isBetweenShots)
		{
			return false;
		}
		
		return true;
	}
		
	
	public override bool Use(Ray usePosition, GameObject user){
			
		// Returns true whether or not anything was placed.
		using(new ProfilerSample("Gun.Use()", user)){
			
			if(C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, false)>0)
			{
				if(PlaceObject(usePosition, user))
				{
					// Set before the coroutine starts so CanUse rejects further uses until
					// FinishShooting clears the flag.
					_isBetweenShots = true;
					C_PlayerEquipmentController.m_Instance.CheckReplaceSingleAmmoItem(m_AmmoName, true);
					
					MakeGunshotSound(usePosition.origin, user);
					StartCoroutine(FinishShooting());	
				}
			}
			return true;
		}

	}
	
	
	
	
	private void IsThereAmmo()
	{
		
	}
	
	private void MakeGunshotSound(Vector3 position, GameObject user)
	{
		if(ShotSound != null)
		{
			AudioSource ReceivingAudioSource = user.transform.Find("FPSCamera").GetComponent<AudioSource>();
			ReceivingAudioSource.clip = ShotSound;
			ReceivingAudioSource.Play();
		}
	}
	
	private bool PlaceObject(Ray shotDirection, GameObject user)
	{
		Vector3 pos = shotDirection.origin;
		
		Ray newRay;
		newRay = new Ray();
		
		RaycastHit hit;
		hit= new RaycastHit();
		newRay.origin = pos;
		newRay.direction = shotDirection.direction;
		
		if(Physics.Raycast(newRay, out hit, 8.0f)) {
			Vector3 lNormal = hit.normal;
			// The spawn point is lifted 0.75 units along the hit surface's normal.
			lNormal*=0.75f;
			
			Debug.Log ("PlacObject has ray hit"+hit.transform.name);
			
			GameObject prefabInstance	= Instantiate (ProjectilePrefab, hit.point+lNormal, Quaternion.identity) as GameObject;
			
			// Each placed object gets a random yaw from 0 to 359 degrees (integer Range excludes
			// 360).
			prefabInstance.transform.eulerAngles = new Vector3(0,UnityEngine.Random.Range(0,360),0);
			prefabInstance.transform.parent = _projectileParent;
			
			// Man traps are renamed without the "(Clone)" suffix because C_Pliers finds them by
			// the exact name P_ManTrap. The trap's owner is set to 0.
			if(ProjectilePrefab.name == "P_ManTrap"){
				prefabInstance.name = "P_ManTrap";
				prefabInstance.GetComponent<C_ManTrap>().m_Owner = 0;
			}
			
			return true;
			
		}
		return false;
		
	}
	
	IEnumerator FinishShooting()
	{
		yield return new WaitForSeconds(SecondsBetweenShots);
		_isBetweenShots = false;
	}
		
}
