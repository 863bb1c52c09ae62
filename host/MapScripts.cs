// The map scripts' scenes (first half): "Map 04", "Map 05", "Map 06" and "Map 12" on Maps.Base, each with
// what its SceneControl reads (doors, lever, activators, wall breakers, NPCs and their AI nodes, triggers, dialogs by
// name, persistent states), and the environment effects: the backgrounds' skies (blinking and falling stars, in the
// BG prefabs that BGManager shows), clouds, a fluid fall, fire, a dark zone and tiles' lighting.
// The maps are joined: Map 04 (west transit, closed until its junk is recycled) -> Map 05 (east transit) -> Map 06.
// A sequence starts when the character walks into a SequenceTrigger; events come from SceneEventTriggers, AI nodes,
// the camera (CAMERA_AT_POSITION), bosses and quests. Its pieces (triggers, AI nodes, side doors, levers) also serve
// the other maps' builders (host/World.cs, host/MapScripts2.cs).
using UnityEngine;

public static class MapScripts {
	// ---- Map 04 (build index 11, Map_04): Deep Caves. Tiles 40 x 20, floor rows 0-3 (a standing character's
	// centre at y 1.75), walls x 0-1 and 38-39. The west transit to Map 05 stays closed (MapTransit_Checker) while the
	// map holds quest items: walking into it, Map_04 says "recycle all the items"; the junk at x 9.8 is pushed east into
	// the recycler at x 11. A dark zone at x 3.5, fire at x 13.5, tiles lit dark blue over x 0-5 (StaticObjectLightning
	// tints the crystal at x 2.5; the sign at x 9.5 stays white). ----
	public const float Map04Start = 6f, Map04Transit = 1f, Map04Trash = 9.8f, Map04Recycler = 11f, Map04DarkZone = 3.5f,
		Map04Fire = 13.5f, Map04Crystal = 2.5f, Map04Sign = 9.5f;
	public const int Map04TransitID = 41;
	public static readonly Color CaveLight = new Color(0.35f, 0.4f, 0.7f, 1f);

	[SceneBuilder("Map 04")]
	static void Map04() {
		MapScene m = Maps.Base<Map_04>(4, "MAP_NAME_04", 40, 20, Map04Start, World.Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.LAVA_CAVES);
		m.Floor(0, 3).Wall(0, 1).Wall(38, 39);
		GameObject c = m.container.gameObject;
		// Transits on a map's west side pass 1.2 here and those on the east side pass -1.2, as Map
		// 05's and Map 06's do.
		MapTransitPoint tp = World.TransitPoint(c, Map04TransitID, "Map 05", Map05WestTransitID, Map04Transit, World.Ground, 1.2f);
		// It starts closed. MapTransit_Checker is handed this point below.
		tp.currentState = Global.eItemState.CLOSED;
		m.Persistent(tp.gameObject, false);
		tp.gameObject.AddComponent<MapTransit_Checker>().myTransitPoint = tp;

		GameObject trash = m.Place(Items.Prefab("Trash"), Map04Trash, 1.6f);
		m.Persistent(trash);
		m.Place(Items.Prefab("Recycler"), Map04Recycler, 1.8f);

		DarkZone(m, Map04DarkZone, World.Ground, 60f);
		Fire(m, Map04Fire, 1.6f, 20f);
		// The bounds are tiles, not units. Tiles 0-13 reach about x 5.4, so the crystal at x 2.5
		// (about tile 6) takes the blue, while the sign at x 9.5 (about tile 24) keeps the
		// untinted light.
		for (int x = 0; x <= 13; x++)
			for (int y = 0; y < 20; y++) m.tiles.ColorChannel.SetColor(x, y, CaveLight);
		Lit(m, "CaveCrystal", Map04Crystal, 2.4f);
		Lit(m, "CaveSign", Map04Sign, 2.4f);
		Maps.AddParts("Map 04", m);
	}

	// A prop that takes the light of the tiles it stands on.
	static void Lit(MapScene m, string name, float x, float y) {
		GameObject go = m.Object(name, x, y, 0.1f);
		Build.SpriteOn(go, name);
		go.AddComponent<StaticObjectLightning>();
	}

	// ---- Map 05 (build index 12, Map_05): Rocky Pass. Tiles 60 x 20, floor rows 0-3, walls x 0-1 and 58-59.
	// West transit (x 1) to Map 04, the start at x 3, a save point at x 4.4; the trigger of MANUEL_ESCAPE at x 7:
	// Manuel (x 10, on the escape's first AI node, enabled by the sequence) is startled and runs east to the last node
	// (x 14), which ends the sequence (GRAVONITE_FIRST_ENCOUNTER) and takes him away. A teleport at x 17 (open once
	// Map 08's teleport room is found), a water fall at x 20.2 into its drain (water under the floor, x 19.2-21.2), clouds drifting over the
	// pass, and the east transit (x 22.6) to Map 06. ----
	public const float Map05Start = 3f, Map05WestTransit = 1f, Map05SavePoint = 4.4f, Map05EscapeTrigger = 7f, Map05Manuel = 10f,
		Map05EscapeEnd = 14f, Map05Teleport = 17f, Map05Fall = 20.2f, Map05FallY = 7f, Map05EastTransit = 22.6f;
	public const int Map05WestTransitID = 51, Map05EastTransitID = 52, Map05TeleportID = 53, Map05SavePointID = 501;

