/*
 * Passes hit damage to the linked PlayerDamage, scaling regular hits by this box's maxDamage while
 * explosion damage goes through unscaled.
 */
using UnityEngine;

public class HitBox : MonoBehaviour {

	public float maxDamage;
	public PlayerDamage playerDamage;

	public string hitBoxName;

	private void ApplyDamage( HitBoxDamage dmg ) {
		if( playerDamage != null ) {
			// For example, damage 50 with maxDamage 2 gives 50 * 2 * 0.1 = 10.
			playerDamage.TotalDamage(dmg.damage * maxDamage * 0.1f, dmg.shooterName, dmg.weaponName, dmg.hitBoxName, dmg.hitPos);
		}
	}

	private void ApplyExplosionDamage( HitBoxDamage dmg ) {
		if( playerDamage != null ) {
			playerDamage.TotalDamage(dmg.damage, dmg.shooterName, dmg.weaponName, dmg.hitBoxName, dmg.hitPos);
		}
	}

	public class HitBoxDamage {
		public float damage;
		public string shooterName;
		public string shooterFaction;
		public string weaponName;
		public string hitBoxName;
		public Vector3 hitPos;
	}
}
