// The tk2d stand-in's own helper (not a 2D Toolkit type): the data that 2D Toolkit keeps in its sprite collections
// and animation libraries, given by the host in code: sprite names -> ids and sizes, clips, libraries, tile maps.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Tk2dAssets {
	// fps of the one-frame placeholder clip that an animator makes for a clip name nobody defined.
	internal const float DefaultFps = 30f;
	// Size (world units) of a sprite whose size was not given: 1 x 1.
	internal static readonly Vector2 DefaultSpriteSize = new Vector2(1f, 1f);

	static readonly object gate = new object();
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	static readonly List<string> names = new List<string>();
	static readonly Dictionary<int, Vector2> sizes = new Dictionary<int, Vector2>();

	// The id of a sprite name in the (single) sprite collection; a new name gets the next id. Same name, same id.
	internal static int SpriteId(string name) {
		if (name == null) name = "";
		lock (gate) {
			int id;
			if (!ids.TryGetValue(name, out id)) {
				id = names.Count;
				names.Add(name);
				ids[name] = id;
			}
			return id;
		}
	}

	// The name of a sprite id ("" for an id that was never given out).
	public static string SpriteName(int id) {
		lock (gate) {
			return (id >= 0 && id < names.Count) ? names[id] : "";
		}
	}

	// Gives a sprite its size in world units (what GetBounds/GetUntrimmedBounds report at scale 1).
	public static void DefineSprite(string name, float width, float height) {
		int id = SpriteId(name);
		lock (gate) {
			sizes[id] = new Vector2(width, height);
		}
	}

	internal static Vector2 SpriteSize(int id) {
		lock (gate) {
			Vector2 s;
			return sizes.TryGetValue(id, out s) ? s : DefaultSpriteSize;
		}
	}

	// A clip of `frames` frames at `fps`, looping or played once. frameEvents[i] (if given, non-empty) is the
	// eventInfo of frame i, which raises AnimationEventTriggered when the frame is entered.
	public static tk2dSpriteAnimationClip Clip(string name, float fps, int frames, bool loop, params string[] frameEvents) {
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.fps = fps > 0 ? fps : DefaultFps;
		clip.wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once;
		if (frames < 1) frames = 1;
		clip.frames = new tk2dSpriteAnimationFrame[frames];
		for (int i = 0; i < frames; i++) {
			clip.frames[i] = new tk2dSpriteAnimationFrame();
			if (frameEvents != null && i < frameEvents.Length && frameEvents[i] != null)
				clip.frames[i].eventInfo = frameEvents[i];
		}
		return clip;
	}

	// A library (tk2dSpriteAnimation) holding these clips.
	public static tk2dSpriteAnimation Library(params tk2dSpriteAnimationClip[] clips) {
		tk2dSpriteAnimation lib = new tk2dSpriteAnimation();
		lib.clips = clips ?? new tk2dSpriteAnimationClip[0];
		return lib;
	}

	// Adds a tk2dSprite (if the object has no sprite yet) and a tk2dSpriteAnimator with a library of these clips.
	public static tk2dSpriteAnimator AddAnimator(GameObject go, params tk2dSpriteAnimationClip[] clips) {
		if (go.GetComponent<tk2dBaseSprite>() == null)
			go.AddComponent<tk2dSprite>();
		tk2dSpriteAnimator anim = go.AddComponent<tk2dSpriteAnimator>();
		anim.library = Library(clips);
		return anim;
	}

	// Adds a tk2dTileMap of width x height tiles (all empty, -1) with layerCount layers; tile size in world units.
	// Set tiles with map.Layers[i].SetTile(x, y, id), then call map.Build() for the collision layer's colliders.
	public static tk2dTileMap AddTileMap(GameObject go, int width, int height, int layerCount = 11, float tileSize = 0.4f) {
		tk2dTileMap map = go.GetComponent<tk2dTileMap>();
		if (map == null) map = go.AddComponent<tk2dTileMap>();
		map.width = width;
		map.height = height;
		map.layerCount = layerCount;
		map.tileSize = new Vector2(tileSize, tileSize);
		map.EnsureData();
		return map;
	}
}
