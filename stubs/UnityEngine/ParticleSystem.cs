// Stand-in for UnityEngine's ParticleSystem (engine not available here): no particles; it keeps the main
// module's settings and says it is playing until main.duration has passed on scaled time (looping systems
// keep playing). Play/Stop/Pause/Clear reach the child systems too, as Unity's default does.
using System;

namespace UnityEngine {

	public sealed class ParticleSystem : Component {
		[Serializable]
		public struct MinMaxCurve {
			[SerializeField] private float m_Constant;

			public float constant { get { return m_Constant; } }

			public static implicit operator MinMaxCurve(float constant) {
				MinMaxCurve curve = new MinMaxCurve();
				curve.m_Constant = constant;
				return curve;
			}
		}

		// A view on the system's settings, like Unity's: a copy still writes through to the system.
		public struct MainModule {
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) {
				this.system = system;
			}

			public float duration { get { return system.m_Duration; } }
			public MinMaxCurve startSize {
				get { return system.m_StartSize; }
				set { system.m_StartSize = value; }
			}
			public MinMaxCurve startLifetime { get { return system.m_StartLifetime; } }
			public MinMaxCurve startSpeed { get { return system.m_StartSpeed; } }
		}

		// The prefab's settings (MediaAssets.Particles sets them for the host).
		[SerializeField] internal float m_Duration = 1f;
		[SerializeField] internal MinMaxCurve m_StartSize = 1f;
		[SerializeField] internal MinMaxCurve m_StartLifetime = 1f;
		[SerializeField] internal MinMaxCurve m_StartSpeed = 1f;
		[SerializeField] internal bool m_Loop;
		[SerializeField] internal bool m_PlayOnAwake = true;

		private bool playing;
		private bool paused;
		private double position;
		private int playFrame = -1;

		public MainModule main { get { return new MainModule(this); } }

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() {
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
				ps.PlayOwn();
			}
		}

		public void Stop() {
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
				ps.playing = false;
				ps.paused = false;
				ps.position = 0;
			}
		}

		public void Pause() {
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
				if (ps.playing) {
					ps.paused = true;
				}
			}
		}

		// Removes the particles alive: nothing to remove here.
		public void Clear() {
		}

		// Play resumes a paused system, else starts it from the beginning (a playing one goes on).
		private void PlayOwn() {
			if (playing && !paused) {
				return;
			}
			if (!paused) {
				position = 0;
			}
			playing = true;
			paused = false;
			playFrame = EngineLoop.FrameCount;
		}

		private void OnEnable() {
			if (m_PlayOnAwake) {
				PlayOwn();
			}
		}

		private void Update() {
			if (!playing || paused || playFrame == EngineLoop.FrameCount) {
				return;
			}
			position += Time.deltaTime;
			if (position >= m_Duration - MediaAssets.Epsilon) {
				if (m_Loop && m_Duration > 0f) {
					position -= m_Duration;
				} else {
					playing = false;
					position = 0;
				}
			}
		}
	}
}
