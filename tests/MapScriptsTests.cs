using UnityEngine;
using Xunit;

// The map scripts, first half: the scripted events of Map 02 and 03 (host/World.cs) and Map 04, 05, 06 and 12
// (host/MapScripts.cs) run by what the player does (walking into triggers, ACTION at a lever, shooting, talking), their
// persistent state kept across a save and reload or a map transit, and the environment effects (backgrounds and their skies, clouds, a fluid fall, a dark zone,
// fire, tiles' lighting).
public class MapScriptsTests : WorldTest {
	static DialogWindow Window { get { return HUDManager.instance.dialogWindow; } }
	/// <summary>
	/// The cast throws if another map's scene control is loaded.
	/// </summary>
	static T Scene<T>() where T : SceneControl { return (T)GameState.instance.levelManager.sceneControl; }
	/// <summary>
	/// AI mode is how a sequence holds the character.
	/// </summary>
	static bool InSequence { get { return Char.currentState == Character.eCharacterState.AI_MODE; } }
	static bool Free { get { return Char.currentState == Character.eCharacterState.ACTIVE && !GameState.instance.levelManager.sceneControl.isSequenceActive; } }

	// A dialog on screen (its window shown, the scene in dialog).
	static bool Talking { get { return Window.gameObject.activeSelf || GameState.instance.levelManager.sceneControl.isDialogActive; } }

	// Presses ACCEPT through the dialog on screen until it closes; the texts shown, joined.
	static string Talk() {
		Assert.True(GameHost.RunUntil(() => Window.gameObject.activeSelf, 3f));
		string said = "";
		// At most 40 pages. A dialog still open after that fails the assert below.
		for (int i = 0; i < 40 && Talking; i++) {
			said += Window.textMesh.text + "|";
			GameHost.Press("ACCEPT");
			// 0.3 s between presses lets the next page show.
			GameHost.Run(0.3f);
		}
		Assert.False(Talking);
		return said;
	}

	// Walks that way into a sequence's trigger: the character stops there (AI mode) while the sequence runs.
	static void WalkIntoSequence(string button) {
		Assert.True(HoldUntil(button, () => InSequence, 15f));
	}

	// ACTION at a save point, then killed and "load saved" on the game over screen: the map comes back as saved.
	static void SaveAndReload(float savePointX, int pointID) {
		WalkTo(savePointX);
		SaveAt(pointID);
		DieAndLoadTheSave();
		// The load puts the character back at the save point, to one decimal.
		Assert.Equal(savePointX, X, 1);
	}

