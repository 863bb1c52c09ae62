// Stand-in for UnityEngine's Collision2D (engine not available here): what a collision callback receives.
namespace UnityEngine {

	public class Collision2D {
		Collider2D m_Collider;
		Rigidbody2D m_Rigidbody;
		Vector2 m_RelativeVelocity;

		internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, Vector2 relativeVelocity) {
			m_Collider = collider; m_Rigidbody = rigidbody; m_RelativeVelocity = relativeVelocity;
		}

		// The other collider.
		public Collider2D collider { get { return m_Collider; } }

		// The other object: its rigidbody's GameObject, else its collider's.
		public GameObject gameObject {
			get { return m_Rigidbody != null ? m_Rigidbody.gameObject : (m_Collider != null ? m_Collider.gameObject : null); }
		}

		// The other body's velocity minus the receiver's, as they met.
		public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
