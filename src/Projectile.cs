/*
 * Drives a pooled rigidbody projectile that explodes on collision, on timeout, or when a per-frame
 * raycast finds a non-shooter collider between its last and current positions. FixedUpdate points
 * it along its velocity and raises its speed back to speed along its forward axis. Kill spawns the
 * explosion, passes it the shooter and remote data, stops the emitters and despawns the
 * projectile. A trail spawned from the same pool follows the projectile each frame.
 */
using UnityEngine;
using PathologicalGames;

[RequireComponent (typeof (Rigidbody))]
public class Projectile : MonoBehaviour {  
	public GameObject explosion;
	public GameObject trailPrefab;
	private GameObject trailInstance;
	public float timeOut = 3.0f;
	public float destroyDelay = 0.0f;
	public ContactPoint contact;
	public string shooterName = string.Empty;
	public string shooterFaction = string.Empty;
	public string weaponName = string.Empty;
	public float damage = 100.0f;
	public float speed = 60.0f;
	private Quaternion rotation;
	[HideInInspector]
	public bool isRemote = false;
	private bool isDead = false;
	private Vector3 oldPos;
	
	public void Start () {
		
	}
	
	public void Update() {
		if (trailInstance != null) {
			trailInstance.transform.position = transform.position;
			trailInstance.transform.rotation = transform.rotation;
		}

		// With destroyDelay set, the raycast is skipped and collisions return early, so the
		// projectile explodes only when its delayed Kill fires.
		if(destroyDelay > 0.0f) {
			return;
		}
		
		Vector3 newPos = transform.position;
		
		// trace between old and new position to ensure we don't miss anything between frames
		Vector3 estVelocity = newPos - oldPos;
		float estSpeed = estVelocity.magnitude;
		if(estSpeed > 0.0f) {
			RaycastHit hit;
			if (Physics.Raycast (oldPos, estVelocity, out hit, estSpeed)) {
				if (hit.transform != null && hit.transform.root.gameObject.name != shooterName) {
					Kill ();
				}
			}
		}
		
		oldPos = newPos;
	}

  public void FixedUpdate () {
	    Rigidbody rb = GetComponent<Rigidbody>();
	 	transform.rotation = Quaternion.LookRotation(rb.velocity);
 		if(!isDead) {
	    // Speed is only raised, never capped, so a projectile already faster than speed keeps its
	    // velocity.
	    if (rb.velocity.sqrMagnitude < speed * speed) {
	       rb.velocity = transform.TransformDirection (new Vector3(0.0f, 0.0f, speed));
	    }
 		}
	}
	
	public void OnCollisionEnter (Collision collision) 
	{
		// The contact normal is stored before the destroyDelay check, so a delayed Kill still
		// orients the explosion by the last collision.
		contact = collision.contacts[0];
		rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
		if(destroyDelay > 0.0f) {
			return;
		}
		Kill();
	}

	public void Kill() {
		// isDead stops a second explosion when a collision, the raycast and the timer all reach
		// Kill.
		if(isDead) {
			return;
		}
		if(trailInstance != null) {
			ParticleEmitter emitter = trailInstance.GetComponent<ParticleEmitter>();
			if (emitter != null) {
				emitter.emit = false;
			}
		}
		isDead = true;
		
		GameObject expl = Instantiate(explosion, transform.position, rotation) as GameObject;
		expl.GetComponent<ExplosionDamage>().isRemote = isRemote;
		expl.GetComponent<ExplosionDamage>().shooterName = shooterName;
		expl.GetComponent<ExplosionDamage>().shooterFaction = shooterFaction;
		expl.GetComponent<ExplosionDamage>().weaponName = weaponName;
		
		ParticleEmitter emit1 = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
		if(emit1) {
			emit1.emit = false;
		}
		PoolManager.Pools["Projectiles"].Despawn(transform);  
	}
	
	void OnSpawned(PathologicalGames.SpawnPool pool) {
		isDead = false;
		rotation = Quaternion.identity;
		if(trailPrefab != null && trailInstance == null) {
			var trail = PoolManager.Pools["Projectiles"].Spawn(trailPrefab, transform.position, transform.rotation);
			trailInstance = trail.gameObject;
			if (trailInstance != null) {
				ParticleEmitter emitter = trailInstance.GetComponent<ParticleEmitter>();
				if (emitter != null) {
					emitter.emit = true;
				}
			}
		}
		if(destroyDelay > 0.0f) {
			Invoke("Kill", destroyDelay);
		}
		else {
			Invoke("Kill", timeOut);
		}
		oldPos = transform.position;
	}
	
	void OnDespawned(PathologicalGames.SpawnPool pool) {
		// Clearing the reference lets the next spawn create a fresh trail.
		trailInstance = null;
		CancelInvoke();
	}
}
