// Stand-in for UnityEngine's Quaternion (engine not available here): rotations as unit quaternions, for real.
// Euler angles are in degrees and compose as Unity documents them: z first, then x, then y (q = Ry * Rx * Rz).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Quaternion {
		internal float x;
		internal float y;
		internal float z;
		internal float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotation of angle degrees about axis (counter-clockwise when looking down the axis towards the origin).
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f) return identity;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Euler angles in degrees, each in [0, 360).
		public Vector3 eulerAngles {
			get {
				// Rotation matrix terms of this quaternion that R = Ry(b) Rx(a) Rz(c) makes simple:
				// m12 = -sin a, m02 = sin b cos a, m22 = cos b cos a, m10 = cos a sin c, m11 = cos a cos c.
				Quaternion q = Normalized(this);
				double m12 = 2.0 * (q.y * q.z - q.w * q.x);
				double m02 = 2.0 * (q.x * q.z + q.w * q.y);
				double m22 = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
				double m10 = 2.0 * (q.x * q.y + q.w * q.z);
				double m11 = 1.0 - 2.0 * (q.x * q.x + q.z * q.z);
				double sa = Math.Clamp(-m12, -1.0, 1.0);
				double a = Math.Asin(sa), b, c;
				if (Math.Abs(sa) < 0.999999) {
					b = Math.Atan2(m02, m22);
					c = Math.Atan2(m10, m11);
				} else {
					// Gimbal lock (x = +-90): only b + c (or b - c) is defined; put it all in y.
					double m00 = 1.0 - 2.0 * (q.y * q.y + q.z * q.z);
					double m01 = 2.0 * (q.x * q.y - q.w * q.z);
					b = sa > 0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
					c = 0.0;
				}
				return new Vector3(Wrap360(a), Wrap360(b), Wrap360(c));
			}
			set { this = Euler(value.x, value.y, value.z); }
		}

		// Rotates the vector: v' = v + 2w (q x v) + 2 q x (q x v), q = (x, y, z) being the vector part.
		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Cross(q, point) * 2f;
			return point + t * rotation.w + Vector3.Cross(q, t);
		}

		// Composition: (a * b) rotates by b first, then by a. (For the Transform stand-in's parent chain.)
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// Helpers for the stand-ins (not called by the game).
		internal static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		internal static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		internal static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Quaternion Normalized(Quaternion q) {
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n < Vector3.kEpsilon) return identity;
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		static float Wrap360(double radians) {
			float d = (float)(radians * 180.0 / Math.PI);
			d = Mathf.Repeat(d, 360f);
			return d >= 360f ? 0f : d;
		}
	}
}
