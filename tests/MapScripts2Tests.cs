using System;
using UnityEngine;
using Xunit;

// The map scripts, second half: the scripted events of Map_15, Map_16, Map_18, Map_19 and Map_20 on their scenes
// (host/MapScripts2.cs), played by walking, pressing ACTION and reading dialogs; the bosses' fights start from their
// sequence triggers, and the killing blow goes through their HitInterface (the fights themselves are BossesTests').
public class MapScripts2Tests : WorldTest {
	/// <summary>
	/// Read on every use: each map load brings a new scene control, and a kept reference would
	/// point at the unloaded map.
	/// </summary>
	static SceneControl Scene { get { return GameState.instance.levelManager.sceneControl; } }
	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	void Enter(string map) {
		Boot(map);
		// Fails if the map is not loaded with the character ready within 5 s.
		Assert.True(ActiveIn(map, 5f));
	}

	// The map is loaded and the character stands in it, ready.
	static bool ActiveIn(string map, float seconds) {
		return GameHost.RunUntil(() => GameState.instance.loadedSceneName == map && GameHost.Player != null
			&& Char.currentState == Character.eCharacterState.ACTIVE && !Scene.isDialogActive, seconds);
	}

	// Walks until the character's x passes `x` (or until `until` holds).
	static void Walk(float x, Func<bool> until = null, float seconds = 15f) {
		// The way is chosen once, from where the character starts. If x equals X it goes LEFT and
		// the walk is over at once.
		string way = x > X ? "RIGHT" : "LEFT";
		GameHost.Hold(way);
		// `until` is checked first, so a trigger such as a sequence starting stops the walk short
		// of x.
		bool ok = GameHost.RunUntil(() => (until != null && until()) || (way == "RIGHT" ? X >= x : X <= x), seconds);
		// Released before the assert, so a failed walk does not leave the button held for what
		// follows.
		GameHost.Release(way);
		// Lets the character come to a stop before positions are read.
		GameHost.Run(0.2f);
		Assert.True(ok, "walking " + way + " to " + x + ": stopped at " + X + " " + Char.currentState + " in " + GameState.instance.loadedSceneName);
	}

	// Waits for a dialog (up to `wait` seconds), then presses ACCEPT until no dialog is open; the texts shown, joined.
	static string ReadDialogs(float wait = 3f, float seconds = 20f) {
		string said = "";
		Assert.True(GameHost.RunUntil(() => Scene.isDialogActive, wait), "no dialog");
		float end = GameHost.Elapsed + seconds;
		while (Scene.isDialogActive && GameHost.Elapsed < end) {
			// Half a second before each read lets the page's text be shown in full.
			GameHost.Run(0.5f);
			// Pages are separated by "|".
			said += HUDManager.instance.dialogWindow.textMesh.text + "|";
			GameHost.Press("ACCEPT");
		}
		// If the dialog still runs after `seconds`, the test fails here.
		Assert.False(Scene.isDialogActive);
		return said;
	}

	// Walks towards x into the boss fight's trigger: the sequence holds the character (AI mode) and plays the boss
	// music while the camera goes to the boss's room (cameraX), whose arrival wakes the boss (woken) out of the
	// character's reach.
	static void FightStarts(float x, Func<bool> woken, float cameraX) {
		// The walk stops as soon as the trigger starts the sequence.
		Walk(x, () => Scene.isSequenceActive);
		Assert.Equal(Character.eCharacterState.AI_MODE, Char.currentState);
		Assert.Equal("Music_ANGRY_BOSS_FIGHT", MusicSource.clip.name);
		// The boss must still be asleep when the sequence starts: only the camera's arrival wakes
		// it.
		Assert.False(woken());
		Assert.True(GameHost.RunUntil(woken, 6f));
		// Compared to one decimal.
		Assert.Equal(cameraX, Camera.x, 1);
		// The character was held more than 2 units short of x, out of the boss's reach.
		Assert.True(x - X > 2f);
	}

	/// <summary>
	/// The name of the conversation asset tells which line an NPC says now.
	/// </summary>
	static string Xml(string npc) { return Find<Dialog>(npc).XMLConversation.name; }

