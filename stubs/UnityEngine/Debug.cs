// Stand-in for the Unity engine (UnityEngine): Debug, which logs to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineDriver.Log(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		/// <summary>
		/// Warnings and errors become prefixed plain lines; Unity instead marks each with a log
		/// type.
		/// </summary>
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineDriver.LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
		public static bool isDebugBuild { get { return true; } }
	}
}
