// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named run of frames at an fps, looping or played once.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip {
	/// <summary>
	/// 2D Toolkit's WrapMode also has ping-pong, random and section modes; this stub has only these
	/// two.
	/// </summary>
	internal enum WrapMode { Loop, Once }

	[SerializeField] internal string name = "";
	[SerializeField] internal float fps = Tk2dAssets.DefaultFps;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	[SerializeField] internal WrapMode wrapMode = WrapMode.Once;

	internal int FrameCount {
		get { return (frames == null || frames.Length == 0) ? 1 : frames.Length; }
	}

	internal float Fps {
		get { return fps > 0 ? fps : Tk2dAssets.DefaultFps; }
	}

	// Seconds: frames / fps.
	internal float Length {
		get { return FrameCount / Fps; }
	}
}
