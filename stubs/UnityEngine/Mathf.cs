// Stand-in for UnityEngine's Mathf (engine not available here): the float helpers the game calls, computed for real.
using System;

namespace UnityEngine {
	public struct Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		// Halves go to the even neighbour (Round(2.5) == 2, Round(3.5) == 4).
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }

		// t is clamped to [0, 1].
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// Hermite ease 3t^2 - 2t^3 between from and to, t clamped to [0, 1].
		public static float SmoothStep(float from, float to, float t) {
			t = Clamp01(t);
			t = t * t * (3f - 2f * t);
			return from + (to - from) * t;
		}

		// t wrapped into [0, length).
		public static float Repeat(float t, float length) {
			return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		}

		// Shortest signed difference target - current, in (-180, 180].
		public static float DeltaAngle(float current, float target) {
			float d = Repeat(target - current, 360f);
			if (d > 180f) d -= 360f;
			return d;
		}

		// Steps current towards target (along the shortest way round) by at most maxDelta degrees.
		public static float MoveTowardsAngle(float current, float target, float maxDelta) {
			float delta = DeltaAngle(current, target);
			if (-maxDelta < delta && delta < maxDelta) return target;
			return MoveTowards(current, current + delta, maxDelta);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) {
			target = current + DeltaAngle(current, target);
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);
		}

		// A critically damped spring x'' = -w^2 (x - target) - 2w x', with w = 2 / smoothTime, advanced by deltaTime
		// with its exact solution: with c = x0 - target and k = (v0 + w c) dt,
		//   x(dt) = target + (c + k) e^(-w dt),   v(dt) = (v0 - w k) e^(-w dt).
		// The distance to the target is first limited to maxSpeed * smoothTime, and the step never passes the target.
		internal static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
			smoothTime = Math.Max(0.0001f, smoothTime);
			if (deltaTime <= 0f) return current;
			float omega = 2f / smoothTime;
			float decay = (float)Math.Exp(-omega * deltaTime);
			float originalTarget = target;
			float maxChange = maxSpeed * smoothTime;
			float change = Clamp(current - target, -maxChange, maxChange);
			target = current - change;
			float k = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * k) * decay;
			float output = target + (change + k) * decay;
			// Would this step pass the real target? Then stop on it.
			if ((originalTarget - current) * (output - originalTarget) > 0f) {
				output = originalTarget;
				currentVelocity = 0f;
			}
			return output;
		}

		// Helpers for the stand-ins (not called by the game).
		internal static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		internal static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }
		internal static float Max(float a, float b) { return a > b ? a : b; }
		internal static float MoveTowards(float current, float target, float maxDelta) {
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}
}
