/*
 * Despawns a pooled object into the pool named poolName lifeTime seconds after each spawn, and
 * cancels the pending call if the object is despawned earlier.
 */
using UnityEngine;
using PathologicalGames;

public class WaitForDespawn : MonoBehaviour {
	public float lifeTime = 2.0f;
	public string poolName = string.Empty;
	
	public void Start () {
		
	}
	
	void OnSpawned(PathologicalGames.SpawnPool pool) {
		Invoke("DespawnDelayed", lifeTime);
	}
	
	void OnDespawned(PathologicalGames.SpawnPool pool) {
		CancelInvoke();
	}
	
	void DespawnDelayed() {
		if(PathologicalGames.PoolManager.Pools[poolName] != null && gameObject.activeInHierarchy) {
			PathologicalGames.PoolManager.Pools[poolName].Despawn(this.transform);
		}
	}
}
