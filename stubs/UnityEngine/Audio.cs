// Stand-in for UnityEngine's audio (engine not available here): no sound; an AudioSource says it is playing
// until its clip's length (divided by the pitch) has passed on the frame loop. One-shots leave isPlaying alone.
using System;

namespace UnityEngine {

	public sealed class AudioClip : Object {
		// The placeholder's length in seconds; MediaAssets.Clip sets it.
		[SerializeField] internal float clipLength;

		internal AudioClip() { }

		public float length { get { return clipLength; } }
	}

	public class AudioBehaviour : Behaviour {
	}

	public sealed class AudioSource : AudioBehaviour {
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		// A looping source keeps playing (set by MediaAssets.Loop; the game never sets it).
		[SerializeField] internal bool m_Loop;

		private bool playing;
		private bool paused;
		private double position;
		private int playFrame = -1;

		public AudioClip clip {
			get { return m_Clip; }
			set { m_Clip = value; }
		}
		public float volume {
			get { return m_Volume; }
			set { m_Volume = Math.Clamp(value, 0f, 1f); }
		}
		public float pitch {
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() {
			if (!m_Clip || !enabled || !gameObject.activeInHierarchy) {
				return;
			}
			playing = true;
			paused = false;
			position = 0;
			playFrame = EngineLoop.FrameCount;
		}

		public void Stop() {
			playing = false;
			paused = false;
			position = 0;
		}

		public void Pause() {
			if (playing) {
				paused = true;
			}
		}

		public void UnPause() {
			if (playing && paused) {
				paused = false;
				playFrame = EngineLoop.FrameCount;
			}
		}

		// A one-shot mixes on top of the source: it does not change clip or isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale) {
		}

		private void Update() {
			if (!playing || paused || playFrame == EngineLoop.FrameCount) {
				return;
			}
			position += Time.deltaTime * Math.Abs(m_Pitch);
			float length = m_Clip ? m_Clip.length : 0f;
			if (position >= length - MediaAssets.Epsilon) {
				if (m_Loop && length > 0f) {
					position -= length;
				} else {
					Stop();
				}
			}
		}

		private void OnDisable() {
			Stop();
		}
	}
}
