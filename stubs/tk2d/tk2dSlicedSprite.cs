// Stand-in for 2D Toolkit's tk2dSlicedSprite: a 9-sliced sprite whose size is `dimensions` in pixels.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite {
	// Pixels per world unit of the sliced sprite's dimensions (the game's cameras use 100).
	internal const float PixelsPerMeter = 100f;

	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions {
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	internal override Vector2 FullSize() {
		return new Vector2(_dimensions.x / PixelsPerMeter, _dimensions.y / PixelsPerMeter);
	}
}
