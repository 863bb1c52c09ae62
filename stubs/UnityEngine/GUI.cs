// Stand-in for UnityEngine's immediate-mode GUI and Gizmos (engine not available here): nothing is drawn.
// Gizmos keeps its colour.
using System;

namespace UnityEngine {

	[Serializable]
	public sealed class GUIStyle {
	}

	public static class GUI {
		public static void Box(Rect position, string text, GUIStyle style) {
		}
	}

	public static class Gizmos {
		private static Color gizmoColor = Color.white;

		static Gizmos() {
			EngineLoop.Resetting += () => { gizmoColor = Color.white; };
		}

		public static Color color {
			get { return gizmoColor; }
			set { gizmoColor = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to) {
		}

		public static void DrawWireSphere(Vector3 center, float radius) {
		}

		public static void DrawSphere(Vector3 center, float radius) {
		}

		public static void DrawWireCube(Vector3 center, Vector3 size) {
		}

		public static void DrawIcon(Vector3 center, string name) {
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling) {
		}
	}
}
