// The NPCs' maps: "Map 08" (Map_08, the gravonite village), "Map 09" (Map_09, the lake) and "Map 11" (Map_11,
// the caged friends of a child, guarded by HueBot), built on Maps.Base with the NPCs of their folders, the quest
// items, event zones and doors that those NPCs' lines wait for; the help sign prefab, placed in Map 02 where the
// jetpack is first needed (the junk's ledge over the start); and the way from Map 15 into the village's mine.
//
// The maps are joined: Map 08's east side <-> Map 09's west side (transits), its teleport room <-> Map 11 (teleports)
// and its mine <-> Map 15's west side (transits). Rooms (the teleport room, the mine, the Scuba-Go's room) are walled
// parts of their map, entered by a pair of doors: the village's door stays closed until its keeper opens it, the
// room's own door always leads back out. Each map's SceneControl hands its NPCs their lines by the quests' state
// (SetupByQuestState) when the map starts and when a quest or event is done, and raises the events that a keeper's
// talk leads to.
using UnityEngine;

public static class NpcMaps {
	const float Ground = World.Ground;          // a standing character's centre on the maps' floor (rows 0-3)
	/// <summary>
	/// The top of the floor on maps with floor rows 0-3; props resting on it are raised by their
	/// own half height (the barrel by 0.25, the recycler by 0.4).
	/// </summary>
	const float FloorTop = 1.4f;

	// ---- Map 08 (build index 15): the gravonite village ----
	// Tiles 106 x 20, floor rows 0-3. The village (walls tiles 0-1 and 74-75), west to east: the mine's door (closed
	// until MAP08_MINE_DOOR_OPEN) and its keeper, the start, Manuel by his workshop (its zone raises
	// MAP08_FOUND_WORKSHOP), the shop's owner and machine (its zone raises MAP08_FOUND_SHOP), the weapons advisor,
	// the idols advisor and the first golden idol's chest (past his talk spot's reach: it opens within 1), a villager
	// (NpcWithQuest), the radioactive barrel (junk: an ExploQuestItem with its QuestItemAura) and a recycler, the
	// teleport room's keeper and door (closed until MAP08_OPEN_TELEPORT_ROOM), the temple zone's keeper, the transit to
	// Map 09. The radar's arrow (QuestAdvisorMark) stands over the next quest's place. The teleport room (tiles 76-90):
	// its door out, the zone that raises MAP08_FOUND_TELEPORT_ROOM (Map 02's and Map 05's teleports open), the teleport
	// to Map 11. The mine (tiles 91-105): its door out, the transit to Map 15.
	public const float Map08MineDoor = 1.8f, Map08MineKeeper = 3f, Map08Start = 4.4f, Map08Manuel = 5.8f, Map08Workshop = 7f,
		Map08ShopOwner = 8.6f, Map08Shop = 9.8f, Map08WeaponsAdvisor = 11.2f, Map08IdolsAdvisor = 12.6f, Map08IdolChest = 14.6f,
		Map08Villager = 15.2f, Map08Barrel = 16.8f, Map08Recycler = 18.2f, Map08TPKeeper = 19.8f, Map08TPDoor = 21f,
		Map08TempleKeeper = 22.6f, Map08Transit = 29f, Map08TransitEnter = 27.8f,
		Map08TPRoomDoor = 31.6f, Map08TPRoomZone = 32.8f, Map08Teleport = 34.2f, Map08MineInDoor = 37.6f, Map08MineTransit = 41f,
		Map08MineTransitEnter = 39.8f;
	/// <summary>
	/// Each ID here must match the ID the other side names as its target: Map 09 points back at
	/// Map08TransitID and Map 15 at Map08MineTransitID.
	/// </summary>
	public const int Map08TransitID = 82, Map08MineTransitID = 81, Map08TeleportID = 83;

