// Part of the stand-in for the Unity engine: Time, advanced only by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		private static float deltaTimeValue;

		internal static bool inFixedUpdate;

		/// <summary>Game time in seconds, scaled by timeScale.</summary>
		public static float time { get; internal set; }

		/// <summary>Seconds of game time in this frame; the fixed step while FixedUpdate runs.</summary>
		public static float deltaTime
		{
			get { return inFixedUpdate ? fixedDeltaTime : deltaTimeValue; }
			internal set { deltaTimeValue = value; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float unscaledTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float realtimeSinceStartup { get; internal set; }

		public static float timeSinceLevelLoad { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; internal set; }
	}
}
