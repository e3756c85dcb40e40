/*
 * Builds the prefab objects that the menus and maps store in their fields. Each public method
 * creates a named prefab through EngineHost.Prefab and adds its components. Tex makes a blank 64
 * by 64 texture with the given name, used wherever an image field needs one.
 */
using System;
using System.Linq;
using UnityEngine;

// Prefabs the menus instantiate (assets, outside the scene).
public static class Prefabs
{
	public static Texture2D Tex(string name) => new Texture2D(64, 64) { name = name };

	static GameObject Make(string name, Action<GameObject> build)
	{
		var g = EngineHost.Prefab(name);
		build(g);
		return g;
	}

	public static GameObject Global() => Make("GlobalManager", g =>
	{
		var m = g.AddComponent<GlobalManager>();
		var p = m.profile = g.AddComponent<PlayerProfile>();
		m.resources = g.AddComponent<GameResources>();
		// The global manager gets one texture per profile weapon name, then one per armour name,
		// in profile order.
		m.resources.textures = p.weapons.Select(w => w.weaponName).Concat(p.armors.Select(a => a.armorName))
			.Select(n => new GameResources.GameTexture { name = n, texture = Tex(n) }).ToArray();
		m.missions = g.AddComponent<MissionsManager>();
		m.gifts = g.AddComponent<GiftManager>();
		g.AddComponent<EventsManager>();
		m.blackTex = Tex("Black");
	});

	public static GameObject Ads() => Make("AdManager", g => g.AddComponent<AdManager>());

	public static GameObject VO() => Make("VOManager", g =>
	{
		var v = g.AddComponent<VOManager>();
		v.m_GroupOneSource = g.AddComponent<AudioSource>();
		// Adds one bark per eVark value, each with a single clip named after that value.
		v.m_Barks = Enum.GetValues<VOManager.eBark>()
			.Select(b => new VOManager.cBark { Id = b, Clips = new[] { new AudioClip { name = b.ToString() } } }).ToList();
	});

	public static GameObject Antihack() => Make("Antihack", g => g.AddComponent<TimeProtection>());
}
