using System.Globalization;
using UnityEngine;

// The EasyTouch commands: press, release or tap an on-screen button by name, hold the move stick, swipe.
public static class TouchCommands
{
	[Command("press")]
	static void Press(string name) => EasyTouch.Press(name);

	[Command("release")]
	static void Release(string name) => EasyTouch.Release(name);

	[Command("tap")]
	static void Tap(string name) => EasyTouch.Tap(name);

	[Command("stick")]
	static void Stick(string xy)
	{
		var v = Floats(xy);
		EasyTouch.Stick(v.x, v.y);
	}

	[Command("swipe")]
	static void Swipe(string d)
	{
		var v = Floats(d);
		EasyTouch.Swipe(v.x, v.y);
	}

	static Vector2 Floats(string s)
	{
		var p = s.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
	}
}
