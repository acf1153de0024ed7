using UnityEngine;

/// <summary>
/// A gun, used by the player (through C_PlayerEquipmentController) and by the bots' attack states.
/// Each shot takes AmmoConsumedPerShot rounds from the C_AmmoOnGun beside it and fires
/// ProjectilesPerShot hitscan bullets from the user along the aim, spread by ProjectileSpread degrees.
/// </summary>
[RequireComponent(typeof(C_EquippableItem))]
public class C_Gun : C_UsableItem
{
	public GameObject ProjectilePrefab;			// a C_HitscanBullet
	public int ProjectilesPerShot = 1;
	public int AmmoConsumedPerShot = 1;
	public float ProjectileSpread = 1.0f;			// degrees off the aim, either way
	public float SecondsBetweenShots = 0.5f;

	public float MaximumRangeForAi = 50.0f;		// bots shoot from no further than this...
	public float OptimumRangeForAi = 25.0f;		// ...and prefer this distance

	public AudioClip ShotSound;
	public float ShotAIVolume = 100.0f;			// how loud the shot is to the bots' ears

	public vp_MuzzleFlash MuzzleFlash;

	internal static Transform _projectileParent;
	private static object _syncRoot = new object();

	private C_AmmoOnGun _ammo;
	private float _nextShotTime;

	void Awake()
	{
		if (_projectileParent == null)
		{
			lock (_syncRoot)
			{
				if (_projectileParent == null)
				{
					_projectileParent = new GameObject("__Projectiles").transform;
				}
			}
		}
		_ammo = GetComponent<C_AmmoOnGun>();
	}

	public override bool CanUse(Ray usePosition)
	{
		if (Time.time < _nextShotTime)
		{
			return false;
		}

		if (_ammo != null && _ammo._currentAmmo < AmmoConsumedPerShot)
		{
			return false;
		}

		return true;
	}

	public override bool Use(Ray usePosition, GameObject user)
	{
		if (!CanUse(usePosition))
		{
			return true;
		}

		_nextShotTime = Time.time + SecondsBetweenShots;

		if (_ammo != null)
		{
			_ammo._currentAmmo = _ammo._currentAmmo - AmmoConsumedPerShot;
		}

		// the player's shots are counted in the stats
		if (user.GetComponent<C_FPSPlayer>() != null)
		{
			C_GameStatsManager.m_Instance.m_GameStatsData.m_ShotsFired++;
		}

		for (int i = 0; i < ProjectilesPerShot; i++)
		{
			FireProjectile(usePosition, user);
		}

		if (MuzzleFlash != null)
		{
			MuzzleFlash.Shoot();
		}

		if (ShotSound != null)
		{
			string layer = user.GetComponent<C_FPSPlayer>() != null ? "玩家装备" : "世界杂项";
			C_AudioLayerManager.PlayClipAtPoint(layer, ShotSound, usePosition.origin);
		}

		C_AudioBroadcaster.MakeSound(user, usePosition.origin, ShotAIVolume);

		// a shot gives the player away
		C_PlayerStealthMonitor stealth = user.GetComponent<C_PlayerStealthMonitor>();
		if (stealth != null)
		{
			stealth.AddSpike();
		}

		// the gun is not used up
		return true;
	}

	void FireProjectile(Ray usePosition, GameObject user)
	{
		if (ProjectilePrefab == null)
		{
			return;
		}

		Quaternion aim = Quaternion.LookRotation(usePosition.direction);
		Quaternion spread = Quaternion.Euler(Random.Range(-ProjectileSpread, ProjectileSpread), Random.Range(-ProjectileSpread, ProjectileSpread), 0.0f);

		GameObject bullet = Instantiate(ProjectilePrefab, usePosition.origin, aim * spread) as GameObject;
		bullet.transform.parent = _projectileParent;

		C_HitscanBullet hitscan = bullet.GetComponent<C_HitscanBullet>();
		if (hitscan != null)
		{
			hitscan.FiringUser = user;
		}
	}
}
