// Stand-in for EasyTouch 3.x's EasyTouch: swipe events and the touch count; there is no touch screen, so the host's calls below are the fingers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EasyTouch
{
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	/// Moves a swipe is split into, each followed by a frame.
	public const int SwipeMoves = 4;

	// What holds each finger (the list index is the finger index); a lifted or destroyed holder frees it.
	static readonly List<object> fingers = new List<object>();
	static float stationaryTolerance = 15;

	static bool Down(object f) => f is UnityEngine.Object o ? o : f != null;

	public static int GetTouchCount() => fingers.Count(Down);

	/// A finger moving less than this many pixels stays stationary (a swipe shorter than it is no swipe).
	public static void SetStationnaryTolerance(float tolerance) => stationaryTolerance = tolerance;

	static int Touch(object holder)
	{
		int i = fingers.FindIndex(f => !Down(f));
		if (i < 0) fingers.Add(holder);
		else fingers[i] = holder;
		return i < 0 ? fingers.Count - 1 : i;
	}

	static void Lift(object holder)
	{
		int i = fingers.IndexOf(holder);
		if (i >= 0) fingers[i] = null;
	}

	// Host: a finger goes down on the active, enabled EasyButton whose object has that name.
	public static void Press(string buttonName)
	{
		var button = UnityEngine.Object.FindObjectsOfType<EasyButton>().FirstOrDefault(b => b.name == buttonName && b.enabled)
			?? throw new InvalidOperationException("no active EasyTouch button " + buttonName);
		if (fingers.Contains(button)) throw new InvalidOperationException(buttonName + " is already pressed");
		Touch(button);
		button.Press(true);
	}

	// Host: the finger on that button lifts.
	public static void Release(string buttonName)
	{
		var button = fingers.OfType<EasyButton>().FirstOrDefault(b => b && b.name == buttonName)
			?? throw new InvalidOperationException(buttonName + " is not pressed");
		Lift(button);
		button.Press(false);
	}

	// Host: press, one frame, release.
	public static void Tap(string buttonName)
	{
		Press(buttonName);
		EngineHost.Frame();
		Release(buttonName);
	}

	// Host: a finger holds the joystick at this value (clamped to the unit circle); 0 0 lets go.
	public static void Stick(float x, float y)
	{
		var joystick = fingers.OfType<EasyJoystick>().FirstOrDefault(j => j) ?? UnityEngine.Object.FindObjectOfType<EasyJoystick>()
			?? throw new InvalidOperationException("no active EasyJoystick");
		var v = new Vector2(x, y);
		joystick.JoystickValue = v.magnitude > 1 ? v.normalized : v;
		if (x == 0 && y == 0) Lift(joystick);
		else if (!fingers.Contains(joystick)) Touch(joystick);
	}

	// Host: one swipe from the screen centre: On_SwipeStart, SwipeMoves On_Swipe adding up to (dx, dy) pixels, On_SwipeEnd, a frame after each but the last.
	public static void Swipe(float dx, float dy)
	{
		var delta = new Vector2(dx, dy);
		if (delta.magnitude <= stationaryTolerance) throw new InvalidOperationException("a swipe must move more than " + stationaryTolerance + " pixels");
		var finger = new object();
		var g = new Gesture { fingerIndex = Touch(finger), position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
		On_SwipeStart?.Invoke(g);
		for (int i = 0; i < SwipeMoves; i++)
		{
			EngineHost.Frame();
			g = new Gesture { fingerIndex = g.fingerIndex, position = g.position + delta / SwipeMoves, deltaPosition = delta / SwipeMoves };
			On_Swipe?.Invoke(g);
		}
		EngineHost.Frame();
		Lift(finger);
		On_SwipeEnd?.Invoke(new Gesture { fingerIndex = g.fingerIndex, position = g.position });
	}
}
