// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip (its event string).
using System;

/// <summary>
/// 2D Toolkit fires a frame's event by its triggerEvent flag, which this stub lacks.
/// </summary>
[Serializable]
public class tk2dSpriteAnimationFrame {
	// Non-empty: entering this frame raises the animator's AnimationEventTriggered.
	public string eventInfo = "";
}
