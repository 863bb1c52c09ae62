// The world's travel, save points and shop: the slots of the Shop prefab (a slot per weapon and per gear type with
// its info card and its equip and upgrade buttons, the equipped slots, the pad navigation between them, the shop
// tutorial's signs), and the scenes "Map 02" and "Map 03" (Map_02 and Map_03 run in them, on Maps.Base) joined by a
// map transit and a pair of teleports, with a shop machine, save points and a pair of linked doors. The map scripts'
// job adds to these maps with [MapPart("Map 02")] / [MapPart("Map 03")].
using UnityEngine;

public static class World {
	// ---- The shop's slots (called by Prefabs.Shop) ----
	public static void ShopSlots(ShopManager shop) {
		GameObject go = shop.gameObject;
		float step = ShopManager.SLOT_HEIGHT + 2 * ShopManager.SLOT_MARGIN;

		int weapons = (int)BaseWeapon.eWeaponType.NONE;
		shop.weaponSlots = new ShopWeaponSlot[weapons];
		for (int i = 0; i < weapons; i++) {
			ShopWeaponSlot slot = Slot<ShopWeaponSlot>(shop.weaponScrollArea, "WeaponSlot", i, step);
			GameObject s = slot.gameObject;
			slot.infoCard = WeaponCard(s);
			slot.equipButton = Button<EquipWeaponButton>(s, "EquipButton", UIItem.eUIItemType.WEAPON_EQUIP_BTN, i, -1f);
			slot.upgradeButton = Button<UpgradeWeaponButton>(s, "UpgradeButton", UIItem.eUIItemType.WEAPON_UPGRADE_BTN, i, 1f);
			UpgradeTexts(slot.upgradeButton, out slot.upgradeButton.txtPrice, out slot.upgradeButton.txtUpgrade);
			shop.weaponSlots[i] = slot;
		}

		int gears = (int)BaseGear.eGearType.NONE;
		shop.gearSlots = new ShopGearSlot[gears];
		for (int i = 0; i < gears; i++) {
			ShopGearSlot slot = Slot<ShopGearSlot>(shop.gearScrollArea, "GearSlot", i, step);
			GameObject s = slot.gameObject;
			GearInfoCard card = Build.Child(s, "InfoCard").AddComponent<GearInfoCard>();
			card.mainDisplay = Build.SpriteOn(card.gameObject, "InfoCard/off");
			card.gearIcon = Build.Sprite(card.gameObject, "Icon", "");
			card.txtGearName = Build.Text(card.gameObject, "TxtName", "", 0f, 0.3f);
			card.txtGearLevel = Build.Text(card.gameObject, "TxtLevel", "", 0f, -0.3f);
			slot.infoCard = card;
			slot.equipButton = Button<EquipGearButton>(s, "EquipButton", UIItem.eUIItemType.GEAR_EQUIP_BTN, i, -1f);
			slot.upgradeButton = Button<UpgradeGearButton>(s, "UpgradeButton", UIItem.eUIItemType.GEAR_UPGRADE_BTN, i, 1f);
			UpgradeTexts(slot.upgradeButton, out slot.upgradeButton.txtPrice, out slot.upgradeButton.txtUpgrade);
			shop.gearSlots[i] = slot;
		}

		shop.equippedWeaponsSlots = new ShopEquippedWeaponSlot[2];
		for (int n = 0; n < 2; n++) {
			GameObject e = Build.Child(go, "EquippedWeaponSlot" + n, -0.6f + 1.2f * n, 2f);
			ShopEquippedWeaponSlot es = e.AddComponent<ShopEquippedWeaponSlot>();
			es.tkUIItem = e.AddComponent<tk2dUIItem>();
			es.uiItem = Item(e, n == 0 ? UIItem.eUIItemType.EQUIPPED_SLOT_0 : UIItem.eUIItemType.EQUIPPED_SLOT_1, n);
			es.infoCard = WeaponCard(e);
			Build.Sprite(e, "FocusGraphic", "Slot_Focus");
			shop.equippedWeaponsSlots[n] = es;
		}

		shop.equippedGearSlots = new ShopEquippedGearSlot[6];
		for (int n = 0; n < 6; n++) {
			GameObject e = Build.Child(go, "EquippedGearSlot" + n, -1.25f + 0.5f * n, 0.8f);
			ShopEquippedGearSlot es = e.AddComponent<ShopEquippedGearSlot>();
			es.tkUIItem = e.AddComponent<tk2dUIItem>();
			es.uiItem = Item(e, UIItem.eUIItemType.EQUIPPED_GEAR_SLOT, n);
			es.iconSpr = Build.Sprite(e, "Icon", "");
			Build.Sprite(e, "FocusGraphic", "Slot_Focus");
			shop.equippedGearSlots[n] = es;
		}

		// The pad's ways between the items (ShopManager.ManageInput leads from the equipped slots to the columns).
		Column(System.Array.ConvertAll(shop.weaponSlots, w => w.equipButton.uiItem), System.Array.ConvertAll(shop.weaponSlots, w => w.upgradeButton.uiItem));
		foreach (ShopWeaponSlot w in shop.weaponSlots) w.upgradeButton.uiItem.navigationInfo.rightItem = shop.equippedWeaponsSlots[0].uiItem;
		Column(System.Array.ConvertAll(shop.gearSlots, g => g.equipButton.uiItem), System.Array.ConvertAll(shop.gearSlots, g => g.upgradeButton.uiItem));
		foreach (ShopGearSlot g in shop.gearSlots) g.equipButton.uiItem.navigationInfo.leftItem = shop.equippedWeaponsSlots[1].uiItem;
		shop.equippedWeaponsSlots[0].uiItem.navigationInfo.rightItem = shop.equippedWeaponsSlots[1].uiItem;
		shop.equippedWeaponsSlots[1].uiItem.navigationInfo.leftItem = shop.equippedWeaponsSlots[0].uiItem;
		for (int n = 0; n < 6; n++) {
			UIItem g = shop.equippedGearSlots[n].uiItem;
			g.navigationInfo.upItem = shop.equippedWeaponsSlots[n < 3 ? 0 : 1].uiItem;
			if (n > 0) g.navigationInfo.leftItem = shop.equippedGearSlots[n - 1].uiItem;
			if (n < 5) g.navigationInfo.rightItem = shop.equippedGearSlots[n + 1].uiItem;
		}

		ShopTutorial tutorial = go.AddComponent<ShopTutorial>();
		tutorial.signStep1 = Sign(go, "SignStep1", -3f);
		tutorial.signExit = Sign(go, "SignExit", -3.5f);
	}

