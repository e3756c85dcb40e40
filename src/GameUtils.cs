/*
 * Static helpers: a faction hit rule, a spawn point picker that avoids other shooters, display
 * names for levels, and a coroutine that pulses an object's scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameUtils 
{
    /// <summary>
    /// Blocks hits only inside one non-empty faction other than "Player": "Team A" on "Team A" is
    /// false, while "Player" on "Player" or "" on "" is true.
    /// </summary>
    public static bool CheckCanHit(string shooterFaction, string victimFaction)
    {
        // Ignore the same faction except the player, check only the player faction and skip AI
        if (shooterFaction == victimFaction &&
            shooterFaction != "Player" && shooterFaction.Length > 0)
        {
            return false;
        }

        return true;
    }
	
	/// <summary>
	/// Skips a point when CheckDistanceToList reports objects of Player, Team A or Team B within
	/// 20. If every point is skipped, it picks from the whole list.
	/// </summary>
	public static Transform GetFreeSpawnPoint(List <Transform> spawnpoints)
	{
		var freenodes = new List<Transform>();
		
		var dst = 20;
		foreach(Transform sp in spawnpoints)
		{
			if(GalraTix.Utils.CheckDistanceToList(sp.gameObject, FactionManager.GetObjectsFromFaction("Player"), dst)) continue;
			if(GalraTix.Utils.CheckDistanceToList(sp.gameObject, FactionManager.GetObjectsFromFaction("Team A"), dst)) continue;
			if(GalraTix.Utils.CheckDistanceToList(sp.gameObject, FactionManager.GetObjectsFromFaction("Team B"), dst)) continue;
			freenodes.Add(sp);
		}

		if(freenodes.Count > 0)
		{
			return freenodes[UnityEngine.Random.Range(0, freenodes.Count)];
		}
		else
		{
			return spawnpoints[UnityEngine.Random.Range(0, spawnpoints.Count)];
		}	
	}
	
	public static string GetDisplayNameOfLevel(string levelName)
	{
		if(levelName == "Factory")
			return "Factory";
		else if(levelName == "Ship")
			return "Bastion";
		else if(levelName == "Snow")
			return "Barricade";
		else if(levelName == "Maze")
			return "Blockade";
		else if(levelName == "Map")
			return "Freedom";
		// An unknown level name gives an empty string.
		return string.Empty;
	}
	
	/// <summary>
	/// Tweens from startScale to endScale over half of duration, waits that long plus one frame
	/// end, then tweens back over the other half.
	/// </summary>
	public static IEnumerator TweenScaleGO(GameObject obj, Vector3 startScale, Vector3 endScale, float duration, float delay = 0)
	{
		if(delay > 0)
			yield return new WaitForSeconds(delay);
					
		var tween = TweenScale.Begin(obj, duration*0.5f, endScale);
		tween.from = startScale;
				
		yield return new WaitForSeconds(duration*0.5f);
		yield return new WaitForEndOfFrame();
		
		tween = TweenScale.Begin(obj, duration*0.5f, startScale);
		tween.from = endScale;
	}
}
