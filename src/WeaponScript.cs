using UnityEngine;
using PathologicalGames;

/// <summary>
/// One weapon of a WeaponManager. Our own player's weapon reads the touch controls; a computer
/// soldier's fires when startFire is set and never runs out of reserve ammo. Bullets and
/// projectiles come from the "Projectiles" pool. Fire, Reloading, takeIn and takeOut go to the
/// weapon's animation (this object or its children).
/// </summary>
[AddComponentMenu("FPS system/Weapon System/WeaponScript")]
public class WeaponScript : MonoBehaviour
{
	public enum gunType
	{
		MACHINE_GUN,
		SHOTGUN,
		GRENADE_LAUNCHER,
		KNIFE,
	};

	/// <summary>
	/// Magazine weapon. clips is the reserve in bullets: maxClips full magazines scaled by
	/// AmmoFactor. Each shot sends pellets bullets.
	/// </summary>
	[System.Serializable]
	public class Gun
	{
		public GameObject bullet;
		public float damage = 50f;
		public float fireRate = 0.1f;
		public float reloadTime = 1.5f;
		public float spread = 3f;
		public int pellets = 1;
		public int bulletsPerClip = 30;
		public int maxClips = 4;
		[HideInInspector]
		public int clips;
		[HideInInspector]
		public int bulletsLeft;
	}

	/// <summary>
	/// Grenades and rockets: ammoCount rounds (maxAmmo scaled by AmmoFactor), no magazine.
	/// </summary>
	[System.Serializable]
	public class Launcher
	{
		public GameObject projectile;
		public float fireRate = 1f;
		public int maxAmmo = 5;
		[HideInInspector]
		public int ammoCount;
	}

	[System.Serializable]
	public class Knife
	{
		public float damage = 50f;
		public float fireRate = 0.5f;
		public float range = 1.5f;
	}

	public gunType GunType = gunType.MACHINE_GUN;
	public Gun machineGun = new Gun();
	public Gun ShotGun = new Gun();
	public Launcher grenadeLauncher = new Launcher();
	public Knife knife = new Knife();
	public string weaponName = string.Empty;
	public Transform firePoint;
	public bool AutoAimEnable = true;
	/// <summary>
	/// 0..1 factors from the weapon's upgrade stats. Damage scales each hit, fire rate shortens
	/// the pause between shots down to fireRate, accuracy narrows the spread.
	/// </summary>
	public float DamageFactor = 1f;
	public float FireRateFactor = 1f;
	public float AccuracyFactor = 1f;
	public float AmmoFactor = 1f;

	[HideInInspector]
	public bool aimed;
	[HideInInspector]
	public bool startFire;
	[HideInInspector]
	public string shooterFaction = string.Empty;

	private PlayerSPController owner;
	private float nextFireTime;
	private float reloadEndTime = -1f;
	private bool ammoSet;

	void Awake()
	{
		owner = transform.root.GetComponent<PlayerSPController>();
		// Weapons given upgrade stats before their first activation keep that ammo.
		if(!ammoSet)
			UpdateAmmo();
	}

	private bool IsMine()
	{
		return owner != null && owner.isMine;
	}

	private Gun GetGun()
	{
		if(GunType == gunType.MACHINE_GUN)
			return machineGun;
		if(GunType == gunType.SHOTGUN)
			return ShotGun;
		return null;
	}

	/// <summary>
	/// Fills the magazine and sets the reserve from AmmoFactor.
	/// </summary>
	public void UpdateAmmo()
	{
		ammoSet = true;
		Gun gun = GetGun();
		if(gun != null)
		{
			gun.bulletsLeft = gun.bulletsPerClip;
			gun.clips = (int)(gun.bulletsPerClip * gun.maxClips * AmmoFactor + 0.5f);
		}
		grenadeLauncher.ammoCount = (int)(grenadeLauncher.maxAmmo * AmmoFactor + 0.5f);
	}

	public void selectWeapon()
	{
		aimed = false;
		reloadEndTime = -1f;
		BroadcastMessage("takeIn", null, SendMessageOptions.DontRequireReceiver);
	}