	// A slot of a scroll area's column: the index-th, a step down from the one before.
	static T Slot<T>(tk2dUIScrollableArea area, string name, int index, float step) where T : ShopBaseSlot {
		T slot = Build.Child(area.gameObject, name + index, 0f, -index * step).AddComponent<T>();
		slot.slotIndex = index;
		return slot;
	}

	// The price and the "UPGRADE" texts of an upgrade button.
	static void UpgradeTexts(BaseButton button, out tk2dTextMesh price, out tk2dTextMesh upgrade) {
		price = Build.Text(button.gameObject, "TxtPrice", "", 0f, -0.2f);
		upgrade = Build.Text(button.gameObject, "TxtUpgrade", "", 0f, 0.2f);
	}

	// A column of slots on the pad: across each slot between its equip and upgrade buttons, up and down the column.
	static void Column(UIItem[] equip, UIItem[] upgrade) {
		for (int i = 0; i < equip.Length; i++) {
			equip[i].navigationInfo.rightItem = upgrade[i];
			upgrade[i].navigationInfo.leftItem = equip[i];
			if (i > 0) {
				equip[i].navigationInfo.upItem = equip[i - 1];
				upgrade[i].navigationInfo.upItem = upgrade[i - 1];
			}
			if (i < equip.Length - 1) {
				equip[i].navigationInfo.downItem = equip[i + 1];
				upgrade[i].navigationInfo.downItem = upgrade[i + 1];
			}
		}
	}

	static WeaponInfoCard WeaponCard(GameObject parent) {
		WeaponInfoCard card = Build.Child(parent, "InfoCard").AddComponent<WeaponInfoCard>();
		card.mainDisplay = Build.SpriteOn(card.gameObject, "InfoCard/off");
		card.weaponIcon = Build.Sprite(card.gameObject, "Icon", "");
		card.txtWeaponName = Build.Text(card.gameObject, "TxtName", "", 0f, 0.3f);
		card.txtWeaponLevel = Build.Text(card.gameObject, "TxtLevel", "", 0f, -0.3f);
		return card;
	}

