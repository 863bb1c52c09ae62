// Stand-in for UnityEngine's 2D colliders (engine not available here): box, circle and polygon (by the box around
// its points) shapes in world space from the transform; trigger flag, material, point and touch tests.
// Also the 3D Collider, which keeps only its enabled flag.
using System;

namespace UnityEngine {

	public class Collider2D : Behaviour {
		[SerializeField] bool m_IsTrigger;
		[SerializeField] PhysicsMaterial2D m_Material;
		[SerializeField] Vector2 m_Offset;

		// The world's own id for this collider (ordering of touching pairs).
		internal readonly int physicsId = Physics2DWorld.NewId();

		internal Collider2D() { Physics2DWorld.Touch(); }

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

		public bool OverlapPoint(Vector2 point) {
			if (!Physics2DWorld.IsLive(this)) return false;
			return WorldShape().Contains(point);
		}

		// Both live and within the contact offset of each other now.
		public bool IsTouching(Collider2D collider) {
			if (!Physics2DWorld.IsLive(this) || !Physics2DWorld.IsLive(collider) || collider == this) return false;
			bool trigger = isTrigger || collider.isTrigger;
			return WorldShape().Overlaps(collider.WorldShape(), trigger ? 0f : Physics2DWorld.ContactOffset, !trigger);
		}

		// The nearest Rigidbody2D on this GameObject or up its parents (Unity attaches child colliders to it).
		internal Rigidbody2D AttachedBody() {
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody2D b = t.GetComponent<Rigidbody2D>();
				if (b != null) return b;
			}
			return null;
		}

		// The shape in world space; the base class is a point at its offset.
		internal virtual Shape2D WorldShape() {
			Vector2 p = ToWorld(m_Offset, transform.position, transform.rotation, Vector3.one);
			return Shape2D.Box(p, p);
		}

		internal static Vector2 ToWorld(Vector2 local, Vector3 pos, Quaternion rot, Vector3 scale) {
			Vector3 v = rot * new Vector3(local.x * scale.x, local.y * scale.y, 0f);
			return new Vector2(pos.x + v.x, pos.y + v.y);
		}

		// The box around local points, turned, scaled and moved by the transform.
		internal Shape2D BoxAround(Vector2[] localPoints) {
			Transform t = transform;
			Vector3 pos = t.position;
			Quaternion rot = t.rotation;
			Vector3 scale = t.lossyScale;
			float minX = float.PositiveInfinity, minY = float.PositiveInfinity;
			float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
			foreach (Vector2 lp in localPoints) {
				Vector2 w = ToWorld(lp + m_Offset, pos, rot, scale);
				minX = Math.Min(minX, w.x); minY = Math.Min(minY, w.y);
				maxX = Math.Max(maxX, w.x); maxY = Math.Max(maxY, w.y);
			}
			return Shape2D.Box(new Vector2(minX, minY), new Vector2(maxX, maxY));
		}

		// The box around a local box of this size centred on the offset: its two half axes turned into world space.
		internal Shape2D BoxOfSize(Vector2 size) {
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 scale = t.lossyScale;
			Vector2 c = ToWorld(m_Offset, t.position, rot, scale);
			Vector3 ax = rot * new Vector3(size.x * 0.5f * scale.x, 0f, 0f);
			Vector3 ay = rot * new Vector3(0f, size.y * 0.5f * scale.y, 0f);
			Vector2 ext = new Vector2(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y));
			return Shape2D.Box(c - ext, c + ext);
		}
	}

	public class BoxCollider2D : Collider2D {
		[SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override Shape2D WorldShape() { return BoxOfSize(m_Size); }
	}

	public class CircleCollider2D : Collider2D {
		[SerializeField] float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override Shape2D WorldShape() {
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Vector2 c = ToWorld(offset, t.position, t.rotation, scale);
			return Shape2D.Circle(c, m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)));
		}
	}

	// Acts as the box around its points; without points, a 1x1 box.
	public class PolygonCollider2D : Collider2D {
		[SerializeField] Vector2[] m_Points;

		public Vector2[] points { get { return m_Points; } set { m_Points = value; } }

		internal override Shape2D WorldShape() {
			if (m_Points == null || m_Points.Length == 0) return BoxOfSize(new Vector2(1f, 1f));
			return BoxAround(m_Points);
		}
	}

	// The 3D collider: only its enabled flag is used.
	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
}
