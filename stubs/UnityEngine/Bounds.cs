// Stand-in for UnityEngine's Bounds (engine not available here): an axis-aligned box, of which the game reads the size.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Bounds {
		public Vector3 size;

		// For the stand-ins that report bounds (renderers, tk2d sprites and text meshes).
		internal Bounds(Vector3 size) { this.size = size; }
	}
}
