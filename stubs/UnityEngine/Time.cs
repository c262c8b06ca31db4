// Stand-in for the game engine (UnityEngine): frame time, advanced by the player loop (PlayerLoop).
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_TimeScale = 1f;

		/// <summary>Game time at the start of this frame, in seconds (scaled by timeScale).</summary>
		public static float time { get; private set; }
		/// <summary>Seconds this frame took (PlayerLoop.FrameDelta, or 1/captureFramerate, times timeScale).</summary>
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static int captureFramerate { get; set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float frameDelta)
		{
			float delta = captureFramerate > 0 ? 1f / captureFramerate : frameDelta;
			deltaTime = delta * s_TimeScale;
			if (frameCount > 0) time += deltaTime;
			frameCount++;
			// The fixed step never runs far behind after a pause or a time scale change.
			if (time - fixedTime > 0.3333f) fixedTime = time - 0.3333f;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
			fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
			captureFramerate = 0;
		}
	}
}