	// A shop button: its UI items, its graphic "BtnGraphic" with the "FocusGraphic" that BaseButton.Awake looks for.
	static T Button<T>(GameObject parent, string name, UIItem.eUIItemType type, int index, float x) where T : BaseButton {
		GameObject b = Build.Child(parent, name, x, 0f);
		T button = b.AddComponent<T>();
		button.tkUIItem = b.AddComponent<tk2dUIItem>();
		button.uiItem = Item(b, type, index);
		button.bodySpr = Build.Sprite(b, "BtnGraphic", "UpgradeButton/off");
		Build.Sprite(button.bodySpr.gameObject, "FocusGraphic", "Button_Focus");
		return button;
	}

	static UIItem Item(GameObject go, UIItem.eUIItemType type, int index) {
		UIItem item = go.AddComponent<UIItem>();
		item.uiItemInfo = new UIItem.UIItemInfo { type = type, index = index };
		item.navigationInfo = new UIItem.ShopNavigationInfo();
		return item;
	}

	// A tutorial sign: its text in "TextBox/Text" (ShopTutorial translates it), hidden until the tutorial shows it.
	static GameObject Sign(GameObject parent, string name, float y) {
		GameObject sign = Build.Child(parent, name, 0f, y);
		Build.Text(Build.Child(sign, "TextBox"), "Text");
		sign.SetActive(false);
		return sign;
	}

	// ---- Map 02 (build index 9, Map_02): Junk Valley ----
	// Tiles 60 x 20: floor rows 0-3 (top at y 1.4), walls x 0-1 and 58-59, and a wall x 30-31 that splits the map in
	// two, passed only by the doors. West half: the transit to Map 01 at the west side (x 1), closed while the map
	// holds junk (MapTransit_Checker; walking into it, Map_02 says to recycle everything), the junk and a recycler up
	// on a ledge over the start (tiles 2-8, row 8: x 0.6-3.4, its top at y 3.4), the start, the save point, the
	// power-up dialog's place (gone once Gladys is destroyed), the shop machine, the teleport (closed until Map 08's
	// teleport room is found), door A; east half: door B and the transit to Map 03 at the east side.
	public const float Ground = 1.75f;   // a standing character's centre on the maps' floor
	public const float Map02WestTransit = 1f, Map02Start = 2.4f, Map02SavePoint = 4f, Map02Shop = 6f, Map02Teleport = 8f, Map02DoorA = 10.8f,
		Map02DoorB = 13.6f, Map02Transit = 22.6f, Map02TransitEnter = 21.4f;
	public const int Map02SavePointID = 201, Map02TransitID = 21, Map02TeleportID = 22, Map02WestTransitID = 23;