	[SceneBuilder("Map 05")]
	static void Map05() {
		MapScene m = Maps.Base<Map_05>(5, "MAP_NAME_05", 60, 20, Map05Start, World.Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY_2);
		// Tiles are 0.4 wide: tiles 48-53 give x 19.2 to 21.6, under the fall at x 20.2.
		m.Floor(0, 3).Wall(0, 1).Wall(58, 59).Fluid(48, 1, 53, 2, TileMapManager.eFluidType.WATER);   // the fall's drain, under the floor
		GameObject c = m.container.gameObject;
		Map_05 sc = (Map_05)m.control;
		World.TransitPoint(c, Map05WestTransitID, "Map 04", Map04TransitID, Map05WestTransit, World.Ground, 1.2f);
		World.TransitPoint(c, Map05EastTransitID, "Map 06", Map06TransitID, Map05EastTransit, World.Ground, -1.2f);
		World.SavePoint(c, Map05SavePointID, Map05SavePoint, World.Ground);
		sc.teleport = World.Teleport(c, Map05TeleportID, "Map 02", World.Map02TeleportID, Global.eItemState.CLOSED, Map05Teleport, World.Ground);

		Sequence(m, "MANUEL_ESCAPE", Map05EscapeTrigger);
		sc.escapeSeqNodesObj = m.Object("EscapeSeqNodes", 0f, 0f);
		// The start node's box is off. Manuel stands on it from the beginning, and only the
		// sequence's enabling it lets his arrival fire the ANGRY-then-RUN actions.
		sc.manuelEscapeStartAINode = Node(sc.escapeSeqNodesObj, "AI_ManuelEscapeStart", Map05Manuel, false, true,
			Act(AINode.eActionType.ANGRY, Global.eDirection.RIGHT, 0.8f), Act(AINode.eActionType.RUN, Global.eDirection.RIGHT, 5f));
		// The end node is on from the start. Manuel reaches it only by the run from x 10 to 14,
		// and its first act ends the sequence before he runs on and is removed.
		Node(sc.escapeSeqNodesObj, "AI_ManuelEscapeEnd", Map05EscapeEnd, true, true,
			Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.RIGHT, 0f, "END_SEQUENCE"), Act(AINode.eActionType.RUN, Global.eDirection.RIGHT, 1.5f),
			Act(AINode.eActionType.REMOVE, Global.eDirection.RIGHT));
		sc.npcManuelScared = NpcAt<NPC_Gravonite>(c, "NpcManuelScared", Map05Manuel, Npc.eNPCBehaviour.WAITING).gameObject;

