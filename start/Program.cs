using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// The host: registers the scene builders, loads the first scene and plays the commands read from stdin.
public static class Program
{
	static readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();
	static readonly List<Func<IEnumerable<string>>> shows = new List<Func<IEnumerable<string>>>();

	public static void Main(string[] args)
	{
		Register();
		string scene = args.Length > 0 ? args[0] : "MainMenuNGUI";
		EngineHost.LoadScene(EngineHost.SceneNames.Contains(scene) ? scene : EngineHost.SceneNames[0]);
		// The scene's first frame (its Start calls) comes before the player's first input, as under Unity.
		EngineHost.Frame();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try { Execute(line); }
			catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
		}
		PlayerPrefs.Save();
	}

	/// Registers the [Scene] builders, [Command] handlers and [Show] sections of this assembly (once).
	public static void Register()
	{
		if (commands.Count > 0) return;
		commands["wait"] = s => EngineHost.Run(float.Parse(s, CultureInfo.InvariantCulture));
		commands["key"] = s => EngineHost.PressKey(Enum.Parse<KeyCode>(s, true));
		commands["show"] = s => { foreach (var l in Show()) Console.WriteLine(l); };
		foreach (var m in typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
		{
			if (m.GetCustomAttribute<SceneAttribute>() is SceneAttribute scene) EngineHost.RegisterScene(scene.Name, m.CreateDelegate<Action>());
			if (m.GetCustomAttribute<CommandAttribute>() is CommandAttribute command) commands[command.Name] = m.CreateDelegate<Action<string>>();
			if (m.IsDefined(typeof(ShowAttribute))) shows.Add(m.CreateDelegate<Func<IEnumerable<string>>>());
		}
		if (EngineHost.SceneNames.Count == 0) EngineHost.RegisterScene("Empty", () => { });
	}

	/// Runs one command line; every command but wait is followed by one frame.
	public static void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0) return;
		int i = line.IndexOf(' ');
		string name = i < 0 ? line : line.Substring(0, i), rest = i < 0 ? "" : line.Substring(i + 1).Trim();
		if (!commands.TryGetValue(name, out var run))
		{
			Console.WriteLine("Unknown command: " + name);
			return;
		}
		run(rest);
		if (name != "wait") EngineHost.Frame();
	}

	public static IEnumerable<string> Show()
	{
		yield return "Scene: " + Application.loadedLevelName;
		var cam = Camera.main;
		if (cam) yield return "Camera: position " + cam.transform.position + " rotation " + cam.transform.eulerAngles;
		foreach (var s in shows)
			foreach (var l in s()) yield return l;
	}
}
