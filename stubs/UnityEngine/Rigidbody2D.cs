// Stand-in for UnityEngine's Rigidbody2D (engine not available here): velocity, gravity, drag and forces,
// integrated into its GameObject's transform by Physics2DWorld each fixed step.
using System;

namespace UnityEngine {

	public class Rigidbody2D : Component {
		// Settings a prefab carries (Instantiate copies them).
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_LinearDrag = 0f;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] float m_GravityScale = 1f;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints2D m_Constraints;
		[SerializeField] CollisionDetectionMode2D m_CollisionDetection;

		// Motion state (not serialized: a clone starts at rest, as in Unity).
		Vector2 m_Velocity;
		float m_AngularVelocity;
		Vector2 pendingForce;
		float pendingTorque;
		// Velocity after this step's integration, before contacts (for Collision2D.relativeVelocity).
		internal Vector2 stepVelocity;

		internal Rigidbody2D() { Physics2DWorld.Touch(); }

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_LinearDrag; } set { m_LinearDrag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
		public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public CollisionDetectionMode2D collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }

		float SafeMass { get { return Math.Max(m_Mass, 0.0001f); } }
		// Rotational inertia of a unit box of this mass.
		float Inertia { get { return SafeMass / 6f; } }

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		public void AddForce(Vector2 force, ForceMode2D mode) {
			if (m_IsKinematic) return;
			if (mode == ForceMode2D.Impulse) m_Velocity += force / SafeMass;
			else pendingForce += force;
		}

		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

		public void AddTorque(float torque, ForceMode2D mode) {
			if (m_IsKinematic) return;
			if (mode == ForceMode2D.Impulse) m_AngularVelocity += torque / Inertia * Mathf.Rad2Deg;
			else pendingTorque += torque;
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position) {
			if (m_IsKinematic) return;
			pendingForce += force;
			Vector2 r = position - (Vector2)transform.position;
			pendingTorque += r.x * force.y - r.y * force.x;
		}

		// One fixed step: forces, gravity and drag for dynamic bodies; then velocity moves the transform.
		internal void Integrate(float dt) {
			if (!m_IsKinematic) {
				Vector2 g = Physics2D.gravity * m_GravityScale;
				m_Velocity += (g + pendingForce / SafeMass) * dt;
				m_Velocity *= 1f / (1f + dt * m_LinearDrag);
				m_AngularVelocity += pendingTorque / Inertia * Mathf.Rad2Deg * dt;
				m_AngularVelocity *= 1f / (1f + dt * m_AngularDrag);
			}
			pendingForce = Vector2.zero;
			pendingTorque = 0f;
			if (m_Constraints == RigidbodyConstraints2D.FreezeRotation) m_AngularVelocity = 0f;
			stepVelocity = m_Velocity;

			Transform t = transform;
			if (m_Velocity.x != 0f || m_Velocity.y != 0f) {
				Vector3 p = t.position;
				t.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
			}
			if (m_AngularVelocity != 0f) {
				Vector3 e = t.eulerAngles;
				t.eulerAngles = new Vector3(e.x, e.y, e.z + m_AngularVelocity * dt);
			}
		}
	}
}
