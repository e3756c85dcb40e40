// Stand-in for UnityEngine's Debug: each line goes to the console and to EngineHost.Logs (the engine is not available here).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);

		static void Write(string line)
		{
			lock (EngineHost.Logs)
			{
				Console.Out.WriteLine(line);
				EngineHost.Logs.Add(line);
			}
		}
	}
}
