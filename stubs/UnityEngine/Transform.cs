// Stand-in for UnityEngine's Transform (engine not available here): parent chain maths for real
// (local position/rotation/scale composed up the chain; a negative scale mirrors).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Vector3 lp = Vector3.zero;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentT == null ? lp : parentT.PointToWorld(lp); }
			set { lp = parentT == null ? value : parentT.PointToLocal(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		// World scale, ignoring the skew that rotated parents would add.
		internal Vector3 lossyScale { get { return parentT == null ? ls : Mul(parentT.lossyScale, ls); } }

		// A point in this transform's space to world space, and back.
		internal Vector3 PointToWorld(Vector3 p) {
			Vector3 v = lp + lr * Mul(ls, p);
			return parentT == null ? v : parentT.PointToWorld(v);
		}
		internal Vector3 PointToLocal(Vector3 w) {
			Vector3 v = parentT == null ? w : parentT.PointToLocal(w);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		// ---- Hierarchy ----
		public Transform parent { get { return parentT; } set { SetParent(value); } }

		// Keeps the world position, rotation and scale, like Unity's parent setter.
		public void SetParent(Transform p) {
			if (ReferenceEquals(p, parentT)) return;
			for (Transform t = p; t != null; t = t.parentT)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make a transform a child of itself."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Attach(p);
			lp = p == null ? wp : p.PointToLocal(wp);
			lr = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
			ls = p == null ? ws : Div(ws, p.lossyScale);
			if (p != null && !go.isAsset && !p.go.isAsset) go.SetSceneTree(p.go.sceneData);
			if (!go.isAsset) go.RefreshTree();
		}

		// Re-links without touching local values or lifecycle.
		internal void Attach(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Direct children by name ("a/b" walks down).
		public Transform Find(string n) {
			Transform cur = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform c in cur.children) if (!c.destroyed && c.go.objName == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		// Rotations in local space, like Unity's default Space.Self.
		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
	}
}