	[SceneBuilder("Map 02")]
	static void Map02() {
		MapScene m = Maps.Base<Map_02>(2, "MAP_NAME_02", 60, 20, Map02Start, Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(58, 59).Wall(30, 31);
		GameObject c = m.container.gameObject;
		Map_02 sc = (Map_02)m.control;
		SavePoint(c, Map02SavePointID, Map02SavePoint, Ground);
		ShopMachine(c, Map02Shop, Ground);
		sc.teleport = Teleport(c, Map02TeleportID, "Map 03", Map03TeleportID, Global.eItemState.CLOSED, Map02Teleport, Ground);
		sc.dialogPowerUp = Build.Child(c, "DialogPowerUp", 4f, 3f);
		Link(Door(c, "DoorA", 0, Map02DoorA, Ground), Door(c, "DoorB", 0, Map02DoorB, Ground));
		TransitPoint(c, Map02TransitID, "Map 03", Map03TransitID, Map02Transit, Ground, Map02TransitEnter - Map02Transit);

		MapTransitPoint west = TransitPoint(c, Map02WestTransitID, "Map 01", Maps.Map01TransitID, Map02WestTransit, Ground, 1.2f);
		west.currentState = Global.eItemState.CLOSED;
		m.Persistent(west.gameObject, false);
		west.gameObject.AddComponent<MapTransit_Checker>().myTransitPoint = west;
		m.Platform(2, 8, 7);
		m.Persistent(m.Place(Items.Prefab("Trash"), 1.4f, 3.6f));
		m.Place(Items.Prefab("Recycler"), 2.6f, 3.8f);
		Maps.AddParts("Map 02", m);
	}

	// ---- Map 03 (build index 10, Map_03): Monkey Cage ----
	// Tiles 190 x 44. Below (x 0-16): floor rows 0-3, walls tiles 0-1 and 38-39; the transit back to Map 02 at the west
	// side, a save point, an open teleport to Map 02's teleport, and door C, linked to door D up on the cage's ledge.
	// The ledge (tiles 120-189, floor rows 24-27: its top at y 11.0, a standing character's centre at y 11.35; walls
	// tiles 120-121 and 188-189), west to east: door D, the WC that the character pushes into the recycler (delivered:
	// QUEST_ITEM_COLLECTED "WC", Willy's line), the mine launcher (its trigger: MINE_LAUNCHER_COLLECTED, Willy's
	// line), the trigger of START_HUEBOT_FIGHT (the camera goes to (61, 12.6), whose arrival wakes HueBot), HueBot
	// (its death opens the cage's door), the cage's lock (stepping in completes MAP03_FREE_ASTROMONKEY; it goes with
	// the cage's bars), Astromonkey rattling the bars (running at them), and the node where, let out, he stops, looks
	// back (END_FREE_MONKEY: "07_WTF") and runs off.
	public const float Map03Start = 3f, Map03Transit = 1f, Map03TransitEnter = 2.2f, Map03SavePoint = 5f, Map03Teleport = 8f,
		Map03DoorC = 12f, Map03LedgeTop = 11f, Map03LedgeGround = 11.35f, Map03DoorD = 50f, Map03WC = 51.2f, Map03Recycler = 52.4f,
		Map03MineLauncher = 54.4f, Map03FightTrigger = 56.4f, Map03HueBot = 62.4f, Map03CameraX = 61f, Map03CageDoor = 66f,
		Map03CageLock = 66.6f, Map03Astromonkey = 68.4f, Map03CageBars = 69f, Map03MonkeyStop = 70.2f;
	public const int Map03TransitID = 31, Map03TeleportID = 32, Map03SavePointID = 301, Map03HueBotID = 100;

	[SceneBuilder("Map 03")]
	static void Map03() {
		MapScene m = Maps.Base<Map_03>(3, "MAP_NAME_03", 190, 44, Map03Start, Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Block(0, 0, 39, 3, Maps.TILE_ROCK).Block(0, 0, 1, 19, Maps.TILE_ROCK).Block(38, 0, 39, 19, Maps.TILE_ROCK);
		m.Block(120, 24, 189, 27, Maps.TILE_ROCK).Block(120, 24, 121, 43, Maps.TILE_ROCK).Block(188, 24, 189, 43, Maps.TILE_ROCK);
		GameObject c = m.container.gameObject;
		Map_03 sc = (Map_03)m.control;
		TransitPoint(c, Map03TransitID, "Map 02", Map02TransitID, Map03Transit, Ground, Map03TransitEnter - Map03Transit);
		SavePoint(c, Map03SavePointID, Map03SavePoint, Ground);
		Teleport(c, Map03TeleportID, "Map 02", Map02TeleportID, Global.eItemState.OPEN, Map03Teleport, Ground);
		Link(Door(c, "DoorC", 0, Map03DoorC, Ground), Door(c, "DoorD", 0, Map03DoorD, Map03LedgeGround));

		// The WC (junk: the recycler takes it), the mine launcher and their lines.
		GameObject wc = m.Place(Items.Prefab("Trash"), Map03WC, Map03LedgeTop + 0.2f);
		wc.name = "WC";
		m.Persistent(wc);
		m.Place(Items.Prefab("Recycler"), Map03Recycler, Map03LedgeTop + 0.4f);
		GameObject launcher = m.Place(Items.Prefab("WeaponCoupon"), Map03MineLauncher, Map03LedgeGround);
		m.Persistent(launcher);
		ShopCoupon coupon = launcher.GetComponent<ShopCoupon>();
		coupon.itemInfo.weaponType = BaseWeapon.eWeaponType.MINE_LAUNCHER;
		coupon.itemName = "MINE LAUNCHER";
		m.Persistent(MapScripts.EventTrigger(c, "MINE_LAUNCHER_COLLECTED", Map03MineLauncher, Map03LedgeGround).gameObject);
		foreach (string d in new[] { "01_Get Mine Launcher", "05_WC_Delivery", "07_WTF" })
			m.Dialog(d, "Dialogs/" + d);

		// HueBot, the cage's keeper.
		MapScripts.Sequence(m, "START_HUEBOT_FIGHT", Map03FightTrigger, Map03LedgeGround);
		HueBot bot = Bosses.HueBot(c, "HueBot", Map03HueBot, Map03LedgeTop + 1.1f, HueBot.eHueSequence.HBMAPA06_NORMAL, HueBot.eDirectionHuebot.LEFT, Map03HueBotID);
		sc.huebot = bot.gameObject;
		SideDoor cageDoor = MapScripts.SideDoor(m, "CageDoor", Map03CageDoor, Map03LedgeTop, 2.4f, Global.eItemState.CLOSED);
		bot.gameObject.AddComponent<ObjectActivator>().objects = new[] { cageDoor.gameObject };

		// The cage: its lock (the quest's trigger, with the bars), Astromonkey at the bars, his way out.
		GameObject cageLock = m.Object("CageLock", Map03CageLock, Map03LedgeGround);
		BoxCollider2D zone = cageLock.AddComponent<BoxCollider2D>();
		zone.isTrigger = true;
		zone.size = new Vector2(0.6f, 2f);
		m.Persistent(cageLock);
		SimpleQuestNotifier freed = cageLock.AddComponent<SimpleQuestNotifier>();
		freed.questID = QuestsManager.eQuestID.MAP03_FREE_ASTROMONKEY;
		freed.objectTag = "ASTROMONKEY_FREE";
		freed.usePersistentState = true;
		GameObject bars = Build.Child(cageLock, "Bars", Map03CageBars - Map03CageLock, Map03LedgeTop + 1.2f - Map03LedgeGround);
		bars.layer = LayerMask.NameToLayer("MapObjects");
		Build.SpriteOn(bars, "Cage_Bars");
		bars.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 2.4f);

		Astromonkey_map03 monkey = Bosses.NpcBody<Astromonkey_map03>(c, "Astromonkey", Map03Astromonkey, Map03LedgeTop + 0.45f);
		monkey.currentState = Npc.eState.ACTIVE;
		sc.astromonkey = monkey;
		const Global.eDirection L = Global.eDirection.LEFT, R = Global.eDirection.RIGHT;
		MapScripts.Node(c, "AI_AstromonkeyCaged", Map03Astromonkey, true, true, 0.6f, Map03LedgeGround, MapScripts.Act(AINode.eActionType.RUN, R, 999f));
		MapScripts.Node(c, "AI_AstromonkeyFree", Map03MonkeyStop, true, true, 0.6f, Map03LedgeGround,
			MapScripts.Act(AINode.eActionType.STAND, L, 1.5f), MapScripts.Act(AINode.eActionType.SCENE_EVENT, L, 0f, "END_FREE_MONKEY"),
			MapScripts.Act(AINode.eActionType.RUN, R, 3f), MapScripts.Act(AINode.eActionType.REMOVE, R));
		Maps.AddParts("Map 03", m);
	}

	// ---- The world's interactables (children of a map's SceneContainer, so that a map transit clears them) ----
	// Everything the character uses with ACTION is found by SpecialActionsManager's overlap on "InteractItems".
	static GameObject Interactable(GameObject parent, string name, string tag, float x, float y) {
		GameObject go = Build.Child(parent, name, x, y);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("InteractItems");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.6f, 0.8f);
		box.isTrigger = true;
		return go;
	}

