// The map scripts' scenes, second half: "Map 15" (Map_15: HueBot and the caged gravonites), "Map 16" (Map_16:
// Scolopendra's temple, its key, the sword chamber's key hole and temple door, the legendary sword and the broom), "Map 18" (Map_18: the key advisor and
// the sky temple's key), "Map 19" (Map_19: the sky temple's key hole) and "Map 20" (Map_20: the HueBot fusion, the
// FusionBot, then the final sequence: Willy, Astromonkey's smash, Saiyanmonkey, the chase, the end credits), each
// built on Maps.Base with what its script reads. Maps 15 and 16 are joined by a map transit, and so are 18 and 19,
// so that a test leaves a map and comes back to it (persistent states, quests and events kept by the game).
// TestRoom_1 (host/Maps.cs) already runs Map_Testroom.
//
// The bosses' fights start with the scripts' sequences "HUEBOT_FIGHT_START" (Maps 15, 18, 20) and
// "SCOLOPENDRA_FIGHT_START" (Map 16), from a SequenceTrigger where the character walks into the boss's room, out of
// the boss's reach: the camera goes to the room (the script's own coordinates: each room lies there, so the maps'
// laid-out part starts far from x 0) and the boss wakes when it arrives. The maps' own dialogs that are not under
// Resources/Dialogs are copies of a dialog that is, under the asset name the script compares (TextAsset.name, e.g.
// "map020_05_ApareceSaiyanmonkey_1"). A character arriving by a transit stands for a frame where it left the other
// map: nothing of a map that reacts to the character lies within reach of the place of the other map's transit.
using UnityEngine;

public static class MapScripts2 {
	const float Ground = World.Ground;          // a standing character's centre on the maps' floor (rows 0-3)
	/// <summary>
	/// This is the floor's top above the laid-out part's base. Map 16 adds M16Y to it (57.6 + 1.4 =
	/// 59.0), and the HueBots stand at FloorTop + 1.1.
	/// </summary>
	const float FloorTop = 1.4f;

	// ---- Map 15 (build index 22): the HueBot keeper, the cage of three gravonites, the help kid ----
	// Tiles 299 x 20, laid out from x 83.6 (tile 209) on: walls tiles 209-210 and 297-298 (x 83.6-84.2, 118.8-119.4);
	// the transit to Map 16 at the east side. West to east: the start, the help kid, the trigger of HUEBOT_FIGHT_START
	// (x 92.6; the camera goes to (97.5, 3)), HueBot (x 97.6; its death opens the cage by its ObjectActivator), the
	// cage (door at x 103.6) with the gravonites (they come out to the left), the rescue zone (quest
	// MAP15_RESCUE_GRAVONITES) with the big gravonite's thanks dialog; after the cage the freed group (hidden until
	// the three have come out).
	const float M15 = 83.6f;   // the laid-out part's west end
	/// <summary>
	/// The tiles are 0.4 wide (tile 209 x 0.4 = 83.6). So, for example, Map15HueBot is 97.6,
	/// Map15CageDoor 103.6, Map15RescueZone 104.6 and Map15Transit 118.2, just west of the wall at
	/// 118.8.
	/// </summary>
	public const float Map15Start = M15 + 2.4f, Map15HelpKid = M15 + 4.5f, Map15FightTrigger = M15 + 9f, Map15HueBot = M15 + 14f,
		Map15CageDoor = M15 + 20f, Map15RescueZone = M15 + 21f, Map15Transit = M15 + 34.6f, Map15TransitEnter = M15 + 33.4f,
		Map15CameraX = 97.5f;
	/// <summary>
	/// Each transit names its partner's ID (151 with 161, 181 with 191); the two must agree on both
	/// maps.
	/// </summary>
	public const int Map15TransitID = 151, Map15HueBotID = 100;

