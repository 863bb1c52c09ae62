// Stand-in for AINavMesh2D's AINavMeshGenerator (no baked nav mesh here): its static pathfinder is always there.
using UnityEngine;

namespace AINavMesh2D {
	public class AINavMeshGenerator : MonoBehaviour {
		public static Pathfinder pathfinder = new Pathfinder();
	}
}