		FluidFall(m, Map05Fall, Map05FallY);
		Clouds(m, 11f, 6.5f);
		Maps.AddParts("Map 05", m);
	}

	// ---- Map 06 (build index 13, Map_06): Gravonite Caverns. Tiles 258 x 49, laid out where Map_06 sends the camera
	// (the rescue to (44.2, 12.8), HueBot's fight to (81, 12.6)): floor rows 0-27 (its top at y 11.0, a standing
	// character's centre at 11.35), walls tiles 83-84 and 256-257 (x 33.2-33.6, 102.4-102.8). The dungeon in the west
	// (x 33.8-40 under a ceiling at y 14.2): the big gravonite (x 34.6), three locked gravonites (x 38.2, 37, 35.8;
	// walking up to each frees it: FREE_GRAVONITES_COUNT) and the free ones (shown when all three are out, with the
	// quest's notifier at x 35.8 and a gravonite whose AI node ends GRAVONITES_FREE). The dungeon door (a SideDoor at
	// x 40.2, rising 3.2 into the ceiling) opens with the lever at x 41.4; a save point at x 42.8, the start at x 44.2;
	// the trigger of START_GRAVONITES_RESCUE_QUEST at x 46.2 with Manuel (x 48.2) on his AI node (he asks, opens the
	// dungeon -- OPEN_GRAVONITES_RESCUE_DUNGEON -- and ends the sequence); the trigger of HUEBOT_FIGHT_START, a plate
	// on each side of HueBot (x 81) at x 76 and 86 (the character steps on one 5 from HueBot, out of its reach,
	// whether it comes from the start or from Map 05); the transit to Map 05 at x 101.8. ----
	public const float Map06FloorTop = 11f, Map06Ground = 11.35f, Map06Start = 44.2f, Map06DoorX = 40.2f, Map06DoorHeight = 3.2f,
		Map06Lever = 41.4f, Map06SavePoint = 42.8f, Map06RescueTrigger = 46.2f, Map06Manuel = 48.2f, Map06HueBotTriggerOffset = 5f,
		Map06HueBot = 81f, Map06Transit = 101.8f, Map06BigGravonite = 34.6f;
	public static readonly float[] Map06Locked = { 38.2f, 37f, 35.8f };
	public const int Map06TransitID = 61, Map06SavePointID = 601;

	[SceneBuilder("Map 06")]
	static void Map06() {
		MapScene m = Maps.Base<Map_06>(6, "MAP_NAME_06", 258, 49, Map06Start, Map06Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY_3);
		// The rock block over tiles 83-101, rows 36-48, is the dungeon's ceiling. Its underside at
		// y 14.2 is where the side door's height and open position are measured to.
		m.Floor(0, 27).Wall(83, 84).Wall(256, 257).Block(83, 36, 101, 48, Maps.TILE_ROCK);
		GameObject c = m.container.gameObject;
		Map_06 sc = (Map_06)m.control;
		World.TransitPoint(c, Map06TransitID, "Map 05", Map05EastTransitID, Map06Transit, Map06Ground, -1.2f);
		World.SavePoint(c, Map06SavePointID, Map06SavePoint, Map06Ground);

		// A height of 3.2 on the floor top at 11.0 reaches exactly the dungeon's ceiling at 14.2,
		// so the closed door seals the gap.
		SideDoor door = SideDoor(m, "DungeonDoor", Map06DoorX, Map06FloorTop, Map06DoorHeight, Global.eItemState.CLOSED);
		sc.dungeonDoorLever = Lever(m, "Lever", "Lever", Map06Lever, Map06Ground, door.gameObject);

		sc.gravoniteBigTrf = NpcAt<NPC_Gravonite>(c, "GravoniteBig", Map06BigGravonite, Npc.eNPCBehaviour.WAITING, Map06Ground).transform;
		sc.lockedGroup = m.Object("LockedGravonites", 0f, 0f);
		// Each locked gravonite has its own once-only plate at the same x, so
		// FREE_GRAVONITES_COUNT is sent once per gravonite, three times in all.
		foreach (float x in Map06Locked) {
			NpcAt<NPC_Gravonite>(sc.lockedGroup, "LockedGravonite", x, Npc.eNPCBehaviour.WAITING, Map06Ground);
			EventTrigger(sc.lockedGroup, "FREE_GRAVONITES_COUNT", x, Map06Ground);
		}
		sc.freeGroup = m.Object("FreeGravonites", 0f, 0f);
		NpcAt<NPC_Gravonite>(sc.freeGroup, "FreeGravonite", 35.4f, Npc.eNPCBehaviour.WAITING, Map06Ground);
		// This node is on and only once. Its own gravonite at 36.8 stands in its 0.6-wide box
		// (36.5 to 37.1), so it acts as soon as the group is shown. The one at 35.4 is outside it.
		Node(sc.freeGroup, "AI_GravonitesThanks", 36.8f, true, true, 0.6f, Map06Ground,
			Act(AINode.eActionType.STAND, Global.eDirection.RIGHT, 1.5f), Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.RIGHT, 0f, "END_SEQUENCE"),
			Act(AINode.eActionType.END_AI, Global.eDirection.RIGHT, 0f, "", Npc.eNPCBehaviour.WAITING));
		NpcAt<NPC_Gravonite>(sc.freeGroup, "FreeGravonite", 36.8f, Npc.eNPCBehaviour.WAITING, Map06Ground);
		// The notifier is 1.2 wide at 35.8, so it covers x 35.2 to 36.4, taking in the gravonite
		// at 35.4 but not the one at 36.8.
		GameObject notifier = Plate(sc.freeGroup, "RescueNotifier", 35.8f, Map06Ground, 1.2f);
		SimpleQuestNotifier qn = notifier.AddComponent<SimpleQuestNotifier>();
		qn.questID = QuestsManager.eQuestID.MAP06_RESCUE_GRAVONITES;
		qn.objectTag = "GRAVONITES_FREE";
		// The free gravonites, their node and the notifier are built fully and then hidden as one
		// group. Every part must be added before this line, since the group is shown only when all
		// three locked ones are out.
		sc.freeGroup.SetActive(false);

		Sequence(m, "START_GRAVONITES_RESCUE_QUEST", Map06RescueTrigger, Map06Ground);
		// The name "06_Rescue" must match the tag of the DIALOG_AND_WAIT act below, which looks
		// the dialog up by it.
		m.Dialog("06_Rescue", "Dialogs/map006_Manuel_Rescue");
		// Like Map 05's escape start, this node is built off with Manuel placed on it, and the
		// sequence turns it on. The dialog comes first, then the dungeon opens, then the sequence
		// ends.
		sc.manuelRescueStart_AINode = Node(c, "AI_ManuelRescueStart", Map06Manuel, false, true, 0.6f, Map06Ground,
			Act(AINode.eActionType.DIALOG_AND_WAIT, Global.eDirection.LEFT, 0f, "06_Rescue"),
			Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.LEFT, 0f, "OPEN_GRAVONITES_RESCUE_DUNGEON"),
			Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.LEFT, 0f, "END_SEQUENCE"),
			Act(AINode.eActionType.END_AI, Global.eDirection.LEFT, 0f, "", Npc.eNPCBehaviour.WAITING));
		NpcAt<NPC_Gravonite>(c, "NpcManuel", Map06Manuel, Npc.eNPCBehaviour.WAITING, Map06Ground);

		// One SequenceTrigger owns both plates, so stepping on either side fires
		// HUEBOT_FIGHT_START. Both boxes hang on the object at HueBot's x (81) and are moved apart
		// only by their offsets.
		BoxCollider2D west = Sequence(m, "HUEBOT_FIGHT_START", Map06HueBot, Map06Ground).GetComponent<BoxCollider2D>(), east = west.gameObject.AddComponent<BoxCollider2D>();
		// The offsets of -5 and +5 put the plates at x 76 and 86. The object's y already holds the
		// plate's drop below the ground, so the offsets keep y at 0.
		west.offset = new Vector2(-Map06HueBotTriggerOffset, 0f);
		east.offset = new Vector2(Map06HueBotTriggerOffset, 0f);
		// The added collider does not take the first plate's box, so it copies the size (0.4 x
		// 0.25) and must be made a trigger itself.
		east.size = west.size;
		east.isTrigger = true;
		// The boss stands 1.1 above the floor top, at y 12.1, midway between the two plates.
		Bosses.HueBot(c, "HueBot", Map06HueBot, Map06FloorTop + 1.1f, HueBot.eHueSequence.HBMAPA06_NORMAL, HueBot.eDirectionHuebot.LEFT, 90);
		Maps.AddParts("Map 06", m);
	}

	// ---- Map 12 (build index 19, Map_12): Savage Tribe. Tiles 311 x 135, laid out where Map_12 sends the camera (the
	// worm's hall to (94, 20.8), Astromonkey's arena to (114.4, 49.2)): floor rows 0-43 (its top at y 17.4, a
	// standing character's centre at 17.75), walls x 150-151 (x 60-60.6) and 262-264. The start at x 82, a save point
	// at x 83.5. East: the worm's hall -- WORM_FIGHT_START at x 86, the worm at x 89.8 (woken by wormActivator; in the
	// M-Gun's reach from the trigger), an egg (x 92.5, y 20.4) and a jelly squid's generator (x 94, y 19.6, in the water
	// tank of host/Enemies2.cs) up in the area that Map_12 clears (x 88-100, y 17-24), out of the line of fire, and the
	// wall at x 100.6 that wormDoorWallOpener breaks. A door at x 80.6 leads up to a door at x 122.4 by Astromonkey's
	// arena (monkeyContainer), on a floor of its own east of the hall (tiles 268-310, rows 112-116: its top at y 46.6, a
	// standing character's centre at 46.95; walls tiles 268-269 and 309-310). East to west: ASTROMONKEY_FICHT_START at
	// x 118.8, the door at x 120.4 (open; monkeyDoorsActivator closes it for the fight and opens it after), ground
	// spikes (x 116.4), energy blocks, the wall at x 108.6 that the ship breaks in through, the ship (x 114.4, y 49.7;
	// hidden until then), the detonator along the floor, and the AI node where Astromonkey lands and escapes
	// (ASTROMONKEY_ESCAPED). ----
	public const float Map12Ground = 17.75f, Map12FloorTop = 17.4f, Map12Start = 82f, Map12SavePoint = 83.5f, Map12WormTrigger = 86f,
		Map12Egg = 92.5f, Map12Squid = 94f, Map12Worm = 89.8f, Map12WormWall = 100.6f, Map12LowerDoor = 80.6f, Map12UpperDoor = 122.4f,
		Map12ArenaTop = 46.6f, Map12ArenaGround = 46.95f, Map12MonkeyTrigger = 118.8f, Map12MonkeyDoor = 120.4f, Map12Spikes = 116.4f,
		Map12MonkeyWall = 108.6f, Map12Ship = 114.4f, Map12ShipY = 49.7f;
	public const int Map12SavePointID = 1201;

	[SceneBuilder("Map 12")]
	static void Map12() {
		MapScene m = Maps.Base<Map_12>(12, "MAP_NAME_12", 311, 135, Map12Start, Map12Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.GREEN_SKY);
		m.Floor(0, 43).Block(150, 0, 151, 59, Maps.TILE_ROCK).Block(262, 0, 264, 59, Maps.TILE_ROCK);
		m.Block(268, 112, 310, 116, Maps.TILE_ROCK).Block(268, 117, 269, 134, Maps.TILE_ROCK).Block(309, 117, 310, 134, Maps.TILE_ROCK);
		GameObject c = m.container.gameObject;
		Map_12 sc = (Map_12)m.control;
		World.SavePoint(c, Map12SavePointID, Map12SavePoint, Map12Ground);
		// One door on the main floor and one on the arena floor are joined, with each placed on
		// its own floor's ground y.
		World.Link(World.Door(c, "LowerDoor", 0, Map12LowerDoor, Map12Ground), World.Door(c, "UpperDoor", 0, Map12UpperDoor, Map12ArenaGround));

		// The worm's hall
		Sequence(m, "WORM_FIGHT_START", Map12WormTrigger, Map12Ground);
		Worm worm = Worm(m, Map12Worm, Map12FloorTop);
		sc.wormActivator = Activator(m, "WormActivator", Global.eItemState.ON, worm.gameObject);
		// The floor top at 17.4 plus 3 gives y 20.4, up in the area that Map_12 clears.
		GameObject egg = Egg(m, Map12Egg, Map12FloorTop + 3f);
		sc.wormEggsBreaker = Activator(m, "WormEggsBreaker", Global.eItemState.DESTROYED, egg);
		WallBreaker wormWall = Wall(m, "WormWall", Map12WormWall, Map12FloorTop, 2.8f);
		sc.wormDoorWallOpener = Activator(m, "WormDoorWallOpener", Global.eItemState.OPEN, wormWall.gameObject);

		// Astromonkey's arena
		GameObject monkey = sc.monkeyContainer = m.Object("MonkeyContainer", 0f, 0f);
		// The fight's trigger sits under the monkey container, with the spikes, blocks, ship and
		// nodes, while the door and wall are built under the map's container.
		Sequence(monkey, m, "ASTROMONKEY_FICHT_START", Map12MonkeyTrigger, Map12ArenaGround);
		SideDoor door = SideDoor(m, "MonkeyDoor", Map12MonkeyDoor, Map12ArenaTop, 2.4f, Global.eItemState.OPEN);
		sc.monkeyDoorsActivator = Activator(m, "MonkeyDoorsActivator", Global.eItemState.CLOSE, door.gameObject);
		// The spikes sit 0.25 below the arena floor's top, at y 46.35.
		sc.groundSpikes = Spikes(monkey, Map12Spikes, Map12ArenaTop - 0.25f);
		// The blocks hang 4 above the arena floor, at y 50.6, one every 2 units from x 112.4 to
		// 118.4.
		sc.energyBlocks = EnergyBlocks(monkey, Map12ArenaTop + 4f, 112.4f, 114.4f, 116.4f, 118.4f);
		sc.monkeyWallBreaker = Wall(m, "MonkeyWall", Map12MonkeyWall, Map12ArenaTop, 2.8f);
		sc.wallBreak_med = Build.Particles(Build.Child(monkey, "WallBreak_med", Map12MonkeyWall, Map12ArenaTop + 1f), 1f, false, false);
		sc.wallBreak_big = Build.Particles(Build.Child(monkey, "WallBreak_big", Map12MonkeyWall, Map12ArenaTop + 1f), 1.5f, false, false);
		sc.wallBreakSound = Build.Clip("WallBreak", 0.8f);
		// Registered by name for Map_12 to find. The key must stay as it is spelled.
		m.Dialog("01_InicioAstromonkey", "Dialogs/01_InicioAstromonkey");
		AstromonkeyShip_map14 ship = Bosses.AstromonkeyShip(monkey, Map12Ship, Map12ShipY);
		Build.Quest(ship.gameObject, QuestsManager.eQuestID.MAP12_DEFEAT_ASTROMONKEY, "ASTROMONKEY_DEFEATED");
		// The ship is hidden until the wall break. Its quest is attached first, so it is in place
		// when the ship is shown.
		ship.gameObject.SetActive(false);
		sc.monkeyShip = ship.gameObject;
		// The detonator is 11.6 wide, centred at 114.5. It spans x 108.7 to 120.3, just inside the
		// breakable wall (108.6) and the arena door (120.4), and from y 46.7 to 47.1, just over
		// the arena floor.
		GameObject det = Trigger(monkey, "Detonator", 114.5f, Map12ArenaTop + 0.3f, 11.6f, 0.4f);
		det.tag = "Detonator";
		// The escape node spans the same 108.7 to 120.3 so Astromonkey meets it wherever he lands.
		// It is centred 1.6 above the arena floor (y 48.2), reaching from 47.4 to 49.0.
		Node(monkey, "AI_AstromonkeyEscape", 114.5f, true, true, 11.6f, Map12ArenaTop + 1.6f,
			Act(AINode.eActionType.RUN, Global.eDirection.LEFT, 1f), Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.LEFT, 0f, "ASTROMONKEY_ESCAPED"),
			Act(AINode.eActionType.REMOVE, Global.eDirection.LEFT));
		GameObject tutorial = Build.Child(monkey, "MonkeyTutorial", 118.4f, Map12ArenaTop + 2f, -0.2f);
		Build.SpriteOn(tutorial, "Tutorial_Arkaball");
		tutorial.AddComponent<Arkaball_Tutorial>();
		sc.monkeyTutorial = tutorial;
		Maps.AddParts("Map 12", m);
	}

	// ---- Triggers, activators, AI nodes and NPCs ----

	// A trigger box w x h under parent at (x, y) in the parent's space.
	internal static GameObject Trigger(GameObject parent, string name, float x, float y, float w, float h) {
		GameObject go = Build.Child(parent, name, x, y);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(w, h);
		return go;
	}

	// A plate on the floor under a standing character whose centre is at y: a trigger that the character's feet enter
	// and its shots fly over.
	static GameObject Plate(GameObject parent, string name, float x, float y, float w) {
		// The plate sits on the floor top, 0.35 below a standing centre, and reaches 0.1 into the
		// floor and 0.15 above it. For Map 06 (y 11.35) the box is centred at 11.025 and spans
		// 10.9 to 11.15, so a standing body's box, 0.5 x 0.7 as NpcAt gives, overlaps it by 0.15.
		return Trigger(parent, name, x, y - 0.35f + 0.025f, w, 0.25f);
	}

	// A trigger of a sequence (once: its PersistentState keeps it from firing on another visit).
	internal static SequenceTrigger Sequence(MapScene m, string tag, float x, float y = World.Ground) {
		return Sequence(m.container.gameObject, m, tag, x, y);
	}

	static SequenceTrigger Sequence(GameObject parent, MapScene m, string tag, float x, float y) {
		GameObject go = Plate(parent, "Sequence_" + tag, x, y, 0.4f);
		// The state is added before the trigger so that the plate carries it from the start.
		m.Persistent(go);
		SequenceTrigger t = go.AddComponent<SequenceTrigger>();
		t.sequenceTag = tag;
		return t;
	}

	// A plate that sends its event to the scene's control the first time the character walks in.
	internal static SceneEventTrigger EventTrigger(GameObject parent, string tag, float x, float y = World.Ground) {
		return SendsOnce(Plate(parent, "Event_" + tag, x, y, 0.4f), tag);
	}

	// The same with a box w x h at (x, y) in the map.
	internal static SceneEventTrigger SceneTrigger(MapScene m, string tag, float x, float y, float w, float h) {
		return SendsOnce(Trigger(m.container.gameObject, "Trigger_" + tag, x, y, w, h), tag);
	}

	static SceneEventTrigger SendsOnce(GameObject go, string tag) {
		SceneEventTrigger t = go.AddComponent<SceneEventTrigger>();
		t.eventTag = tag;
		// This sends once per object. SceneTrigger and EventTrigger both rely on it.
		t.onlyOnce = true;
		return t;
	}

	static ObjectActivator Activator(MapScene m, string name, Global.eItemState action, params GameObject[] objects) {
		ObjectActivator a = m.Object(name, 0f, 0f).AddComponent<ObjectActivator>();
		a.objects = objects;
		a.action = action;
		return a;
	}

	/// <summary>
	/// The order differs from AIActionData's constructor (behaviour comes third there). Every act
	/// defaults to AI_MODE unless a behaviour is passed, as the END_AI acts do with WAITING.
	/// </summary>
	internal static AINode.AIActionData Act(AINode.eActionType type, Global.eDirection dir, float time = 0f, string tag = "",
			Npc.eNPCBehaviour behaviour = Npc.eNPCBehaviour.AI_MODE) {
		return new AINode.AIActionData(type, dir, behaviour, time, tag);
	}

	// An AI node on the floor (its box 0.6 x 1.6 around an NPC standing there), enabled or not.
	static AINode Node(GameObject parent, string name, float x, bool enabled, bool onlyOnce, params AINode.AIActionData[] actions) {
		return Node(parent, name, x, enabled, onlyOnce, 0.6f, World.Ground, actions);
	}

	internal static AINode Node(GameObject parent, string name, float x, bool enabled, bool onlyOnce, float width, float y, params AINode.AIActionData[] actions) {
		GameObject go = Trigger(parent, name, x, y, width, 1.6f);
		// Turning the box off is what keeps the node from acting. AINode is added regardless, and
		// re-enabling the collider brings it back into play.
		go.GetComponent<BoxCollider2D>().enabled = enabled;
		AINode node = go.AddComponent<AINode>();
		node.onlyOnce = onlyOnce;
		node.aiActions = actions;
		return node;
	}

	// An NPC standing at x on the floor: its root (tag "NPC", the AI nodes' trigger) moves by its velocity
	// (kinematic; a trigger box, so that it does not block the character), its body animator and renderer.
	static T NpcAt<T>(GameObject parent, string name, float x, Npc.eNPCBehaviour behaviour, float y = World.Ground) where T : Npc {
		GameObject go = Build.Child(parent, name, x, y);
		go.tag = "NPC";
		go.layer = Build.Layer("NPCs");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// A kinematic body is moved only by the NPC's script setting its velocity, never by
		// gravity or pushes.
		rb.isKinematic = true;
		rb.gravityScale = 0f;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		// The trigger box keeps the NPC from blocking the character. Its 0.7 height centred on the
		// ground y puts the bottom 0.35 lower, on the floor top, the same drop that Plate uses.
		box.isTrigger = true;
		box.size = new Vector2(0.5f, 0.7f);
		GameObject body = Build.Child(go, "Body");
		Build.SpriteOn(body, name);
		T npc = go.AddComponent<T>();
		npc.myBodyAnim = Build.Animator(body, ("Stand", 4, 8f, true), ("Stand_back", 4, 8f, true), ("Walk", 6, 10f, true), ("Run", 6, 12f, true),
			("Jump", 4, 10f, false), ("Jump_long", 4, 10f, false), ("Angry", 4, 10f, true), ("Angry_Hammer", 4, 10f, true),
			("Crazy_Run", 6, 12f, true), ("Crazy_Stand", 4, 8f, true));
		npc.myBodyRenderer = body.GetComponent<Renderer>();
		npc.myRigidbody = rb;
		npc.myAudioSource = go.AddComponent<AudioSource>();
		npc.currentState = global::Npc.eState.ACTIVE;
		npc.currentBehaviour = behaviour;
		npc.movementMods = new Npc.NPCMovementModifiers { speed = 1f, runSpeed = 2.5f, maxDistance = 1f, lockedDistance = 1f };
		return npc;
	}

	// ---- Doors, lever, walls ----

	// A side door: a solid block `height` high standing on `bottom` at x that rises by its height into the ceiling when
	// open (its "OpenPosition"), with the trigger that hurts whoever is under it while it closes; under parent (the
	// map's SceneContainer by default).
	internal static SideDoor SideDoor(MapScene m, string name, float x, float bottom, float height, Global.eItemState state, GameObject parent = null) {
		GameObject go = Build.Child(parent ?? m.container.gameObject, name);
		// The position is the door's centre, half its height above `bottom`. For Map 06: 11.0 +
		// 3.2 / 2 = 12.6. Open, it rises by its height to a centre of 15.8 and spans 14.2 to 17.4,
		// which is inside the rock block over the dungeon (its underside at y 14.2).
		go.transform.position = new Vector3(x, bottom + height * 0.5f, 0f);
		go.layer = Build.Layer("MapObjects");
		Build.SpriteOn(go, "SideDoor");
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, height);
		Build.Child(go, "OpenPosition", 0f, height);
		// The hurting box sits at the door's lower edge. Its centre is 0.1 above the bottom and it
		// is 0.2 high, so it covers only the lowest 0.2 that meets whoever stands under the
		// closing door.
		GameObject crush = Build.Child(go, "DamageCollider", 0f, -height * 0.5f + 0.1f);
		BoxCollider2D crushBox = crush.AddComponent<BoxCollider2D>();
		crushBox.isTrigger = true;
		crushBox.size = new Vector2(0.4f, 0.2f);
		ContactDamage cd = crush.AddComponent<ContactDamage>();
		cd.damage = 10f;
		cd.damagePlayer = true;
		m.Persistent(go, false);
		SideDoor d = go.AddComponent<SideDoor>();
		d.currentState = state;
		d.openSpeed = 1f;
		// A single activator, the lever or an ObjectActivator, is enough to move the door.
		d.requiredActivators = 1;
		d.shakeScreenOnStop = true;
		d.activateSound = Build.Clip("SideDoor_Activate", 1f);
		d.stopSound = Build.Clip("SideDoor_Stop", 0.3f);
		d.activateParticles = Build.Particles(Build.Child(go, "ActivateParticles", 0f, -height * 0.5f), 1f, false, false);
		d.myDamageCollider = crushBox;
		return d;
	}

	// A lever (ACTION at it, once; a key hole is one too) that opens its linked objects; it remembers being switched on.
	internal static Lever Lever(MapScene m, string name, string sprite, float x, float y, params GameObject[] linked) {
		GameObject go = m.Object(name, x, y);
		go.tag = "Lever";
		go.layer = Build.Layer("InteractItems");
		Build.SpriteOn(go, sprite);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.6f, 0.8f);
		Build.Animation(go, ("Lever_off", 0.1f), ("Lever_on", 0.3f));
		m.Persistent(go, false);
		Lever l = go.AddComponent<Lever>();
		l.linkedObjects = linked;
		// The switch sound is looked up as the sprite name plus "_Switch", so a new lever sprite
		// needs a matching clip.
		l.switchSound = Build.Clip(sprite + "_Switch", 0.3f);
		return l;
	}

	// A breakable wall `height` high on `bottom` at x (two solid pieces with their sprites); broken it stays broken.
	static WallBreaker Wall(MapScene m, string name, float x, float bottom, float height) {
		GameObject go = m.Object(name, x, bottom);
		for (int i = 0; i < 2; i++) {
			// The two pieces are stacked halves, each centred a quarter and three quarters up. For
			// a height of 2.8 the centres are at 0.7 and 2.1, each piece 1.4 high, together
			// filling `bottom` to `bottom` + 2.8.
			GameObject piece = Build.Child(go, "Piece" + i, 0f, height * (0.25f + 0.5f * i));
			piece.layer = Build.Layer("MapObjects");
			Build.SpriteOn(piece, name);
			piece.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, height * 0.5f);
		}
		m.Persistent(go, false);
		return go.AddComponent<WallBreaker>();
	}

	// ---- Map 12's fight pieces ----

	// The worm: it waits in the ground (state NONE) until its activator wakes it, then drags the character in at
	// intervals. Beaten, it says WORM_DYING, blows up for 4 s, completes MAP12_DEFEAT_WORM and stays dead.
	static Worm Worm(MapScene m, float x, float floorTop) {
		GameObject go = m.Object("Worm", x, floorTop);
		go.tag = "Enemy";
		go.layer = Build.Layer("Enemies");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.isKinematic = true;
		HitInterface hit = Build.Hit(go);
		Build.Animation(go, ("Worm_idle_movement", 1f), ("Worm_attack_movement", 1f));
		GameObject bodyGO = Build.Child(go, "Body", 0f, 0.9f);
		tk2dSprite body = Build.SpriteOn(bodyGO, "Worm");
		tk2dSpriteAnimator ani = Tk2dAssets.AddAnimator(bodyGO, Tk2dAssets.Clip("Worm_stand", 8f, 4, true),
			Tk2dAssets.Clip("Worm_attack", 8f, 4, true), Tk2dAssets.Clip("Worm_dying", 8f, 4, true));
		Build.Child(go, "DeathFXPos", 0f, 1f);
		Build.Particles(Build.Child(go, "DragParticles", 0f, 0.2f), 1f, true, false);
		GameObject drag = Trigger(go, "DragPoint", 0f, 0.8f, 4f, 1.6f);
		drag.AddComponent<DragPoint>().dragForce = 4f;
		// The idle box (0.8 x 1.6 centred 0.8 up) reaches from the floor top to 1.6. The attack
		// box (1 x 2.2 centred 1.1 up) reaches from the floor top to 2.2 and stays off until the
		// attack turns it on.
		BoxCollider2D idle = Build.Child(go, "IdleCollider", 0f, 0.8f).AddComponent<BoxCollider2D>();
		idle.size = new Vector2(0.8f, 1.6f);
		BoxCollider2D attack = Build.Child(go, "AttackCollider", 0f, 1.1f).AddComponent<BoxCollider2D>();
		attack.size = new Vector2(1f, 2.2f);
		attack.enabled = false;
		// Unity keeps tag and layer per GameObject. Each collider's own child object therefore
		// gets "Enemy" and the Enemies layer, not just the root.
		foreach (Collider2D col in new Collider2D[] { idle, attack }) {
			col.gameObject.tag = "Enemy";
			col.gameObject.layer = Build.Layer("Enemies");
		}
		PersistentState ps = m.Persistent(go);
		Build.Quest(go, QuestsManager.eQuestID.MAP12_DEFEAT_WORM, "WORM_DEFEATED");
		Worm w = go.AddComponent<Worm>();
		// NONE keeps the worm asleep until wormActivator switches it ON.
		w.currentState = Enemy.eState.NONE;
		w.myRenderer = bodyGO.GetComponent<Renderer>();
		w.myRigidbody = rb;
		w.myAudioSource = go.AddComponent<AudioSource>();
		w.myHitInterface = hit;
		w.myPersistentState = ps;
		w.bodySpr = body;
		w.bodyAni = ani;
		w.autoUpdateTargetCharacter = true;
		w.showBossDisplay = true;
		w.displayName = "WORM";
		w.deathFX = FXManager.eFXType.STONE_BURST_MEDIUM_BROWN;
		w.currentStatus = new Enemy.StatusData {
			health = 40f, healthMax = 40f, contactDamage = 5f, meleeDamage = 5f, shootDamage = 5f, creditPoints = 300, powerOrbPoints = 10, minesQuantity = 1, expPoints = 100f
		};
		w.lootProbabilities = new Enemy.LootProbabilites { hp = 20, mines = 10 };
		w.waitTime = 2f;
		w.attackTime = 1.5f;
		w.idleCollider = idle;
		w.attackCollider = attack;
		w.soundHit = Build.Clip("Worm_Hit", 0.2f);
		w.soundDeath = Build.Clip("Worm_Death", 1f);
		w.soundAttack = Build.Clip("Worm_Attack", 0.5f);
		w.soundDying = Build.Clip("Worm_Dying", 1f);
		return w;
	}

	// A jelly squid (the worm's brood): in the water it swims by strokes about where it was let out (at the character
	// near it); out of the water it falls and dies after a while.
	internal static GameObject JellySquid() {
		return Build.Asset("JellySquid", go => {
			EnemyJellySquid s = Enemies.Base<EnemyJellySquid>(go, 10f, 5f, 20, 0f, 0.4f);
			s.movementMods = new EnemyJellySquid.JellySquidMovementModifiers { moveForce = 1f, impulseForce = 1.2f, impulseTime = 1.2f, maxDistance = 2f, lifeTimeOnAir = 3f };
			s.myRigidbody.drag = 2f;
			Enemies.FluidChecker(s);
		});
	}

	// An egg: it opens when the character comes near and lets out one jelly squid; the worm's death breaks it.
	static GameObject Egg(MapScene m, float x, float y) {
		GameObject go = m.Object("Egg", x, y);
		go.tag = "Enemy";
		go.layer = Build.Layer("Enemies");
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.7f);
		HitInterface hit = Build.Hit(go);
		m.Persistent(go, false);
		tk2dSprite body = Build.SpriteOn(go, "Egg/0");
		Build.Particles(Build.Child(go, "BreakParticles"), 1f, false, false);
		Egg e = go.AddComponent<Egg>();
		e.currentState = Enemy.eState.ACTIVE;
		e.myRenderer = go.GetComponent<Renderer>();
		e.myHitInterface = hit;
		e.myAudioSource = go.AddComponent<AudioSource>();
		e.bodySpr = body;
		e.currentStatus = new Enemy.StatusData { health = 20f, healthMax = 20f, creditPoints = 20, powerOrbPoints = 5, minesQuantity = 1, expPoints = 10f };
		e.childPrefab = JellySquid();
		e.spawnRate = 1f;
		// With one per spawn and one in total, the egg lets out a single jelly squid over its
		// life.
		e.numberOfObjects = 1;
		e.maxTotalObjects = 1;
		e.detectDistance = 8f;
		e.spawnPos = Build.Child(go, "SpawnPos", 0f, 0.5f).transform;
		e.childStartPos = Build.Child(go, "ChildStartPos", 0f, 0.8f).transform;
		e.soundDeath = Build.Clip("Egg_Break", 0.3f);
		return go;
	}

	static GroundSpikesManager Spikes(GameObject parent, float x, float y) {
		GameObject go = Build.Child(parent, "GroundSpikes", x, y);
		// There are five spikes 0.4 apart, from -0.8 to +0.8 around x. At 116.4 that is 115.6 to
		// 117.2.
		for (int i = -2; i <= 2; i++) Build.Sprite(go, "Spike", "GroundSpike", i * 0.4f, 0f);
		GroundSpikesManager s = go.AddComponent<GroundSpikesManager>();
		s.openSpeed = 2f;
		s.openSound = Build.Clip("Spikes_Open", 0.4f);
		return s;
	}

	static EnergyBlocksManager EnergyBlocks(GameObject parent, float y, params float[] xs) {
		GameObject go = Build.Child(parent, "EnergyBlocks");
		foreach (float x in xs) {
			GameObject b = Build.Child(go, "EnergyBlock", x, y);
			b.layer = Build.Layer("MapObjects");
			b.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.4f);
			HitInterface hit = Build.Hit(b);
			EnergyBlock block = b.AddComponent<EnergyBlock>();
			block.mySpr = Build.SpriteOn(b, "EnergyBlock");
			block.myRenderer = b.GetComponent<Renderer>();
			block.myHitInterface = hit;
			block.currentState = BreakableObject.eObjectState.ALIVE;
			block.health = block.maxHealth = 20f;
			block.hpGradient = new Gradient();
			block.breakParticles = FXManager.eFXType.SHOT_EXPLO_BLUE;
			block.hitParticles = FXManager.eFXType.SHOT_SPARK_BLUE_STAR;
		}
		return go.AddComponent<EnergyBlocksManager>();
	}

	// ---- Environment effects ----

	// A water fall: heads, bodies and tails of water spawned at the generator's place (4 a second, prewarmed 2 units
	// down) fall, and die with a splash where they meet a fluid.
	static FluidFallGenerator FluidFall(MapScene m, float x, float y) {
		GameObject go = m.Object("WaterFall", x, y, 0.2f);
		foreach (string n in new[] { "TopParticles", "TopParticles2", "BackDrops" })
			Build.Particles(Build.Child(go, n), 1f, true, true).gameObject.SetActive(false);
		FluidFallGenerator g = go.AddComponent<FluidFallGenerator>();
		g.headPrefab = FallObject("WaterFall_Head", false);
		g.interiorPrefab = FallObject("WaterFall_Body", false);
		g.tailPrefab = FallObject("WaterFall_Tail", true);
		g.isForeground = true;
		g.showDrops = true;
		g.constantRate = 4f;
		g.duration = 2f;
		g.looping = true;
		g.autoPlay = true;
		g.prewarmDistance = 2f;
		// This is an empty array, so the constant rate of 4 a second is the only source of pieces.
		g.bursts = new FluidFallGenerator.GeneratorBurst[0];
		return g;
	}

	static GameObject FallObject(string name, bool tail) {
		return Build.Asset(name, go => {
			tk2dSprite spr = Build.SpriteOn(go, name);
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.isKinematic = true;
			rb.gravityScale = 1f;
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.isTrigger = true;
			col.radius = 0.15f;
			FluidCheckerObject fc = go.AddComponent<FluidCheckerObject>();
			fc.myRigidbody = rb;
			// The probe lies 0.2 below the centre, just outside the 0.15 radius, so a fluid is
			// sensed at the drop's lower edge.
			fc.fluidDetectPoint = new Vector2(0f, -0.2f);
			fc.fluidDragScale = fc.fluidGravityScale = 1f;
			BaseFluidFallObject f = go.AddComponent<BaseFluidFallObject>();
			f.objectFluidType = TileMapManager.eFluidType.WATER;
			f.damageType = Global.eDamageType.GENERIC;
			f.dragForce = new Vector2(0f, -2f);
			f.isTailObject = tail;
			f.mySprite = spr;
			f.myRenderer = go.GetComponent<Renderer>();
			f.myCollider = col;
			f.myRigidbody = rb;
			f.fluidChecker = fc;
			f.currentState = Enemy.eState.SPAWNING;
			f.splashFX = FXManager.eFXType.SPLASH_WATER;
			// Only the tail carries the drops' particles, so the fall's end sheds them.
			if (tail) {
				GameObject p = Build.Child(go, "Drops");
				p.AddComponent<MeshRenderer>();
				f.myParticles = Build.Particles(p, 1f, true, true);
			}
		});
	}

	// Clouds drifting east over an area of 16 x 2 around (x, y), one every 1.5 s, each gone after 3 units.
	static BGCloudGenerator Clouds(MapScene m, float x, float y) {
		BGCloudGenerator g = m.Object("BGCloudGenerator", x, y, 1f).AddComponent<BGCloudGenerator>();
		g.clouds = new[] { Cloud("BGCloud_1"), Cloud("BGCloud_2") };
		g.rate = 1.5f;
		g.areaSize = new Vector2(16f, 2f);
		g.maxDistance = 3f;
		g.minVelocity = new Vector2(0.6f, 0f);
		g.maxVelocity = new Vector2(1f, 0f);
		g.minScale = 0.8f;
		g.maxScale = 1.2f;
		return g;
	}

	static GameObject Cloud(string name) {
		return Build.Asset(name, go => {
			Build.SpriteOn(go, name);
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.isKinematic = true;
			rb.gravityScale = 0f;
			BGCloud c = go.AddComponent<BGCloud>();
			c.myRigidbody = rb;
		});
	}

	// A dark zone (as the eyetopus' bubbles leave them): the character walking in darkens the screen (the game
	// camera's fader fades in and out over 4 s); it lasts `lifeTime`, its light circle grows and lights up.
	static PersistentDarkZone DarkZone(MapScene m, float x, float y, float lifeTime) {
		return DarkZone(m.Object("DarkZone", x, y, -0.1f), lifeTime);
	}

	// The same on an object of its own (the eyetopus' bubble leaves one: host/Enemies2.cs).
	internal static PersistentDarkZone DarkZone(GameObject go, float lifeTime) {
		CircleCollider2D col = go.AddComponent<CircleCollider2D>();
		col.isTrigger = true;
		col.radius = 0.6f;
		GameObject circle = Build.Child(go, "CircleLight");
		// The light starts fully transparent at the minimum scale (0.5), and its effect grows and
		// fades it in.
		Build.SpriteOn(circle, "CircleLight").color = new Color(1f, 1f, 1f, 0f);
		circle.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		CircleLightEffect light = circle.AddComponent<CircleLightEffect>();
		light.speedFx = 0.5f;
		light.speedRotFx = 30f;
		light.speedAlphaColor = 0.5f;
		light.minScale = 0.5f;
		light.maxScale = 1.5f;
		PersistentDarkZone dz = go.AddComponent<PersistentDarkZone>();
		dz.myParticles = Build.Particles(go, 1f, true, true);
		dz.myCollider = col;
		dz.lifeTime = lifeTime;
		dz.darknessFXDuration = 4f;
		return dz;
	}

	// Fire on the ground (as a fireball leaves it): it burns whoever stands in it for `lifeTime`, then goes out.
	static PersistentFire Fire(MapScene m, float x, float y, float lifeTime) {
		return Fire(m.Object("PersistentFire", x, y, -0.1f), lifeTime);
	}

	// The same on an object of its own (the turrets' fireball leaves one: host/Enemies2.cs).
	internal static PersistentFire Fire(GameObject go, float lifeTime) {
		CircleCollider2D col = go.AddComponent<CircleCollider2D>();
		col.isTrigger = true;
		col.radius = 0.3f;
		ContactDamage cd = go.AddComponent<ContactDamage>();
		cd.damageType = Global.eDamageType.FIRE;
		cd.damage = 5f;
		cd.damagePlayer = true;
		PersistentFire f = go.AddComponent<PersistentFire>();
		f.myParticles = Build.Particles(go, 1f, true, true);
		f.myCollider = col;
		f.lifeTime = lifeTime;
		return f;
	}

	// The starry skies (Prefabs.Background calls it for each BG prefab): the night skies of Maps 05 and 06
	// (BG_NightSky_2 and _3) get a few blinking stars and a falling star, in the background's own space (BGManager's
	// bounds). Their scripts draw on the shared Random once shown, so the plain BG_NightSky of Maps 01-03 and the test
	// rooms is left as it was (the other jobs' tests rest on its random sequence).
	public static void Sky(GameObject bg) {
		// Every other background returns here untouched, so its use of the shared Random stays as
		// before.
		if (bg.name != "BG_NightSky_2" && bg.name != "BG_NightSky_3") return;
		for (int i = 0; i < 3; i++) {
			// The three stars sit at x -6, 0 and 6 and at y 3, 2 and 1 in the background's space,
			// behind it at z -0.1.
			GameObject star = Build.Child(bg, "BlinkingStar" + i, -6f + 6f * i, 3f - i, -0.1f);
			tk2dSpriteAnimator anim = Build.Animator(star, ("StarBlink_full", 6, 12f, false), ("StarBlink_med", 4, 12f, false));
			anim.GetComponent<tk2dSprite>().SetSprite("Star1/0");
			star.AddComponent<BGBlinkingStar>();
		}
		GameObject fall = Build.Child(bg, "FallingStar", 0f, 4f, -0.2f);
		ParticleSystem ps = Build.Particles(fall, 1f, true, false);
		ParticleSystem.MainModule main = ps.main;
		main.startSize = 0.3f;
		Rigidbody2D rb = fall.AddComponent<Rigidbody2D>();
		rb.isKinematic = true;
		rb.gravityScale = 0f;
		fall.AddComponent<BGFallingStar>();
	}
}
