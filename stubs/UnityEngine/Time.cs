// Stand-in for the Unity engine (UnityEngine): Time, advanced by the player loop's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Stepped unscaled time in this stub, not the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime { get { return EngineDriver.FixedStep; } set { EngineDriver.FixedStep = value; } }
		public static int frameCount { get { return EngineDriver.frame; } }
		public static float timeScale = 1f;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; }
	}
}