	[SceneBuilder("Map 15")]
	static void Map15() {
		MapScene m = Maps.Base<Map_15>(15, "MAP_NAME_15", 299, 20, Map15Start, Ground, SoundManager.eMusicID.COSMIC_SAMBA, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(209, 210).Wall(297, 298);
		Map_15 sc = (Map_15)m.control;
		GameObject c = m.container.gameObject;

		NPC_GravBlue_HelpKid kid = Talker<NPC_GravBlue_HelpKid>(m, "NPC_Gravonite_HelpKid", Map15HelpKid, Ground, "map015_GravoniteKid_AskHelp", "map015_GravoniteKid_AskHelp");
		kid.xmlGravonite_Kid_Ask_Help = Said(kid);
		kid.xmlGravonite_Kid_Thanks = Xml("map015_GravoniteKid_Thanks", "map015_GravoniteKid_Thanks");

		// The caged group: the cage's door (opened by HueBot's death), three gravonites pacing in the cage between
		// its back (a node that turns them west) and the rescue zone (a node that turns them east). The character
		// stepping into the zone takes it away (quest MAP15_RESCUE_GRAVONITES, the big gravonite's thanks): the
		// gravonites walk on to the cage's exit node, run out and each tells the scene FREE_GRAVONITES_COUNT. They get
		// that node at the rescue, not before: no other dialog's end (the help kid's) frees them.
		sc.lockedGroup = m.Object("LockedGroup", Map15CageDoor, Ground);
		SideDoor cage = MapScripts.SideDoor(m, "CageDoor", Map15CageDoor, FloorTop, 2.4f, Global.eItemState.CLOSED, sc.lockedGroup);
		// These positions pair with the loop below, one gravonite for each of the three entries.
		float[] caged = { Map15RescueZone, M15 + 22.5f, M15 + 22.8f };
		for (int i = 0; i < 3; i++)
			Npc<NPC_Gravonite>(sc.lockedGroup, "CagedGravonite" + (i + 1), caged[i], Ground, global::Npc.eNPCBehaviour.AI_MODE);
		// The back node (x 106.0-106.6) already holds the second and third gravonites (x 106.1 and
		// 106.4), so they turn west at once. The first starts inside the rescue zone (x
		// 104.3-104.9), which turns it east. Until the zone is gone, all three pace between x
		// 104.9 and 106.0.
		Node(sc.lockedGroup, "AI_CageBack", M15 + 22.7f, Ground, 0.6f, Build.Act(AINode.eActionType.WALK, Global.eDirection.LEFT));
		// The exit node (x 103.85-104.15) lies west of the rescue zone, so a gravonite reaches it
		// only once the zone is taken away. It sends FREE_GRAVONITES_COUNT once per gravonite,
		// three times in all, then hides it.
		Node(sc.lockedGroup, "AI_CageExit", M15 + 20.4f, Ground, 0.3f, Build.Act(AINode.eActionType.RUN, Global.eDirection.LEFT, 1f),
			Build.Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.LEFT, 0f, "FREE_GRAVONITES_COUNT"), Build.Act(AINode.eActionType.HIDE, Global.eDirection.LEFT));
		GameObject zone = Box(sc.lockedGroup, "RescueZone", Map15RescueZone, Ground, new Vector2(0.6f, 2f));
		zone.AddComponent<AINode>().aiActions = new[] { Build.Act(AINode.eActionType.WALK, Global.eDirection.RIGHT) };
		SimpleQuestNotifier qn = zone.AddComponent<SimpleQuestNotifier>();
		qn.questID = QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES;
		qn.objectTag = "GRAVONITES_FREE";
		// The dialog's trigger has the rescue zone's place and size, so it fires where the
		// gravonites are freed.
		Dlg(m, "Dlg_GravonitesFree", "03_Gravonite_Final", "map015_GravonitesFree", true, Map15RescueZone, Ground, new Vector2(0.6f, 2f));

		sc.freeGroup = m.Object("FreeGroup", M15 + 26f, Ground);
		for (int i = 0; i < 3; i++)
			Npc<NPC_Gravonite>(sc.freeGroup, "FreeGravonite" + (i + 1), M15 + 26f + 0.8f * i, Ground, global::Npc.eNPCBehaviour.WAITING);
		// The free group stays hidden until the script shows it.
		sc.freeGroup.SetActive(false);
		sc.gravoniteBigTrf = m.Object("GravoniteBig", M15 + 23f, Ground + 0.3f).transform;

		// HueBot, the cage's keeper: the camera's arrival wakes it, its death opens the cage.
		MapScripts.Sequence(m, "HUEBOT_FIGHT_START", Map15FightTrigger);
		global::HueBot bot = Bosses.HueBot(c, "HueBot", Map15HueBot, FloorTop + 1.1f, global::HueBot.eHueSequence.HBMAPA15_NORMAL, global::HueBot.eDirectionHuebot.LEFT, Map15HueBotID);
		bot.gameObject.AddComponent<ObjectActivator>().objects = new[] { cage.gameObject };

		// The last argument is the arrival's offset from the transit: 117.0 - 118.2 = -1.2, so the
		// character arrives 1.2 west of it. On the west-side transits (Maps 16 and 18) the offset
		// is +1.2.
		World.TransitPoint(c, Map15TransitID, "Map 16", Map16TransitID, Map15Transit, Ground, Map15TransitEnter - Map15Transit);
		Maps.AddParts("Map 15", m);
	}