	[SceneBuilder("Map 08")]
	static void Map08() {
		MapScene m = Maps.Base<Map_08>(8, "MAP_NAME_08", 106, 20, Map08Start, Ground, SoundManager.eMusicID.COSMIC_SAMBA, BGManager.eBGType.NIGHT_SKY);
		// The extra walls shut the teleport room and the mine off from the village and from each
		// other, so each Room door pair is the only way in or out.
		m.Floor(0, 3).Wall(0, 1).Wall(74, 77).Wall(89, 92).Wall(104, 105);
		Map_08 sc = (Map_08)m.control;
		GameObject c = m.container.gameObject;

		NPC_MineZoneKeeper mine = Keeper<NPC_MineZoneKeeper>(m, "NPC_MineZoneKeeper", Map08MineKeeper, "map008_MineZoneKeeper_Forbidden");
		mine.xmlMineZoneKeeper_Forbidden = MapScripts2.Said(mine);
		mine.xmlMineZoneKeeper_OpenRequest = Text("map008_MineZoneKeeper_OpenRequest");
		mine.xmlMineZoneKeeper_DoorOpen = Text("map008_MineZoneKeeper_DoorOpen");
		// Only the village side's door is kept, because that is the one the keeper's event opens;
		// the mine's own door needs no reference.
		sc.mineDoor = Room(m, "MineDoor", Map08MineDoor, Map08MineInDoor);

		NPC_Manuel manuel = Keeper<NPC_Manuel>(m, "NPC_Manuel", Map08Manuel, "map008_Manuel_Welcome");
		manuel.xmlManuel_GladysParts = Text("map008_Manuel_GladysParts");
		manuel.xmlManuel_LegendaryWeapon = Text("map008_Manuel_LegendaryWeapon");
		manuel.movementMods.maxDistance = 0.8f;
		m.Place(Npcs.Prefab("WorkshopZone"), Map08Workshop, Ground);

		Keeper<NPC_ShopOwner>(m, "NPC_ShopOwner", Map08ShopOwner, "map008_ShopOwner").movementMods.maxDistance = 0.8f;
		World.ShopMachine(c, Map08Shop, Ground);
		Zone(m, "ShopZone", Map08Shop, QuestsManager.eEventID.MAP08_FOUND_SHOP);

		// Each name becomes the entry at the same index of xmlWeaponsAdvisor (Shurikens at 0,
		// AllWeapons at 8), so reordering changes which hint goes with which weapon.
		string[] weapons = { "Shurikens", "Pulse", "MultiWay", "Bouncer", "Raygun", "MiniNuker", "Deflektor", "TheBroom", "AllWeapons" };
		NPC_WeaponsAdvisor wa = Keeper<NPC_WeaponsAdvisor>(m, "NPC_WeaponsAdvisor", Map08WeaponsAdvisor, "map008_WeaponsAdvisor_Shurikens");
		wa.xmlWeaponsAdvisor = System.Array.ConvertAll(weapons, w => Text("map008_WeaponsAdvisor_" + w));
		Emoticon(wa);

		// The idols advisor's hints: the first idol (in the village), the second (by the lake), the others (in far
		// lands), all twenty found.
		NPC_IdolsAdvisor ia = Keeper<NPC_IdolsAdvisor>(m, "NPC_IdolsAdvisor", Map08IdolsAdvisor, "map008_IdolsAdvisor_Idol1");
		// Twenty-one entries: index 0 is Idol1, 1 is Idol2, 2 to 19 all use the shared "Idols"
		// dialog, and 20 is AllFound.
		ia.xmlIdolAdvise = new TextAsset[21];
		for (int i = 0; i < 21; i++)
			ia.xmlIdolAdvise[i] = Text("map008_IdolsAdvisor_" + (i == 0 ? "Idol1" : i == 1 ? "Idol2" : i < 20 ? "Idols" : "AllFound"));
		Emoticon(ia);
		// Idol number 1 makes this chest raise FOUND_IDOL_1.
		IdolChest(m, 1, Map08IdolChest, Ground);

		Keeper<NpcWithQuest>(m, "NPC_Villager", Map08Villager, "map008_Villager");
		// Kept persistent so a barrel that was recycled or blown up stays gone.
		m.Persistent(m.Place(Prefab("RadioBarrel"), Map08Barrel, FloorTop + 0.25f));
		m.Place(Items.Prefab("Recycler"), Map08Recycler, FloorTop + 0.4f);

		NPC_TPDoorKeeper tp = Keeper<NPC_TPDoorKeeper>(m, "NPC_TPDoorKeeper", Map08TPKeeper, "map008_TPDoorKeeper_Forbidden");
		tp.xmlTPDoorKeeper_Forbidden = MapScripts2.Said(tp);
		tp.xmlTPDoorKeeper_OpenDoor = Text("map008_TPDoorKeeper_OpenDoor");
		tp.xmlTPDoorKeeper_Cheers = Text("map008_TPDoorKeeper_Cheers");
		sc.teleportRoomDoor = Room(m, "TeleportRoomDoor", Map08TPDoor, Map08TPRoomDoor);
		Zone(m, "TeleportRoomZone", Map08TPRoomZone, QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM);
		// Paired with Map 11's teleport, which names Map08TeleportID back.
		World.Teleport(c, Map08TeleportID, "Map 11", Map11TeleportID, Global.eItemState.OPEN, Map08Teleport, Ground);

		NPC_TempleZoneKeeper temple = Keeper<NPC_TempleZoneKeeper>(m, "NPC_TempleZoneKeeper", Map08TempleKeeper, "map008_TempleZoneKeeper_Closed");
		temple.xmlTempleZoneKeeper_Closed = MapScripts2.Said(temple);
		temple.xmlTempleZoneKeeper_Open = Text("map008_TempleZoneKeeper_Open");

		// The radar's arrow to the next step: Manuel (at first, and with Gladys' parts all found), the way to the lake
		// (the workshop found; the Scuba-Go got), the teleport room's keeper (the Scuba-Go asked for), the mine's keeper
		// (the legendary weapon asked for), the temple zone's keeper (the legendary weapon got).
		GameObject markGO = m.Object("QuestAdvisorMark", Map08Manuel, Ground + 1f, -0.1f);
		QuestAdvisorMark mark = markGO.AddComponent<QuestAdvisorMark>();
		mark.mySpr = Build.SpriteOn(markGO, "QuestAdvisorMark");
		mark.myRenderer = markGO.GetComponent<Renderer>();
		mark.sprGradient = new Gradient();
		mark.gradientSpeed = 1f;
		// The order is the quest order the arrow steps through. Map08TransitEnter appears twice
		// (workshop found, then Scuba-Go got), so entries cannot be merged or removed without
		// shifting every later index.
		float[] steps = { Map08Manuel, Map08TransitEnter, Map08TPKeeper, Map08TransitEnter, Map08MineKeeper, Map08TempleKeeper };
		// Each step is an empty marker at the arrow's own height and depth, so moving between
		// steps changes only x.
		mark.stepPositions = System.Array.ConvertAll(steps, x => m.Object("QuestStep", x, Ground + 1f, -0.1f).transform);

		// The last argument, 27.8 - 29 = -1.2, puts an arriving character 1.2 west of the transit,
		// back inside the village.
		World.TransitPoint(c, Map08TransitID, "Map 09", Map09TransitID, Map08Transit, Ground, Map08TransitEnter - Map08Transit);
		// As above, 39.8 - 41 = -1.2 lands arrivals inside the mine, west of its transit.
		World.TransitPoint(c, Map08MineTransitID, "Map 15", Map15MineTransitID, Map08MineTransit, Ground, Map08MineTransitEnter - Map08MineTransit);
		Maps.AddParts("Map 08", m);
	}

