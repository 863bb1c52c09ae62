// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite's state (sprite id/name, colour, scale, flip) and its bounds.
using UnityEngine;

public abstract class tk2dBaseSprite : tk2dDrawable {
	[SerializeField] int _spriteId = -1;

	// Flipped = negative scale.x, as 2D Toolkit does it.
	public bool FlipX {
		get { return _scale.x < 0; }
		set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
	}

	public int spriteId {
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	// The stand-in's own read-out (not a 2D Toolkit member): the name of the current sprite.
	public string CurrentSpriteName {
		get { return Tk2dAssets.SpriteName(_spriteId); }
	}

	public void SetSprite(string spriteName) {
		_spriteId = Tk2dAssets.SpriteId(spriteName);
	}

	public int GetSpriteIdByName(string name) {
		return Tk2dAssets.SpriteId(name);
	}

	// World-space bounds of what is drawn (the clipped part for a clipped sprite).
	public Bounds GetBounds() {
		return MakeBounds(DrawnSize());
	}

	// World-space bounds of the whole sprite, whatever is clipped.
	public Bounds GetUntrimmedBounds() {
		return MakeBounds(FullSize());
	}

	// Size in world units at scale 1.
	internal virtual Vector2 FullSize() {
		return Tk2dAssets.SpriteSize(_spriteId);
	}

	internal virtual Vector2 DrawnSize() {
		return FullSize();
	}

	Bounds MakeBounds(Vector2 size) {
		Vector3 s = transform.lossyScale;
		Vector3 size3 = new Vector3(Mathf.Abs(size.x * _scale.x * s.x), Mathf.Abs(size.y * _scale.y * s.y), 0f);
		return new Bounds(size3);
	}
}
