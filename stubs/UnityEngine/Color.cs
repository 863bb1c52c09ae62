// Stand-in for UnityEngine's Color and Color32 (engine not available here): RGBA colours as floats (0..1), and the
// alpha byte of a Color32 (all the game reads of one).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; this.a = 1f; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		// Unity's documented "solid yellow" is slightly warm: RGBA(1, 0.92, 0.016, 1).
		public static Color yellow { get { return new Color(1f, 235f / 255f, 4f / 255f, 1f); } }

		// Component-wise blend, t clamped to [0, 1].
		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Alpha clamped to [0, 1] and scaled to the nearest byte.
		public static implicit operator Color32(Color c) {
			return new Color32 { a = (byte)Math.Round(Mathf.Clamp01(c.a) * 255f, MidpointRounding.AwayFromZero) };
		}
	}

	[Serializable]
	public struct Color32 {
		public byte a;
	}
}