	// ---- Map 09 (build index 16): the lake ----
	// Tiles 70 x 20, floor rows 0-7 (its top at y 3.0; a standing character's centre at y 3.35), walls tiles 0-1,
	// 48-51 and 68-69. West to east: the transit to Map 08, the start, the Scuba-Go's keeper and the door of its room
	// (closed until MAP09_OPEN_SCUBAGO_DOOR), the second golden idol's chest, the lake's keeper, the lake (tiles 23-42:
	// x 9.0-17.0, its bottom at y 0.2) with Gladys' six parts at its bottom. The Scuba-Go's room (tiles 52-67): its door
	// out, the Scuba-Go (quest MAP09_GET_SCUBAGO).
	public const float Map09FloorTop = 3f, Map09Ground = 3.35f, Map09Transit = 1f, Map09TransitEnter = 2.2f, Map09Start = 2.4f,
		Map09ScubaKeeper = 3.8f, Map09ScubaDoor = 5f, Map09IdolChest = 6.4f, Map09WaterKeeper = 8f, Map09Lake = 9f, Map09LakeBottom = 0.2f,
		Map09RoomDoor = 21.4f, Map09ScubaGo = 23.4f;
	public const int Map09TransitID = 91;

	[SceneBuilder("Map 09")]
	static void Map09() {
		MapScene m = Maps.Base<Map_09>(9, "MAP_NAME_09", 70, 20, Map09Start, Map09Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY_2);
		// Water spans rows 1-7 over tiles 23-42, while row 0 stays floor under the lake.
		m.Floor(0, 7).Wall(0, 1).Wall(48, 51).Wall(68, 69).Pool(23, 42, 1, 7, TileMapManager.eFluidType.WATER);
		Map_09 sc = (Map_09)m.control;
		GameObject c = m.container.gameObject;
		World.TransitPoint(c, Map09TransitID, "Map 08", Map08TransitID, Map09Transit, Map09Ground, Map09TransitEnter - Map09Transit);

		// Map 09's floor is higher, so its NPCs and doors are given Map09Ground instead of the
		// default Ground.
		NPC_WaterZoneKeeper water = Keeper<NPC_WaterZoneKeeper>(m, "NPC_WaterZoneKeeper", Map09WaterKeeper, "map009_WaterZoneKeeper_Closed", Map09Ground);
		water.xmlWaterZoneKeeper_Closed = MapScripts2.Said(water);
		water.xmlWaterZoneKeeper_ReqScubaGo = Text("map009_WaterZoneKeeper_ReqScubaGo");
		water.xmlWaterZoneKeeper_Open = Text("map009_WaterZoneKeeper_Open");
		for (int i = 0; i < 6; i++)
			m.Persistent(m.Place(Npcs.Prefab("ShipPart"), Map09Lake + 1.5f + i, Map09LakeBottom + 0.25f));

		NPC_ScubaGoKeeper scuba = Keeper<NPC_ScubaGoKeeper>(m, "NPC_ScubaGoKeeper", Map09ScubaKeeper, "map009_ScubaGoKeeper_Closed", Map09Ground);
		scuba.xmlScubaGoKeeper_Closed = MapScripts2.Said(scuba);
		scuba.xmlScubaGoKeeper_Open = Text("map009_ScubaGoKeeper_Open");
		scuba.xmlScubaGoKeeper_Collected = Text("map009_ScubaGoKeeper_Collected");
		sc.scubaGoDoor = Room(m, "ScubaGoDoor", Map09ScubaDoor, Map09RoomDoor, Map09Ground);
		// Persistent, so once the coupon is taken it does not come back.
		m.Persistent(m.Place(Npcs.Prefab("ScubaGoCoupon"), Map09ScubaGo, Map09Ground));
		IdolChest(m, 2, Map09IdolChest, Map09Ground);
		Maps.AddParts("Map 09", m);
	}

