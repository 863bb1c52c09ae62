using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The boss fights in TestRoom_2 (Bosses.Arena picks the fight), played with the character's own gun.
public class BossesTests : GameTest {

	// The HUD's boss bar while it is shown (null when hidden): its width (1000 = full) and name.
	static BossDisplay Bar { get { return UnityEngine.Object.FindObjectOfType<BossDisplay>(); } }
	/// <summary>
	/// Throws when the bar is hidden, because Bar is then null. Callers check Bar != null first.
	/// </summary>
	static float BarWidth { get { return Bar.hpBar.dimensions.x; } }
	static string BarName { get { return Bar.transform.Find("Text").GetComponent<tk2dTextMesh>().text; } }

	// Boots the arena with the character standing in it, an M-Gun (of that level) in its hand.
	void Arena(string arena, int gunLevel = 0) {
		// This must be set before the boot, because Bosses.Scene starts the fight named here.
		Bosses.Arena = arena;
		BootRoom(Bosses.Scene);
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		// This sets the level of the current weapon, so the M-Gun is given first.
		Char.weaponsManager.SET_CURR_WEAPON_LEVEL(gunLevel);
	}

	// Steps until done() (pressing ACCEPT through the dialogs that come up); false after maxSeconds.
	static bool Fight(Func<bool> done, float maxSeconds) {
		// The limit is in game time (GameHost.Elapsed), not wall time.
		float end = GameHost.Elapsed + maxSeconds;
		while (GameHost.Elapsed < end) {
			if (done()) return true;
			// A shown dialog holds the fight until it is accepted. In that pass the ACCEPT press
			// takes the place of the 0.1 s step.
			if (GameState.instance.levelManager.sceneControl.isDialogActive) GameHost.Press("ACCEPT");
			else GameHost.Run(0.1f);
		}
		// One last check once time is up, so a fight that ends on the final step still counts.
		return done();
	}

	/// <summary>
	/// Holds a direction for the given game time, then lets go of it.
	/// </summary>
	static void Walk(string way, float seconds) {
		GameHost.Hold(way);
		GameHost.Run(seconds);
		GameHost.Release(way);
	}