	// The shop machine: ACTION at it opens the shop.
	public static ShopMachine ShopMachine(GameObject parent, float x, float y) {
		GameObject go = Interactable(parent, "ShopMachine", "ShopMachine", x, y);
		Build.SpriteOn(go, "ShopMachine");
		return go.AddComponent<ShopMachine>();
	}

	// A save point: ACTION at it saves the game; a loaded game starts on it.
	public static SavegamePoint SavePoint(GameObject parent, int pointID, float x, float y) {
		GameObject go = Interactable(parent, "SavegamePoint" + pointID, "SavegamePoint", x, y);
		Build.SpriteOn(go, "SavegamePoint");
		Build.Animation(go, ("SavegamePoint_idle", 1f), ("SavegamePoint_saved", 1.5f), ("SavegamePoint_respawn", 1f));
		SavegamePoint sp = go.AddComponent<SavegamePoint>();
		sp.savegamePointData.pointID = pointID;
		sp.savedSound = Build.Clip("SavegamePoint_Saved");
		return sp;
	}

	// A door (open): ACTION at it takes the character to its linked door, in the zone of that door.
	public static Door Door(GameObject parent, string name, int zone, float x, float y) {
		GameObject go = Interactable(parent, name, "Door", x, y);
		Build.SpriteOn(go, "Door");
		Build.Sprite(go, "Bars", "Door_Bars", 0f, 0f, -0.01f);
		Build.Child(go, "OpenPosition", 0f, 0.8f);
		Door door = go.AddComponent<Door>();
		door.currentState = Global.eItemState.OPEN;
		door.activateSound = Build.Clip("Door_Activate");
		door.mapZoneID = zone;
		return door;
	}