	// ---- Map 16 (build index 23): the temple ----
	// Tiles 280 x 168, laid out from (73.6, 57.6) (tile (184, 144)) on: the floor rows 144-147 (its top at y 59.0; a
	// standing character's centre at y 59.35), walls tiles 184-185 and 278-279, the ceiling rows 166-167 (y 66.2);
	// the transit to Map 15 at the west side. West to east: the start, the temple's two keepers, the trigger of
	// SCOLOPENDRA_FIGHT_START (x 86.6; the camera goes to (91.4, 62.7) and wakes Scolopendra), its hall (x 81.6-101.6;
	// the key appears at x 89.6 when it is beaten), the temple's left door (x 102.6, opens by itself when the key is
	// taken), the sword chamber's key hole (x 104.2) and temple door (x 105.2; it leads past the chamber's wall, x 106.2,
	// to the door inside at x 107.2), the chamber with the legendary sword (x 109.8: GET_THE_BROOM,
	// START_THE_BROOM_DIALOG) and a vein of gems (x 110.7).
	const float M16 = 73.6f, M16Y = 57.6f;   // the laid-out part's west end and the height it is raised by
	/// <summary>
	/// For example, Map16FloorTop is 59.0, Map16Key 89.6, Map16KeyHole 104.2 and Map16Broom 109.8.
	/// The camera's coordinates are absolute.
	/// </summary>
	public const float Map16FloorTop = M16Y + FloorTop, Map16Ground = M16Y + Ground, Map16Start = M16 + 2.4f, Map16Transit = M16 + 1f,
		Map16TransitEnter = M16 + 2.2f, Map16FightTrigger = M16 + 13f, Map16Key = M16 + 16f, Map16TempleDoor = M16 + 29f,
		Map16KeyHole = M16 + 30.6f, Map16ChamberDoor = M16 + 31.6f, Map16ChamberInside = M16 + 33.6f, Map16Broom = M16 + 36.2f,
		Map16GemsVein = M16 + 37.1f, Map16CameraX = 91.4f, Map16CameraY = 62.7f;
	public const int Map16TransitID = 161;

