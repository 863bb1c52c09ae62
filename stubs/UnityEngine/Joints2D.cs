// Stand-in for UnityEngine's WheelJoint2D (engine not available here): it keeps its motor setting only; no joint physics.
using System;

namespace UnityEngine {

	public class WheelJoint2D : Behaviour {
		[SerializeField] JointMotor2D m_Motor;

		public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }
	}

	[Serializable]
	public struct JointMotor2D {
		[SerializeField] float m_MotorSpeed;

		public float motorSpeed { get { return m_MotorSpeed; } set { m_MotorSpeed = value; } }
	}
}
