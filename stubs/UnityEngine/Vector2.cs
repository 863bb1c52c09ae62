// Stand-in for UnityEngine's Vector2 (engine not available here): 2D vector maths for real.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's Vector2 defines == and != as equality within kEpsilon, but this stub defines neither
	/// operator.
	/// </summary>
	[Serializable]
	public struct Vector2 {
		// Below this length a vector counts as zero and does not normalize.
		internal const float kEpsilon = 1e-5f;

		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 down { get { return new Vector2(0f, -1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		internal float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized {
			get { Vector2 v = this; v.Normalize(); return v; }
		}

		public void Normalize() {
			float m = magnitude;
			if (m > kEpsilon) { x /= m; y /= m; } else { x = 0f; y = 0f; }
		}

		public void Set(float newX, float newY) { x = newX; y = newY; }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		// The same direction, shortened to maxLength when longer.
		public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) {
			float sq = vector.sqrMagnitude;
			if (sq > maxLength * maxLength) {
				float m = (float)Math.Sqrt(sq);
				return new Vector2(vector.x / m * maxLength, vector.y / m * maxLength);
			}
			return vector;
		}

		// Unsigned angle between the two directions, in degrees [0, 180]; 0 when either is (almost) zero.
		public static float Angle(Vector2 from, Vector2 to) {
			float denom = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denom < 1e-15f) return 0f;
			float cos = Mathf.Clamp(Dot(from, to) / denom, -1f, 1f);
			return (float)Math.Acos(cos) * Mathf.Rad2Deg;
		}

		internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}
}
