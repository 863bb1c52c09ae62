// Stand-in for UnityEngine's Rect (engine not available here): a plain rectangle (position and size).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		// For the stand-ins (tk2d clipping, camera view tests).
		internal float xMin { get { return Math.Min(x, x + width); } }
		internal float xMax { get { return Math.Max(x, x + width); } }
		internal float yMin { get { return Math.Min(y, y + height); } }
		internal float yMax { get { return Math.Max(y, y + height); } }
		internal bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
	}
}
