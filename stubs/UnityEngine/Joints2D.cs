// Stand-in for UnityEngine's 2D joints (engine not available here): they keep their settings only; no joint physics.
using System;

namespace UnityEngine {

	public class Joint2D : Behaviour {
		[SerializeField] Rigidbody2D m_ConnectedRigidBody;

		public Rigidbody2D connectedBody { get { return m_ConnectedRigidBody; } set { m_ConnectedRigidBody = value; } }
	}

	public class AnchoredJoint2D : Joint2D {
	}

	public class WheelJoint2D : AnchoredJoint2D {
		[SerializeField] JointMotor2D m_Motor;
		[SerializeField] bool m_UseMotor;

		public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
		public bool useMotor { get { return m_UseMotor; } set { m_UseMotor = value; } }
	}

	[Serializable]
	public struct JointMotor2D {
		[SerializeField] float m_MotorSpeed;
		[SerializeField] float m_MaximumMotorTorque;

		public float motorSpeed { get { return m_MotorSpeed; } set { m_MotorSpeed = value; } }
		public float maxMotorTorque { get { return m_MaximumMotorTorque; } set { m_MaximumMotorTorque = value; } }
	}
}
