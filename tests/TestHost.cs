using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts each test on a fresh engine and an empty prefs file, with the start's scenes and commands.
public static class TestHost
{
	static TestHost()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
		Program.Register();
	}

	/// A new install: no prefs, no objects.
	public static void Fresh()
	{
		Restart();
		GlobalManager.AI_ENABLED = GlobalManager.AUTO_AIM = true;
		GlobalManager.PLAYER_INVULNERABLE = false;
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// A restart of the program: objects gone, prefs read back from the file.
	public static void Restart()
	{
		EngineHost.Reset();
		PhotonCloud.Reset();
		// ConnectMenu's once-a-session flag: a new program logs in afresh.
		typeof(ConnectMenu).GetField("firstInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
	}

	public static void Load(string scene) => EngineHost.LoadScene(scene);

	/// Plays command lines as the start program reads them.
	public static void Play(params string[] lines)
	{
		foreach (var l in lines) Program.Execute(l);
	}

	public static string Shown() => string.Join("\n", Program.Show());

	public static GlobalManager Global()
	{
		var g = (GameObject)UnityEngine.Object.Instantiate(Prefabs.Global());
		return g.GetComponent<GlobalManager>();
	}
}
