// Stand-in for 2D Toolkit's tk2dSpriteAnimation: an animation library, a list of clips looked up by name.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimation {
	[SerializeField] internal tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	internal tk2dSpriteAnimationClip Find(string name) {
		if (clips == null) return null;
		foreach (tk2dSpriteAnimationClip c in clips)
			if (c != null && c.name == name) return c;
		return null;
	}
}
