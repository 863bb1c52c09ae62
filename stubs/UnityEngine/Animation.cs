// Stand-in for UnityEngine's legacy Animation component (engine not available here): nothing is animated;
// it keeps named clips with lengths (filled by MediaAssets.AddClip) and says it is playing until the clip's
// length has passed on scaled time, counted on the frames the component is enabled and active.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class Animation : Behaviour {
		[Serializable]
		internal struct ClipInfo {
			public string name;
			public float length;
		}

		// The clips the host gave this component; the first one is the default clip of Play().
		[SerializeField] internal List<ClipInfo> clips = new List<ClipInfo>();

		private bool playing;
		private float playingLength;
		private double position;
		private int playFrame = -1;

		public bool isPlaying { get { return playing; } }

		public bool Play() {
			if (clips.Count == 0) {
				return false;
			}
			return Play(clips[0].name);
		}

		public bool Play(string animation) {
			for (int i = 0; i < clips.Count; i++) {
				if (clips[i].name == animation) {
					if (!gameObject.activeInHierarchy) {
						return false;
					}
					playing = true;
					playingLength = clips[i].length;
					position = 0;
					playFrame = EngineLoop.FrameCount;
					return true;
				}
			}
			return false;
		}

		// Puts the playing clip back to its start; it keeps playing.
		public void Rewind() {
			position = 0;
			playFrame = EngineLoop.FrameCount;
		}

		internal void Add(string name, float length) {
			for (int i = 0; i < clips.Count; i++) {
				if (clips[i].name == name) {
					clips[i] = new ClipInfo { name = name, length = length };
					return;
				}
			}
			clips.Add(new ClipInfo { name = name, length = length });
		}

		private void Update() {
			if (!playing || playFrame == EngineLoop.FrameCount) {
				return;
			}
			position += Time.deltaTime;
			if (position >= playingLength - MediaAssets.Epsilon) {
				playing = false;
				position = 0;
			}
		}
	}
}
