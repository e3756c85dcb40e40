// Stand-in for UnityEngine's Application: level loading through the host's scene registry, platform, quit (the engine is not available here).
namespace UnityEngine
{
	public enum ThreadPriority { BelowNormal, High }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// The level loads at the end of the current frame.
		public static void LoadLevel(string name) => EngineHost.Load(name);
		public static void LoadLevel(int index) => EngineHost.Load(index >= 0 && index < EngineHost.SceneNames.Count ? EngineHost.SceneNames[index] : index.ToString());
		public static AsyncOperation LoadLevelAsync(string levelName) => EngineHost.Load(levelName);

		public static void Quit() => EngineHost.QuitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}
}