	// ---- Map 11 (build index 18): the caged friends and their keeper ----
	// Tiles 60 x 20, floor rows 0-3, walls tiles 0-1 and 58-59. West to east: the teleport to Map 08's teleport room,
	// the start, the child who asks for help (NPC_RescueChild), HueBot (x 12, facing west, HBMAPA11: Map_11 starts no
	// fight, so it wakes when the character comes within 4 of it, past the child, and rolls over x 9.5-12; its
	// death opens the cage by its ObjectActivator), the cage's door, the cage (a roof over tiles 40-52, its back wall
	// tiles 51-52) with the rescue zone (quest MAP11_RESCUE_GRAVONITES) and two gravonites.
	public const float Map11Teleport = 2.4f, Map11Start = 3.6f, Map11Child = 5.6f, Map11HueBot = 12f, Map11CageDoor = 15.8f,
		Map11RescueZone = 16.8f;
	public const int Map11TeleportID = 111, Map11HueBotID = 100;

	[SceneBuilder("Map 11")]
	static void Map11() {
		MapScene m = Maps.Base<Map_11>(11, "MAP_NAME_11", 60, 20, Map11Start, Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY_3);
		// The first block is the cage's roof (tiles 40-52, rows 10-11) and the second its back
		// wall (tiles 51-52, rows 4-9), leaving the west side to be closed by the cage door.
		m.Floor(0, 3).Wall(0, 1).Wall(58, 59).Block(40, 10, 52, 11).Block(51, 4, 52, 9);
		GameObject c = m.container.gameObject;
		World.Teleport(c, Map11TeleportID, "Map 08", Map08TeleportID, Global.eItemState.OPEN, Map11Teleport, Ground);

		NPC_RescueChild child = Keeper<NPC_RescueChild>(m, "NPC_RescueChild", Map11Child, "map011_RescueChild_part1");
		child.xmlRescueChild_part1 = MapScripts2.Said(child);
		child.xmlRescueChild_part2 = Text("map011_RescueChild_part2");

		SideDoor cage = MapScripts.SideDoor(m, "CageDoor", Map11CageDoor, FloorTop, 2.4f, Global.eItemState.CLOSED);
		HueBot bot = Bosses.HueBot(c, "HueBot", Map11HueBot, FloorTop + 1.1f, HueBot.eHueSequence.HBMAPA11_NORMAL, HueBot.eDirectionHuebot.LEFT, Map11HueBotID);
		// HueBot's ObjectActivator is given the cage door as the object to activate.
		bot.gameObject.AddComponent<ObjectActivator>().objects = new[] { cage.gameObject };
		GameObject zone = MapScripts2.Box(c, "RescueZone", Map11RescueZone, Ground, new Vector2(0.6f, 2f));
		// Kept persistent, together with usePersistentState below, so a finished rescue is not
		// asked for again.
		m.Persistent(zone);
		SimpleQuestNotifier qn = zone.AddComponent<SimpleQuestNotifier>();
		qn.questID = QuestsManager.eQuestID.MAP11_RESCUE_GRAVONITES;
		qn.objectTag = "GRAVONITES_FREE";
		qn.usePersistentState = true;
		for (int i = 0; i < 2; i++)
			MapScripts2.Npc<NPC_Gravonite>(c, "CagedGravonite" + (i + 1), Map11RescueZone + 1.2f + i, Ground, Npc.eNPCBehaviour.WAITING);
		Maps.AddParts("Map 11", m);
	}

