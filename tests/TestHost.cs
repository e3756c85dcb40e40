using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: NoExceptionLogged]

/// After each test: the test fails over an exception the game logged.
public sealed class NoExceptionLoggedAttribute : BeforeAfterTestAttribute
{
	public override void After(MethodInfo test)
	{
		string e;
		lock (EngineHost.Logs) e = EngineHost.Logs.FirstOrDefault(l => l.StartsWith("Exception: "));
		if (e != null) throw new XunitException("The game logged " + e);
	}
}

/// Starts each test on a fresh engine and an empty prefs file, with the start's scenes and commands.
public static class TestHost
{
	// Statics as a new program has them: GameManager's match settings (mode, players, mission) and
	// ConnectMenu's once-a-session login.
	static readonly (FieldInfo, object)[] startStatics = new[] { typeof(GameManager), typeof(ConnectMenu) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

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
		foreach (var (field, value) in startStatics) field.SetValue(null, value);
	}

	public static void Load(string scene) => EngineHost.LoadScene(scene);

	/// Plays command lines as the start program reads them.
	public static void Play(params string[] lines)
	{
		foreach (var l in lines) Program.Execute(l);
	}

	public static string Shown() => string.Join("\n", Program.Show());

	/// Frames run until done holds, for at most seconds of real time, so a slow machine only takes longer.
	public static void Until(Func<bool> done, float seconds = 15)
	{
		for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;) Play("wait 0.05");
	}

	/// Frames run until `show` lists the panels, then for their fade in, a quarter of a second of real time (a menu
	/// takes no click until it ends).
	public static void Opened(string panels)
	{
		Shows("Panels: " + panels);
		Play("wait 0.3");
	}

	/// Frames run until `show` lists text; then it must. Gives what `show` printed.
	public static string Shows(string text)
	{
		Until(() => Shown().Contains(text));
		string shown = Shown();
		Assert.True(shown.Contains(text), "Not shown: " + text + "\n" + shown);
		return shown;
	}

	/// The AI switched off and every soldier told to stay where it is put.
	public static void HoldAi()
	{
		GlobalManager.AI_ENABLED = false;
		foreach (var ai in UnityEngine.Object.FindObjectsOfType<AIController>()) ai.Stay();
	}

	/// A body nobody plays, killed by shooter through PlayerDamage.
	public static void Kill(string shooter) =>
		new GameObject("Target").AddComponent<PlayerDamage>().TotalDamage(1000, shooter, "Smg", "Body", Vector3.zero);

	public static GlobalManager Global()
	{
		var g = (GameObject)UnityEngine.Object.Instantiate(Prefabs.Global());
		return g.GetComponent<GlobalManager>();
	}
}
