// Part of the Unity engine stand-in: UnityEngine.Time (clocks advanced by the frame loop, Engine.Step).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_UnscaledTime, s_Realtime, s_FixedTime, s_LevelLoadTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// Inside FixedUpdate, time and deltaTime are the fixed-step clock, as in Unity.
		public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// In this stub realtimeSinceStartup is not wall-clock time: it only grows by each frame's
		/// unscaled dt, stays fixed within a frame and returns to zero on Reset, whereas Unity's
		/// keeps counting real time even mid-frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}
		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}

		// Unity clamps a frame's scaled step to maximumDeltaTime (1/3 s).
		const float MaximumDeltaTime = 1f / 3f;

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_Realtime = s_FixedTime = s_LevelLoadTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}

		internal static void BeginFrame(float dt)
		{
			if (dt < 0f) dt = 0f;
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			s_Realtime += dt;
			s_DeltaTime = (dt > MaximumDeltaTime ? MaximumDeltaTime : dt) * s_TimeScale;
			s_Time += s_DeltaTime;
		}
	}
}
