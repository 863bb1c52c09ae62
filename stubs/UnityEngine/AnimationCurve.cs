// Stand-in for UnityEngine's AnimationCurve and Keyframe (engine not available here): curves of keys evaluated for
// real (cubic Hermite with flat tangents between neighbouring keys, held flat before the first key and after the last).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		internal float time;
		internal float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve {
		[SerializeField] Keyframe[] m_Keys = new Keyframe[0];

		// For the host: a curve authored in code (keys are sorted by time).
		public AnimationCurve(params Keyframe[] keys) {
			m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
		}

		public float Evaluate(float time) {
			Keyframe[] k = m_Keys;
			if (k == null || k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			int last = k.Length - 1;
			if (time >= k[last].time) return k[last].value;
			int i = 0;
			while (time >= k[i + 1].time) i++;
			return Hermite(k[i], k[i + 1], time);
		}

		// Zero slopes at both keys: the value eases out of a and into b.
		static float Hermite(Keyframe a, Keyframe b, float time) {
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (-2f * s3 + 3f * s2) * b.value;
		}
	}
}
