// Stand-in for UnityEngine's Vector3 (engine not available here): 3D vector maths for real.
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Vector3 {
		// Below this length a vector counts as zero; closer than this, two vectors are equal.
		internal const float kEpsilon = 1e-5f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		internal static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		internal float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > kEpsilon ? new Vector3(x / m, y / m, z / m) : zero;
			}
		}

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }

		// t is clamped to [0, 1].
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// A straight step towards target of at most maxDistanceDelta, landing exactly on it when close enough.
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float sq = d.sqrMagnitude;
			if (sq == 0f || (maxDistanceDelta >= 0f && sq <= maxDistanceDelta * maxDistanceDelta)) return target;
			float dist = (float)Math.Sqrt(sq);
			return new Vector3(current.x + d.x / dist * maxDistanceDelta, current.y + d.y / dist * maxDistanceDelta,
				current.z + d.z / dist * maxDistanceDelta);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed) {
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		// The critically damped spring of Mathf.SmoothDamp in 3D: the offset to the target is limited in length to
		// maxSpeed * smoothTime, each axis follows x(dt) = target + (c + k) e^(-w dt), v(dt) = (v0 - w k) e^(-w dt)
		// with w = 2 / smoothTime, c = x0 - target, k = (v0 + w c) dt, and the step never passes the target.
		internal static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
			smoothTime = Math.Max(0.0001f, smoothTime);
			if (deltaTime <= 0f) return current;
			float omega = 2f / smoothTime;
			float decay = (float)Math.Exp(-omega * deltaTime);
			Vector3 originalTarget = target;
			Vector3 change = current - target;
			float maxChange = maxSpeed * smoothTime;
			float sq = change.sqrMagnitude;
			if (sq > maxChange * maxChange) {
				float m = (float)Math.Sqrt(sq);
				change = new Vector3(change.x / m * maxChange, change.y / m * maxChange, change.z / m * maxChange);
			}
			target = current - change;
			Vector3 k = (currentVelocity + change * omega) * deltaTime;
			currentVelocity = (currentVelocity - k * omega) * decay;
			Vector3 output = target + (change + k) * decay;
			// Past the target (the step went beyond the plane through it, facing back to the start)? Stop on it.
			Vector3 toTarget = originalTarget - current;
			Vector3 beyond = output - originalTarget;
			if (Dot(toTarget, beyond) > 0f) {
				output = originalTarget;
				currentVelocity = zero;
			}
			return output;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		// Helpers for the stand-ins (Transform's parent chain, physics).
		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		// Equal when closer than 1e-5 (so a MoveTowards that has arrived compares equal to its target).
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) {
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
