using System.Linq;
using UnityEngine;

// The old OnGUI menu: ConnectMenu with blank textures, skin and styles, the map lists, and the leaderboard beside it.
public static class ConnectMenuScene
{
	static ConnectMenu.AllMaps Map(string name) => new ConnectMenu.AllMaps { mapName = name, mapPreview = Prefabs.Tex(name) };

	[Scene("ConnectMenu")]
	static void Build()
	{
		var g = new GameObject("ConnectMenu");
		var m = g.AddComponent<ConnectMenu>();
		g.AddComponent<LeaderboardManager>();
		m.GlobalManagerPrefab = Prefabs.Global();
		m.guiSKin = new GUISkin();
		m.blackScreen = Prefabs.Tex("BlackScreen");
		m.unityGameBanner = Prefabs.Tex("GameBanner");
		m.maskedShootersBanner = Prefabs.Tex("ShootersBanner");
		m.greenBackground = Prefabs.Tex("GreenBackground");
		m.lodingTexture = Prefabs.Tex("Loading");
		m.unityGalraTixStyle = new GUIStyle();
		m.newButtonStyle = new GUIStyle();
		var maps = new[] { "Factory", "Ship", "Snow", "Maze", "Map" };
		m.allMaps = maps.Select(Map).ToList();
		m.allOfflineMaps = maps.Select(Map).ToList();
	}
}