	[SceneBuilder("Map 16")]
	static void Map16() {
		MapScene m = Maps.Base<Map_16>(16, "MAP_NAME_16", 280, 168, Map16Start, Map16Ground, SoundManager.eMusicID.CLEAN_CLANK, BGManager.eBGType.NIGHT_SKY);
		// The floor rows 144-147 run under the whole width. The side walls rise from row 148, and
		// the ceiling rows 166-167 are laid with the default tile.
		m.Block(184, 144, 279, 147, Maps.TILE_ROCK).Block(184, 148, 185, 167, Maps.TILE_ROCK).Block(278, 148, 279, 167, Maps.TILE_ROCK).Block(184, 166, 279, 167);
		Map_16 sc = (Map_16)m.control;
		GameObject c = m.container.gameObject;

		NPC_LegTemple_Keeper_1 k1 = Talker<NPC_LegTemple_Keeper_1>(m, "NPC_LTKeeper_1", M16 + 4f, Map16Ground, "map016_LTKeeper1_Closed", "map016_LTKeeper1_Closed");
		k1.xmlLTKeeper_Closed = Said(k1);
		k1.xmlLTKeeper_Open = Xml("map016_LTKeeper1_Open", "map016_LTKeeper1_Open");
		NPC_LegTemple_Keeper_2 k2 = Talker<NPC_LegTemple_Keeper_2>(m, "NPC_LTKeeper_2", M16 + 5.2f, Map16Ground, "map016_LTKeeper2_Closed", "map016_LTKeeper2_Closed");
		k2.xmlLTKeeper_Closed = Said(k2);
		k2.xmlLTKeeper_Open = Xml("map016_LTKeeper2_Open", "map016_LTKeeper2_Open");

		// Scolopendra's hall: its paths, its shot area, the trigger of its fight; beaten, it completes the quest
		// MAP16_DEFEAT_SCOLOPENDRA (its QuestNotifier), and Map_16 makes the key appear.
		sc.scolopendraContainer = m.Object("ScolopendraContainer", 0f, 0f);
		GameObject hall = sc.scolopendraContainer;
		Vector2[][] ways = {
			new[] { new Vector2(10f, 7f), new Vector2(18f, 3.5f), new Vector2(26f, 7f) },
			new[] { new Vector2(26f, 7f), new Vector2(18f, 3.5f), new Vector2(10f, 7f) },
			new[] { new Vector2(10f, 4f), new Vector2(18f, 8f), new Vector2(26f, 4f) },
			new[] { new Vector2(26f, 4f), new Vector2(18f, 8f), new Vector2(10f, 4f) },
			new[] { new Vector2(26f, 6f), new Vector2(18f, 5f), new Vector2(10f, 6f) },
			new[] { new Vector2(10f, 6f), new Vector2(18f, 5f), new Vector2(26f, 6f) }
		};
		// The container stands at (0, 0), so the path points are offset here by (M16, M16Y). For
		// example, (10, 7) lands at (83.6, 64.6) and (18, 3.5) at (91.6, 61.1). The six paths are
		// three pairs, each the reverse of the other.
		PathNode[] starts = Bosses.Paths(hall, new Vector2(M16, M16Y), ways);
		// Centred at (91.6, 63.6), 18 x 6, this area spans x 82.6-100.6 and y 60.6-66.6, which
		// covers the paths' x range of 83.6-99.6.
		BoxCollider2D areaBox = MapScripts.Trigger(hall, "ScolopendraShotArea", M16 + 18f, M16Y + 6f, 18f, 6f).GetComponent<BoxCollider2D>();
		Scolopendra scolo = Bosses.Scolopendra(hall, M16 + 22f, M16Y + 6f, starts, areaBox);
		Build.Quest(scolo.gameObject, QuestsManager.eQuestID.MAP16_DEFEAT_SCOLOPENDRA, "SCOLOPENDRA_DEFEATED");
		sc.scolopendraScript = scolo;
		MapScripts.Sequence(m, "SCOLOPENDRA_FIGHT_START", Map16FightTrigger, Map16Ground);

		// The key (hidden until the quest): taken, it raises MAP16_GET_SCOLOPENDRA_KEY (an EventNotifier on it).
		GameObject key = m.Place("Item_Key", Map16Key, Map16FloorTop + 0.2f);
		// The key is made persistent before it is hidden, and Map_16 shows it after the fight.
		m.Persistent(key);
		key.AddComponent<EventNotifier>().eventID = QuestsManager.eEventID.MAP16_GET_SCOLOPENDRA_KEY;
		sc.keyItem = key.GetComponent<Key>();
		key.SetActive(false);

		sc.templeLeftDoor = MapScripts.SideDoor(m, "TempleLeftDoor", Map16TempleDoor, Map16FloorTop, 3.2f, Global.eItemState.CLOSED);
		TempleDoor chamber = Interactables.TempleDoors(m, "SwordChamberDoor", Map16ChamberDoor, Map16ChamberInside, Map16Ground);
		// Tiles 265-266 are x 106.0-106.8, between the chamber door (x 105.2) and the door inside
		// (x 107.2). The rows stop at 165 because the ceiling covers rows 166-167.
		m.Block(265, 148, 266, 165, Maps.TILE_ROCK);   // the chamber's wall, between its two doors
		sc.swordChamberKeyHole = MapScripts.Lever(m, "SwordChamberKeyHole", "KeyHole", Map16KeyHole, Map16Ground, chamber.gameObject);

		// The broom's place: the legendary sword, which leaves the broom's coupon (it counts for
		// MAP16_GET_LEGENDARY_WEAPON), and both events as the character steps on it (the broom's sequence, then its
		// dialog); a vein of crystal gems at the chamber's end.
		m.Persistent(m.Place("Item_LegendarySword", Map16Broom, Map16Ground));
		m.Persistent(m.Place("Item_GemsVein", Map16GemsVein, Map16FloorTop + 0.4f));
		// The two triggers share one place and size, and each is persistent, so each fires once.
		Persist(m, MapScripts.SceneTrigger(m, "GET_THE_BROOM", Map16Broom, Map16Ground, 0.4f, 2f));
		Persist(m, MapScripts.SceneTrigger(m, "START_THE_BROOM_DIALOG", Map16Broom, Map16Ground, 0.4f, 2f));
		// This dialog is used under its own Resources name, so no renamed copy is needed.
		m.Dialog("Dlg_BackToVillage", "Dialogs/Dlg_BackToVillage");

		World.TransitPoint(c, Map16TransitID, "Map 15", Map15TransitID, Map16Transit, Map16Ground, Map16TransitEnter - Map16Transit);
		Maps.AddParts("Map 16", m);
	}

	// ---- Map 18 (build index 25): the sky artefact's land, the key advisor, the last HueBot ----
	// Tiles 310 x 20, laid out from x 88.4 (tile 221) on: walls tiles 221-222 and 308-309; the transit to Map 19 at the
	// west side. West to east: the start, the key advisor's trigger (x 92.4: START_KEYADVISOR_DIALOG), the advisor
	// walking about x 94.4, the sky temple's key (x 97.4, raises MAP18_GET_SKYTEMPLE_KEY), the trigger of
	// HUEBOT_FIGHT_START (x 112.4; the camera goes to (117.2, 3)), HueBot asleep at x 117.4.
	const float M18 = 88.4f;   // the laid-out part's west end
	/// <summary>
	/// For example, Map18Transit is 89.4, just inside the wall at 88.4-89.2, and Map18HueBot is
	/// 117.4.
	/// </summary>
	public const float Map18Start = M18 + 2.4f, Map18Transit = M18 + 1f, Map18TransitEnter = M18 + 2.2f, Map18AdvisorTrigger = M18 + 4f,
		Map18Advisor = M18 + 6f, Map18Key = M18 + 9f, Map18FightTrigger = M18 + 24f, Map18HueBot = M18 + 29f, Map18CameraX = 117.2f;
	public const int Map18TransitID = 181, Map18HueBotID = 100;

