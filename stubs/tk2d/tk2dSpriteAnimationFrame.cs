// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip (sprite shown, event string).
using System;

[Serializable]
public class tk2dSpriteAnimationFrame {
	// Sprite shown on this frame (an id from Tk2dAssets.SpriteId); -1 leaves the sprite as it is.
	public int spriteId = -1;
	// Non-empty: entering this frame raises the animator's AnimationEventTriggered.
	public string eventInfo = "";
}
