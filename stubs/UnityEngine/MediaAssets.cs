// The stand-in's own calls (not Unity API) for the host and the tests: placeholder media assets with a
// length, and the settings that a prefab's media components carry.
using UnityEngine.Video;

namespace UnityEngine {

	public static class MediaAssets {
		// Slack when a length is compared with time summed frame by frame.
		internal const float Epsilon = 1e-4f;

		// A silent AudioClip of that name lasting `length` seconds.
		public static AudioClip Clip(string name, float length) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = length;
			return clip;
		}

		// A blank VideoClip of that name lasting `length` seconds.
		public static VideoClip Video(string name, double length) {
			VideoClip clip = new VideoClip();
			clip.name = name;
			clip.clipLength = length;
			return clip;
		}

		// Gives an Animation a clip (replacing one of the same name). The first clip added is the one
		// that Play() without a name plays.
		public static Animation AddClip(Animation animation, string name, float length) {
			animation.Add(name, length);
			return animation;
		}

		// Gives an Animator a state of that length whose animation events call these functions (by SendMessage
		// on its GameObject) at these times (seconds from the state's start).
		public static Animator AddState(Animator animator, string name, float length, params (float time, string function)[] events) {
			animator.AddState(name, length, events);
			return animator;
		}

		// A looping AudioSource keeps playing its clip until stopped.
		public static AudioSource Loop(AudioSource source) {
			source.m_Loop = true;
			return source;
		}

		// A particle system's main settings (defaults: 1 s, not looping, plays when enabled).
		public static ParticleSystem Particles(ParticleSystem system, float duration, bool loop = false, bool playOnAwake = true) {
			system.m_Duration = duration;
			system.m_Loop = loop;
			system.m_PlayOnAwake = playOnAwake;
			return system;
		}

		// A renderer's box: its size.
		public static Renderer SetBounds(Renderer renderer, Vector3 size) {
			renderer.m_BoundsSize = size;
			return renderer;
		}
	}
}