	public void deselectWeapon()
	{
		aimed = false;
		reloadEndTime = -1f;
		BroadcastMessage("takeOut", null, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if(Time.timeScale < 0.01f)
			return;

		bool mine = IsMine();
		bool fire = startFire;
		startFire = false;
		if(mine)
		{
			fire = GameInput.GetActivatePressed();
			if(GameInput.GetButtonAim())
				aimed = !aimed;
			if(GameInput.GetButtonReload())
				Reload();
		}

		Gun gun = GetGun();
		if(gun != null)
		{
			if(reloadEndTime >= 0f && Time.time >= reloadEndTime)
			{
				reloadEndTime = -1f;
				int count = Mathf.Min(gun.bulletsPerClip - gun.bulletsLeft, mine ? gun.clips : gun.bulletsPerClip);
				gun.bulletsLeft += count;
				if(mine)
					gun.clips -= count;
			}
			if(gun.bulletsLeft == 0)
				Reload();
		}

		if(fire && reloadEndTime < 0f && Time.time >= nextFireTime)
			Shoot(mine);

		if(mine)
			NGUIGameMenu.SetPlayerAmmo(gun != null ? gun.bulletsLeft + " / " + gun.clips : (GunType == gunType.GRENADE_LAUNCHER ? grenadeLauncher.ammoCount.ToString() : string.Empty));
	}

	private void Reload()
	{
		Gun gun = GetGun();
		if(gun == null || reloadEndTime >= 0f || gun.bulletsLeft >= gun.bulletsPerClip || (IsMine() && gun.clips <= 0))
			return;

		reloadEndTime = Time.time + gun.reloadTime;
		BroadcastMessage("Reloading", gun.reloadTime, SendMessageOptions.DontRequireReceiver);
	}

	private void Shoot(bool mine)
	{
		Gun gun = GetGun();
		string shooterName = transform.root.name;
		float pause;
		if(gun != null)
		{
			if(gun.bulletsLeft <= 0)
				return;
			gun.bulletsLeft--;

			float spread = gun.spread * (1f - AccuracyFactor) * (aimed ? 0.5f : 1f);
			for(int i = 0; i < gun.pellets; i++)
			{
				Quaternion rotation = firePoint.rotation * Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0f);
				Bullet bullet = PoolManager.Pools["Projectiles"].Spawn(gun.bullet.transform, firePoint.position, rotation).GetComponent<Bullet>();
				bullet.damage = gun.damage * DamageFactor;
				bullet.shooterName = shooterName;
				bullet.shooterFaction = shooterFaction;
				bullet.weaponName = weaponName;
				bullet.doDamage = true;
			}
			pause = gun.fireRate;
		}
		else if(GunType == gunType.GRENADE_LAUNCHER)
		{
			if(grenadeLauncher.ammoCount <= 0)
				return;
			if(mine)
				grenadeLauncher.ammoCount--;

			Transform round = PoolManager.Pools["Projectiles"].Spawn(grenadeLauncher.projectile.transform, firePoint.position, firePoint.rotation);
			Projectile projectile = round.GetComponent<Projectile>();
			projectile.shooterName = shooterName;
			projectile.shooterFaction = shooterFaction;
			projectile.weaponName = weaponName;
			projectile.isRemote = false;
			// A reused round must not keep its last flight's velocity.
			round.GetComponent<Rigidbody>().velocity = firePoint.forward * projectile.speed;
			pause = grenadeLauncher.fireRate;
		}
		else
		{
			Stab(shooterName);
			pause = knife.fireRate;
		}

		// Factor 1 waits fireRate between shots, factor 0 twice as long.
		nextFireTime = Time.time + pause * (2f - FireRateFactor);
		BroadcastMessage("Fire", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The first thing within reach that is not the shooter is hit, as a bullet would hit it.
	/// </summary>
	private void Stab(string shooterName)
	{
		foreach(RaycastHit hit in Physics.RaycastAll(new Ray(firePoint.position, firePoint.forward), knife.range))
		{
			GameObject victim = hit.transform.root.gameObject;
			if(victim.name == shooterName)
				continue;

			if(GameUtils.CheckCanHit(shooterFaction, FactionManager.GetObjectFaction(victim)))
			{
				HitBox hitbox = hit.transform.GetComponent<HitBox>();
				HitBox.HitBoxDamage hbd = new HitBox.HitBoxDamage();
				hbd.damage = knife.damage * DamageFactor;
				hbd.shooterName = shooterName;
				hbd.shooterFaction = shooterFaction;
				hbd.weaponName = weaponName;
				hbd.hitBoxName = hitbox != null ? hitbox.hitBoxName : string.Empty;
				hbd.hitPos = hit.point;
				hit.transform.SendMessage("ApplyDamage", hbd, SendMessageOptions.DontRequireReceiver);
			}
			break;
		}
	}
}