	// ---- The other maps' parts ----

	// Map 02: the help sign by the ledge of the junk over the start (x 0.6-3.4, its top at y 3.4, out of a jump's
	// reach), where the jetpack is first needed.
	public const float Map02JetpackSign = 5f;

	[MapPart("Map 02")]
	static void JetpackSign(MapScene m) {
		m.Place(Prefab("HelpSign"), Map02JetpackSign, Ground);
	}

	// Map 15: the transit at its west side to the village's mine.
	public const float Map15MineTransit = 84.6f, Map15MineTransitEnter = 85.8f;
	public const int Map15MineTransitID = 152;

	[MapPart("Map 15")]
	static void Map15ToTheMine(MapScene m) {
		// 85.8 - 84.6 = +1.2 puts arrivals east of the transit, into Map 15.
		World.TransitPoint(m.container.gameObject, Map15MineTransitID, "Map 08", Map08MineTransitID, Map15MineTransit, Ground, Map15MineTransitEnter - Map15MineTransit);
	}

	// ---- Prefabs ----

	static GameObject Prefab(string name) { return Items.Registered("NPC_" + name); }

	// A help sign: walking by it shows its bubble with the text of its XML (help_jetpack: the jetpack's button).
	[PrefabBuilder("NPC_HelpSign")]
	static void HelpSign(GameObject go) {
		Build.SpriteOn(go, "HelpSign");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(1.2f, 2f);
		GameObject bubble = Build.Child(go, "Bubble", 0f, 1.2f, -0.05f);
		HelpSign sign = go.AddComponent<HelpSign>();
		sign.myBubbleSpr = bubble.AddComponent<tk2dSlicedSprite>();
		sign.myBubbleSpr.SetSprite("HelpSign_Bubble");
		bubble.AddComponent<MeshRenderer>();
		sign.myTextMesh = Build.Text(bubble, "Text", "", 0f, 0f, -0.01f);
		sign.XMLConversation = Resources.Load("HelpSigns/help_jetpack", typeof(TextAsset)) as TextAsset;
		// The bubble starts hidden, and HelpSign shows it when the character walks by.
		bubble.SetActive(false);
	}

