// Stand-in for UnityEngine's Bounds (engine not available here): an axis-aligned box, centre and size.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Bounds {
		internal Vector3 center;
		public Vector3 size;

		// For the stand-ins that report bounds (renderers, tk2d sprites and text meshes, colliders).
		internal Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		internal Vector3 extents { get { return size * 0.5f; } }
		internal Vector3 min { get { return center - extents; } }
		internal Vector3 max { get { return center + extents; } }

		internal bool Contains(Vector3 p) {
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		internal bool Intersects(Bounds o) {
			Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}
	}
}
