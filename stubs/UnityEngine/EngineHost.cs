// Stand-in for the Unity player: scene registry and loading, the frame loop in Unity's order, and the host's hooks for tests and the start program (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// Set by the physics stand-in: one step, run after each FixedUpdate pass.
		public static Action PhysicsStep;
		/// Set by the GUI stand-in: wraps a pass that calls every OnGUI (it may call it more than once).
		public static Action<Action> GuiPass;
		public static readonly List<string> Logs = new List<string>();
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour b, string name, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static readonly List<string> names = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string pending;
		static AsyncOperation pendingOp;
		static float lastFrame, fixedTime;

		public static IReadOnlyList<string> SceneNames => names;

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) names.Add(name);
			scenes[name] = build;
		}

		/// A new asset: not in the scene, never updated or found; children parented under it are assets too.
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

		public static void PressKey(KeyCode key) => Input.pending.Add(key);

		/// Destroys the scene's objects except those kept by DontDestroyOnLoad, runs the builder with
		/// Awake deferred (as Unity deserializing a scene), then wakes the new objects in creation order.
		public static void LoadScene(string name)
		{
			foreach (var g in objects.ToArray())
				if (g.transform.parentT is null && !g.asset && !g.keep) Kill(g);
			// A load takes a long frame under Unity, so the new scene's first frame runs a fixed step.
			fixedTime = Time.time - Time.fixedDeltaTime;
			Application.loadedLevelName = name;
			Application.loadedLevel = names.IndexOf(name);
			building++;
			try { scenes[name](); }
			finally { building--; }
			foreach (var g in objects.ToArray()) Sync(g);
		}

		internal static AsyncOperation Load(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pending = name;
			return pendingOp = new AsyncOperation();
		}

		public static void Frame()
		{
			float now = Time.realtimeSinceStartup, dt;
			Time.unscaledDeltaTime = now - lastFrame;
			lastFrame = now;
			dt = Math.Min(Time.unscaledDeltaTime, 1 / 3f) * Time.timeScale;
			Time.time += dt;
			Time.frameCount++;
			Input.NextFrame();
			Starts();
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				PhysicsStep?.Invoke();
			}
			Time.deltaTime = dt;
			Starts();
			Each("Update");
			foreach (var i in invokes.ToArray())
				if (i.time <= Time.time && invokes.Remove(i) && !i.b.destroyed) Call(i.b, i.name);
			Resume(false);
			Each("LateUpdate");
			if (GuiPass != null) GuiPass(Gui);
			else Gui();
			Resume(true);
			foreach (var d in destroys.ToArray())
				if (d.time <= Time.time && destroys.Remove(d)) Kill(d.obj);
			if (pending != null)
			{
				string n = pending;
				var op = pendingOp;
				pending = null;
				LoadScene(n);
				op.isDone = true;
			}
		}

		/// Frames at about 30 a second in real time until seconds have passed or Application.Quit was called.
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (true)
			{
				float next = Time.realtimeSinceStartup + 1 / 30f;
				Frame();
				float now = Time.realtimeSinceStartup;
				if (now >= end || QuitRequested) return;
				Thread.Sleep(Math.Max(0, (int)((Math.Min(next, end) - now) * 1000)));
			}
		}

		/// For tests, a restart: every object destroyed (kept ones and assets too), time scale, input,
		/// pending loads and logs cleared, PlayerPrefs saved and read back from the file. Scenes stay registered.
		public static void Reset()
		{
			foreach (var g in objects.ToArray())
				if (g.transform.parentT is null) Kill(g);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			pending = null;
			QuitRequested = false;
			Time.timeScale = 1;
			Input.Clear();
			Logs.Clear();
			PlayerPrefs.Reload();
		}

		internal static List<GameObject> Scene() => objects.Where(g => !g.IsAsset && g.activeInHierarchy).ToList();
		internal static IEnumerable<Object> Live() => Scene().SelectMany(g => g.components.Cast<Object>().Prepend(g));
		static List<Behaviour> Behaviours() => Scene().SelectMany(g => g.components.OfType<Behaviour>()).ToList();

		static void Starts()
		{
			foreach (var b in Behaviours())
				if (b.live && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
		}

		static void Each(string message)
		{
			foreach (var b in Behaviours())
				if (b.live && b.started) Call(b, message);
		}

		static void Gui()
		{
			foreach (var b in Behaviours())
				if (b.live && b.started && b is MonoBehaviour) Call(b, "OnGUI");
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && (c.wait is WaitForEndOfFrame) == endOfFrame && c.Ready()) c.Step();
		}

		internal static void SyncTree(GameObject g)
		{
			Sync(g);
			foreach (var c in g.transform.children.ToArray()) SyncTree(c.gameObject);
		}

		/// Brings g's behaviours in line with its state: Awake once when first active in the scene (not
		/// while a scene is being built), then OnEnable or OnDisable; coroutines stop when it goes inactive.
		internal static void Sync(GameObject g)
		{
			foreach (var c in g.components.ToArray())
			{
				if (!(c is Behaviour b) || b.destroyed) continue;
				bool on = !g.destroyed && !g.IsAsset && g.activeInHierarchy;
				if (!b.awoken)
				{
					if (!on || building > 0) continue;
					b.awoken = true;
					Call(b, "Awake");
					on = !g.destroyed && g.activeInHierarchy;
				}
				if (on && b.on && !b.live)
				{
					b.live = true;
					Call(b, "OnEnable");
				}
				else if (!(on && b.on) && b.live)
				{
					b.live = false;
					Call(b, "OnDisable");
				}
				if (!on && b is MonoBehaviour m) m.StopAllCoroutines();
			}
		}

		internal static void Kill(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var c in g.components.ToArray())
					if (!(c is Transform)) Kill(c);
				foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
				g.transform.parentT?.children.Remove(g.transform);
				g.destroyed = g.transform.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c is Behaviour b)
				{
					if (b.live)
					{
						b.live = false;
						Call(b, "OnDisable");
					}
					if (b.awoken) Call(b, "OnDestroy");
					if (b is MonoBehaviour m)
					{
						m.StopAllCoroutines();
						m.CancelInvoke();
					}
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// Calls b's method of that name (public or private, inherited too, taking 0 or 1 argument) and
		/// logs what it throws, as Unity does; a returned IEnumerator runs as a coroutine. False if there is none.
		internal static bool Call(Behaviour b, string name, object arg = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return false;
			try
			{
				if (m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
			return true;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
			return methods[(type, name)] = m;
		}
	}
}
