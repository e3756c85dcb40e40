// Stand-in for PathologicalGames' PoolManager: named pools that reuse instances of prefabs instead of instantiating and destroying them.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// The live pool of that name, or null.
		public SpawnPool this[string poolName] => pools.TryGetValue(poolName, out var p) && p ? p : null;

		/// A new pool on a new object named poolName + "Pool", which is its group.
		public SpawnPool Create(string poolName)
		{
			var pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			pool.poolName = poolName;
			return pools[poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			if (pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
		}
	}

	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

		public PrefabPool(Transform prefab) { this.prefab = prefab; }
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		/// Instances live under it while spawned and despawned.
		public Transform group => transform;

		/// Adds the prefab pool and preloads its instances, inactive.
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			prefabPools.Add(prefabPool);
			while (prefabPool.despawned.Count < prefabPool.preloadAmount)
			{
				var inst = Instantiate(prefabPool.prefab);
				inst.parent = group;
				inst.gameObject.SetActive(false);
				prefabPool.despawned.Add(inst);
			}
		}

		/// A despawned instance of prefab (a new one when none is left) placed, activated and sent OnSpawned(this).
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			var pp = prefabPools.Find(p => p.prefab == prefab);
			if (pp == null) CreatePrefabPool(pp = new PrefabPool(prefab) { preloadAmount = 0 });
			pp.despawned.RemoveAll(t => !t);
			Transform inst;
			if (pp.despawned.Count > 0)
			{
				inst = pp.despawned[0];
				pp.despawned.RemoveAt(0);
			}
			else
			{
				inst = Instantiate(prefab);
				inst.parent = group;
			}
			inst.position = pos;
			inst.rotation = rot;
			pp.spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Spawn(prefab.transform, pos, rot);

		/// Sends OnDespawned(this) to a spawned instance, then deactivates it for reuse.
		public void Despawn(Transform instance)
		{
			var pp = prefabPools.Find(p => p.spawned.Contains(instance));
			if (pp == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " is not spawned here");
				return;
			}
			pp.spawned.Remove(instance);
			pp.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
		}

		void OnDestroy() => PoolManager.Pools.Remove(this);
	}
}