	// Walks to the door at x, ACTION: the character comes out at its linked door at toX.
	static void ThroughDoor(float x, float toX) {
		Walk(x);
		GameHost.Press("ACTION");
		// Arrival within 0.3 of the linked door, with the character ACTIVE again.
		Assert.True(GameHost.RunUntil(() => Mathf.Abs(X - toX) < 0.3f && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
	}

	// Map 15: HueBot's trigger starts its fight (the camera to its room, boss music, woken on arrival, the sequence
	// over); beaten, it tells Map_15 (music off); its death opens the cage; stepping in completes the rescue quest: the gravonites' sequence holds the character while the three run
	// out and are counted, then the freed group shows and the help kid thanks. Coming back (via Map 16) the cage
	// groups are gone and HueBot stays beaten.
	[Fact]
	public void Map15_HueBotThenTheGravonitesRescueAndItIsRemembered() {
		Enter("Map 15");
		Map_15 sc = (Map_15)Scene;
		Assert.Equal("map015_GravoniteKid_AskHelp", Xml("NPC_Gravonite_HelpKid"));
		HueBot bot = UnityEngine.Object.FindObjectOfType<HueBot>();
		Assert.True(MusicPlaying);
		FightStarts(MapScripts2.Map15HueBot, () => bot.currentState == Enemy.eState.ACTIVE, MapScripts2.Map15CameraX);
		// At Map 15 the sequence is over by the time the boss is awake.
		Assert.False(sc.isSequenceActive);
		Assert.True(Kill(bot, 10f));
		Assert.True(GameHost.RunUntil(() => bot == null, 10f));
		Assert.False(MusicPlaying);
		SideDoor cage = Find<SideDoor>("CageDoor");
		Assert.True(GameHost.RunUntil(() => cage.currentState == Global.eItemState.OPEN, 3f));

		GameObject locked = sc.lockedGroup;
		// The walk stops when the rescue sequence starts.
		Walk(MapScripts2.Map15RescueZone, () => sc.isSequenceActive);
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES));
		Assert.Contains("Goodbye, Willy", ReadDialogs());
		// The cage group is destroyed, not just hidden.
		Assert.True(GameHost.RunUntil(() => locked == null, 5f));
		Assert.True(sc.freeGroup.activeSelf);
		Assert.False(sc.isSequenceActive);
		Assert.Equal(Character.eCharacterState.ACTIVE, Char.currentState);
		Assert.Equal("map015_GravoniteKid_Thanks", Xml("NPC_Gravonite_HelpKid"));

		// Aims 1 past the transit, so the walk ends when Map 16 loads.
		Walk(MapScripts2.Map15Transit + 1f, () => GameState.instance.loadedSceneName == "Map 16");
		Assert.True(ActiveIn("Map 16", 5f));
		Walk(MapScripts2.Map16Transit - 1f, () => GameState.instance.loadedSceneName == "Map 15");
		Assert.True(ActiveIn("Map 15", 5f));
		GameHost.Run(0.5f);
		// Both groups are gone on return: nothing of the rescue is rebuilt.
		Assert.Null(GameObject.Find("LockedGroup"));
		Assert.Null(GameObject.Find("FreeGroup"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<HueBot>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 16: the fight's trigger sends the camera to the hall, whose arrival wakes Scolopendra (its awakening ends
	// the sequence); beaten, its quest makes the key appear; taking it opens the temple's door
	// and enables the sword chamber's key hole, which opens the chamber's temple door with ACTION; through it, the
	// legendary sword leaves the broom, which completes its quest (the second keeper's line changes), and its place
	// runs the broom's sequence and its dialog. Back from Map 15 the temple remembers all of it.
	[Fact]
	public void Map16_ScolopendraKeyOpensTheSwordChamberAndItStaysOpen() {
		Enter("Map 16");
		Map_16 sc = (Map_16)Scene;
		Assert.Equal("map016_LTKeeper1_Closed", Xml("NPC_LTKeeper_1"));
		Scolopendra boss = sc.scolopendraScript;
		Assert.True(MusicPlaying);
		FightStarts(MapScripts2.Map16Key, () => boss.currentState == Enemy.eState.ACTIVE, MapScripts2.Map16CameraX);
		Assert.Equal(MapScripts2.Map16CameraY, Camera.y, 1);
		// Map 16's sequence ends on Scolopendra's awakening, so it has to end within 2 s.
		Assert.True(GameHost.RunUntil(() => !sc.isSequenceActive && Char.currentState == Character.eCharacterState.ACTIVE, 2f));
		Assert.True(Kill(boss, 10f));
		Assert.True(GameHost.RunUntil(() => boss == null, 10f));
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP16_DEFEAT_SCOLOPENDRA));
		Assert.False(MusicPlaying);
		Key key = sc.keyItem;
		Assert.True(GameHost.RunUntil(() => key.gameObject.activeSelf && key.currentState == Global.eItemState.ACTIVE, 3f));

		Walk(MapScripts2.Map16Key + 1f);
		// The message gives the key's position and state if it is never taken.
		Assert.True(GameHost.RunUntil(() => key == null, 5f), "key at " + (key != null ? key.transform.position.ToString() + " " + key.currentState : ""));
		Assert.True(QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP16_GET_SCOLOPENDRA_KEY));
		Assert.Equal("map016_LTKeeper1_Open", Xml("NPC_LTKeeper_1"));
		Assert.True(GameHost.RunUntil(() => sc.templeLeftDoor.currentState == Global.eItemState.OPEN, 3f));
		TempleDoor chamber = Find<TempleDoor>("SwordChamberDoor");
		Walk(MapScripts2.Map16KeyHole);
		// Standing at the key hole alone does not open the chamber; ACTION does.
		Assert.Equal(Global.eItemState.CLOSED, chamber.currentState);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => chamber.currentState == Global.eItemState.OPEN, 3f));
		ThroughDoor(MapScripts2.Map16ChamberDoor, MapScripts2.Map16ChamberInside);

		Walk(MapScripts2.Map16Broom, () => sc.isSequenceActive);
		Assert.Contains("legendary broom", ReadDialogs());
		Assert.False(sc.isSequenceActive);
		Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON));
		Assert.True(AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.SWEEP_THEM_ALL));
		Assert.Equal("map016_LTKeeper2_Open", Xml("NPC_LTKeeper_2"));
		Assert.True(Char.weaponsManager.wmStatus.IsWeaponAvailable(BaseWeapon.eWeaponType.THE_BROOM));

		ThroughDoor(MapScripts2.Map16ChamberInside, MapScripts2.Map16ChamberDoor);
		// A longer limit: the walk back starts inside the chamber.
		Walk(MapScripts2.Map16Transit - 1f, () => GameState.instance.loadedSceneName == "Map 15", 30f);
		Assert.True(ActiveIn("Map 15", 5f));
		Walk(MapScripts2.Map15Transit + 1f, () => GameState.instance.loadedSceneName == "Map 16");
		Assert.True(ActiveIn("Map 16", 5f));
		GameHost.Run(0.5f);
		// Cast again: the reload made a new scene control.
		sc = (Map_16)Scene;
		Assert.False(sc.scolopendraContainer.activeSelf);
		Assert.False(sc.keyItem.gameObject.activeSelf);
		Assert.Equal(Global.eItemState.OPEN, sc.templeLeftDoor.currentState);
		Assert.Equal(Global.eItemState.OPEN, Find<TempleDoor>("SwordChamberDoor").currentState);
		// The key hole's collider stays off once used.
		Assert.False(sc.swordChamberKeyHole.GetComponent<Collider2D>().enabled);
		Assert.Null(GameObject.Find("Trigger_GET_THE_BROOM"));
		Assert.Null(GameObject.Find("Sequence_SCOLOPENDRA_FIGHT_START"));
		Assert.Equal("map016_LTKeeper1_Open", Xml("NPC_LTKeeper_1"));
		Assert.Equal("map016_LTKeeper2_Open", Xml("NPC_LTKeeper_2"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<ShopCoupon>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 19 without the sky temple's key: its key hole takes no ACTION and the big door's keeper says the closed
	// line. Map 18: the advisor's trigger stops him (STAND, AI mode) for his dialog; when it ends he walks about
	// again (END_AI); the key raises MAP18_GET_SKYTEMPLE_KEY; HueBot's trigger starts its fight (beaten: music off).
	// Back in Map 19 the key hole opens the door, which
	// stays open after a trip to Map 18 and back (where the advisor's trigger and the key are gone).
	[Fact]
	public void Map18_19_KeyAdvisorThenTheSkyTempleKeyOpensTheKeyHole() {
		Enter("Map 19");
		SideDoor door = Find<SideDoor>("BigDoor");
		Assert.Equal("map019_BigDoorKeeper_Closed", Xml("NPC_BigDoor_Keeper"));
		Walk(MapScripts2.Map19KeyHole);
		GameHost.Press("ACTION");
		// Long enough for the door to open if the key hole took the ACTION.
		GameHost.Run(1.5f);
		Assert.Equal(Global.eItemState.CLOSED, door.currentState);

		Walk(MapScripts2.Map19Transit + 1f, () => GameState.instance.loadedSceneName == "Map 18");
		Assert.True(ActiveIn("Map 18", 5f));
		NPC_KeyAdvisor advisor = Find<NPC_KeyAdvisor>("NPC_KeyAdvisor");
		Assert.Equal(Npc.eNPCBehaviour.IDLE_WALK, advisor.currentBehaviour);
		// Stops as the advisor's trigger opens his dialog.
		Walk(MapScripts2.Map18AdvisorTrigger + 0.5f, () => Scene.isDialogActive);
		Assert.Equal(Npc.eNPCBehaviour.AI_MODE, advisor.currentBehaviour);
		Assert.Equal(AINode.eActionType.STAND, advisor.currentAction);
		Assert.Contains("keys of the sky", ReadDialogs());
		// The dialog's end puts the advisor back to walking about.
		Assert.Equal(Npc.eNPCBehaviour.IDLE_WALK, advisor.currentBehaviour);
		Walk(MapScripts2.Map18Key + 0.5f);
		Assert.True(GameHost.RunUntil(() => QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP18_GET_SKYTEMPLE_KEY), 3f));
		HueBot hue = UnityEngine.Object.FindObjectOfType<HueBot>();
		FightStarts(MapScripts2.Map18HueBot, () => hue.currentState == Enemy.eState.ACTIVE, MapScripts2.Map18CameraX);
		Assert.True(Kill(hue, 10f));
		Assert.True(GameHost.RunUntil(() => hue == null, 10f));
		Assert.False(MusicPlaying);

		Walk(MapScripts2.Map18Transit - 1f, () => GameState.instance.loadedSceneName == "Map 19");
		Assert.True(ActiveIn("Map 19", 5f));
		// Found again: Map 19 was loaded anew, so the old reference is gone.
		door = Find<SideDoor>("BigDoor");
		Assert.Equal("map019_BigDoorKeeper_Open", Xml("NPC_BigDoor_Keeper"));
		Walk(MapScripts2.Map19KeyHole);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => door.currentState == Global.eItemState.OPEN, 3f));

		Walk(MapScripts2.Map19Transit + 1f, () => GameState.instance.loadedSceneName == "Map 18");
		Assert.True(ActiveIn("Map 18", 5f));
		GameHost.Run(0.5f);
		Assert.Null(GameObject.Find("Trigger_START_KEYADVISOR_DIALOG"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<Key>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<HueBot>());
		Walk(MapScripts2.Map18Transit - 1f, () => GameState.instance.loadedSceneName == "Map 19");
		Assert.True(ActiveIn("Map 19", 5f));
		GameHost.Run(0.5f);
		Assert.Equal(Global.eItemState.OPEN, Find<SideDoor>("BigDoor").currentState);
		Assert.False(((Map_19)Scene).keyHole.GetComponent<Collider2D>().enabled);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 20: HueBot's trigger sends the camera to the room, whose arrival wakes HueBot; it fuses
	// (FUSIONBOT_FUSION_EFFECT): it goes and FusionBot comes out with its dialog, whose end ends the sequence;
	// beaten, it tells Map_20 the fight is over (GRAVOS_HERO): the camera goes to the room and the character gives
	// way to Willy, who walks to his place and talks; Astromonkey comes in, smashes FusionBot's remains and turns
	// into Saiyanmonkey, who talks with Willy; both run off the screen, it fades to black, the end credits start.
	// Around it: the corridor's camera tuner, the fusion's ripple, the wall screens broken at the end, Saiyanmonkey's
	// afterimages.
	[Fact]
	public void Map20_FromTheFusionToTheEndCredits() {
		Enter("Map 20");
		Map_20 sc = (Map_20)Scene;
		HueBot hue = UnityEngine.Object.FindObjectOfType<HueBot>();
		FusionBot bot = sc.fusionBot;
		Assert.False(bot.gameObject.activeSelf);
		// The wall screens' pictures are drawn on the "Back" sorting layer.
		Assert.Equal("Back", GameObject.Find("BigScreen_1").transform.Find("Picture").GetComponent<Renderer>().sortingLayerName);
		GameHost.Run(3f);
		// After 3 s the corridor's tuner keeps the camera TunerOffsetY above the character, to one
		// decimal.
		Assert.Equal(Screens.TunerOffsetY, Camera.y - Char.transform.position.y, 1);
		FightStarts(MapScripts2.Map20HueBot, () => hue.currentState == Enemy.eState.ACTIVE, MapScripts2.Map20CentreX);
		Assert.True(GameHost.RunUntil(() => bot.gameObject.activeSelf, 20f));
		// HueBot is hidden, not destroyed, so `hue` can still be read.
		Assert.False(hue.gameObject.activeSelf);
		Assert.True(GameHost.RunUntil(() => Find<CircleRippleEffect>() != null, 2f));
		Assert.True(sc.isSequenceActive);
		Assert.Contains("SYSTEMS ONLINE", ReadDialogs());
		Assert.Null(Find<CircleRippleEffect>());
		Assert.False(sc.isSequenceActive);
		Assert.True(Kill(bot, 15f));
		Assert.True(GameHost.RunUntil(() => sc.willyObjects.activeSelf, 15f));
		Assert.True(AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.GRAVOS_HERO));
		Assert.False(Char.gameObject.activeSelf);
		NPC_Willy willy = Char.myNpc;
		Assert.True(willy.gameObject.activeSelf);
		Assert.All(All<ScreenAnimator>(), s => Assert.Equal(ScreenAnimator.eScreenAnimType.BROKEN, s.currentAnimType));
		Assert.All(All<ScreenAnimator_small>(), s => Assert.Equal(ScreenAnimator_small.eScreenAnimType.BROKEN, s.currentAnimType));
		// Four wall screens in all, large and small, every one BROKEN.
		Assert.Equal(4, All<ScreenAnimator>().Length + All<ScreenAnimator_small>().Length);

		// Up to 10 s, since Willy walks to his place before talking.
		Assert.Contains("got back home", ReadDialogs(10f));
		Assert.True(sc.astromonkey.gameObject.activeInHierarchy);
		GameObject remains = GameObject.Find("FusionBotDestroyed");
		Assert.NotNull(remains);
		Assert.True(GameHost.RunUntil(() => remains == null, 20f));
		Assert.True(GameHost.RunUntil(() => sc.saiyanmonkey.gameObject.activeSelf, 15f));
		Assert.False(sc.astromonkey.gameObject.activeInHierarchy);
		Assert.Contains("true power", ReadDialogs(10f));
		Assert.Contains("What on earth", ReadDialogs(3f));
		float willyX = 0f, shadowLag = 0f;
		Transform saiyan = sc.saiyanmonkey.transform, shadow = saiyan.Find("Shadow3");
		// Sampled every frame while each is shown: Willy's last x, and how far Shadow3 trails
		// Saiyanmonkey at most.
		Assert.True(GameHost.RunUntil(() => {
			if (willy.gameObject.activeSelf) willyX = willy.transform.position.x;
			if (saiyan.gameObject.activeSelf) shadowLag = Math.Max(shadowLag, saiyan.position.x - shadow.position.x);
			return !willy.gameObject.activeSelf && !sc.saiyanmonkey.gameObject.activeSelf;
		}, 20f));
		// More than 6 units right of the room's centre means Willy walked out of the view.
		Assert.True(willyX > MapScripts2.Map20CentreX + 6f, "Willy left the view at x " + willyX);
		// The last afterimage has to trail by more than 0.2 at some point.
		Assert.True(shadowLag > 0.2f, "Saiyanmonkey's last shadow was " + shadowLag + " behind him");
		Assert.True(GameHost.RunUntil(() => GameState.instance.loadedSceneName == "End_Credits", 10f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
