/*
 * Each frame, for a grenade launcher, hides every listed object when the launcher's ammo count is
 * exactly zero and shows them otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class AmmoDeactivator : MonoBehaviour {
	
	public List<GameObject> objectsToDeactivate;
	
	private WeaponScript weapScript;
	
	// Use this for initialization
	public void Start () {
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	public void Update () {
		
		if(weapScript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
		{
			for(int i=0; i < objectsToDeactivate.Count; i++)
			{
				if(weapScript.grenadeLauncher.ammoCount == 0)
				{
					objectsToDeactivate[i].SetActive(false);		
				}
				else
				{
					objectsToDeactivate[i].SetActive(true);		
				}
			}
		}
		
	}
}
