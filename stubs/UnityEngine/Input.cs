// Stand-in for UnityEngine's Input: keys pressed by the host; no mouse, so axes are 0 (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Tab, Return, Escape, Space, BackQuote,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		/// True during the one frame after EngineHost.PressKey.
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(name == "`" ? KeyCode.BackQuote
			: name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : Enum.Parse<KeyCode>(name.Replace(" ", ""), true));
		public static float GetAxis(string axisName) => 0;

		internal static void NextFrame()
		{
			down = pending;
			pending = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			pending.Clear();
			down.Clear();
		}
	}
}
