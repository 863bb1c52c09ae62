// Stand-in for UnityEngine's Random (engine not available here): a seeded System.Random, so runs repeat.
// It goes back to the same seed on EngineLoop.Reset().
using System;

namespace UnityEngine {
	public static class Random {
		internal const int DefaultSeed = 12345;
		// Steps of the [0, 1] draw: 2^24 + 1 evenly spaced values, both ends included.
		const int Steps = 1 << 24;

		static System.Random rng = new System.Random(DefaultSeed);

		static Random() {
			EngineLoop.Resetting += () => Reseed(DefaultSeed);
		}

		// For the stand-in's own frame loop and tests.
		internal static void Reseed(int seed) { rng = new System.Random(seed); }

		// A float in [0, 1], 1 included.
		public static float value { get { return rng.Next(0, Steps + 1) / (float)Steps; } }

		// A float in [min, max], both included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// An int in [min, max), max excluded; min when they are equal; (max, min] when min > max.
		public static int Range(int min, int max) {
			if (min == max) return min;
			if (min < max) return (int)(min + rng.NextInt64((long)max - min));
			return (int)(min - rng.NextInt64((long)min - max));
		}

		// A point spread evenly over the disc of radius 1.
		public static Vector2 insideUnitCircle {
			get {
				double angle = rng.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(value);
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}

		// A point spread evenly over the ball of radius 1 (drawn in the cube, kept when inside).
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