	// A radioactive barrel: junk to recycle (carried with ACTION, thrown into the recycler: COLLECT_TRASH) that blows
	// up when shot enough (ExploQuestItem), in its turning aura (QuestItemAura: "Aura1" and "Aura2").
	[PrefabBuilder("NPC_RadioBarrel")]
	static void RadioBarrel(GameObject go) {
		go.layer = LayerMask.NameToLayer("MapObjects");
		// Needed for m.Persistent in Map 08 to keep the barrel's state.
		go.AddComponent<PersistentState>();
		tk2dSprite body = Build.Sprite(go, "Body", "RadioBarrel");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// Keeps the barrel upright while it is pushed, carried or thrown.
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		BoxCollider2D solid = go.AddComponent<BoxCollider2D>();
		solid.size = new Vector2(0.36f, 0.5f);
		Items.InteractTrigger(go, "QuestItem", 0.3f);
		// The solid box is given as PortableObject's normalCollider.
		go.AddComponent<PortableObject>().normalCollider = solid;
		go.AddComponent<MoveableObject>().maxVelocity = 4f;
		FluidCheckerObject fluid = go.AddComponent<FluidCheckerObject>();
		fluid.myRigidbody = rb;
		fluid.fluidDragScale = fluid.fluidGravityScale = 1f;
		Build.Hit(go);
		Build.Animation(go, ("RadioBarrelHit", 0.3f));
		GameObject aura = Build.Child(go, "Aura", 0f, 0f, 0.01f);
		Build.Sprite(aura, "Aura1", "QuestItemAura_1");
		Build.Sprite(aura, "Aura2", "QuestItemAura_2");
		aura.AddComponent<QuestItemAura>();
		ExploQuestItem barrel = go.AddComponent<ExploQuestItem>();
		barrel.myRenderer = body.GetComponent<Renderer>();
		// Health of 20 against a blast of 20 within 1.2 of it.
		barrel.health = 20f;
		barrel.explosionRange = 1.2f;
		barrel.explosionDamage = 20f;
		barrel.deliverSound = Build.Clip("Trash_Deliver");
		barrel.hitSound = Build.Clip("RadioBarrel_Hit", 0.2f);
		barrel.blowSound = Build.Clip("RadioBarrel_Blow");
		Build.Quest(go, QuestsManager.eQuestID.COLLECT_TRASH, "TRASH_ITEM");
	}

