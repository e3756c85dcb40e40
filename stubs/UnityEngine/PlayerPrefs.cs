// Stand-in for UnityEngine's PlayerPrefs: one text file (PLAYERPREFS_FILE, else ~/.game_playerprefs), read on first use, written on Save and at exit (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string path;
		static bool hooked;

		static Dictionary<string, object> D
		{
			get
			{
				if (data == null) Load();
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => D[key] = value;
		public static void SetFloat(string key, float value) => D[key] = value;
		public static void SetString(string key, string value) => D[key] = value ?? "";
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) => D.Remove(key);
		public static void DeleteAll() => D.Clear();

		// One line a key: type (i, f or s), key and value, tab-separated, with \ tab CR LF escaped.
		public static void Save()
		{
			if (data != null)
				File.WriteAllLines(path, data.Select(p => (p.Value is int ? "i\t" : p.Value is float ? "f\t" : "s\t") + Esc(p.Key) + "\t" + Esc(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>
		/// Unity's PlayerPrefs has no such method. Here it writes the cache out and then drops it,
		/// so the next access reads the file again, including any changes made to the file in
		/// between.
		/// </summary>
		internal static void Reload()
		{
			Save();
			data = null;
		}

		static void Load()
		{
			path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_playerprefs");
			data = new Dictionary<string, object>();
			if (File.Exists(path))
				foreach (var p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
				{
					string v = Unesc(p[2]);
					data[Unesc(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
				}
			if (!hooked) AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
			hooked = true;
		}

		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		static string Unesc(string s) => Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value switch { "t" => "\t", "r" => "\r", "n" => "\n", var c => c });
	}
}