	public static void Link(Door a, Door b) {
		a.linkedDoor = b.gameObject;
		b.linkedDoor = a.gameObject;
	}

	static MapTransit.MapTransitData Transit(int id, string map, int zone = 0, Global.eDirection look = Global.eDirection.NONE) {
		return new MapTransit.MapTransitData { transitID = id, mapName = map, mapZoneID = zone, lookDirection = look };
	}

	// A map transit point at a map's side (y: the centre of a character standing there): walking into it loads the
	// destination map, where the character stands at the enter point of the transit with the destination's id
	// (enterX: the enter point's offset, towards the inside of the map, clear of the trigger).
	public static MapTransitPoint TransitPoint(GameObject parent, int id, string toMap, int toId, float x, float y, float enterX) {
		GameObject go = Build.Child(parent, "MapTransitPoint" + id, x, y);
		go.layer = LayerMask.NameToLayer("Ignore Raycast");   // a sensor that only looks for the character: shots pass it
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.5f, 2f);
		box.isTrigger = true;
		Build.Sprite(go, "Aura", "TransitPoint_Aura");
		Build.Sprite(go, "Arrow", "TransitPoint_Arrow", 0f, 0f, -0.01f);
		Build.Sprite(go, "Forbidden", "TransitPoint_Forbidden", 0f, 0f, -0.01f);
		Build.Child(go, "EnterPoint", enterX, 0f);
		MapTransitPoint tp = go.AddComponent<MapTransitPoint>();
		tp.currentState = Global.eItemState.OPEN;
		tp.localInfo = Transit(id, null);
		tp.destinationInfo = Transit(toId, toMap);
		tp.openColor = Color.white;
		tp.closedColor = Color.red;
		tp.forbiddenColor = new Gradient();
		return tp;
	}

	// A teleport: ACTION at it (when open) takes the character to the teleport with the destination's id. Its vortex
	// turns (two twirls), its stones hover about it.
	public static Teleport Teleport(GameObject parent, int id, string toMap, int toId, Global.eItemState state, float x, float y) {
		GameObject go = Build.Child(parent, "Teleport" + id, x, y);
		go.tag = "Teleport";
		go.layer = LayerMask.NameToLayer("InteractItems");
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = 0.4f;
		circle.isTrigger = true;
		GameObject vortex = Build.Sprite(go, "Vortex", "Teleport_Vortex", 0f, 0f, -0.01f).gameObject;   // shown while open
		Build.Sprite(vortex, "Twirl1", "Teleport_Twirl1");
		Build.Sprite(vortex, "Twirl2", "Teleport_Twirl2");
		vortex.AddComponent<TeleportVortex>();
		for (int i = 0; i < 2; i++) Build.Sprite(go, "Stone" + i, "Teleport_Stone", i == 0 ? -0.5f : 0.5f, 0.5f, 0.01f).gameObject.AddComponent<TeleportStone>();
		Build.Child(go, "EnterPoint", 0f, 0f);
		Teleport t = go.AddComponent<Teleport>();
		t.currentState = state;
		t.localInfo = Transit(id, null, 0, Global.eDirection.FRONT);
		t.destinationInfo = Transit(toId, toMap);
		t.quickNote = Build.Text(go, "QuickNote", "OUT OF ORDER", 0f, 0.8f).gameObject;
		return t;
	}
}
