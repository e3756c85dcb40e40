// Stand-in for UnityEngine's Screen, QualitySettings, SystemInfo, Resolution and RuntimePlatform, as a desktop player reports them (the engine is not available here).
namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi => 96;
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static Resolution[] resolutions => new[] { R(800, 600), R(1280, 720), R(1920, 1080) };
		static Resolution R(int w, int h) => new Resolution { width = w, height = h };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	/// The level is kept in PlayerPrefs under Unity's own key, so it survives a restart as in a player.
	public static class QualitySettings
	{
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => PlayerPrefs.SetInt("UnityGraphicsQuality", Mathf.Clamp(index, 0, names.Length - 1));
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
	}
}