	[Fact]
	public void HueBotFightFromStartToDefeatWithTheBossBar() {
		Arena("HueBot");
		HueBot bot = UnityEngine.Object.FindObjectOfType<HueBot>();
		Assert.Null(Bar);

		// Walking up to it wakes it: the bar comes up full with its name.
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => Bar != null, 5f));
		GameHost.Release("RIGHT");
		Assert.Equal(1000f, BarWidth);
		Assert.Equal("HUEBOT", BarName);

		// Back out of its assault's reach, turn and keep firing: the bar goes down with its health.
		Walk("LEFT", 0.5f);
		// A short tap only turns the character to face the boss after backing off to the left.
		GameHost.Press("RIGHT", 0.05f);
		GameHost.Hold("FIRE1");
		List<float> widths = new List<float>();
		// The width is sampled on every pass while the bar shows. The fight is done once the bot
		// is destroyed (Unity null).
		Assert.True(Fight(() => { if (Bar != null) widths.Add(BarWidth); return bot == null; }, 30f));
		GameHost.Release("FIRE1");

		// Each width is rounded to the nearest 250, so any sample from 375 to 625 becomes 500. For
		// example, 480 / 250 = 1.92 rounds to 2, giving 500. This checks that the bar passed
		// through about half.
		Assert.Contains(500f, widths.ConvertAll(w => Mathf.Round(w / 250f) * 250f));
		// The bar never grows back during the fight.
		for (int i = 1; i < widths.Count; i++) Assert.True(widths[i] <= widths[i - 1]);
		Assert.Null(Bar);
		Assert.Equal(Global.eItemState.DESTROYED, GameState.instance.currentMapProps.persistentStates[1]);
		Assert.True(GameHost.Player.currentStatus.exp > 0f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Keeps firing at the boss, turning to face it when it is on the other side.
	static bool FightFacing(Component boss, Func<bool> done, float maxSeconds) {
		GameHost.Hold("FIRE1");
		bool ok = Fight(() => {
			if (done()) return true;
			Character c = GameHost.Player.character;
			// A destroyed boss cannot be faced, so this keeps firing and leaves the end to done().
			if (boss == null) return false;
			bool left = boss.transform.position.x < c.transform.position.x;
			// A 0.02 s tap turns the character without walking it toward the boss.
			if (c.lookDirection != (left ? Global.eDirection.LEFT : Global.eDirection.RIGHT)) GameHost.Press(left ? "LEFT" : "RIGHT", 0.02f);
			return false;
		}, maxSeconds);
		GameHost.Release("FIRE1");
		return ok;
	}

	// HueBot only breaks once its cannon is in place (STAND_POSITION -> breakable()); FusionBot neither while it
	// stands after its dialog, and the Astromonkey ship takes nothing while it grows in.
	[Fact]
	public void BossesTakeNoDamageBeforeTheirFightStarts() {
		Arena("HueBot");
		HueBot bot = UnityEngine.Object.FindObjectOfType<HueBot>();
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => bot.currentState == Enemy.eState.ACTIVE, 5f));
		GameHost.Release("RIGHT");
		GameHost.Hold("FIRE1");
		// Firing starts before the cannon is in place. Health must still be full once
		// STAND_POSITION is left.
		Assert.True(GameHost.RunUntil(() => bot.getCurrentBehaviour() != HueBot.eHueBotBehaviour.STAND_POSITION, 5f));
		Assert.Equal(bot.currentStatus.healthMax, bot.currentStatus.health);
		Assert.True(GameHost.RunUntil(() => bot.currentStatus.health < bot.currentStatus.healthMax, 2f));
		GameHost.Release("FIRE1");

		Arena("AstromonkeyShip");
		AstromonkeyShip_map14 ship = UnityEngine.Object.FindObjectOfType<AstromonkeyShip_map14>();
		// ACTION starts the fight. The ship stays in SPAWNING while it grows in.
		GameHost.Press("ACTION");
		Assert.Equal(Enemy.eState.SPAWNING, ship.currentState);
		Assert.Equal("ASTROMONKEY", BarName);
		// Keep firing through the whole SPAWNING phase. Health must be unchanged at its end.
		Assert.True(FightFacing(ship, () => ship.currentState != Enemy.eState.SPAWNING, 5f));
		Assert.Equal(ship.currentStatus.healthMax, ship.currentStatus.health);
		Assert.True(FightFacing(ship, () => ship.currentStatus.health < ship.currentStatus.healthMax, 20f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Below half health HueBot turns hard at its next move: CHANGE_DIFFICULTY, the hard sequence (currentSequence
	// + 1), its hard-mode armour shown and its cannon's animator twice as fast. Not the broken HueBot.
	[Fact]
	public void HueBotTurnsHardBelowHalfHealth() {
		Arena("HueBot");
		HueBot bot = UnityEngine.Object.FindObjectOfType<HueBot>();
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => Bar != null, 5f));
		GameHost.Release("RIGHT");
		Walk("LEFT", 0.5f);
		GameHost.Press("RIGHT", 0.05f);
		// Stops at 60%, still above half, to check the normal sequence and the hidden armour
		// before the switch.
		Assert.True(FightFacing(bot, () => bot.currentStatus.health <= bot.currentStatus.healthMax * 0.6f, 20f));
		Assert.Equal(HueBot.eHueSequence.HBMAPA06_NORMAL, bot.currentSequence);
		Assert.False(bot.GameObjectsHardMode[0].activeSelf);
		// The switch waits for the next move, so health can sit below half for a while before
		// CHANGE_DIFFICULTY.
		Assert.True(FightFacing(bot, () => bot.getCurrentBehaviour() == HueBot.eHueBotBehaviour.CHANGE_DIFFICULTY, 20f));
		Assert.True(bot.currentStatus.health <= bot.currentStatus.healthMax * 0.5f);
		Assert.Equal(HueBot.eHueSequence.HBMAPA06_HARD, bot.currentSequence);
		Assert.True(bot.GameObjectsHardMode[0].activeSelf);
		Assert.Equal(2f, bot.cannon.GetComponent<Animator>().speed);

		// The broken HueBot has no hard mode: below half health it goes on with its own bursts.
		Arena("HueBotBroken");
		bot = UnityEngine.Object.FindObjectOfType<HueBot>();
		Assert.True(HoldUntil("RIGHT", () => bot.currentState == Enemy.eState.ACTIVE, 5f));
		Walk("LEFT", 0.5f);
		GameHost.Press("RIGHT", 0.05f);
		// This is well below half, so a hard switch would have happened by now if there were one.
		Assert.True(FightFacing(bot, () => bot.currentStatus.health <= bot.currentStatus.healthMax * 0.4f, 20f));
		Assert.True(GameHost.RunUntil(() => bot.getCurrentBehaviour() == HueBot.eHueBotBehaviour.WAITING_BURST_SEQUENCE, 5f));
		Assert.True(GameHost.RunUntil(() => bot.getCurrentBehaviour() == HueBot.eHueBotBehaviour.ATTACK, 5f));
		Assert.Equal(HueBot.eHueSequence.BROKEN, bot.currentSequence);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// FusionBot (out of Map 20's fusion) from its dialog to its end: hard mode at half health, then beaten it
	// teleports away, the bar goes, its broken body stays and Map_20 finishes the fight (GRAVOS_HERO).
	[Fact]
	public void FusionBotFightEndsWithItsBrokenBodyAndTheBarGone() {
		Arena("FusionBot", 4);
		// This arena runs under Map_20's scene control, which holds the FusionBot.
		FusionBot bot = ((Map_20)GameState.instance.levelManager.sceneControl).fusionBot;
		// The broken body is read now, because the bot object is destroyed once it teleports away.
		GameObject broken = bot.FusionBotBronked;
		// FusionBot stays inactive until its dialog.
		Assert.False(bot.gameObject.activeSelf);
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => Char.transform.position.x > 5.3f, 5f));
		GameHost.Release("RIGHT");
		// Fight accepts the dialog that comes up on the way.
		Assert.True(Fight(() => Bar != null, 10f));
		Assert.Equal("FUSIONBOT", BarName);
		Assert.True(FightFacing(bot, () => bot.GameObjectsHardMode[0].activeSelf, 60f));
		Assert.True(bot.currentStatus.health <= bot.currentStatus.healthMax * 0.5f);
		// The bar must be gone as soon as the bot is DEAD, before the bot object is destroyed.
		Assert.True(FightFacing(bot, () => bot.currentState == Enemy.eState.DEAD, 60f));
		Assert.Null(Bar);
		Assert.True(Fight(() => bot == null, 15f));
		Assert.True(broken.activeSelf);
		Assert.True(AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.GRAVOS_HERO));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Scolopendra wakes from its switch and its parts trail it; beaten, it loses its parts one by one, then dies
	// and the bar goes. The Astromonkey ship, beaten, falls onto the detonator, blows up and lets Astromonkey out.
	[Fact]
	public void BeatenBossesEndTheirFightAndHideTheBar() {
		Arena("Scolopendra", 4);
		Scolopendra sc = UnityEngine.Object.FindObjectOfType<Scolopendra>();
		GameHost.Press("ACTION");
		GameHost.Press("RIGHT", 0.05f);
		Assert.Equal("SCOLOPENDRA", BarName);
		// Six body parts trail it from the start.
		Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Scolopendra_body>().Length);
		Assert.True(FightFacing(sc, () => sc.currentState == Enemy.eState.DYING, 60f));
		// The bar stays up while it is DYING and its parts drop off.
		Assert.NotNull(Bar);
		Assert.True(Fight(() => sc == null, 5f));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Scolopendra_body>());
		Assert.Null(Bar);

		Arena("AstromonkeyShip", 4);
		AstromonkeyShip_map14 ship = UnityEngine.Object.FindObjectOfType<AstromonkeyShip_map14>();
		// The monkey is read now, because the ship is destroyed once it blows up.
		GameObject monkey = ship.npcMonkeyChild;
		GameHost.Press("ACTION");
		GameHost.Press("RIGHT", 0.05f);
		Assert.True(FightFacing(ship, () => ship.currentState == Enemy.eState.DYING, 60f));
		Assert.NotNull(Bar);
		Assert.True(Fight(() => ship == null, 10f));
		Assert.Null(Bar);
		Assert.True(monkey.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The red and blue dragons come out of their generators, fly at the character and fire; the character's shots
	// hurt both and bring the blue one down.
	[Fact]
	public void DragonsFromTheirGeneratorsFightAndDie() {
		Arena("Dragons", 2);
		// Both generators must have sent their dragons within 3 s.
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<EnemyDragon_Red>() != null && UnityEngine.Object.FindObjectOfType<EnemyDragon_Blue>() != null, 3f));
		EnemyDragon_Red red = UnityEngine.Object.FindObjectOfType<EnemyDragon_Red>();
		EnemyDragon_Blue blue = UnityEngine.Object.FindObjectOfType<EnemyDragon_Blue>();
		Assert.True(GameHost.RunUntil(() => red.currentState == Enemy.eState.ACTIVE && blue.currentState == Enemy.eState.ACTIVE, 1f));
		int shots = 0;
		Assert.True(FightFacing(blue, () => {
			// Enemy shots are counted on every pass, so one shot can count more than once. Only
			// shots > 0 matters.
			foreach (BaseShot s in UnityEngine.Object.FindObjectsOfType<BaseShot>()) if (s.playerId == Global.ePlayerId.ENEMY) shots++;
			return blue == null;
		}, 60f));
		// Either outcome shows the character's shots hurt the red dragon.
		Assert.True(FightFacing(red, () => red == null || red.currentStatus.health < red.currentStatus.healthMax, 60f));
		Assert.True(shots > 0);
		Assert.True(GameHost.Player.currentStatus.exp > 0f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 07's Astromonkey, on its attack node, throws barrels by the frame events of "Throw_high": HOLD_BARREL
	// shows the barrel in its hands, THROW_BARREL hides it and throws a DonkeyBarrel, which the character shoots down.
	[Fact]
	public void Astromonkey07ThrowsBarrelsOnItsClipEvents() {
		Arena("Astromonkey07");
		Astromonkey_map07 monkey = UnityEngine.Object.FindObjectOfType<Astromonkey_map07>();
		Renderer holding = monkey.transform.Find("HoldingBarrel").GetComponent<Renderer>();
		// The renderer is enabled by the HOLD_BARREL frame event.
		Assert.True(GameHost.RunUntil(() => holding.enabled, 5f));
		Assert.Equal(AINode.eActionType.SPECIAL_ACTION, monkey.currentAction);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DonkeyBarrel>());
		// It is disabled by THROW_BARREL, which also spawns the DonkeyBarrel.
		Assert.True(GameHost.RunUntil(() => !holding.enabled, 1f));
		DonkeyBarrel barrel = UnityEngine.Object.FindObjectOfType<DonkeyBarrel>();
		Assert.NotNull(barrel);
		// The barrel is thrown leftward, so the character turns right to face it and shoot it.
		Assert.True(barrel.myRigidbody.velocity.x < 0f);
		GameHost.Press("RIGHT", 0.05f);
		GameHost.Hold("FIRE1");
		Assert.True(GameHost.RunUntil(() => barrel == null, 5f));
		GameHost.Release("FIRE1");
		Assert.Equal(50f, GameHost.Player.currentStatus.hp);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 00's dragon moves on to its next step position each time its health drops below 70% and then 40%, and
	// stays put in between; beaten, Map_00 takes the tutorial signs down.
	[Fact]
	public void Map00DragonMovesOnAtItsHealthThresholds() {
		Bosses.Arena = "Dragon";
		// Boot, not BootRoom, so Map_00's opening sequence runs first. The weapon is given only
		// after it.
		Boot(Bosses.Scene);
		Map_00 sc = (Map_00)GameState.instance.levelManager.sceneControl;
		EnemyDragon_MAP00 dragon = sc.dragon;
		// Dialogs are accepted until the sequence ends and the character is active.
		Assert.True(Fight(() => GameHost.Player.character.currentState == Character.eCharacterState.ACTIVE && !sc.isSequenceActive, 15f));
		Walk("RIGHT", 0.6f);
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		Char.weaponsManager.SET_CURR_WEAPON_LEVEL(4);
		// A step position counts as reached within 0.05 on x.
		Func<int, bool> at = i => Mathf.Abs(dragon.transform.position.x - dragon.stepPositions[i].position.x) < 0.05f;
		Assert.True(GameHost.RunUntil(() => at(0), 5f));
		float max = dragon.currentStatus.healthMax;

		Assert.True(FightFacing(dragon, () => dragon.currentStatus.health < max * 0.7f, 20f));
		Assert.True(GameHost.RunUntil(() => at(1), 5f));
		// Two more seconds at step 1 show that it stays put between thresholds.
		GameHost.Run(2f);
		Assert.True(at(1));
		Assert.True(FightFacing(dragon, () => dragon.currentStatus.health < max * 0.4f, 20f));
		Assert.True(GameHost.RunUntil(() => at(2), 5f));

		// The tutorial signs are still up until the dragon dies.
		Assert.True(sc.tutorialManager.tutorialSigns[0].activeSelf);
		Assert.True(FightFacing(dragon, () => dragon == null, 20f));
		Assert.False(sc.tutorialManager.tutorialSigns[0].activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
