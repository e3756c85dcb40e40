/*
 * Lets the player collect weapon pickups by touching them. A pickup for a weapon already in the
 * loadout tops up its reserve ammo automatically; any other weapon is offered with an on-screen
 * prompt and added through WeaponManager when accepted. Each frame, Update also ages a short list
 * of action messages and pushes both texts to the NGUI menu. OnTriggerStay sets the target, which
 * is cleared on trigger exit, on a controller height change, or once the pickup is used.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("FPS system/Weapon System/WeaponPickUp")]
public class WeaponPickUp : MonoBehaviour 
{
	public enum PickUpStyle
	{
		Add,
		Replace,
	};
	
	public GUISkin guiStyle;
	/// <summary>
	/// Never assigned here, so it keeps the default Add.
	/// </summary>
	private PickUpStyle pickUpStyle;
	public Transform spawnObject;
	public WeaponManager weapManager;
	public int pickAmmoMultiply = 1;  // if you want to pick up twice the bulletsPerClip, put 2 here
	public float throwForce = 500;
	/// <summary>
	/// Reserve cap counted in magazines: with 30 rounds per clip, a machine gun stops taking ammo
	/// at 300 reserve rounds. Grenade ammo is capped at 10 directly.
	/// </summary>
	private int reserveAmmoLimit = 10;

	[HideInInspector]
	public List<string> actionsList;
	
	[HideInInspector]
	public List<float> timer;

	private string weapName;
	private WeaponScript newWeapon;
	private GameObject WeaponToPick;
	private float color;
	private CharacterController controller;
	private float prevHeight;
	private bool pickUpWeapon;
	private int actionsToDisplay = 5;
	private float messageTimeOut = 5.0f;
	private string text = string.Empty;

	public void Awake()
	{
		controller = gameObject.GetComponent<CharacterController>();
		prevHeight = controller.height;
	}

	public void Update()
	{
		// A height change can move the trigger away from the pickup, so the target is dropped;
		// OnTriggerStay sets it again if the two still overlap.
		if(prevHeight != controller.height)
		{
			WeaponToPick = null;
			prevHeight = controller.height;
		}

		List<WeaponScript> availableWeapons = weapManager.GetAvailableWeapons();

		if(WeaponToPick)
		{
			newWeapon = weapManager.GetWeaponForPickup(WeaponToPick.name);

			if(newWeapon != null && availableWeapons.Contains(newWeapon))
			{
				if(newWeapon.GunType == WeaponScript.gunType.MACHINE_GUN)
				{
					// The cap is checked before adding, so one pickup can overshoot it: at 290 of
					// 300 rounds it adds 30 more and reaches 320.
					if(newWeapon.machineGun.clips < (newWeapon.machineGun.bulletsPerClip * reserveAmmoLimit))
					{
						newWeapon.machineGun.clips += newWeapon.machineGun.bulletsPerClip * pickAmmoMultiply;
						DestroyPickupObject();
						
						actionsList.Add(I2.Loc.ScriptLocalization.Get("Picked ammo for") + " | " + newWeapon.weaponName);
						timer.Add(messageTimeOut);
					}
					else
					{
						text = "Full Ammo    ";
					}
				}
				
				if(newWeapon.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
				{
					if(newWeapon.grenadeLauncher.ammoCount < reserveAmmoLimit)
					{
						newWeapon.grenadeLauncher.ammoCount += pickAmmoMultiply;
						DestroyPickupObject();
						
						actionsList.Add(I2.Loc.ScriptLocalization.Get("Picked ammo for") + " | " + newWeapon.weaponName);
						timer.Add(messageTimeOut);
					}
					else
					{
						text = "Full Ammo    ";
					}
				}
				
				if(newWeapon.GunType == WeaponScript.gunType.SHOTGUN)
				{
					if(newWeapon.ShotGun.clips < (newWeapon.ShotGun.bulletsPerClip * reserveAmmoLimit))
					{
						newWeapon.ShotGun.clips += newWeapon.ShotGun.bulletsPerClip * pickAmmoMultiply;
						DestroyPickupObject();
						
						actionsList.Add(I2.Loc.ScriptLocalization.Get("Picked ammo for") + " | " + newWeapon.weaponName);
						timer.Add(messageTimeOut);
					}
					else
					{
						text = "Full Ammo    ";
					}
				}
			}

			// Set by the previous frame's SetLowerInfoText call, so an acceptance is acted on one
			// frame after it is reported.
			if(pickUpWeapon)
			{
				pickUpWeapon = false;
				
				if(pickUpStyle == PickUpStyle.Replace)
				{
					// Returning here skips message aging and the UI update for this frame.
					if(availableWeapons.Contains(newWeapon))
						return;
					
					DestroyPickupObject();
					
					actionsList.Add(I2.Loc.ScriptLocalization.Get("Picked") + " | " + newWeapon.weaponName);
					timer.Add(messageTimeOut);
				}
				
				if(pickUpStyle == PickUpStyle.Add)
				{
					if(availableWeapons.Contains(newWeapon))
						return;
					
					if(weapManager.PickupWeapon(newWeapon))
					{
						DestroyPickupObject();
						
						actionsList.Add(I2.Loc.ScriptLocalization.Get("Picked") + " | " + newWeapon.weaponName);
						timer.Add(messageTimeOut);
					}
				}
			}
		}
		
		if(timer.Count > 0)
		{
			for(int i = 0; i < timer.Count; i++)
			{
				timer[i] -= Time.deltaTime;
				
				if(timer[i] < 0)
				{
					timer.Remove(timer[i]);
					actionsList.Remove(actionsList[i]);
					// Steps back so the element that shifted into slot i is not skipped.
					i--;
				}
			}
			
			// remove actions beyond the actionsToDisplay limit
			if(timer.Count > actionsToDisplay && actionsList.Count > actionsToDisplay)
			{
				// Removes only the oldest message per frame while more than five remain.
				timer.Remove(timer[0]);
				actionsList.Remove(actionsList[0]);
			}
		}

		// The prompt is shown only for weapons not owned, and only while the manager is not
		// switching. An owned weapon's pickup keeps the full-ammo text set above.
		if(newWeapon != null && WeaponToPick != null && !availableWeapons.Contains(newWeapon) && weapManager.CanPickupWeapon())
		{
			weapName = newWeapon.gameObject.name;
			text = I2.Loc.ScriptLocalization.Get("Pickup") + " " + GlobalDefines.GetWeaponAlias(weapName.Replace("(Clone)", string.Empty));
		}
		else if(WeaponToPick == null || !availableWeapons.Contains(newWeapon))
		{
			text = string.Empty;
		}

		// The return value decides, on the next frame, whether the offered weapon is taken.
		pickUpWeapon = NGUIGameMenu.SetLowerInfoText(text);
		
		// updates the ActionsInfoText according to actions stored in "actionsList"
		string actionsListText = string.Empty;
		for(int i = 0; i < actionsList.Count; ++i)
		{
			actionsListText += actionsList[i] + (i < actionsList.Count - 1 ? "\n" : string.Empty);
		}
		NGUIGameMenu.SetActionsInfoText(actionsListText);
	}
	
	private void DestroyPickupObject()
	{
		if(WeaponToPick == null)
			return;

		if(GlobalManager.Instance.OnlineGame)
		{
			// Online, the object is asked to destroy itself and its colliders are switched off, so
			// this trigger stops reporting it at once.
			WeaponToPick.SendMessage("DestroyMsgLocal", null, SendMessageOptions.DontRequireReceiver);
			
			Collider[] cols = WeaponToPick.GetComponentsInChildren<Collider>();
			foreach(Collider col in cols)
			{
				col.enabled = false;
			}
		}
		else
		{
			Destroy(WeaponToPick);
		}
		
		// Clearing the target keeps the rest of this frame from using the consumed pickup.
		WeaponToPick = null;
	}
	
	public void OnTriggerStay(Collider weapon)
	{
		if(weapon.gameObject.tag == "PickUp")
		{			
			WeaponToPick = weapon.gameObject;
		}
	}
	
	public void OnTriggerExit(Collider weapon)
	{
		if(weapon.gameObject.tag == "PickUp")
		{
			// Any PickUp-tagged collider that leaves clears the target, even if it is not the
			// current one.
			WeaponToPick = null;
		}
	}
}
