/*
 * Moves a pooled bullet in a straight line at a fixed velocity and raycasts each frame's step, so
 * a fast shot cannot pass through colliders between frames. OnSpawned resets the position, sets
 * velocity from the transform's forward and schedules a despawn after life seconds. On the first
 * valid hit the bullet stops at the hit point, pushes any rigidbody and sends a damage message
 * when the factions allow it. It may then spawn an impact decal and despawns one second later,
 * while hasHit stops all further movement and tracing.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

[AddComponentMenu("FPS system/Weapon System/Bullet Controller")]
public class Bullet : MonoBehaviour {
	public int speed = 500;
	public float life = 3;
	public float damage = 20.0f;
	public int impactForce = 10;
	public bool impactHoles = true;
	
	public bool 		doDamage = false;
	public List<GameObject> impactObjects;
	public string shooterName = string.Empty;
	public string shooterFaction = string.Empty;
	public string weaponName = string.Empty;
	
	private Vector3 velocity;
	private Vector3 newPos;
	private Vector3 oldPos;
	private bool hasHit = false;
	
	public void Start () {
		
	}
	
	public void Update () {
		if(hasHit) {
			return;
		}
		
		newPos += velocity * Time.deltaTime;
		
		// trace between old and new position to ensure we don't miss anything between frames
		Vector3 estVelocity = newPos - oldPos;
		float estSpeed = estVelocity.magnitude;
		if(estSpeed > 0.0f) {
			RaycastHit hit;
			if (Physics.Raycast (oldPos, estVelocity, out hit, estSpeed)) {
				bool validHit = true;
				// The shooter is matched by root object name. If the nearest hit is the shooter,
				// the nearest non-shooter hit along the same segment is used instead.
				if(hit.transform != null && hit.transform.root.gameObject.name.CompareTo(shooterName) == 0) {
					validHit = false;
					RaycastHit[] hits = Physics.RaycastAll(new Ray(oldPos, estVelocity), estSpeed);
					for(var i = 0; i < hits.Length; i++) {
						// validHit starts false, so the first non-shooter hit is taken whatever
						// its distance, and later ones replace it only when closer.
						if(hits[i].transform != null && hits[i].transform.root.gameObject.name.CompareTo(shooterName) != 0 && (!validHit || hits[i].distance < hit.distance)) {
							hit = hits[i];
							validHit = true;
						}
					}
				}
				if(validHit) {
					newPos = hit.point;
					hasHit = true;
					Quaternion normalQ = Quaternion.FromToRotation(Vector3.up, hit.normal);
					// apply impact if hit object is a rigidbody
					if(hit.rigidbody) {
						hit.rigidbody.AddForce(transform.forward*impactForce, ForceMode.Impulse);
					}
					bool canSpawnBulletDecal = true;
					// A damage message is sent only when doDamage is set and the hit root is not
					// the shooter. When CheckCanHit refuses a target with a non-empty faction, the
					// decal is suppressed too, but a refusal against an empty faction still allows
					// one.
					if(hit.transform.root.gameObject.name.CompareTo(shooterName) != 0 && doDamage) {
						string hitFaction = FactionManager.GetObjectFaction(hit.transform.root.gameObject);
						if(GameUtils.CheckCanHit(shooterFaction, hitFaction)) {
							string hitBoxName = string.Empty;
							HitBox hitbox = hit.transform.gameObject.GetComponent<HitBox>();
							if(hitbox != null) {
								hitBoxName = hitbox.hitBoxName;
							}
							
							HitBox.HitBoxDamage hbd = new HitBox.HitBoxDamage();
							hbd.damage = damage;
							hbd.shooterName = shooterName;
							hbd.shooterFaction = shooterFaction;
							hbd.weaponName = weaponName;
							hbd.hitBoxName = hitBoxName;
							hbd.hitPos = hit.point;
							hit.transform.SendMessage("ApplyDamage", hbd, SendMessageOptions.DontRequireReceiver);
						}
						else if(hitFaction.Length > 0) {
							canSpawnBulletDecal = false;
						}
					}
					if(impactHoles && canSpawnBulletDecal) {
						List<GameObject> possibleImpacts = new List<GameObject>();
						for(int i = 0; i < impactObjects.Count; i++) {
							// An impact prefab qualifies when its name contains the hit object's
							// tag text. One of the matches is picked at random, and no match means
							// no decal.
							if(impactObjects[i].name.Contains(hit.transform.tag)) {
								possibleImpacts.Add(impactObjects[i]);
							}
						}
						if(possibleImpacts.Count > 0) {
							Instantiate(possibleImpacts[Random.Range(0, possibleImpacts.Count)], hit.point, normalQ);
						}
					}
					Invoke("DespawnDelayed", 1.0f);
				}
			}
		}
		
		// The next trace starts where this step ends, so it covers exactly the next frame's step.
		oldPos = newPos;
		// move bullet to new position
		transform.position = newPos;
	}
	
	void OnSpawned(PathologicalGames.SpawnPool pool) {
		hasHit = false;
		newPos = transform.position;
		oldPos = newPos;
		// Velocity is fixed at spawn, so a speed of 500 moves the bullet 500 units per second
		// along its spawn-time forward.
		velocity = (speed * transform.forward);
		Invoke("DespawnDelayed", life);
	}
	
	void DespawnDelayed() {
		// This also cancels whichever timer has not fired yet, life or the one-second hit delay,
		// so only one despawn runs per spawn.
		CancelInvoke();
		PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(transform);
	}
	
	void OnDespawned(PathologicalGames.SpawnPool pool)
	{
	}
}