	// ACTION at the door at x: the character comes out of its linked door, at `to`.
	static void ThroughDoor(float x, float to) {
		WalkTo(x);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => Mathf.Abs(X - to) < 0.3f && Free, 3f));
	}

	/// <summary>
	/// Broken means no enabled collider in the wall or its children. A wall with no colliders at
	/// all counts as broken.
	/// </summary>
	static bool Broken(Component wall) {
		foreach (Collider2D c in wall.GetComponentsInChildren<Collider2D>()) if (c.enabled) return false;
		return true;
	}

	static bool HasSequenceTrigger(string tag) {
		foreach (SequenceTrigger t in Object.FindObjectsOfType<SequenceTrigger>()) if (t.sequenceTag == tag) return true;
		return false;
	}

	// The sprite of the background that BGManager shows (its one active child).
	static Transform ShownBackground() {
		Transform bg = BGManager.instance.transform;
		Transform shown = null;
		for (int i = 0; i < bg.childCount; i++)
			if (bg.GetChild(i).gameObject.activeSelf) { Assert.Null(shown); shown = bg.GetChild(i); }
		return shown;
	}

	/// <summary>
	/// Throws if no background is shown.
	/// </summary>
	static string ShownBackgroundName() { return ShownBackground().GetComponent<tk2dSprite>().CurrentSpriteName; }

	// Map 01's tutorial (MAP01_COMPLETE_TUTORIAL): after the landing, the two pieces of junk pushed into the recycler
	// each get Willy's line and pay. The transit stays closed: walking into it, Willy says what is left (equip a weapon,
	// then save). The M-Gun coupon on the way, the weapon equipped at the shop machine and the game saved complete the
	// quest, and Map_01 opens the transit.
	[Fact]
	public void Map01TutorialJunkTheWeaponAndTheSaveCompleteTheQuestThatOpensTheTransit() {
		Boot("Map 01");
		// The dialog opens after the landing; 2 s of margin.
		Assert.True(GameHost.RunUntil(() => GameHost.Player != null && Char != null && Window.gameObject.activeSelf, Maps.Map01LandingSeconds + 2f));
		Assert.Contains("pick up the junk", Talk());
		MapTransitPoint transit = Object.FindObjectOfType<MapTransitPoint>();
		Assert.Equal(Global.eItemState.CLOSED, transit.currentState);

		int credit = Status.credit;
		Assert.True(HoldUntil("RIGHT", () => Talking, 8f));
		Assert.Contains("I can recycle this", Talk());
		// The first junk recycled must have paid something.
		Assert.True(Status.credit > credit);
		GameHost.Run(3.5f);
		Assert.True(HoldUntil("RIGHT", () => Talking, 8f));
		Assert.Contains("all the junk here", Talk());
		GameHost.Run(4f);
		Assert.Equal(Global.eItemState.CLOSED, transit.currentState);
		Assert.True(HoldUntil("RIGHT", () => Talking, 8f));   // into the closed transit
		Assert.Contains("equip a weapon", Talk());

		WalkTo(Maps.Map01Shop);
		Assert.True(Char.weaponsManager.wmStatus.IsWeaponAvailable(BaseWeapon.eWeaponType.MGUN));
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => ShopManager.instance.isVisible, 2f));
		Go("LEFT", "LEFT", "ACCEPT", "ACCEPT", "CANCEL");   // the M-Gun's equip button, slot 0, out
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.ACTIVE, 2f));
		Assert.True(HoldUntil("RIGHT", () => Talking, 8f));
		Assert.Contains("save my game", Talk());
		Assert.Equal(Global.eItemState.CLOSED, transit.currentState);
		WalkTo(Maps.Map01SavePoint);
		SaveAt(Maps.Map01SavePointID);
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL));
		// Saving is the last step; the transit opens right after.
		Assert.Equal(Global.eItemState.OPEN, transit.currentState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 02: the junk up on the ledge keeps the west transit closed: walking into it, Map_02 has Willy say to recycle
	// everything; once Gladys is destroyed (Map 07's quest), the map's power-up dialog is gone when the map loads.
	[Fact]
	public void Map02JunkKeepsTheWestTransitClosedAndGladysGoneRemovesThePowerUpDialog() {
		BootMap("Map 02");
		// Unity's null check, so a destroyed dialog reads as gone.
		Assert.True(Scene<Map_02>().dialogPowerUp != null);
		Assert.True(HoldUntil("LEFT", () => Talking, 5f));
		Assert.Contains("recycle all the junk", Talk());
		Assert.Equal("Map 02", GameState.instance.loadedSceneName);

		// The quest item is marked collected, then the save and reload make the map load with it.
		QuestsManager.instance.NotifyQuestItemAction(QuestsManager.eQuestID.MAP07_DESTROY_GLADYS, "BOMB_COLLECTED");
		SaveAndReload(World.Map02SavePoint, World.Map02SavePointID);
		Assert.True(Scene<Map_02>().dialogPowerUp == null);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 03: door C leads up to the cage's ledge; the WC pushed into the recycler and the mine launcher each get
	// Willy's line; the fight's trigger sends the camera to HueBot's room, whose arrival wakes HueBot to the boss
	// music; beaten (music off), it opens the cage's door, and stepping in frees Astromonkey: the character watches
	// him break out, stop and look back (END_FREE_MONKEY: the sequence ends, "07_WTF"), then he runs off.
	[Fact]
	public void Map03FromTheWCAndTheMineLauncherToHueBotAndAstromonkeysEscape() {
		BootMap("Map 03");
		Map_03 sc = Scene<Map_03>();
		WalkTo(World.Map03DoorC);
		GameHost.Press("ACTION");
		// Door C leads out at door D, up by the cage's ledge.
		Assert.True(GameHost.RunUntil(() => Mathf.Abs(X - World.Map03DoorD) < 0.3f && Free, 3f));

		int credit = Status.credit;
		Assert.True(HoldUntil("RIGHT", () => Talking, 8f));
		Assert.Contains("A toilet", Talk());
		Assert.True(Status.credit > credit);
		Assert.True(HoldUntil("RIGHT", () => Talking, 5f));
		Assert.Contains("A mine launcher", Talk());
		Assert.True(Char.weaponsManager.wmStatus.IsWeaponAvailable(BaseWeapon.eWeaponType.MINE_LAUNCHER));

		HueBot bot = Object.FindObjectOfType<HueBot>();
		WalkIntoSequence("RIGHT");
		// The boss is still asleep while the sequence holds the character.
		Assert.NotEqual(Enemy.eState.ACTIVE, bot.currentState);
		Assert.True(GameHost.RunUntil(() => bot.currentState == Enemy.eState.ACTIVE && Free, 4f));
		Assert.Equal(World.Map03CameraX, Camera.x, 1);
		Assert.Equal("Music_ANGRY_BOSS_FIGHT", MusicSource.clip.name);
		Assert.True(Kill(bot, 10f));
		Assert.True(GameHost.RunUntil(() => bot == null, 10f));
		Assert.False(MusicPlaying);
		SideDoor door = Object.FindObjectOfType<SideDoor>();
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.OPEN, 4f));

		Astromonkey monkey = sc.astromonkey;
		WalkIntoSequence("RIGHT");
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP03_FREE_ASTROMONKEY));
		Assert.True(GameHost.RunUntil(() => Window.gameObject.activeSelf, 5f));
		Assert.True(monkey.transform.position.x > World.Map03CageBars);   // out of the cage
		Assert.Equal(Global.eDirection.RIGHT, Char.lookDirection);   // the character watched him
		Assert.Contains("Thanks for the help", Talk());
		Assert.True(GameHost.RunUntil(() => monkey == null && Free, 5f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// ---- Map 06 (the job's test): ACTION at the lever opens the dungeon door, which stays open after a reload ----
	[Fact]
	public void Map06LeverOpensTheDungeonDoorAndItStaysOpenAfterReloading() {
		BootMap("Map 06");
		SideDoor door = Object.FindObjectOfType<SideDoor>();
		// The open door stands Map06DoorHeight above this height.
		float closedY = door.transform.position.y;
		Assert.Equal(Global.eItemState.CLOSED, door.currentState);
		WalkTo(MapScripts.Map06DoorX + 0.8f);
		Assert.True(X > MapScripts.Map06DoorX + 0.3f);   // the closed door stops the character

		WalkTo(MapScripts.Map06Lever);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.OPEN, 3f));
		// Compared to two decimals.
		Assert.Equal(closedY + MapScripts.Map06DoorHeight, door.transform.position.y, 2);
		WalkTo(MapScripts.Map06DoorX - 1f);
		Assert.True(X < MapScripts.Map06DoorX - 0.5f);   // into the dungeon

		SaveAndReload(MapScripts.Map06SavePoint, MapScripts.Map06SavePointID);
		// Found again after the reload.
		door = Object.FindObjectOfType<SideDoor>();
		Assert.Equal(Global.eItemState.OPEN, door.currentState);
		Assert.Equal(closedY + MapScripts.Map06DoorHeight, door.transform.position.y, 2);
		Assert.False(Scene<Map_06>().dungeonDoorLever.GetComponent<Collider2D>().enabled);   // used for good
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 06's rescue: the trigger starts the sequence, the camera's arrival wakes Manuel's AI node (he asks, opens the
	// dungeon by its lever, ends the sequence); freeing the three gravonites swaps the groups and completes the quest,
	// whose sequence ends on the freed gravonite's node; reloaded, the dungeon stays as it was left. HueBot's trigger:
	// HueBot wakes when the camera gets to its hall (the character is out of its reach).
	[Fact]
	public void Map06RescueSequenceQuestAndHueBotFightStart() {
		BootMap("Map 06");
		Map_06 sc = Scene<Map_06>();
		SideDoor door = Object.FindObjectOfType<SideDoor>();
		WalkIntoSequence("RIGHT");
		Talk();
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.OPEN && Free, 4f));
		Assert.False(sc.dungeonDoorLever.GetComponent<Collider2D>().enabled);

		Assert.False(sc.freeGroup.activeSelf);
		// Not asserted here: the next line checks the swap.
		HoldUntil("LEFT", () => sc.lockedGroup == null, 10f);
		Assert.True(GameHost.RunUntil(() => sc.freeGroup.activeSelf && InSequence, 1f));
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP06_RESCUE_GRAVONITES));
		// A short run before reading which way the character looks.
		GameHost.Run(0.2f);
		Assert.Equal(Global.eDirection.LEFT, Char.lookDirection);   // at the big gravonite
		Assert.True(GameHost.RunUntil(() => Free, 3f));

		SaveAndReload(MapScripts.Map06SavePoint, MapScripts.Map06SavePointID);
		sc = Scene<Map_06>();
		// Both groups are destroyed for good, not rebuilt on load.
		Assert.True(sc.lockedGroup == null && sc.freeGroup == null);
		Assert.Equal(Global.eItemState.OPEN, Object.FindObjectOfType<SideDoor>().currentState);
		Assert.False(HasSequenceTrigger("START_GRAVONITES_RESCUE_QUEST"));

		HueBot bot = Object.FindObjectOfType<HueBot>();
		WalkIntoSequence("RIGHT");
		Assert.NotEqual(Enemy.eState.ACTIVE, bot.currentState);
		Assert.True(GameHost.RunUntil(() => bot.currentState == Enemy.eState.ACTIVE && Free, 5f));
		// More than 4 units apart when HueBot wakes.
		Assert.True(Mathf.Abs(bot.transform.position.x - X) > 4f);
		Assert.True(bot.myRenderer.isVisible && Char.transform.Find("Body").GetComponent<Renderer>().isVisible);   // both in the camera's view
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 05: MANUEL_ESCAPE enables the escape's first node, Manuel runs to the last one, which ends the sequence
	// (GRAVONITE_FIRST_ENCOUNTER) and takes him away; on to Map 06, whose HueBot fight starts on the way in (its
	// sequence: the boss music, then HueBot wakes); back from Map 06, he and his nodes are gone, and the teleport
	// opens once Map 08's teleport room is found.
	[Fact]
	public void Map05ManuelEscapesOnceAndIsGoneOnTheNextVisit() {
		BootMap("Map 05");
		Map_05 sc = Scene<Map_05>();
		GameObject manuel = sc.npcManuelScared;
		Assert.Equal(Global.eItemState.CLOSED, sc.teleport.currentState);
		WalkIntoSequence("RIGHT");
		// Manuel must reach within 0.3 of the escape's last node.
		Assert.True(GameHost.RunUntil(() => manuel.transform.position.x > MapScripts.Map05EscapeEnd - 0.3f, 6f));
		Assert.True(GameHost.RunUntil(() => Free, 1f));
		Assert.True(QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.GRAVONITE_FIRST_ENCOUNTER));
		Assert.True(GameHost.RunUntil(() => manuel == null, 3f));

		// Notified before leaving, so Map 05's teleport is open on the way back.
		QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM);
		Assert.True(HoldUntil("RIGHT", () => GameState.instance.loadedSceneName == "Map 06", 15f));
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 6 && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.3f);
		HueBot bot = Object.FindObjectOfType<HueBot>();
		WalkIntoSequence("LEFT");
		Assert.Equal("Music_ANGRY_BOSS_FIGHT", MusicSource.clip.name);
		Assert.True(GameHost.RunUntil(() => bot.currentState == Enemy.eState.ACTIVE && Free, 5f));
		Assert.True(HoldUntil("RIGHT", () => GameState.instance.loadedSceneName == "Map 05", 8f));
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 5 && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.3f);
		sc = Scene<Map_05>();
		Assert.True(sc.npcManuelScared == null && sc.escapeSeqNodesObj == null);
		Assert.False(HasSequenceTrigger("MANUEL_ESCAPE"));
		Assert.Equal(Global.eItemState.OPEN, sc.teleport.currentState);
		// The character comes in 0.6 to 1.4 left of the east transit.
		Assert.InRange(X, MapScripts.Map05EastTransit - 1.4f, MapScripts.Map05EastTransit - 0.6f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 04: the transit is closed while the map holds junk; walking into it, Map_04 asks to recycle everything.
	// The junk pushed into the recycler pays and MapTransit_Checker opens the transit, which leads to Map 05 (and
	// BGManager shows Map 05's background instead of Map 04's).
	[Fact]
	public void Map04ClosedTransitAsksForTheJunkAndOpensOnceItIsRecycled() {
		BootMap("Map 04");
		MapTransitPoint transit = Object.FindObjectOfType<MapTransitPoint>();
		Assert.Equal(Global.eItemState.CLOSED, transit.currentState);
		Assert.Equal("BG_LavaCaves", ShownBackgroundName());
		Assert.True(HoldUntil("LEFT", () => Window.gameObject.activeSelf, 5f));
		Assert.Equal("Map 04", GameState.instance.loadedSceneName);
		Talk();
		GameHost.Run(3.5f);
		Assert.Equal(Global.eItemState.CLOSED, transit.currentState);

		int credit = Status.credit;
		BaseQuestItem junk = Object.FindObjectOfType<BaseQuestItem>();
		// The junk leaves ACTIVE once it is taken.
		Assert.True(HoldUntil("RIGHT", () => junk.currentState != Global.eItemState.ACTIVE, 8f));
		Assert.True(GameHost.RunUntil(() => Status.credit > credit, 3f));
		Assert.True(GameHost.RunUntil(() => transit.currentState == Global.eItemState.OPEN, 4f));

		Assert.True(HoldUntil("LEFT", () => GameState.instance.loadedSceneName == "Map 05", 10f));
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 5 && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		// The character comes in 0.6 to 1.4 right of the west transit.
		Assert.InRange(X, MapScripts.Map05WestTransit + 0.6f, MapScripts.Map05WestTransit + 1.4f);
		Assert.Equal("BG_NightSky_2", ShownBackgroundName());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 12's worm: its trigger starts the sequence, the worm wakes only when the camera gets there; shot dead, it
	// breaks the egg and clears the brood (WORM_DYING), then its quest breaks the hall's wall. Reloaded, the worm is
	// not back and the wall stays broken.
	[Fact]
	public void Map12WormWakesWithTheCameraAndItsDeathClearsTheHallForGood() {
		BootMap("Map 12");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);   // an M-Gun in hand
		Map_12 sc = Scene<Map_12>();
		Worm worm = Object.FindObjectOfType<Worm>();
		Egg egg = Object.FindObjectOfType<Egg>();
		Component wall = sc.wormDoorWallOpener.objects[0].GetComponent<WallBreaker>();
		WalkIntoSequence("RIGHT");
		Assert.Equal(Enemy.eState.NONE, worm.currentState);
		Assert.True(GameHost.RunUntil(() => worm.currentState == Enemy.eState.ACTIVE && Free, 5f));
		Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<EnemyJellySquid>().Length == 2, 3f));   // the egg let one out

		Assert.True(HoldUntil("FIRE1", () => worm.currentState == Enemy.eState.DYING, 20f));
		GameHost.Run(0.1f);
		// The brood is cleared while the worm is still DYING, before it is destroyed.
		Assert.Empty(Object.FindObjectsOfType<EnemyJellySquid>());
		Assert.False(egg.GetComponent<Collider2D>().enabled);
		Assert.Equal("Egg/2", egg.bodySpr.CurrentSpriteName);
		// The wall still stands while the worm dies. Only the quest, once the worm is gone, breaks
		// it.
		Assert.False(Broken(wall));
		Assert.True(GameHost.RunUntil(() => worm == null, 6f));
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP12_DEFEAT_WORM));
		Assert.True(Broken(wall));

		SaveAndReload(MapScripts.Map12SavePoint, MapScripts.Map12SavePointID);
		GameHost.Run(0.2f);
		Assert.Null(Object.FindObjectOfType<Worm>());
		Assert.True(Broken(Scene<Map_12>().wormDoorWallOpener.objects[0].GetComponent<WallBreaker>()));
		Assert.False(HasSequenceTrigger("WORM_FIGHT_START"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 12's Astromonkey (up by the door at the start): the trigger closes the arena's door and raises the spikes;
	// when the camera is there the wall breaks in three steps and the ship comes in, says its line, and the sequence
	// ends with the dialog. Beaten, the ship clears the arena (blocks, spikes), opens the door and gives MONKEYNOID; it
	// falls on the detonator, its quest starts the escape, and Astromonkey's run ends it. Reloaded (saved back down),
	// the arena is empty.
	[Fact]
	public void Map12AstromonkeyBreaksInAndItsDefeatOpensTheArenaForGood() {
		BootMap("Map 12");
		Map_12 sc = Scene<Map_12>();
		SideDoor door = sc.monkeyDoorsActivator.objects[0].GetComponent<SideDoor>();
		AstromonkeyShip_map14 ship = sc.monkeyShip.GetComponent<AstromonkeyShip_map14>();
		GameObject monkey = ship.npcMonkeyChild;
		float spikesY = sc.groundSpikes.transform.position.y;
		ThroughDoor(MapScripts.Map12LowerDoor, MapScripts.Map12UpperDoor);
		WalkIntoSequence("LEFT");
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.CLOSED, 2f));
		// The spikes rise more than 0.45 within a second.
		Assert.True(GameHost.RunUntil(() => sc.groundSpikes.transform.position.y > spikesY + 0.45f, 1f));
		Assert.False(sc.monkeyShip.activeSelf);
		Assert.True(GameHost.RunUntil(() => sc.monkeyShip.activeSelf, 8f));
		Assert.True(Broken(sc.monkeyWallBreaker));
		Assert.Equal(Enemy.eState.SPAWNING, ship.currentState);
		Assert.True(GameHost.RunUntil(() => Window.gameObject.activeSelf, 6f));
		Talk();
		Assert.True(GameHost.RunUntil(() => Free, 1f));
		Assert.True(ship.myRenderer.isVisible && Char.transform.Find("Body").GetComponent<Renderer>().isVisible);   // both in the camera's view

		ship.myHitInterface.SendDamage(1000f, Global.eDamageType.GENERIC, null, Global.ePlayerId.PLAYER1);   // shot down
		Assert.Equal(Enemy.eState.DYING, ship.currentState);
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.OPEN && Object.FindObjectsOfType<EnergyBlock>().Length == 0, 3f));
		Assert.True(AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.MONKEYNOID));
		Assert.True(GameHost.RunUntil(() => ship == null, 10f));
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP12_DEFEAT_ASTROMONKEY));
		Assert.True(GameHost.RunUntil(() => monkey == null, 5f));
		Assert.True(GameHost.RunUntil(() => Free, 2f));
		// The spikes are back at their first height, to two decimals.
		Assert.Equal(spikesY, sc.groundSpikes.transform.position.y, 2);

		// Back down before saving, since the save point is below.
		ThroughDoor(MapScripts.Map12UpperDoor, MapScripts.Map12LowerDoor);
		SaveAndReload(MapScripts.Map12SavePoint, MapScripts.Map12SavePointID);
		sc = Scene<Map_12>();
		Assert.False(sc.monkeyContainer.activeSelf);
		Assert.Equal(Global.eItemState.OPEN, sc.monkeyDoorsActivator.objects[0].GetComponent<SideDoor>().currentState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 05's sky and water: BGManager shows the map's background, whose stars blink and whose falling star falls;
	// clouds drift over the pass and fade after their distance; the water fall's pieces fall and die in the pool.
	[Fact]
	public void SkyCloudsAndFluidFallLive() {
		BootMap("Map 05");
		Transform bg = ShownBackground();
		Assert.Equal("BG_NightSky_2", ShownBackgroundName());
		tk2dSpriteAnimator blink = bg.GetComponentInChildren<BGBlinkingStar>().GetComponent<tk2dSpriteAnimator>();
		Assert.True(GameHost.RunUntil(() => blink.Playing, 7f));
		Assert.True(GameHost.RunUntil(() => !blink.Playing, 2f));
		GameHost.Run(0.1f);
		// Once its blink stops, the star is back on its first frame.
		Assert.Equal("Star1/0", blink.GetComponent<tk2dSprite>().CurrentSpriteName);

		BGCloud cloud = Object.FindObjectOfType<BGCloud>();
		Assert.NotNull(cloud);
		float cloudX = cloud.transform.position.x;
		GameHost.Run(1f);
		// The cloud drifts right by more than 0.5 in one second.
		Assert.True(cloud.transform.position.x > cloudX + 0.5f);
		Assert.True(GameHost.RunUntil(() => cloud == null, 6f));

		FluidFallGenerator fall = Object.FindObjectOfType<FluidFallGenerator>();
		Assert.True(fall.isPlaying);
		Assert.True(fall.transform.Find("TopParticles").gameObject.activeSelf && fall.transform.Find("BackDrops").gameObject.activeSelf);
		BaseFluidFallObject drop = null;
		Assert.True(GameHost.RunUntil(() => {
			foreach (BaseFluidFallObject f in Object.FindObjectsOfType<BaseFluidFallObject>())
				if (f.currentState == Enemy.eState.SPAWNING && f.transform.position.y > MapScripts.Map05FallY - 0.3f) drop = f;
			return drop != null;
		}, 2f));
		Assert.Equal(MapScripts.Map05Fall, drop.transform.position.x, 1);
		float dropY = drop.transform.position.y;
		GameHost.Run(0.6f);
		// The drop falls more than 0.3 in 0.6 s.
		Assert.True(drop.transform.position.y < dropY - 0.3f);
		Assert.True(GameHost.RunUntil(() => drop == null, 4f));   // into the pool

		BGFallingStar star = bg.GetComponentInChildren<BGFallingStar>();
		// Up to 21 s for the falling star's particles to start.
		Assert.True(GameHost.RunUntil(() => star.GetComponent<ParticleSystem>().isPlaying, 21f));
		float starY = star.transform.position.y;
		GameHost.Run(1f);
		Assert.True(star.transform.position.y < starY - 0.1f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 04's cave: the props take the light of their tiles; walking into the dark zone darkens the screen (the game
	// camera's fader in and out) while its light circle grows; fire burns the character, then goes out and is gone.
	[Fact]
	public void LightingDarkZoneAndFireInTheCave() {
		BootMap("Map 04");
		Assert.Equal(MapScripts.CaveLight, GameObject.Find("CaveCrystal").GetComponent<tk2dSprite>().color);
		Assert.Equal(Color.white, GameObject.Find("CaveSign").GetComponent<tk2dSprite>().color);

		tk2dSprite dark = GameCameraControl.instance.myGameFader.faderSpr;
		Assert.False(dark.gameObject.activeSelf);
		Assert.True(HoldUntil("LEFT", () => dark.gameObject.activeSelf, 3f));
		// Near full dark: alpha above 0.9.
		Assert.True(GameHost.RunUntil(() => dark.color.a > 0.9f, 3f));
		Assert.True(GameHost.RunUntil(() => !dark.gameObject.activeSelf, 3f));
		Transform circle = Object.FindObjectOfType<CircleLightEffect>().transform;
		// The light circle ends at scale 1.5 and full alpha.
		Assert.Equal(1.5f, circle.localScale.x, 2);
		Assert.Equal(1f, circle.GetComponent<tk2dSprite>().color.a, 2);

		float hp = Status.hp;
		PersistentFire fire = Object.FindObjectOfType<PersistentFire>();
		// Walking into the fire must take some hp.
		Assert.True(HoldUntil("RIGHT", () => Status.hp < hp, 6f));
		Assert.True(GameHost.RunUntil(() => !fire.myCollider.enabled && !fire.myParticles.isPlaying, 15f));
		Assert.True(GameHost.RunUntil(() => fire == null, 2f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
