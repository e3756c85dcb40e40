// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): nothing is drawn; each pass records what was drawn and answers buttons and text fields chosen by the player (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

	public class Font : Object { }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public static readonly GUIStyle none = new GUIStyle();
		public string name = string.Empty;
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, button = new GUIStyle { name = "button" },
			label = new GUIStyle { name = "label" }, textField = new GUIStyle { name = "textfield" },
			horizontalSlider = new GUIStyle { name = "horizontalslider" }, horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField, horizontalSlider, horizontalSliderThumb })
				if (string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin current;
		static readonly GUISkin builtin = new GUISkin();
		public static GUISkin skin { get { return current ?? builtin; } set { current = value; } }

		/// <summary>What the last whole pass drew, one line per item; null before the first pass.</summary>
		public static List<string> drawn;
		/// <summary>Set by the player: the button with this text (the chosenNumber-th of them, from 1) is pressed in the next pass; the next text field returns typed.</summary>
		public static string chosenButton, typed;
		public static int chosenNumber = 1;
		static List<string> pass = new List<string>();
		static string pressing;
		static int pressingNumber;

#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { EngineHost.GuiPass = Pass; }

		/// <summary>One OnGUI pass: state is reset, what onGUI draws is recorded.</summary>
		static void Pass(System.Action onGUI)
		{
			pass = new List<string>();
			pressing = chosenButton;
			pressingNumber = chosenNumber;
			chosenButton = null;
			chosenNumber = 1;
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			current = null;
			try { onGUI(); }
			finally { drawn = pass; pressing = null; }
		}

		static void Record(string kind, string text)
		{
			if (!string.IsNullOrEmpty(text)) pass.Add(kind + ": " + text);
		}

		internal static bool Press(string text)
		{
			if (string.IsNullOrEmpty(text)) return false;
			pass.Add("button: " + text + (enabled ? "" : " (disabled)"));
			if (text != pressing || --pressingNumber > 0) return false;
			pressing = null;
			return enabled;
		}

		internal static string Field(string text, int maxLength)
		{
			if (typed != null) { text = typed; typed = null; }
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			pass.Add("field: " + text);
			return text;
		}

		public static void Label(Rect position, string text) { Record("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text); }
		public static void Box(Rect position, string text) { Record("box", text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", text); }
		public static bool Button(Rect position, string text) { return Press(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Press(text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(text, -1); }
		public static void DrawTexture(Rect position, Texture image) { Record("texture", image ? image.name : null); }
		/// <summary>
		/// The value comes back unchanged, so a slider never moves in this stub; Unity returns the
		/// value the user drags it to, clamped between the two ends.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return value; }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void FocusWindow(int windowID) { }

		/// <summary>
		/// The window function runs at once and the rectangle comes back unchanged here, while
		/// Unity calls window functions after the OnGUI block and returns the rectangle as the user
		/// may have dragged it.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("box", text);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(default(Rect), text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text, maxLength); }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Both overloads return the scroll position unchanged, so nothing scrolls; Unity returns
		/// the position as the user has scrolled it.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
