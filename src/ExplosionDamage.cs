/*
 * Applies radial damage once, when the explosion object starts, to every collider in range that
 * the faction check allows. It then lets any particle emitter run briefly and destroys the object
 * after explosionTimeout seconds.
 */
using UnityEngine;
using PathologicalGames;

public class ExplosionDamage : MonoBehaviour {
	public GameObject player1;
	public bool isRemote = false;
	public float explosionRadius = 5f;
	public float explosionPower = 10f;
	public float explosionDamage = 100f;
	public float explosionTimeout = 2f;
	public string shooterName = string.Empty;
	public string shooterFaction = string.Empty;
	public string weaponName = string.Empty;
	
	void Start () {
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, explosionRadius);
		foreach (Collider hit in colliders) {
			Vector3 closestPoint = hit.ClosestPointOnBounds (explosionPos);
			float distance = Vector3.Distance (closestPoint, explosionPos);
			// Damage falls off linearly from the nearest bounds point. With radius 5 and damage
			// 100, a collider 2 units away takes (1 - 0.4) * 100 = 60, and anything at or beyond
			// the radius takes 0.
			float hurtAmount = 1.0f - Mathf.Clamp01(distance / explosionRadius);
			hurtAmount = hurtAmount * explosionDamage;
			
			if(!isRemote && GameUtils.CheckCanHit(shooterFaction, FactionManager.GetObjectFaction(hit.transform.root.gameObject))) {
				HitBox.HitBoxDamage hbd = new HitBox.HitBoxDamage();
				hbd.damage = hurtAmount;
				hbd.shooterName = shooterName;
				hbd.shooterFaction = shooterFaction;
				hbd.weaponName = weaponName;
				hbd.hitBoxName = "Explosion";
				hbd.hitPos = explosionPos;
				hit.SendMessageUpwards ("ApplyExplosionDamage", hbd, SendMessageOptions.DontRequireReceiver);
			}
		}
		// With an emitter, emission runs for half a second before the timed destruction is
		// scheduled.
		if(GetComponent<ParticleEmitter>()) {
			GetComponent<ParticleEmitter>().emit = true;
			Invoke("WaitForParticle", 0.5f);
		}
		else {
			Destroy (gameObject, explosionTimeout);
		}
	}
	
	void WaitForParticle ()
	{
		GetComponent<ParticleEmitter>().emit = false;
		Destroy(gameObject, explosionTimeout);
	}
}
