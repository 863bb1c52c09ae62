// Stand-in for UnityEngine.Video (engine not available here): no picture, no sound. A VideoPlayer's time
// advances on scaled time while it plays; when it reaches the clip's length it stops and raises
// loopPointReached once.
using System;

namespace UnityEngine.Video {

	public enum VideoAudioOutputMode {
		AudioSource,
		Direct
	}

	public sealed class VideoClip : Object {
		// The placeholder's length in seconds; MediaAssets.Video sets it.
		[SerializeField] internal double clipLength;

		internal VideoClip() { }
	}

	public sealed class VideoPlayer : Behaviour {
		public delegate void EventHandler(VideoPlayer source);

		[SerializeField] private VideoClip m_Clip;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private RenderTexture m_TargetTexture;
		[SerializeField] private Renderer m_TargetMaterialRenderer;
		[SerializeField] private VideoAudioOutputMode m_AudioOutputMode = VideoAudioOutputMode.Direct;
		[SerializeField] private AudioSource[] m_TargetAudioSources = new AudioSource[1];

		private bool playing;
		private double currentTime;
		private int playFrame = -1;

		public event EventHandler loopPointReached;

		public VideoClip clip {
			get { return m_Clip; }
			set {
				if (value != m_Clip) {
					playing = false;
					currentTime = 0;
				}
				m_Clip = value;
			}
		}
		public bool playOnAwake {
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}
		public RenderTexture targetTexture {
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}
		public Renderer targetMaterialRenderer {
			get { return m_TargetMaterialRenderer; }
			set { m_TargetMaterialRenderer = value; }
		}
		public VideoAudioOutputMode audioOutputMode {
			get { return m_AudioOutputMode; }
			set { m_AudioOutputMode = value; }
		}

		public bool isPlaying { get { return playing; } }

		// Seconds into the clip.
		public double time { get { return currentTime; } }

		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) {
			if (trackIndex >= m_TargetAudioSources.Length) {
				Array.Resize(ref m_TargetAudioSources, trackIndex + 1);
			}
			m_TargetAudioSources[trackIndex] = source;
		}

		public AudioSource GetTargetAudioSource(ushort trackIndex) {
			return trackIndex < m_TargetAudioSources.Length ? m_TargetAudioSources[trackIndex] : null;
		}

		// Plays from where it stopped at the end or from the start after Stop().
		public void Play() {
			if (playing || !m_Clip || !enabled || !gameObject.activeInHierarchy) {
				return;
			}
			if (currentTime >= m_Clip.clipLength) {
				currentTime = 0;
			}
			playing = true;
			playFrame = EngineLoop.FrameCount;
		}

		public void Stop() {
			playing = false;
			currentTime = 0;
		}

		private void OnEnable() {
			if (m_PlayOnAwake) {
				Play();
			}
		}

		private void OnDisable() {
			Stop();
		}

		private void Update() {
			if (!playing || playFrame == EngineLoop.FrameCount) {
				return;
			}
			currentTime += Time.deltaTime;
			double length = m_Clip ? m_Clip.clipLength : 0;
			if (currentTime >= length - MediaAssets.Epsilon) {
				currentTime = length;
				playing = false;
				if (loopPointReached != null) {
					loopPointReached(this);
				}
			}
		}
	}
}
