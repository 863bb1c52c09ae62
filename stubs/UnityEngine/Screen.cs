// Stand-in for UnityEngine's Screen, Resolution and Cursor (engine not available here): no window; the
// screen keeps the size last set (1280x720 at start) on a fixed 1920x1080 desktop, the cursor its visibility.
namespace UnityEngine {

	public struct Resolution {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public static class Screen {
		private static int screenWidth = 1280;
		private static int screenHeight = 720;
		internal static Resolution desktop = new Resolution { width = 1920, height = 1080 };

		static Screen() {
			EngineLoop.Resetting += () => {
				screenWidth = 1280;
				screenHeight = 720;
			};
		}

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }

		// The desktop's resolution.
		public static Resolution currentResolution { get { return desktop; } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			screenWidth = width;
			screenHeight = height;
		}
	}

	public static class Cursor {
		private static bool cursorVisible = true;

		static Cursor() {
			EngineLoop.Resetting += () => { cursorVisible = true; };
		}

		public static bool visible {
			get { return cursorVisible; }
			set { cursorVisible = value; }
		}
	}
}
