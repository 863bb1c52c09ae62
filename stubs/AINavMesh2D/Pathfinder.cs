// Stand-in for AINavMesh2D's Pathfinder (no nav mesh here): the path is the straight line from start to end,
// as a few evenly spaced points.
using UnityEngine;

namespace AINavMesh2D {
	public class Pathfinder {
		const int Segments = 4;

		public Vector2[] FindPath(Vector2 from, Vector2 to, GameObject associatedObject = null) {
			Vector2[] path = new Vector2[Segments + 1];
			for (int i = 0; i <= Segments; i++)
				path[i] = from + (to - from) * ((float)i / Segments);
			path[0] = from;
			path[Segments] = to;
			return path;
		}
	}
}
