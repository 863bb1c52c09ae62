// The HUD: in TestRoom_1 the player display follows the character's HP and credit, the map's name slides
// in, the radar points at what is off screen, hits pop up their damage, kills in a row make a combo. The HUD is the
// "HUD" prefab (host/Prefabs.cs) that HUDManager loads; the radar's targets are put in the map as it is built.
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : GameTest {
	static PlayerDisplay Display { get { return HUDManager.instance.playerDisplay; } }
	/// <summary>
	/// Looked up by the child's name; a missing "MessageSlide" fails here with a null reference.
	/// </summary>
	static MessageSlide Slide { get { return HUDManager.instance.transform.Find("MessageSlide").GetComponent<MessageSlide>(); } }

	[Fact]
	public void InAMapTheHUDShowsHPAndCreditAsTheyChangeAndTheMapsNameSlidesIn() {
		BootRoom();
		Assert.True(Slide.myRenderer.enabled);
		Assert.Equal("TEST ROOM", Slide.textMesh.text);
		Assert.Equal(("50 / 50", "0", "Lv. 1"), (Display.txtHpValue.text, Display.txtCreditVal.text, Display.txtLevel.text));
		Assert.Equal(1f, Display.hpBar.scale.x);

		// A gem: the credit counts it, and its value rises from where it was.
		Items.Place("Gem", X + 0.8f, Ground);
		Assert.True(HoldUntil("RIGHT", () => Status.credit > 0));
		GameHost.Run(0.1f);
		Assert.Equal(Status.credit.ToString(), Display.txtCreditVal.text);
		// The popup text carries the new credit total, not the gem's own value.
		Assert.Contains(All<TextUp>(), t => t.txtMesh.text == Status.credit.ToString());

		// The acid pool takes 35 HP: the bar and the value follow.
		Assert.True(HoldUntil("LEFT", () => Status.hp < 50f, 4f));
		GameHost.Run(0.1f);
		// 50 - 35 = 15, and the bar's scale is 15 / 50 = 0.3.
		Assert.Equal("15 / 50", Display.txtHpValue.text);
		Assert.Equal(0.3f, Display.hpBar.scale.x, 3);

		// The map's name has faded out meanwhile.
		Assert.True(GameHost.RunUntil(() => !Slide.myRenderer.enabled, 2f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The radar's arrows on show (copies of its templates under "ScreenRadar").
	static RadarArrow[] Arrows { get { return HUDManager.instance.GetComponentsInChildren<RadarArrow>().Where(a => a.isVisible).ToArray(); } }

	// A quest item off screen (LevelManager lists the map's quest items as it wakes): an arrow on the screen's edge
	// points at it; it hides once the item comes into the camera's view, and comes back when it goes out again.
	[Fact]
	public void ARadarArrowOnTheScreensEdgePointsAtAnOffScreenQuestItemUntilItIsInView() {
		// Marked persistent so the item stays in the map as it is built and is listed among the
		// quest items.
		Hud.NextMapExtras = m => m.Persistent(m.Place(Items.Prefab("Trash"), 17.6f, Ground));
		BootRoom();
		BaseQuestItem trash = All<BaseQuestItem>().Single();
		Assert.Single(GameState.instance.levelManager.mapQuestItems);
		RadarArrow arrow = Arrows.Single();
		Vector3 camera = GameCameraControl.instance.transform.position;
		Vector2 toItem = ((Vector2)trash.transform.position - (Vector2)camera).normalized;
		Assert.Equal(Hud.LimitHalfWidth, arrow.transform.localPosition.x, 1);          // on the right edge
		// The arrow's height follows the direction's slope out to the edge. For direction (0.98,
		// 0.2) and a half width of 8, y ≈ 1.63.
		Assert.Equal(toItem.y / toItem.x * Hud.LimitHalfWidth, arrow.transform.localPosition.y, 1);
		Vector3 points = arrow.transform.up;   // the arrow sprite points up, turned toward the item
		Assert.Equal(toItem.x, points.x, 2);
		Assert.Equal(toItem.y, points.y, 2);

		// At 11.2 the item at 17.6 is in the camera's view; back at 6 it is out of view again.
		WalkTo(11.2f);
		Assert.True(trash.transform.Find("Body").GetComponent<Renderer>().isVisible);
		Assert.Empty(Arrows);
		Assert.False(arrow.myRenderer.enabled);
		WalkTo(6f);
		// The same arrow object is shown again; no new one is made.
		Assert.Same(arrow, Arrows.Single());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Carrying junk, the radar turns to the recyclers (off screen here) until the junk is thrown away.
	[Fact]
	public void CarryingJunkTheRadarPointsAtTheRecyclerUntilItIsThrown() {
		Hud.NextMapExtras = m => {
			m.Persistent(m.Place(Items.Prefab("Trash"), Maps.TestRoomStartX + 0.5f, Ground - 0.15f));
			m.Place(Items.Prefab("Recycler"), 17.6f, Ground + 0.2f);
		};
		BootRoom();
		Assert.Empty(Arrows);   // the junk is in view, the recycler not looked for
		Assert.True(HoldUntil("RIGHT", () => ActionIcon.enabled));
		GameHost.Press("ACTION");
		GameHost.Run(0.3f);
		Assert.True(Char.itemCarrier.isShownInRadar);
		RadarArrow arrow = Arrows.Single();
		Assert.Equal("RecyclerArrow(Clone)", arrow.name);
		// The arrow first appears inside the edge, at the junk, then travels out to the edge.
		Assert.True(arrow.transform.localPosition.x < Hud.LimitHalfWidth - 1f);   // it comes out of the junk...
		GameHost.Run(1f);
		Assert.Equal(Hud.LimitHalfWidth, arrow.transform.localPosition.x, 1);   // ...to the edge, toward the recycler

		GameHost.Press("FIRE1");
		GameHost.Run(0.3f);
		Assert.False(Char.itemCarrier.isCarryingItem);
		Assert.Empty(Arrows);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// With the game option SHOW DAMAGE (on by default) each hit pops its damage over the enemy: a number that rises
	// and fades; an enemy that came while the option was off shows none.
	[Fact]
	public void HitsPopUpTheirDamageOverTheEnemyOnlyWithTheShowDamageOption() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		Enemy turret = PlaceEnemy<Enemy>("SurvTurret", X + 2f, Ground);
		Assert.True(HoldUntil("FIRE1", () => All<TextUpParab>().Length > 0, 1f));
		TextUpParab number = All<TextUpParab>()[0];
		Assert.Equal("-" + (turret.currentStatus.healthMax - turret.currentStatus.health), number.txtMesh.text);
		// Precision 0: only the whole-number x has to match.
		Assert.Equal(turret.transform.position.x, number.transform.position.x, 0);
		float y = number.transform.position.y;
		GameHost.Run(0.3f);
		Assert.True(number.transform.position.y > y + 0.2f);
		Assert.True(GameHost.RunUntil(() => All<TextUpParab>().Length == 0, 2f));

		// Switched after the first turret; the second turret is placed while the option is off.
		GameState.instance.gameOptions.showDamage = false;   // as the game options screen switches it
		Enemy second = PlaceEnemy<Enemy>("SurvTurret", X + 1.2f, Ground);
		GameHost.Hold("FIRE1");
		Assert.True(GameHost.RunUntil(() => second.currentStatus.health < second.currentStatus.healthMax, 1f));
		GameHost.Run(0.3f);
		GameHost.Release("FIRE1");
		Assert.Empty(All<TextUpParab>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Kills close together make a combo: from the third the HUD shows its level; when no kill follows for the
	// combo's time (2 s), the combo ends paying experience in proportion (3 % of the combo's for three), shown on the
	// HUD. Two kills are no combo: nothing shown, nothing paid.
	[Fact]
	public void ThreeKillsInARowShowTheCombosLevelThenItsExperienceBonusTwoKillsShowNothing() {
		BootRoom();
		ComboDisplay combo = HUDManager.instance.comboDisplay;
		for (int kills = 1; kills <= 3; kills++) {
			// Each floater is 1.2 m farther out, so it isn't placed on top of the last one's loot.
			Kill(PlaceEnemy<Enemy>("Floater", X + 1.2f * kills, Ground + 1f));
			Assert.Equal(kills, Status.comboLevel);
			Assert.Equal(kills == 3, combo.txtComboLevel.gameObject.activeSelf);
		}
		Assert.Equal("X3", combo.txtComboLevel.text);
		Assert.True(combo.txtCombo.gameObject.activeSelf);
		float exp = Status.exp;   // 3 x 10 from the kills
		Assert.True(GameHost.RunUntil(() => combo.txtExpValue.gameObject.activeSelf, 2.5f));
		Assert.Equal(0, Status.comboLevel);
		Assert.False(combo.txtComboLevel.gameObject.activeSelf);
		// For three kills, 30 XP × 3 % = 0.9, which rounds up to a bonus of 1.
		float bonus = Mathf.Ceil(exp * 3f / 100f);
		Assert.Equal("XP +" + bonus, combo.txtExpValue.text);
		Assert.Equal(exp + bonus, Status.exp);
		Assert.True(GameHost.RunUntil(() => !combo.txtExpValue.gameObject.activeSelf, 1.5f));

		Kill(PlaceEnemy<Enemy>("Floater", X + 1.2f, Ground + 1f));
		Kill(PlaceEnemy<Enemy>("Floater", X + 2.4f, Ground + 1f));
		GameHost.Run(2.5f);
		Assert.Equal(0, Status.comboLevel);
		// Two kills add only their 2 × 10 with no bonus.
		Assert.Equal(exp + bonus + 20f, Status.exp);
		Assert.False(combo.txtExpValue.gameObject.activeSelf || combo.txtComboLevel.gameObject.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A shot of the player's that flies into the enemy and kills it (the floaters come apart from the loot that the
	// last one dropped, which would stop the shot).
	static void Kill(Enemy e) {
		Shot(e.transform.position, 1000f, run: 0f);
		// Relies on every state from DYING on being ordered after it in the enum. A null covers an
		// enemy already destroyed.
		Assert.True(GameHost.RunUntil(() => e == null || e.currentState >= Enemy.eState.DYING, 0.5f));
	}

	// A target marker, as a heavy drone puts it on the character before it fires: it shrinks onto him, then blinks
	// until its time (1.5 s) is out; the pause holds it.
	[Fact]
	public void ATargetMarkerShrinksOntoTheCharacterBlinksAndGoesWhenItsTimeIsOutThePauseHoldsIt() {
		BootRoom();
		GameObject prefab = Hud.TargetMarker();
		TargetMarker marker = Object.Instantiate(prefab, Char.transform.position, prefab.transform.rotation).GetComponent<TargetMarker>();
		marker.transform.parent = SceneContainer.instance.transform;
		Assert.Equal(2.5f, marker.transform.localScale.x);
		GameHost.Run(0.25f);
		Assert.InRange(marker.transform.localScale.x, 1.6f, 1.9f);
		GameHost.Run(0.3f);
		// From 2.5 down to 1 within about 0.55 s, after which it stays at 1.
		Assert.Equal(1f, marker.transform.localScale.x);
		int blinks = 0;
		bool last = marker.myRenderer.enabled;
		for (int f = 0; f < 30; f++) {
			EngineLoop.Step(1);
			if (marker.myRenderer.enabled != last) { blinks++; last = !last; }
		}
		// Counts the renderer's changes over 30 steps rather than its states.
		Assert.InRange(blinks, 4, 6);   // every 0.1 s

		GameHost.Press("PAUSE");
		bool held = marker.myRenderer.enabled;
		// 1.5 s is the marker's whole lifetime, yet while paused it neither goes away nor changes
		// its blink.
		GameHost.Run(1.5f);
		Assert.True(marker != null);
		Assert.Equal(held, marker.myRenderer.enabled);
		GameHost.Press("CANCEL");
		// After CANCEL it finishes what is left of its time.
		Assert.True(GameHost.RunUntil(() => marker == null, 1.2f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
