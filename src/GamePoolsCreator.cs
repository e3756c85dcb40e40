/*
 * On Start, creates a named object pool under this transform and preloads m_PreloadAmount
 * instances of each listed prefab into its own prefab pool.
 */
using UnityEngine;
using P=PathologicalGames;
using System.Collections.Generic;

public class GamePoolsCreator : MonoBehaviour 
{
	public string m_PoolName = "NewPool";
	public int m_PreloadAmount = 10;
	public List<GameObject> m_GamePoolObjects;
	
	P.SpawnPool pool;

	void Start () 
	{
		pool = P.PoolManager.Pools.Create(m_PoolName);
		pool.group.parent = this.transform;
		foreach(GameObject s in m_GamePoolObjects)
		{
			P.PrefabPool thisPool = new P.PrefabPool(s.transform);
			thisPool.preloadAmount = m_PreloadAmount;
			pool.CreatePrefabPool(thisPool);
		}
	}

	void OnDestroy()
	{
	}
}
