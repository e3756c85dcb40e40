/*
 * Keeps a static registry of GameObjects grouped by faction, keyed by the hash of the faction
 * name, with a second map from that hash back to the name. Adding an object creates its list and
 * name entry on demand, and Reset clears both maps. Looking up an object's faction scans every
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactionManager {

	private static Dictionary<int, string> factions = new Dictionary<int, string> ();
	private static Dictionary<int, List<GameObject>> map = new Dictionary<int, List<GameObject>>();

	public FactionManager(){}

	public static void Reset() {
		factions.Clear ();
		map.Clear ();
	}

	/// <summary>
	/// The faction hash must already be a key in map, since the indexer throws otherwise.
	/// </summary>
	public static bool CheckObjectInFaction(GameObject obj, int factionHash) {
		List<GameObject> objects = map [factionHash];
		foreach (GameObject o in objects) {
			if (o == obj) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Adding an object that is already listed for this faction changes nothing.
	/// </summary>
	public static void AddObjectToFaction(GameObject obj, string factionName) {
		int factionHashInt = factionName.GetHashCode();
		if (!map.ContainsKey (factionHashInt)) {
			map.Add(factionHashInt, new List<GameObject>());
		}
		if (!CheckObjectInFaction (obj, factionHashInt)) {
			map [factionHashInt].Add (obj);
		}
		if (!factions.ContainsKey (factionHashInt)) {
			factions.Add(factionHashInt, factionName);
		}
	}
	
	public static void RemoveObjectFromFaction(GameObject obj, string factionName) {
		int factionHashInt = factionName.GetHashCode();
		if (map.ContainsKey (factionHashInt)) {
			if (CheckObjectInFaction(obj, factionHashInt)) {
				map [factionHashInt].Remove(obj);
			}
		}
	}
	
	public static List<GameObject> GetObjectsFromFaction(string factionName) {
		int factionHashInt = factionName.GetHashCode ();
		// An unknown name gets a new empty list, and the stored list itself is returned, so
		// changes to it alter the registry.
		if (!map.ContainsKey (factionHashInt)) {
			map.Add(factionHashInt, new List<GameObject>());
		}
		return map[factionHashInt];
	}
	
	public static int CountObjectsFromFaction(string factionName) {
		int result = 0;
		int factionHashInt = factionName.GetHashCode ();
		if (map.ContainsKey (factionHashInt)) {
			result += map[factionHashInt].Count;
		}
		return result;
	}
	
	/// <summary>
	/// Returns the name for the first list that holds obj, or an empty string if none does.
	/// </summary>
	public static string GetObjectFaction(GameObject obj) {
		string result = string.Empty;
		foreach (KeyValuePair<int, List<GameObject>> kvp in map) {
			int index = kvp.Value.FindIndex(x => x == obj);
			if (index >= 0) {
				if (factions.ContainsKey(kvp.Key)) {
					result = factions[kvp.Key];
				}
				break;
			}
		}
		return result;
	}

}
