// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite drawn only inside a clip rectangle (0..1 of the sprite).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite {
	[SerializeField] internal Vector2 clipBottomLeft = new Vector2(0f, 0f);
	public Vector2 clipTopRight = new Vector2(1f, 1f);

	public Rect ClipRect {
		get { return new Rect(clipBottomLeft.x, clipBottomLeft.y, clipTopRight.x - clipBottomLeft.x, clipTopRight.y - clipBottomLeft.y); }
		set {
			clipBottomLeft = new Vector2(value.x, value.y);
			clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
		}
	}

	internal override Vector2 DrawnSize() {
		Vector2 full = FullSize();
		float w = Mathf.Clamp01(clipTopRight.x) - Mathf.Clamp01(clipBottomLeft.x);
		float h = Mathf.Clamp01(clipTopRight.y) - Mathf.Clamp01(clipBottomLeft.y);
		return new Vector2(full.x * Mathf.Max(0f, w), full.y * Mathf.Max(0f, h));
	}
}
