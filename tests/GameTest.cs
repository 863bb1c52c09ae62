// Base of the tests: each test boots the game as the host does, in a data folder of its own; the engine is one
// static world, so the tests run one at a time. The helpers below are the ways the tests play (boot, walk, press,
// pick up, shoot, save); they go through the game's own code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	/// <summary>
	/// Each test gets its own folder under the temp path, so saves written by one test are never
	/// seen by another.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		EngineLoop.LogToConsole = false;
	}

	protected void Boot(string scene = GameHost.FirstScene) {
		GameHost.Boot(scene, dataPath);
	}

	// A standing character's centre on TestRoom_1's floor (its top at 1.4).
	protected const float Ground = Maps.TestRoomStartY;

	// The first player's character, its status and its x (once a map has started).
	protected static Character Char { get { return GameHost.Player.character; } }
	protected static Player.StatusData Status { get { return GameHost.Player.currentStatus; } }
	protected static float X { get { return Char.transform.position.x; } }

	// The ACTION icon over the character's head (SpecialActionsManager shows it when there is something to do).
	protected static Renderer ActionIcon { get { return Char.GetComponent<SpecialActionsManager>().iconRenderer; } }

	// Boots a map straight (TestRoom_1: the maps' bare room) and waits for the character to stand in it under the
	// player's control; a short press of `facing` (LEFT or RIGHT) turns it that way.
	protected void BootRoom(string map = "TestRoom_1", string facing = null) {
		Boot(map);
		// Fails the test if the character isn't ACTIVE under control within 5 s of game time.
		Assert.True(GameHost.RunUntil(() => GameHost.Player != null && Char != null && Char.currentState == Character.eCharacterState.ACTIVE, 5f));
		// At 0.05 s the press is short enough to turn the character without walking it far; the
		// 0.2 s after it lets it settle.
		if (facing != null) GameHost.Press(facing, 0.05f);
		GameHost.Run(0.2f);
	}

	// Boots the main menu and waits for its title screen.
	protected void BootMenu() {
		Boot("MainMenu");
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 5f));
		GameHost.Run(0.2f);
	}

	// The pause menu's QUIT: back to the main menu's title.
	protected static void QuitToTitle() {
		Go("PAUSE", "DOWN", "DOWN", "ACCEPT");
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 5f));
		GameHost.Run(0.2f);
	}

	// The name of the focused item of the menu on show.
	protected static string Focus { get { return GameHost.CurrentMenu.focusManager.currentMenuItem.name; } }

	// Holds a button until `until` holds (false after maxSeconds), then lets it go.
	protected static bool HoldUntil(string button, Func<bool> until, float maxSeconds = 2f) {
		GameHost.Hold(button);
		bool done = GameHost.RunUntil(until, maxSeconds);
		GameHost.Release(button);
		return done;
	}

	// Walks (LEFT or RIGHT) until the character is at x, then lets it stop.
	protected static void WalkTo(float x) {
		float dir = x > X ? 1f : -1f;
		// The test is true once the character is within 0.1 short of x or has passed it. For
		// example, walking from 2 to 5 (dir 1), it lets go once X exceeds 4.9.
		Assert.True(HoldUntil(dir > 0f ? "RIGHT" : "LEFT", () => (x - X) * dir < 0.1f, 5f));
		// Gives the character time to come to a stop after the button is let go.
		GameHost.Run(0.3f);
	}

	// Walks that way into a dialog's trigger, then presses ACCEPT through the dialog until it closes.
	protected static void WalkIntoDialog(string button) {
		Assert.True(HoldUntil(button, () => GameState.instance.levelManager.sceneControl.isDialogActive, 3f));
		// This loop has no time limit of its own. Each round plays 0.5 s before the press, so each
		// press lands on a dialog that has had time to take it.
		while (GameState.instance.levelManager.sceneControl.isDialogActive) {
			GameHost.Run(0.5f);
			GameHost.Press("ACCEPT");
		}
	}

	// Presses the buttons one after another, with a pause after each for the game to follow (a menu's click lands
	// 0.1 s after the press).
	protected static void Go(params string[] buttons) {
		foreach (string b in buttons) {
			GameHost.Press(b);
			// The 0.2 s wait is longer than the menu's 0.1 s click delay, so each press has taken
			// effect before the next one.
			GameHost.Run(0.2f);
		}
	}

	// Every live object of a type; the first of them (null if none).
	protected static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }
	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	// A coupon picked up, as the items send it (PlayersManager): the weapon or gear made available (a gear equipped).
	protected static void PickCoupon(BaseWeapon.eWeaponType weapon) {
		PlayersManager.instance.SendItemPickEffect(Global.ePlayerId.PLAYER1, new BaseItem.ItemInfo { itemType = BaseItem.eItemType.WEAPON_COUPON, weaponType = weapon });
	}

	protected static void PickCoupon(BaseGear.eGearType gear) {
		PlayersManager.instance.SendItemPickEffect(Global.ePlayerId.PLAYER1, new BaseItem.ItemInfo { itemType = BaseItem.eItemType.GEAR_COUPON, gearType = gear });
	}

	// A weapon's coupon picked up, then the weapon equipped to a slot (the shop's call).
	protected static void GiveWeapon(BaseWeapon.eWeaponType weapon, int slot = 0) {
		PickCoupon(weapon);
		Assert.True(Char.weaponsManager.EquipWeaponToSlot(weapon, slot));
	}

	// Holds a button for `seconds` then lets it go for `after` seconds, collecting every shot alive at some frame.
	protected static List<BaseShot> Fire(string button, float seconds, float after = 0f) {
		List<BaseShot> seen = new List<BaseShot>();
		GameHost.Hold(button);
		// Times are turned into engine steps. With steps of 0.02 s, 0.2 s gives 10 frames, and
		// 0.75 s gives 37.5, which rounds to 38, for a total of 48.
		int frames = (int)Math.Round(seconds / EngineLoop.StepSeconds), total = frames + (int)Math.Round(after / EngineLoop.StepSeconds);
		for (int i = 0; i < total; i++) {
			// The button is let go after exactly `frames` held frames, then the loop keeps
			// stepping for `after`.
			if (i == frames) GameHost.Release(button);
			EngineLoop.Step(1);
			// Shots are collected every frame, because a shot can be destroyed before the loop
			// ends.
			foreach (BaseShot s in All<BaseShot>())
				if (!seen.Contains(s)) seen.Add(s);
		}
		// When `after` is 0, `total` equals `frames` and the loop never reaches the release above,
		// so this one is needed.
		GameHost.Release(button);
		return seen;
	}

	// An enemy of host/Enemies.cs placed in the running map, once it has spawned (ACTIVE).
	protected static T PlaceEnemy<T>(string name, float x, float y, int zone = 0) where T : Enemy {
		// The cast throws if the placed enemy isn't a T.
		T e = (T)Enemies.Place(name, x, y, zone);
		Assert.True(GameHost.RunUntil(() => e.currentState == Enemy.eState.ACTIVE, 2f));
		return e;
	}

	// A plain shot (the enemies' BaseShot prefab) put at `at`, then `run` seconds played: it hits what is there at
	// the next physics step.
	protected static BaseShot Shot(Vector3 at, float damage, Global.ePlayerId by = Global.ePlayerId.PLAYER1,
		Global.eDamageType type = Global.eDamageType.BALLISTIC_SHOT, float run = 0.05f) {
		BaseShot shot = UnityEngine.Object.Instantiate(Enemies.EnemyShot(), at, Quaternion.identity, SceneContainer.instance.transform).GetComponent<BaseShot>();
		shot.damage = damage;
		shot.damageType = type;
		shot.playerId = by;
		// The default 0.05 s covers the next physics step, where the shot hits.
		GameHost.Run(run);
		return shot;
	}

	// ACTION at a save point: it plays its saved animation, and the game is written on a thread of its own.
	protected static void SaveAt(int pointID) {
		GameHost.Press("ACTION");
		// Right after ACTION the point is no longer ready to save, which shows the save has
		// started.
		Assert.False(SavegamePoint.GetSavegamePoint(pointID).isReadyToSave);
		Assert.True(WaitForSaves());
	}

	// Killed (as a fall into the void kills), then the game over screen's LOAD SAVED GAME: back at the last save.
	protected static void DieAndLoadTheSave() {
		Char.GetComponent<HitInterface>().SendInstantKill();
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.GAME_OVER, 6f));
		// Gives the game over screen half a second before ACCEPT is pressed.
		GameHost.Run(0.5f);
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.ACTIVE && GameHost.MenuScreen == MenuManager.eMenuScreenType.NONE, 5f));
		GameHost.Run(0.5f);
	}

	// The map loaded again (the game's LoadMapByIndex): waits for `old`, an object of the map left, to be gone and the
	// character to stand in the new one.
	protected static void ReloadMap(string map, UnityEngine.Object old) {
		// The index is the map's place in GameHost.SceneNames; a name missing from that list gives
		// -1.
		GameState.instance.LoadMapByIndex(Array.IndexOf(GameHost.SceneNames, map));
		// Unity's == reports a destroyed object as null, so this waits for the old map's object to
		// be gone.
		Assert.True(GameHost.RunUntil(() => old == null && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.2f);
	}

	// The game saves (the game, the achievements) on threads of its own: waits, in real time, for them to end.
	protected static bool WaitForSaves() {
		GameDataSaver saver = UnityEngine.Object.FindObjectOfType<GameDataSaver>();
		// With no saver there is nothing to wait for. SpinUntil waits in real time, since no
		// engine steps run, and returns false after 5000 ms.
		return saver == null || System.Threading.SpinWait.SpinUntil(() => !saver.savingGameAsync && !saver.savingAchievementsAsync, 5000);
	}

	public void Dispose() {
		// Waits for the save threads first, so nothing is still writing into the folder while it
		// is deleted.
		WaitForSaves();
		// Moves the current directory out of the folder before deleting it. An IOException leaves
		// the folder behind instead of failing the test.
		try { Directory.SetCurrentDirectory(Path.GetTempPath()); Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