	// ---- Pieces ----

	// A dialog XML of Resources/Dialogs under its own name.
	static TextAsset Text(string name) { return MapScripts2.Xml(name, name); }

	// An NPC waiting on the floor (it turns to the character) that talks with ACTION, its first line that dialog.
	static T Keeper<T>(MapScene m, string name, float x, string dialog, float y = Ground) where T : Npc {
		// The same dialog is passed twice, so the NPC's first line and its starting dialog are one
		// XML.
		return MapScripts2.Talker<T>(m, name, x, y, dialog, dialog);
	}

	// The "?" over an advisor's head (NPC_WeaponsAdvisor and NPC_IdolsAdvisor show it when they start).
	static void Emoticon(Npc npc) {
		Build.Sprite(npc.gameObject, "Emoticon", "Emoticons/Question", 0f, 0.6f, -0.01f);
	}

	// A zone (a trigger box 1 x 2 on the floor) that raises a quest event the first time the character walks in.
	static void Zone(MapScene m, string name, float x, QuestsManager.eEventID eventID) {
		MapScripts2.Box(m.container.gameObject, name, x, Ground, new Vector2(1f, 2f)).AddComponent<EventNotifier>().eventID = eventID;
	}

	// A walled room's pair of doors: the door at x (closed, it remembers being opened), which leads to the room's own
	// door at roomX (open: the way back out). Returns the closed one.
	static Door Room(MapScene m, string name, float x, float roomX, float y = Ground) {
		GameObject c = m.container.gameObject;
		Door door = World.Door(c, name, 0, x, y);
		door.currentState = Global.eItemState.CLOSED;
		m.Persistent(door.gameObject, false);
		// Walking through the closed outer door leads to the room's own "_Out" door, which has no
		// state set here and is the way back.
		World.Link(door, World.Door(c, name + "_Out", 0, roomX, y));
		return door;
	}

	// A golden idol in an alien chest that opens as the character comes near: the idol shows, and its deliver item
	// rises from it and raises FOUND_IDOL_<n> (the idols advisor's next hint); the idol itself counts when picked up.
	static void IdolChest(MapScene m, int idol, float x, float y) {
		GameObject chest = m.Object("IdolChest" + idol, x, y);
		m.Persistent(chest, false);
		Build.SpriteOn(chest, "AlienChest");
		Build.Animation(chest, ("AlienChest_open", 0.5f));
		GameObject content = Build.Child(chest, "Content", 0f, 0.3f, -0.01f);
		// The idol sits under the chest's Content child, 0.3 above the chest.
		GameObject idolGO = Object.Instantiate(Items.Prefab("GoldenIdol"), content.transform);
		idolGO.name = "Item_GoldenIdol";
		m.Persistent(idolGO, false);
		GameObject deliverGO = Build.Child(idolGO, "Idol_Gold_Deliver_Item");
		Build.SpriteOn(deliverGO, "GoldenIdol");
		Idol_Gold_Deliver_Item deliver = deliverGO.AddComponent<Idol_Gold_Deliver_Item>();
		deliver.collectFX = FXManager.eFXType.STAR_20_MEDIUM;
		deliver.spawnSound = Build.Clip("Idol_Spawn");
		deliver.collectSound = Build.Clip("Idol_Deliver");
		deliver.moveTime = 1f;
		deliver.myEventNotifier = deliverGO.AddComponent<EventNotifier>();
		// Relies on the FOUND_IDOL_n events being consecutive: idol 2 gives FOUND_IDOL_1 + 1,
		// which is FOUND_IDOL_2.
		deliver.myEventNotifier.eventID = QuestsManager.eEventID.FOUND_IDOL_1 + (idol - 1);
		chest.AddComponent<AlienChest>().openSound = Build.Clip("AlienChest_Open");
	}
}
