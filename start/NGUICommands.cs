using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The NGUI commands: click a button, set an input, slider or toggle, show the active labels, sliders, toggles and textures.
public static class NGUICommands
{
	// The object at PATH ("Root/Child/...", from an active root object), or null.
	static GameObject Resolve(string path)
	{
		int i = path.IndexOf('/');
		string rootName = i < 0 ? path : path.Substring(0, i);
		var root = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.parent == null && t.name == rootName);
		return (root == null || i < 0 ? root : root.Find(path.Substring(i + 1)))?.gameObject;
	}

	// The active object at PATH, or null after printing why not.
	static GameObject Find(string path)
	{
		var go = Resolve(path);
		if (go == null) Console.WriteLine("Error: no object at " + path);
		else if (!go.activeInHierarchy) Console.WriteLine("Error: " + path + " is inactive");
		else return go;
		return null;
	}

	// As UICamera: the object gets OnClick, which UIButton (running its onClick) and UIToggle answer.
	[Command("click")]
	static void Click(string path) => Find(path)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

	// The path ends at the first space after which it names an object, so names with spaces and values with spaces both work.
	[Command("set")]
	static void Set(string rest)
	{
		int i = rest.IndexOf(' ');
		while (i > 0 && Resolve(rest.Substring(0, i)) == null) i = rest.IndexOf(' ', i + 1);
		if (i < 0)
		{
			Console.WriteLine("Error: set takes PATH VALUE, with an object at PATH: " + rest);
			return;
		}
		var go = Find(rest.Substring(0, i));
		if (go == null) return;
		string value = rest.Substring(i + 1);
		if (go.GetComponent<UIInput>() is UIInput input)
		{
			input.value = value;
			EventDelegate.Execute(input.onChange);
			EventDelegate.Execute(input.onSubmit);
		}
		else if (go.GetComponent<UISlider>() is UISlider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (go.GetComponent<UIToggle>() is UIToggle toggle && (value == "on" || value == "off")) toggle.value = value == "on";
		else Console.WriteLine("Error: " + rest.Substring(0, i) + " takes no value '" + value + "' (not a UIInput, UISlider, or a UIToggle given on/off)");
	}

	// The path of t from its scene root, as click and set take it.
	public static string PathOf(Transform t)
	{
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// What an NGUI widget shows: a label's text, a slider's value, a toggle's on/off, a texture's name; null for others.
	static string Value(MonoBehaviour w) => w switch
	{
		UILabel l => l.text ?? "",
		UISlider s => s.value.ToString("0.##", CultureInfo.InvariantCulture),
		UIToggle t => t.value ? "on" : "off",
		UITexture t => t.mainTexture ? t.mainTexture.name : null,
		_ => null,
	};

	[Show]
	static IEnumerable<string> Labels()
	{
		var panels = UnityEngine.Object.FindObjectsOfType<UIWindow>();
		if (panels.Length > 0) yield return "Panels: " + string.Join(", ", panels.Select(w => w.name));
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			foreach (var w in root.GetComponentsInChildren<MonoBehaviour>().Where(w => w.enabled))
				if (Value(w) is string value) yield return PathOf(w.transform) + ": " + value;
	}
}
