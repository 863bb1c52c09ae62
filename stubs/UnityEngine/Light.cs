// Stand-in for UnityEngine's Light (engine not available here): no lighting; it keeps its intensity.
namespace UnityEngine {

	public sealed class Light : Behaviour {
		[SerializeField] private float m_Intensity = 1f;

		public float intensity {
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}
	}
}
