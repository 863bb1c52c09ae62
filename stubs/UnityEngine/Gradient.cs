// Stand-in for UnityEngine's Gradient, GradientColorKey and GradientAlphaKey (engine not available here): colour and
// alpha keys blended linearly, held flat before the first key and after the last.
using System;

namespace UnityEngine {
	[Serializable]
	public struct GradientColorKey {
		public Color color;
		public float time;
	}

	[Serializable]
	public struct GradientAlphaKey {
		public float alpha;
		public float time;
	}

	[Serializable]
	public class Gradient {
		// A new gradient is plain opaque white, as in the editor.
		[SerializeField] GradientColorKey[] m_ColorKeys = {
			new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = {
			new GradientAlphaKey { alpha = 1f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 1f } };

		public Gradient() { }

		// Keys are copied and sorted by time.
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			m_ColorKeys = colorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])colorKeys.Clone();
			m_AlphaKeys = alphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(m_ColorKeys, (p, q) => p.time.CompareTo(q.time));
			Array.Sort(m_AlphaKeys, (p, q) => p.time.CompareTo(q.time));
		}

		public Color Evaluate(float time) {
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck != null && ck.Length > 0) {
				int i = Segment(ck.Length, j => ck[j].time, time, out float t);
				c = Color.Lerp(ck[i].color, ck[Math.Min(i + 1, ck.Length - 1)].color, t);
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak != null && ak.Length > 0) {
				int i = Segment(ak.Length, j => ak[j].time, time, out float t);
				alpha = Mathf.Lerp(ak[i].alpha, ak[Math.Min(i + 1, ak.Length - 1)].alpha, t);
			}
			c.a = alpha;
			return c;
		}

		// The key i at or before time, and how far (0..1) time lies towards key i + 1.
		static int Segment(int count, Func<int, float> timeOf, float time, out float t) {
			t = 0f;
			if (time <= timeOf(0)) return 0;
			if (time >= timeOf(count - 1)) return count - 1;
			int i = 0;
			while (time >= timeOf(i + 1)) i++;
			float span = timeOf(i + 1) - timeOf(i);
			t = span > 0f ? (time - timeOf(i)) / span : 0f;
			return i;
		}
	}
}
