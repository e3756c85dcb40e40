using System.Collections.Generic;
using UnityEngine;

// Object-building helpers shared by the scene builders.
public static class SceneKit
{
	/// The menu script that Add wires handlers to.
	public static MonoBehaviour Target;

	public static GameObject Go(string name, GameObject parent = null, Vector3 at = default)
	{
		var g = new GameObject(name);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = at;
		return g;
	}

	// A child with a T; a handler, when given, goes on the control's click, change or submit list.
	public static T Add<T>(GameObject parent, string name, string handler = null) where T : Component
	{
		var c = Go(name, parent).AddComponent<T>();
		if (handler == null) return c;
		var d = new List<EventDelegate> { new EventDelegate(Target, handler) };
		switch (c)
		{
			case UIButton b: b.onClick = d; break;
			case UIToggle t: t.onChange = d; break;
			case UISlider s: s.onChange = d; break;
			case UIInput i: i.onSubmit = d; break;
		}
		return c;
	}

	public static UILabel Label(GameObject parent, string name) => Add<UILabel>(parent, name);

	public static UIToggle Toggle(GameObject parent, string name, string handler, int group = 0)
	{
		var t = Add<UIToggle>(parent, name, handler);
		t.group = group;
		return t;
	}

	// A panel with its UIPanel, hidden until the menu shows it.
	public static GameObject Panel(string name, out UIWindow w)
	{
		var g = Go(name);
		g.AddComponent<UIPanel>();
		w = g.AddComponent<UIWindow>();
		w.gameObject.SetActive(false);
		return w.gameObject;
	}
}