	[SceneBuilder("Map 18")]
	static void Map18() {
		MapScene m = Maps.Base<Map_18>(18, "MAP_NAME_18", 310, 20, Map18Start, Ground, SoundManager.eMusicID.COSMIC_SAMBA, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(221, 222).Wall(308, 309);
		GameObject c = m.container.gameObject;

		NPC_KeyAdvisor advisor = Npc<NPC_KeyAdvisor>(c, "NPC_KeyAdvisor", Map18Advisor, Ground, global::Npc.eNPCBehaviour.IDLE_WALK);
		// This narrows his wander from Npc's default of 2 so that he keeps near x 94.4.
		advisor.movementMods.maxDistance = 0.8f;
		Persist(m, MapScripts.SceneTrigger(m, "START_KEYADVISOR_DIALOG", Map18AdvisorTrigger, Ground, 0.4f, 2f));
		Dlg(m, "01_KeyAdvisor_part1", "01_KeyAdvisor_part1", "map018_02_KeyAdvisor_1");

		GameObject key = m.Place("Item_Key", Map18Key, FloorTop + 0.2f);
		m.Persistent(key);
		key.AddComponent<EventNotifier>().eventID = QuestsManager.eEventID.MAP18_GET_SKYTEMPLE_KEY;

		MapScripts.Sequence(m, "HUEBOT_FIGHT_START", Map18FightTrigger);
		Bosses.HueBot(c, "HueBot", Map18HueBot, FloorTop + 1.1f, global::HueBot.eHueSequence.HBMAPA18_NORMAL, global::HueBot.eDirectionHuebot.LEFT, Map18HueBotID);
		World.TransitPoint(c, Map18TransitID, "Map 19", Map19TransitID, Map18Transit, Ground, Map18TransitEnter - Map18Transit);
		Maps.AddParts("Map 18", m);
	}

	// ---- Map 19 (build index 26): the sky temple ----
	// Tiles 60 x 20, walls x 0-1 and 58-59; the transit to Map 18 at the east side. East to west: the start (x 21),
	// the big door's keeper (x 19), the key hole (x 16.6, enabled once MAP18_GET_SKYTEMPLE_KEY is done), the big door
	// (x 15.2), the temple behind it.
	public const float Map19Start = 21f, Map19Transit = 22.6f, Map19TransitEnter = 21.4f, Map19Keeper = 19f, Map19KeyHole = 16.6f,
		Map19BigDoor = 15.2f;
	public const int Map19TransitID = 191;

	[SceneBuilder("Map 19")]
	static void Map19() {
		MapScene m = Maps.Base<Map_19>(19, "MAP_NAME_19", 60, 20, Map19Start, Ground, SoundManager.eMusicID.CLEAN_CLANK, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(58, 59).Block(0, 18, 59, 19);
		Map_19 sc = (Map_19)m.control;
		GameObject c = m.container.gameObject;
		NPC_BigDoor_Keeper keeper = Talker<NPC_BigDoor_Keeper>(m, "NPC_BigDoor_Keeper", Map19Keeper, Ground, "map019_BigDoorKeeper_Closed", "map019_BigDoorKeeper_Closed");
		keeper.xmlBigDoorKeeper_Closed = Said(keeper);
		keeper.xmlBigDoorKeeper_Open = Xml("map019_BigDoorKeeper_Open", "map019_BigDoorKeeper_Open");
		SideDoor door = MapScripts.SideDoor(m, "BigDoor", Map19BigDoor, FloorTop, 6.4f, Global.eItemState.CLOSED);
		sc.keyHole = MapScripts.Lever(m, "KeyHole", "KeyHole", Map19KeyHole, Ground, door.gameObject);
		World.TransitPoint(c, Map19TransitID, "Map 18", Map18TransitID, Map19Transit, Ground, Map19TransitEnter - Map19Transit);
		Maps.AddParts("Map 19", m);
	}

	// ---- Map 20 (build index 27): the anteroom ----
	// Tiles 290 x 185 (only x 200-289 laid out), the room at the place that Map_20's camera goes to when FusionBot is
	// beaten ((98.2, 70)): floor rows 0-168 (its top at y 67.4; a standing character's centre at y 67.75), walls
	// x 200-214 (inner face at x 85.8) and 280-289 (inner face at x 111.8). The character starts at x 88; the trigger of
	// HUEBOT_FIGHT_START at x 92.6 (the camera goes to the room, (98.2, 71)); HueBot (the fusion sequence) waits at x 95,
	// the fusion pivot and FusionBot over the room's middle (98.2, 69.6). When the fight is over: Willy walks to x 96 and
	// talks, Astromonkey comes in from x 104, smashes the broken FusionBot and turns into Saiyanmonkey, who talks
	// to Willy; both run off to the right out of the camera's view, the screen fades, the end credits follow.
	public const float Map20FloorTop = 67.4f, Map20Ground = 67.75f, Map20Start = 88f, Map20FightTrigger = 92.6f, Map20HueBot = 95f, Map20CentreX = 98.2f,
		Map20FusionY = 69.6f, Map20WillyStand = 96f, Map20Astromonkey = 104f;
	/// <summary>
	/// HueBot has ID 100 on Maps 15, 18 and 20; FusionBot's 101 sets it apart on this map.
	/// </summary>
	public const int Map20HueBotID = 100, Map20FusionBotID = 101;

	[SceneBuilder("Map 20")]
	static void Map20() {
		MapScene m = Maps.Base<Map_20>(20, "MAP_NAME_20", 290, 185, Map20Start, Map20Ground, SoundManager.eMusicID.ANGRY_BOSS_ANTESALA, BGManager.eBGType.NIGHT_SKY);
		// Rows 0-168 put the floor's top at 169 x 0.4 - 0.2 = 67.4, the same rule that gives
		// FloorTop 1.4 for rows 0-3.
		m.Block(200, 0, 289, 168, Maps.TILE_ROCK).Block(200, 169, 214, 184, Maps.TILE_ROCK).Block(280, 169, 289, 184, Maps.TILE_ROCK);
		Map_20 sc = (Map_20)m.control;
		GameObject c = m.container.gameObject;
		const AINode.eActionType STAND = AINode.eActionType.STAND, WALK = AINode.eActionType.WALK, RUN = AINode.eActionType.RUN;
		const Global.eDirection L = Global.eDirection.LEFT, R = Global.eDirection.RIGHT;

		// The fusion: HueBot fuses at the pivot (its last step sends FUSIONBOT_FUSION_EFFECT), FusionBot comes out.
		sc.fusionPivotTrf = m.Object("FusionPivot", Map20CentreX, Map20FusionY).transform;
		MapScripts.Sequence(m, "HUEBOT_FIGHT_START", Map20FightTrigger, Map20Ground);
		global::HueBot hue = Bosses.HueBot(c, "HueBot", Map20HueBot, Map20FloorTop + 1.1f, global::HueBot.eHueSequence.FUSION, global::HueBot.eDirectionHuebot.RIGHT, Map20HueBotID);
		hue.fusionPivot = sc.fusionPivotTrf;
		sc.fusionBot = Bosses.FusionBot(c, Map20CentreX, Map20FusionY, Map20FusionBotID);
		sc.soundFusion = Build.Clip("FusionBot_Fusion", 1f);
		sc.soundRipple = Build.Clip("FusionBot_Ripple", 1f);
		sc.prefabLightEffect = Bosses.Fx("Map20_FusionLight", 3f);
		sc.prefabRippleEffect = Screens.FusionRipple();
		Dlg(m, "01_Fusionbot_Raising", "01_Fusionbot_Raising", "map020_02_ApareceFusionbot");
		m.Object("FusionBot Room Platforms", Map20CentreX, Map20FloorTop + 3f);
		m.Object("Fusionbot Doors Activator", Map20CentreX, Map20FloorTop).AddComponent<ObjectActivator>().objects = new GameObject[0];

		// Willy (the character's own NPC): the walk lists that Map_20 hands him, his standing point (a node that
		// makes him talk), and his lists before and during the chase.
		sc.willyObjects = m.Object("WillyObjects", Map20WillyStand, Map20Ground);
		sc.AI_willyWalkLeft = Actions(c, "AI_WillyWalkLeft", Build.Act(WALK, L, 30f));
		sc.AI_willyWalkRignt = Actions(c, "AI_WillyWalkRight", Build.Act(WALK, R, 30f));
		// The dialog names given to DIALOG_AND_WAIT must match names given to Dlg below:
		// "03_Fusionbot_Defeated" here and "05_Saiyanmonkey_Appears_2" in the pre-chase list.
		sc.AI_WillyStand = Node(sc.willyObjects, "AI_WillyStand", Map20WillyStand, Map20Ground, 0.3f,
			Build.Act(STAND, R, 0.3f), Build.Act(AINode.eActionType.DIALOG_AND_WAIT, R, 0f, "03_Fusionbot_Defeated"), Build.Act(STAND, R));
		sc.willyObjects.SetActive(false);
		sc.AI_WillyPreChase = Actions(c, "AI_WillyPreChase", Build.Act(STAND, R, 0.3f), Build.Act(AINode.eActionType.DIALOG_AND_WAIT, R, 0f, "05_Saiyanmonkey_Appears_2"), Build.Act(STAND, R));
		sc.AI_WillyChase = Actions(c, "AI_WillyChase", Build.Act(RUN, R, 30f));
		sc.AI_SaiyanChase = Actions(c, "AI_SaiyanChase", Build.Act(STAND, R, 0.8f), Build.Act(RUN, R, 30f));
		Dlg(m, "03_Fusionbot_Defeated", "01_WillyStory_End", "map020_03_FusionbotDerrotado");
		Dlg(m, "04_Saiyanmonkey_Appears_1", "04_Saiyanmonkey_Appears_1", "map020_05_ApareceSaiyanmonkey_1");
		Dlg(m, "05_Saiyanmonkey_Appears_2", "07_WTF", "map020_06_ApareceSaiyanmonkey_2");

		// Astromonkey's entry (hidden until Willy's talk): he walks in, smashes what is left of FusionBot ("Smash 1":
		// FUSIONBOT_HIT), stands for the transformation ("StandForTransform": START_LEVITATION) and rises.
		sc.astromonkeyObjects = m.Object("AstromonkeyObjects", Map20Astromonkey, Map20Ground);
		// Each event string list has one string for each of the clip's frames: eight for "Smash 1"
		// and ten for "StandForTransform".
		Astromonkey_map20 monkey = Npc<Astromonkey_map20>(sc.astromonkeyObjects, "Astromonkey", Map20Astromonkey, Map20Ground, global::Npc.eNPCBehaviour.AI_MODE,
			Tk2dAssets.Clip("Smash 1", 10f, 8, false, "", "", "HIT_SOUND", "FUSIONBOT_HIT", "", "", "", ""),
			Tk2dAssets.Clip("Smash 2", 10f, 4, false),
			Tk2dAssets.Clip("StandForTransform", 10f, 10, false, "", "SHOW_CREDIT", "", "", "SHOW_EXP", "", "", "", "START_LEVITATION", ""));
		monkey.myAnimation = Build.Animation(monkey.gameObject, ("Astromonkey_Smash", 2f));
		monkey.myTransParticles = Build.Particles(Build.Child(monkey.gameObject, "TransParticles"), 2f, true, false);
		monkey.levitationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		Wire.Fields(monkey);
		// Astromonkey starts inside this node, so it gives him its actions as soon as his group is
		// shown.
		Node(sc.astromonkeyObjects, "AI_AstromonkeyEnter", Map20Astromonkey, Map20Ground, 0.3f,
			Build.Act(WALK, L, 1.5f), Build.Act(STAND, L, 0.5f), Build.Act(AINode.eActionType.SCENE_EVENT, L, 0f, "START_SMASH"));
		sc.astromonkeyObjects.SetActive(false);
		sc.astromonkey = monkey;

		// He stands where Astromonkey starts and stays hidden until the script shows him.
		Saiyanmonkey saiyan = Npc<Saiyanmonkey>(c, "Saiyanmonkey", Map20Astromonkey, Map20Ground, global::Npc.eNPCBehaviour.AI_MODE);
		// This is faster than the runSpeed of 3 that Npc gives every NPC, including Willy.
		saiyan.movementMods.runSpeed = 3.5f;
		saiyan.spawnParticles = Build.Particles(Build.Child(saiyan.gameObject, "SpawnParticles"), 1f, false, false);
		saiyan.auraNormal = Build.Particles(Build.Child(saiyan.gameObject, "AuraNormal"), 1f, true, false);
		saiyan.auraSuper = Build.Particles(Build.Child(saiyan.gameObject, "AuraSuper"), 1f, true, false);
		saiyan.levitationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		Wire.Fields(saiyan);
		saiyan.gameObject.SetActive(false);
		sc.saiyanmonkey = saiyan;
		Maps.AddParts("Map 20", m);
	}

	// ---- Pieces ----

	// A copy of a dialog XML of Resources/Dialogs under the asset name the map's script knows it by.
	internal static TextAsset Xml(string resource, string assetName) {
		TextAsset src = Resources.Load("Dialogs/" + resource, typeof(TextAsset)) as TextAsset;
		// A missing dialog stops the build here rather than leaving a Dialog without XML.
		if (src == null) throw new System.ArgumentException("No dialog XML 'Dialogs/" + resource + "' under Resources");
		// The name is set on a copy so that the loaded resource keeps its own name. The scripts
		// compare TextAsset.name, so the copy's name must match what they look for.
		TextAsset t = Object.Instantiate(src);
		t.name = assetName;
		return t;
	}

	// A dialog of DialogsManager (launched by name, or by a trigger) with a copy of that XML named assetName.
	static Dialog Dlg(MapScene m, string name, string resource, string assetName, bool byTrigger = false, float x = 0f, float y = 0f, Vector2 size = default(Vector2)) {
		Dialog d = m.Dialog(name, "Dialogs/" + resource, byTrigger, x, y, size);
		// This replaces the XML that m.Dialog loaded with the renamed copy of the same resource.
		d.XMLConversation = Xml(resource, assetName);
		return d;
	}

	// An NPC standing at (x, y) under `parent`: body with its clips, a rigidbody without gravity (they walk along the
	// floor), a trigger body that the AI nodes see (tag NPC), an obstacle checker at its sides.
	internal static T Npc<T>(GameObject parent, string name, float x, float y, global::Npc.eNPCBehaviour behaviour, params tk2dSpriteAnimationClip[] more) where T : Npc {
		GameObject go = Build.Child(parent, name);
		go.transform.position = new Vector3(x, y, -0.05f);
		go.tag = "NPC";
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// Without gravity the NPC keeps the y it was given, on the floor's standing line.
		rb.gravityScale = 0f;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.4f, 0.7f);
		// It is a trigger so that AI nodes and interact triggers detect the NPC without blocking
		// it.
		box.isTrigger = true;
		GameObject body = Build.Child(go, "Body");
		Build.SpriteOn(body, name);
		T npc = go.AddComponent<T>();
		npc.myBodyAnim = Tk2dAssets.AddAnimator(body, Bosses.NpcClips(more));
		npc.myBodyRenderer = body.GetComponent<Renderer>();
		npc.myRigidbody = rb;
		npc.myAudioSource = go.AddComponent<AudioSource>();
		ObstacleChecker o = go.AddComponent<ObstacleChecker>();
		o.myCollider1 = box;
		// The side areas sit 0.3 out from the centre, beyond the body's half width of 0.2. The up
		// and down areas sit 0.4 out, beyond its half height of 0.35.
		o.areaSets = new[] { new ObstacleChecker.AreaSet {
			areaLeft = new ObstacleChecker.Area { position = new Vector2(-0.3f, 0.05f), size = new Vector2(0.06f, 0.3f) },
			areaRight = new ObstacleChecker.Area { position = new Vector2(0.3f, 0.05f), size = new Vector2(0.06f, 0.3f) },
			areaUp = new ObstacleChecker.Area { position = new Vector2(0f, 0.4f), size = new Vector2(0.3f, 0.06f) },
			areaDown = new ObstacleChecker.Area { position = new Vector2(0f, -0.4f), size = new Vector2(0.3f, 0.06f) }
		} };
		npc.myObstacleChecker = o;
		npc.movementMods = new global::Npc.NPCMovementModifiers { speed = 1.5f, runSpeed = 3f, maxDistance = 2f, lockedDistance = 1f };
		npc.currentState = global::Npc.eState.ACTIVE;
		npc.currentBehaviour = behaviour;
		return npc;
	}

	// An NPC that talks when the character presses ACTION by it ("InteractTrigger", tag NPC on InteractItems), its
	// Dialog holding a copy of that Resources dialog under the name assetName (Said(npc) gives it back).
	internal static T Talker<T>(MapScene m, string name, float x, float y, string resource, string assetName) where T : Npc {
		T npc = Npc<T>(m.container.gameObject, name, x, y, global::Npc.eNPCBehaviour.WAITING);
		npc.myInteractTrigger = Items.InteractTrigger(npc.gameObject, "NPC", 0.4f);
		Build.Dialog(npc.gameObject, Xml(resource, assetName));
		return npc;
	}

	/// <summary>
	/// This only works on NPCs made by Talker, which adds the Dialog component.
	/// </summary>
	internal static TextAsset Said(Npc npc) { return npc.GetComponent<Dialog>().XMLConversation; }

	// A trigger box of `size` at the world position (x, y), under parent.
	internal static GameObject Box(GameObject parent, string name, float x, float y, Vector2 size) {
		// The trigger is made at the parent's origin and then moved, so (x, y) is a world position
		// whatever the parent's place. The nodes under LockedGroup (at x 103.6) are therefore not
		// shifted by it.
		GameObject go = MapScripts.Trigger(parent, name, 0f, 0f, size.x, size.y);
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	// The trigger used once stays used on the next visits (PersistentState DESTROYED: the trigger is gone).
	static void Persist(MapScene m, Component c) { m.Persistent(c.gameObject); }

	// An AI node: a trigger box `width` wide that hands its actions to each NPC walking into it.
	static AINode Node(GameObject parent, string name, float x, float y, float width, params AINode.AIActionData[] actions) {
		// The node is one unit tall, enough to catch a standing NPC.
		AINode node = Box(parent, name, x, y, new Vector2(width, 1f)).AddComponent<AINode>();
		node.aiActions = actions;
		return node;
	}

	// A list of actions that the scene's script hands to an NPC itself (an AI node without a trigger).
	static AINode Actions(GameObject parent, string name, params AINode.AIActionData[] actions) {
		return Build.Actions(Build.Child(parent, name), actions);
	}
}
