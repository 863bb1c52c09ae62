// Stand-in for UnityEngine's Time (engine not available here): a fixed step per frame (EngineLoop.StepSeconds)
// scaled by timeScale; the same step inside FixedUpdate.
namespace UnityEngine {
	public static class Time {
		internal static double now;   // accumulated in double so that n steps add up to n * step
		static float scale = 1f;

		public static float deltaTime { get { return EngineLoop.StepSeconds * scale; } }
		public static float time { get { return (float)now; } }

		// Whether scaled time has reached t (a small tolerance absorbs float rounding of the step).
		internal static bool Reached(double t) { return now >= t - 1e-5; }
		public static float timeScale {
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Reset() { now = 0.0; scale = 1f; }
	}
}
