// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays clips of its library on the frame loop (Time.deltaTime),
// raises AnimationEventTriggered for frames with an event and AnimationCompleted when a played-once clip ends.
// A clip name that the library lacks plays as a one-frame, played-once placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {
	// The prefab's setting (serialized, so Instantiate copies it); set by the host, see Tk2dAssets.
	public tk2dSpriteAnimation library;

	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	[NonSerialized] tk2dSpriteAnimationClip currentClip;
	[NonSerialized] float clipTime;
	[NonSerialized] int nextFrame;        // frames entered so far since the clip (re)started
	[NonSerialized] bool playing;
	[NonSerialized] bool finished;
	[NonSerialized] tk2dBaseSprite sprite;
	[NonSerialized] Dictionary<string, tk2dSpriteAnimationClip> placeholders;

	public bool Playing {
		get { return playing; }
	}

	public bool IsPlaying(string name) {
		return playing && currentClip != null && currentClip.name == name;
	}

	public tk2dBaseSprite Sprite {
		get {
			if (sprite == null) {
				sprite = GetComponent<tk2dBaseSprite>();
				if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
			}
			return sprite;
		}
	}

	// Plays the named clip from its start, unless it is the clip already playing.
	public void Play(string name) {
		tk2dSpriteAnimationClip clip = FindClip(name);
		if (clip == currentClip && playing) return;
		StartClip(clip);
	}

	// Resumes the current clip after Stop(), replays it if it ended, or plays the library's first clip.
	public void Play() {
		if (currentClip == null) {
			StartClip(DefaultClip());
			return;
		}
		if (playing) return;
		if (finished) StartClip(currentClip);
		else playing = true;
	}

	// Pauses where it is; Play() goes on from there.
	public void Stop() {
		playing = false;
	}

	// An animator draws through a sprite on its object (added if the host gave none, with its renderer).
	void Awake() {
		tk2dBaseSprite s = Sprite;
	}

	void Update() {
		if (!playing || currentClip == null) return;
		clipTime += Time.deltaTime;
		Advance();
	}

	tk2dSpriteAnimationClip DefaultClip() {
		if (library != null && library.clips != null && library.clips.Length > 0 && library.clips[0] != null)
			return library.clips[0];
		return FindClip("default");
	}

	tk2dSpriteAnimationClip FindClip(string name) {
		if (name == null) name = "";
		tk2dSpriteAnimationClip clip = library != null ? library.Find(name) : null;
		if (clip != null) return clip;
		if (placeholders == null) placeholders = new Dictionary<string, tk2dSpriteAnimationClip>();
		if (!placeholders.TryGetValue(name, out clip)) {
			clip = Tk2dAssets.Clip(name, Tk2dAssets.DefaultFps, 1, false);
			placeholders[name] = clip;
		}
		return clip;
	}

	void StartClip(tk2dSpriteAnimationClip clip) {
		currentClip = clip;
		clipTime = 0f;
		nextFrame = 0;
		playing = true;
		finished = false;
	}

	// Enters every frame reached by clipTime (events in order), then ends a played-once clip.
	void Advance() {
		tk2dSpriteAnimationClip clip = currentClip;
		int n = clip.FrameCount;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		int reached = (int)Math.Floor(clipTime * clip.Fps + 1e-4f);
		bool done = once && clipTime >= clip.Length - 1e-5f;
		if (once && reached > n - 1) reached = n - 1;

		while (nextFrame <= reached) {
			int frame = nextFrame % n;
			nextFrame++;
			if (clip.frames != null && frame < clip.frames.Length && clip.frames[frame] != null
				&& !string.IsNullOrEmpty(clip.frames[frame].eventInfo) && AnimationEventTriggered != null) {
				AnimationEventTriggered(this, clip, frame);
				if (currentClip != clip || !playing || nextFrame == 0) return;   // the handler played or stopped something
			}
		}

		if (done) {
			playing = false;
			finished = true;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
			return;
		}

		// A looping clip: keep its time within one turn.
		if (!once) {
			float len = clip.Length;
			while (clipTime >= len && nextFrame >= n) {
				clipTime -= len;
				nextFrame -= n;
			}
		}
	}
}
