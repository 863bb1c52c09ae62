// Stand-in for UnityEngine's Animator (engine not available here): no state machine; it keeps the state
// name last played and its speed.
namespace UnityEngine {

	public class Animator : Behaviour {
		[SerializeField] private float m_Speed = 1f;

		internal string stateName;

		public float speed {
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public void Play(string stateName) {
			this.stateName = stateName;
		}

		// Back to the default state: forgets the state played.
		public void Rebind() {
			stateName = null;
		}
	}
}
