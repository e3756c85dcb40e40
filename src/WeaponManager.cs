/*
 * Keeps every weapon the player can hold, plus the loadout actually used in play, and switches the
 * active weapon within that loadout. SetPlayerWeapon builds the loadout from the player profile,
 * scales each weapon's stats from its upgrade level and activates the first entry. Update then
 * cycles through the loadout on input, pickups add to it, and DropWeapon spawns a pickup copy of
 * the held weapon. A switch runs as a coroutine that clears canSwitch for SwitchTime seconds, and
 * that flag gates both further switches and pickups. index names the selected slot of
 * availableWeapons, which Update reads every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("FPS system/Weapon System/WeaponManager")]
public class WeaponManager : MonoBehaviour 
{
	[System.Serializable]
	public class WeaponPickupData
	{
		public string weaponName;
		public GameObject weaponPrefab;
	}

	public List<WeaponScript> allWeapons;
	/// <summary>
	/// The loadout, in switching order, taken from allWeapons. It starts as a copy of allWeapons
	/// and is rebuilt by SetPlayerWeapon.
	/// </summary>
	private List<WeaponScript> availableWeapons;

	[HideInInspector]
	public WeaponScript SelectedWeapon;
	public static string currentPlayerWeaponName = string.Empty;

	public int index;
	
	public bool isMine = true;  // set this to true for your player only
	public float SwitchTime = 0.5f;
	private string shooterFaction = string.Empty;

	public AudioClip takeInAudio;

	public List<WeaponPickupData> pickupWeapons;
	private GameObject defaultPrimaryWeap;
	private GameObject defaultSecondaryWeap;

	/// <summary>
	/// Starts false and becomes true when the first weapon is taken; it is false again during each
	/// switch delay. WeaponPickUp reads it through CanPickupWeapon.
	/// </summary>
	private bool canSwitch;

	public void Awake() 
	{
		//	deactivate all the childs of the WeaponManager
		for(int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(false);
		
		//	deactivate all the weapons that are found in the list "allWeapons"
		for(int i = 0; i < allWeapons.Count; i++)
			allWeapons[i].gameObject.SetActive(false);

		// A separate list, so clearing the loadout later leaves allWeapons intact.
		availableWeapons = new List<WeaponScript>(allWeapons);
	}
	
	/// <summary>
	/// Linear search by object name: the first match wins, and a missing name returns null, which
	/// callers use to skip that slot.
	/// </summary>
	private WeaponScript FindWeaponGO(string weaponName)
	{	
		WeaponScript result = null;
		
		for(int i = 0; i < allWeapons.Count; i++)
		{
			if(allWeapons[i].name == weaponName)
			{
				result = allWeapons[i];
				break;
			}
		}
		
		return result;
	}
	
	private void WeaponSetStats(WeaponScript weaponScript, WeaponStats weaponDataStats)
	{
		// Profile stats are percentages: a damage of 75 gives a factor of 0.75, 150 clamps to 1
		// and a negative value clamps to 0.
		weaponScript.DamageFactor = Mathf.Clamp01(weaponDataStats.damage / 100.0f);
		weaponScript.FireRateFactor = Mathf.Clamp01(weaponDataStats.fireRate / 100.0f);
		weaponScript.AccuracyFactor = Mathf.Clamp01(weaponDataStats.accuracy / 100.0f);
		weaponScript.AmmoFactor = Mathf.Clamp01(weaponDataStats.ammo / 100.0f);

		weaponScript.UpdateAmmo();
	}

	public void SetPlayerWeapon(string gameMode = "")
	{	
		PlayerProfile profile = GlobalManager.Instance.profile;
		GameResources resources = GlobalManager.Instance.resources;
		
		int primaryWeapIndex = -1;
		int secondaryWeapIndex = -1;
		int boostersWeapIndex = -1;
		
		// Equipped codes 1, 2 and 3 fill the primary, secondary and booster slots; if two profile
		// weapons share a code, the later one in the array wins.
		for(int i = 0; i < profile.weapons.Length; ++i)
		{
			if(profile.weapons[i].equipped == 1)
				primaryWeapIndex = i;
			else if(profile.weapons[i].equipped == 2)
				secondaryWeapIndex = i;
			else if(profile.weapons[i].equipped == 3)
				boostersWeapIndex = i;
		}
		
		availableWeapons.Clear();

		// In this mode the RPG is added first, so it becomes slot 0 and is the weapon taken at the
		// end; its stats come from the profile only if the player owns an entry for it.
		if(gameMode == "DOOM")
		{
			foreach(WeaponScript weap in allWeapons)
			{	
				if(weap.gameObject.name == "RPG")
				{
					availableWeapons.Add(weap);
					
					PlayerProfile.ProfileWeapon profileWeap = GlobalManager.Instance.profile.GetProfileWeaponByName(weap.gameObject.name);
					if(profileWeap != null)
					{
						WeaponInfo weapInfo = GlobalDefines.GetWeaponInfo(weap.gameObject.name);
						if(weapInfo != null)
							WeaponSetStats(weap, weapInfo.GetStatsForUpgrade(profileWeap.upgrade));
					}

					break;
				}
			}
		}
		
		// Each slot is resolved on its own. A slot with no equipped weapon or no matching scene
		// object is left out, so the order is RPG (in that mode), primary, secondary, booster,
		// knife, minus any gaps.
		PlayerProfile.ProfileWeapon primaryProfileWeap = primaryWeapIndex >= 0 ? profile.weapons[primaryWeapIndex] : null;
		WeaponInfo primWeapInfo = primaryWeapIndex >= 0 ? GlobalDefines.GetWeaponInfo(primaryProfileWeap.weaponName) : null;
		WeaponScript primWeapon = primaryWeapIndex >= 0 ? FindWeaponGO(primaryProfileWeap.weaponName) : null;
		if(primWeapon != null)
		{
			WeaponSetStats(primWeapon, primWeapInfo.GetStatsForUpgrade(primaryProfileWeap.upgrade));

			availableWeapons.Add(primWeapon);
		}
		
		PlayerProfile.ProfileWeapon secondaryProfileWeap = secondaryWeapIndex >= 0 ? profile.weapons[secondaryWeapIndex] : null;
		WeaponInfo secondWeapInfo = secondaryWeapIndex >= 0 ? GlobalDefines.GetWeaponInfo(secondaryProfileWeap.weaponName) : null;
		WeaponScript secondWeapon = secondaryWeapIndex >= 0 ? FindWeaponGO(secondaryProfileWeap.weaponName) : null;
		if(secondWeapon != null)
		{
			WeaponSetStats(secondWeapon, secondWeapInfo.GetStatsForUpgrade(secondaryProfileWeap.upgrade));

			availableWeapons.Add(secondWeapon);
		}

		PlayerProfile.ProfileWeapon boostersProfileWeap = boostersWeapIndex >= 0 ? profile.weapons[boostersWeapIndex] : null;
		WeaponInfo boostersWeapInfo = boostersWeapIndex >= 0 ? GlobalDefines.GetWeaponInfo(boostersProfileWeap.weaponName) : null;
		WeaponScript boostersWeapon = boostersWeapIndex >= 0 ? FindWeaponGO(boostersProfileWeap.weaponName) : null;
		if(boostersWeapon != null)
		{
			WeaponSetStats(boostersWeapon, boostersWeapInfo.GetStatsForUpgrade(boostersProfileWeap.upgrade));
			
			availableWeapons.Add(boostersWeapon);
		}
		
		// The knife is added whenever an object named Knife exists, whatever the profile says, and
		// its stats are left unchanged.
		WeaponScript knifeWeapon = FindWeaponGO("Knife");
		if(knifeWeapon != null)
		{
			availableWeapons.Add(knifeWeapon);
		}
		
		index = 0;
		// The loadout must hold at least one weapon; if it is empty, this index throws.
		TakeFirstWeapon(availableWeapons[index].gameObject);
	}
	
	public void SetWeapon(string weaponName)
	{	
		// Starts at 0, so a name not found in the loadout selects the first weapon.
		int weapIndex = 0;
		
		for(int i = 0; i < availableWeapons.Count; ++i)
		{
			WeaponScript weapon = availableWeapons[i];
			if(weapon.name.CompareTo(weaponName) == 0)
			{
				weapIndex = i;
				break;
			}
		}
		
		if(weapIndex >= 0)
		{
			// before setting the new weapon, disable all current weapons
			for(int i = 0; i < transform.childCount; ++i)
				transform.GetChild(i).gameObject.SetActive(false);
			
			//	deactivate all the weapons that are found in the list "availableWeapons"
			for(int i = 0; i < availableWeapons.Count; ++i)
				availableWeapons[i].gameObject.SetActive(false);
			
			// Activates the weapon at once, without the SwitchTime delay or the deselectWeapon
			// message used by the input path.
			TakeFirstWeapon(availableWeapons[weapIndex].gameObject);
			
			index = weapIndex;
		}
	}

	public void SetWeaponDamageFactor(float factor)
	{
		// Affects only the selected weapon, and lasts until WeaponSetStats runs for that weapon
		// again.
		availableWeapons[index].DamageFactor = factor;
	}

	private void TryChangeToWeapon(int changeIndex)
	{
		bool canChange = true;
		
		if(SelectedWeapon)
		{
			// A machine gun or shotgun with an empty magazine but ammo left in reserve blocks the
			// change; Update applies the same test to both input directions.
			if(SelectedWeapon.GunType == WeaponScript.gunType.MACHINE_GUN && SelectedWeapon.machineGun.bulletsLeft == 0 && SelectedWeapon.machineGun.clips > 0)
			{
				canChange = false;
			}
			else if(SelectedWeapon.GunType == WeaponScript.gunType.SHOTGUN && SelectedWeapon.ShotGun.bulletsLeft == 0 && SelectedWeapon.ShotGun.clips > 0)
			{
				canChange = false;
			}
		}
		
		// A request for the current slot or for a slot outside the loadout does nothing.
		if(canSwitch && canChange && index != changeIndex && changeIndex >= 0 && changeIndex < availableWeapons.Count)
		{
			StartCoroutine(SwitchWeapons(availableWeapons[index].gameObject, availableWeapons[changeIndex].gameObject));
			index = changeIndex;
			
			// Stores the weapon's object name under this key.
			PlayerPrefs.SetString("lastSelectedWeapon", availableWeapons[index].gameObject.name);
		}
	}
	
	public void Update()
	{
		// Nothing happens while the game is paused or nearly frozen.
		if(Time.timeScale < 0.01f)
			return;

		// The faction is fetched lazily and retried every frame until FactionManager returns a
		// non-empty one. Both lists are stamped, so weapons outside the loadout already carry it
		// when picked up later.
		if(shooterFaction.Length == 0 && availableWeapons.Count > 0)
		{
			shooterFaction = FactionManager.GetObjectFaction(this.transform.root.gameObject);
			if(shooterFaction.Length > 0)
			{
				foreach(WeaponScript weap in availableWeapons)
				{
					weap.shooterFaction = shooterFaction;
				}
				
				foreach(WeaponScript weap in allWeapons)
				{
					weap.shooterFaction = shooterFaction;
				}
			}
		}

		// Set before input is handled, so after a switch SelectedWeapon stays on the old weapon
		// until the next frame.
		SelectedWeapon = availableWeapons[index];

		// Only the local player's manager reads input, and a single weapon has nothing to cycle
		// to.
		if(availableWeapons.Count < 2 || !isMine)
			return;
		
		if(Input.GetKeyDown(KeyCode.Alpha2) || GameInput.GetChangeDown())
		{
			if(canSwitch)
			{	
				bool right = true;
				if(SelectedWeapon)
				{
					if(SelectedWeapon.GunType == WeaponScript.gunType.MACHINE_GUN && SelectedWeapon.machineGun.bulletsLeft == 0 && SelectedWeapon.machineGun.clips > 0)
					{
						right = false;
					}
					else if(SelectedWeapon.GunType == WeaponScript.gunType.SHOTGUN && SelectedWeapon.ShotGun.bulletsLeft == 0 && SelectedWeapon.ShotGun.clips > 0)
					{
						right = false;
					}
				}
				
				if(right)
				{
					// Cycles forward with wrap-around: with three weapons and index 2, the next
					// press switches from slot 2 to slot 0.
					if(index < availableWeapons.Count - 1)
					{	
						StartCoroutine(SwitchWeapons(availableWeapons[index].gameObject, availableWeapons[index + 1].gameObject));
						index++;
					}
					else
					{
						StartCoroutine(SwitchWeapons(availableWeapons[availableWeapons.Count - 1].gameObject, availableWeapons[0].gameObject));
						index = 0;
					}
					
					// Saves the new slot number.
					PlayerPrefs.SetInt("lastSelectedWeapon", index);
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha1) || GameInput.GetChangeLeftDown()) 
		{
			if(canSwitch)
			{
				bool left = true;
				if(SelectedWeapon)
				{
					if(SelectedWeapon.GunType == WeaponScript.gunType.MACHINE_GUN && SelectedWeapon.machineGun.bulletsLeft == 0 && SelectedWeapon.machineGun.clips > 0)
					{
						left = false;
					}
					else if(SelectedWeapon.GunType == WeaponScript.gunType.SHOTGUN && SelectedWeapon.ShotGun.bulletsLeft == 0 && SelectedWeapon.ShotGun.clips > 0)
					{
						left = false;
					}
				}
				
				if(left)
				{
					// Cycles backward with wrap-around: from slot 0, the previous press goes to
					// the last slot.
					if(index > 0)
					{
						StartCoroutine(SwitchWeapons(availableWeapons[index].gameObject, availableWeapons[index - 1].gameObject));
						index--;
					}
					else
					{
						StartCoroutine(SwitchWeapons(availableWeapons[0].gameObject, availableWeapons[availableWeapons.Count - 1].gameObject));
						index = availableWeapons.Count -1;
					}
					
					PlayerPrefs.SetInt("lastSelectedWeapon", index);
				}
			}
		}
	}
	
	public void TakeFirstWeapon(GameObject nextWeapon) 
	{
        // SendMessage without options expects a selectWeapon receiver on the weapon object.
        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");
		
		// This is where switching is first enabled, because canSwitch starts false.
		canSwitch = true;
		
		if(isMine)
		{
			// Only the local player publishes its weapon name to the static field and to
			// GameInput, and updates auto aim.
			currentPlayerWeaponName = nextWeapon.name;
			
			GameInput.OnPlayerWeaponChange(currentPlayerWeaponName);

			UpdateAutoAim(nextWeapon);
		}
    }
	
	public IEnumerator SwitchWeapons(GameObject currentWeapon, GameObject nextWeapon) 
	{	
		canSwitch = false;  //no switching while switching weapons
		
		if(currentWeapon.activeSelf) //typically the currentWeapon will be visible, but just in case it isn't, we only want to deselect it (remove scope visuals, sounds, ...) if its visible
        	currentWeapon.SendMessage("deselectWeapon");
		
		// During this wait both weapons keep their current activation state, and canSwitch blocks
		// input and pickups.
		yield return new WaitForSeconds(SwitchTime);
		
        currentWeapon.SetActive(false);
        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");
		
		canSwitch = true;
		
		if(isMine)
		{
			currentPlayerWeaponName = nextWeapon.name;
			
			GameInput.OnPlayerWeaponChange(currentPlayerWeaponName);

			UpdateAutoAim(nextWeapon);
		}
	}

	private void UpdateAutoAim(GameObject weapon)
	{
		WeaponScript weaponScript = weapon.GetComponent<WeaponScript>();
		if(weaponScript != null)
		{
			// Passes the new weapon's AutoAimEnable flag to any parent that handles EnableAutoAim;
			// if there is no receiver, nothing happens.
			gameObject.SendMessageUpwards("EnableAutoAim", weaponScript.AutoAimEnable, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void DropWeapon(string _currentWeaponName = "")
	{
		// With no name given, the current weapon is dropped, so index must point at a valid
		// loadout entry; otherwise the call does nothing.
		if(_currentWeaponName == string.Empty)
		{
			if(availableWeapons == null || 
			   index < 0 || 
			   index >= availableWeapons.Count ||
			   availableWeapons[index].gameObject == null)
				return;
		}

		string currentWeaponName = _currentWeaponName != string.Empty ? _currentWeaponName : availableWeapons[index].gameObject.name;
		GameObject weaponToDropPrefab = null;
		// A weapon with no pickup entry is not dropped. The weapon itself stays in the loadout
		// either way; only a pickup copy is spawned.
		foreach(WeaponPickupData wpd in pickupWeapons)
		{
			if(wpd.weaponName == currentWeaponName)
			{
				weaponToDropPrefab = wpd.weaponPrefab;
				break;
			}
		}

		if(weaponToDropPrefab != null)
		{
			if(GlobalManager.Instance.OnlineGame)
			{
				// Online, the copy is spawned through Photon by prefab name at the first weapon's
				// transform; offline, it appears at the selected weapon's transform.
				PhotonNetwork.Instantiate(weaponToDropPrefab.name, allWeapons[0].transform.position, allWeapons[0].transform.rotation, 0);
			}
			else
			{
				Instantiate(weaponToDropPrefab, availableWeapons[index].transform.position, availableWeapons[index].transform.rotation);
			}
		}
	}

	public string GetWeaponNameFromPickup(string pickupName)
	{
		string result = null;
		// Spawned objects carry a "(Clone)" suffix, so it is stripped first: a pickup named
		// X(Clone) matches prefab X. Returns null when no entry matches.
		string weaponToDropPrefabName = pickupName.Replace("(Clone)", string.Empty);
		
		foreach(WeaponPickupData wpd in pickupWeapons)
		{
			if(wpd.weaponPrefab.name == weaponToDropPrefabName)
			{
				result = wpd.weaponName;
				break;
			}
		}
		
		return result;
	}

	public WeaponScript GetEquippedWeaponForPickup(string pickupName)
	{
		WeaponScript result = null;

		string weaponName = GetWeaponNameFromPickup(pickupName);
		// Searches only the loadout, so only a pickup for an owned weapon resolves; any other
		// gives null.
		foreach(WeaponScript weapon in availableWeapons)
		{
			if(weapon.gameObject.name == weaponName)
			{
				result = weapon;
				break;
			}
		}

		return result;
	}

	public WeaponScript GetWeaponForPickup(string pickupName)
	{
		WeaponScript result = null;
		
		string weaponName = GetWeaponNameFromPickup(pickupName);
		// Searches every weapon, owned or not; WeaponPickUp uses this and then checks the loadout
		// itself.
		foreach(WeaponScript weapon in allWeapons)
		{
			if(weapon.gameObject.name == weaponName)
			{
				result = weapon;
				break;
			}
		}
		
		return result;
	}

	public List<WeaponScript> GetAvailableWeapons()
	{
		// Returns the live list, so callers see later changes to the loadout.
		return availableWeapons;
	}

	public bool CanPickupWeapon()
	{
		return canSwitch;
	}

	public bool PickupWeapon(WeaponScript newWeapon)
	{
		// Refused during a switch, because the coroutine would otherwise override the new weapon
		// when it activates its own target.
		if(!canSwitch)
			return false;

		// The weapon is appended to the end of the loadout, its stats come from the profile if
		// owned, and SetWeapon selects it at once.
		availableWeapons.Add(newWeapon);
		PlayerProfile.ProfileWeapon profileWeap = GlobalManager.Instance.profile.GetProfileWeaponByName(newWeapon.gameObject.name);
		if(profileWeap != null)
		{
			WeaponInfo weapInfo = GlobalDefines.GetWeaponInfo(newWeapon.gameObject.name);
			if(weapInfo != null)
				WeaponSetStats(newWeapon, weapInfo.GetStatsForUpgrade(profileWeap.upgrade));
		}
		
		SetWeapon(newWeapon.gameObject.name);

		return true;
	}
}
