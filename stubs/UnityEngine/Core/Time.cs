// Stand-in for the Unity engine: Time, advanced by the host's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		internal static float scaledDelta;
		internal static bool inFixedStep;

		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// The host's loop sets this value here, whereas Unity follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void ResetAll()
		{
			time = fixedTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = scaledDelta = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
