// Stand-in for UnityEngine's WheelJoint2D (engine not available here): it keeps its motor setting; each fixed step
// (Physics2DWorld) its motor turns the connected wheel at the motor's speed and rolls the joint's own body along at
// that wheel's rim speed, as a wheel gripping the ground would. No suspension, friction or joint solver.
using System;

namespace UnityEngine {

	public class WheelJoint2D : Behaviour {
		[SerializeField] JointMotor2D m_Motor;
		[SerializeField] Rigidbody2D m_ConnectedBody;

		public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
		public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }

		// Degrees a second; a negative speed turns the wheel clockwise, which rolls it to the right.
		internal void Drive() {
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (body == null || body.isKinematic || m_ConnectedBody == null) return;
			CircleCollider2D wheel = m_ConnectedBody.GetComponent<CircleCollider2D>();
			float radius = wheel != null ? wheel.radius : 0.5f;
			m_ConnectedBody.angularVelocity = m_Motor.motorSpeed;
			body.velocity = new Vector2(-m_Motor.motorSpeed * Mathf.Deg2Rad * radius, body.velocity.y);
		}
	}

	[Serializable]
	public struct JointMotor2D {
		[SerializeField] float m_MotorSpeed;

		public float motorSpeed { get { return m_MotorSpeed; } set { m_MotorSpeed = value; } }
	}
}
