// Stand-in for UnityEngine's Collision2D (engine not available here): what a collision callback receives.
namespace UnityEngine {

	public class Collision2D {
		Collider2D m_Collider, m_OtherCollider;
		Rigidbody2D m_Rigidbody, m_OtherRigidbody;
		Vector2 m_RelativeVelocity;

		internal Collision2D(Collider2D collider, Collider2D otherCollider, Rigidbody2D rigidbody, Rigidbody2D otherRigidbody, Vector2 relativeVelocity) {
			m_Collider = collider; m_OtherCollider = otherCollider;
			m_Rigidbody = rigidbody; m_OtherRigidbody = otherRigidbody;
			m_RelativeVelocity = relativeVelocity;
		}

		// The other collider, and the receiver's own one.
		public Collider2D collider { get { return m_Collider; } }
		internal Collider2D otherCollider { get { return m_OtherCollider; } }
		internal Rigidbody2D rigidbody { get { return m_Rigidbody; } }
		internal Rigidbody2D otherRigidbody { get { return m_OtherRigidbody; } }

		// The other object: its rigidbody's GameObject, else its collider's.
		public GameObject gameObject {
			get { return m_Rigidbody != null ? m_Rigidbody.gameObject : (m_Collider != null ? m_Collider.gameObject : null); }
		}

		// The other body's velocity minus the receiver's, as they met.
		public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
