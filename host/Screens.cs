// Map 20's scenery that the map's scenes held beside the fight, built in code: the anteroom's wall
// screens (ScreenAnimator, ScreenAnimator_small: Map_20 breaks every screen it finds when FusionBot is beaten) drawn on
// the back sorting layer (RendererSortingOrder), the camera tuner of the corridor before the room (GameCameraTuner),
// Saiyanmonkey's afterimages (ShadowTrail), and the fusion's ripple (CircleRippleEffect, Map_20.prefabRippleEffect).
using UnityEngine;

public static class Screens {
	// Where the screens hang on the room's back wall (world x, y), and the corridor's tuner (x from the wall to
	// just before HueBot's trigger).
	public static readonly float[] BigScreenX = { 90f, 106.5f }, SmallScreenX = { 93.5f, 110f };
	public const float BigScreenY = 70.5f, SmallScreenY = 69f, TunerX0 = 85.8f, TunerX1 = 92.2f, TunerOffsetY = 0.8f;

	[MapPart("Map 20")]
	static void Map20(MapScene m) {
		Map_20 sc = (Map_20)m.control;
		BigScreen(m, "BigScreen_1", BigScreenX[0], ScreenAnimator.eScreenAnimType.GRAPHICS);
		BigScreen(m, "BigScreen_2", BigScreenX[1], ScreenAnimator.eScreenAnimType.HUEBOT_STATUS);
		SmallScreen(m, "SmallScreen_1", SmallScreenX[0], ScreenAnimator_small.eScreenAnimType.TEXT);
		SmallScreen(m, "SmallScreen_2", SmallScreenX[1], ScreenAnimator_small.eScreenAnimType.LOGO);

		// Centred at (85.8 + 92.2) / 2 = 89, 6.4 wide and 4 high, raised 1 above the corridor's
		// floor.
		GameObject tuner = MapScripts.Trigger(m.container.gameObject, "CameraTuner", (TunerX0 + TunerX1) / 2f, MapScripts2.Map20Ground + 1f,
			TunerX1 - TunerX0, 4f);
		GameCameraTuner t = tuner.AddComponent<GameCameraTuner>();
		t.cameraOffset = new Vector2(0f, TunerOffsetY);
		t.cameraZoomFactor = 1f;

		// Saiyanmonkey's afterimages: three shadows a few frames behind him.
		ShadowTrail trail = sc.saiyanmonkey.gameObject.AddComponent<ShadowTrail>();
		trail.shadows = new GameObject[3];
		for (int i = 0; i < trail.shadows.Length; i++) {
			// Each shadow sits a little further back (z 0.01, 0.02, 0.03) so it draws behind him
			// and behind the one before it.
			tk2dSprite shadow = Build.Sprite(sc.saiyanmonkey.gameObject, "Shadow" + (i + 1), "Saiyanmonkey_Shadow", 0f, 0f, 0.01f * (i + 1));
			// Fading alpha: 0.5, 0.35 and 0.2.
			shadow.color = new Color(1f, 1f, 1f, 0.5f - 0.15f * i);
			trail.shadows[i] = shadow.gameObject;
		}
		trail.framesPerStep = 3;
	}

	// The fusion's ripple (Map_20.prefabRippleEffect): a circle that grows, turns and goes after a second.
	public static GameObject FusionRipple() {
		return Build.Asset("Map20_Ripple", go => {
			Build.SpriteOn(go, "Map20_Ripple");
			CircleRippleEffect r = go.AddComponent<CircleRippleEffect>();
			r.time = 1f;
			r.speedFx = 0.2f;
			r.speedRotFx = 90f;
			r.maxScale = 3f;
			r.activeTimer = true;
		});
	}

	// A big screen: its frame, and the picture that plays the screen's clips (on the back sorting layer).
	static ScreenAnimator BigScreen(MapScene m, string name, float x, ScreenAnimator.eScreenAnimType type) {
		// Set at z 1, behind the room's other objects.
		GameObject go = m.Object(name, x, BigScreenY, 1f);
		Build.SpriteOn(go, "BigScreen_Frame");
		ScreenAnimator s = go.AddComponent<ScreenAnimator>();
		s.myAnimation = Picture(go, ("BigScreen_1", 8, 10f, true), ("BigScreen_2", 8, 10f, true), ("BigScreen_3-A", 8, 10f, true),
			("BigScreen_3-B", 8, 10f, true), ("BigScreen_4-A", 4, 10f, false), ("BigScreen_4-B", 4, 10f, false));
		s.currentAnimType = type;
		return s;
	}

	static ScreenAnimator_small SmallScreen(MapScene m, string name, float x, ScreenAnimator_small.eScreenAnimType type) {
		GameObject go = m.Object(name, x, SmallScreenY, 1f);
		Build.SpriteOn(go, "SmallScreen_Frame");
		ScreenAnimator_small s = go.AddComponent<ScreenAnimator_small>();
		s.myAnimation = Picture(go, ("Screen_Text", 6, 10f, true), ("Screen_Logo", 6, 10f, true), ("Screen_Noise", 4, 10f, true));
		s.currentAnimType = type;
		return s;
	}

	static tk2dSpriteAnimator Picture(GameObject screen, params (string name, int frames, float fps, bool loop)[] clips) {
		GameObject pic = Build.Child(screen, "Picture", 0f, 0f, -0.01f);
		tk2dSpriteAnimator anim = Build.Animator(pic, clips);
		RendererSortingOrder order = pic.AddComponent<RendererSortingOrder>();   // sorts the picture's renderer (Awake)
		order.sortingLayer = RendererSortingOrder.layer.Back;
		order.sortingOrder = 1;
		return anim;
	}
}
