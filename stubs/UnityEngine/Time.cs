// Stand-in for UnityEngine.Time (engine core): one frame is 1/60 s of game time; the real-time clock
// advances 1/60 s a frame too, so piped runs are deterministic (at a terminal frames run at 60 a second).
namespace UnityEngine
{
	public static class Time
	{
		const float FrameSeconds = 1f / 60f;
		internal static double s_Time, s_Unscaled;
		static float s_Delta = FrameSeconds, s_UnscaledDelta = FrameSeconds, s_Scale = 1f;
		static int s_Frame;

		internal static void NextFrame(int frame)
		{
			s_Frame = frame;
			s_UnscaledDelta = FrameSeconds;
			s_Delta = FrameSeconds * s_Scale;
			s_Time += s_Delta;
			s_Unscaled += s_UnscaledDelta;
		}

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float timeScale
		{
			get { return s_Scale; }
			set
			{
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. The value cannot be less than 0."); return; }
				s_Scale = value;
			}
		}
		public static int frameCount { get { return s_Frame; } }
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
	}
}
