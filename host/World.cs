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
			GameObject s = Build.Child(shop.weaponScrollArea.gameObject, "WeaponSlot" + i, 0f, -i * step);
			ShopWeaponSlot slot = s.AddComponent<ShopWeaponSlot>();
			slot.slotIndex = i;
			slot.infoCard = WeaponCard(s);
			slot.equipButton = Button<EquipWeaponButton>(s, "EquipButton", UIItem.eUIItemType.WEAPON_EQUIP_BTN, i, -1f);
			slot.upgradeButton = Button<UpgradeWeaponButton>(s, "UpgradeButton", UIItem.eUIItemType.WEAPON_UPGRADE_BTN, i, 1f);
			slot.upgradeButton.txtPrice = Build.Text(slot.upgradeButton.gameObject, "TxtPrice", "", 0f, -0.2f);
			slot.upgradeButton.txtUpgrade = Build.Text(slot.upgradeButton.gameObject, "TxtUpgrade", "", 0f, 0.2f);
			shop.weaponSlots[i] = slot;
		}

		int gears = (int)BaseGear.eGearType.NONE;
		shop.gearSlots = new ShopGearSlot[gears];
		for (int i = 0; i < gears; i++) {
			GameObject s = Build.Child(shop.gearScrollArea.gameObject, "GearSlot" + i, 0f, -i * step);
			ShopGearSlot slot = s.AddComponent<ShopGearSlot>();
			slot.slotIndex = i;
			GearInfoCard card = Build.Child(s, "InfoCard").AddComponent<GearInfoCard>();
			card.mainDisplay = Build.SpriteOn(card.gameObject, "InfoCard/off");
			card.gearIcon = Build.Sprite(card.gameObject, "Icon", "");
			card.txtGearName = Build.Text(card.gameObject, "TxtName", "", 0f, 0.3f);
			card.txtGearLevel = Build.Text(card.gameObject, "TxtLevel", "", 0f, -0.3f);
			slot.infoCard = card;
			slot.equipButton = Button<EquipGearButton>(s, "EquipButton", UIItem.eUIItemType.GEAR_EQUIP_BTN, i, -1f);
			slot.upgradeButton = Button<UpgradeGearButton>(s, "UpgradeButton", UIItem.eUIItemType.GEAR_UPGRADE_BTN, i, 1f);
			slot.upgradeButton.txtPrice = Build.Text(slot.upgradeButton.gameObject, "TxtPrice", "", 0f, -0.2f);
			slot.upgradeButton.txtUpgrade = Build.Text(slot.upgradeButton.gameObject, "TxtUpgrade", "", 0f, 0.2f);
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
		for (int i = 0; i < weapons; i++) {
			UIItem eq = shop.weaponSlots[i].equipButton.uiItem, up = shop.weaponSlots[i].upgradeButton.uiItem;
			eq.navigationInfo.rightItem = up;
			up.navigationInfo.leftItem = eq;
			up.navigationInfo.rightItem = shop.equippedWeaponsSlots[0].uiItem;
			if (i > 0) {
				eq.navigationInfo.upItem = shop.weaponSlots[i - 1].equipButton.uiItem;
				up.navigationInfo.upItem = shop.weaponSlots[i - 1].upgradeButton.uiItem;
			}
			if (i < weapons - 1) {
				eq.navigationInfo.downItem = shop.weaponSlots[i + 1].equipButton.uiItem;
				up.navigationInfo.downItem = shop.weaponSlots[i + 1].upgradeButton.uiItem;
			}
		}
		for (int i = 0; i < gears; i++) {
			UIItem eq = shop.gearSlots[i].equipButton.uiItem, up = shop.gearSlots[i].upgradeButton.uiItem;
			eq.navigationInfo.leftItem = shop.equippedWeaponsSlots[1].uiItem;
			eq.navigationInfo.rightItem = up;
			up.navigationInfo.leftItem = eq;
			if (i > 0) {
				eq.navigationInfo.upItem = shop.gearSlots[i - 1].equipButton.uiItem;
				up.navigationInfo.upItem = shop.gearSlots[i - 1].upgradeButton.uiItem;
			}
			if (i < gears - 1) {
				eq.navigationInfo.downItem = shop.gearSlots[i + 1].equipButton.uiItem;
				up.navigationInfo.downItem = shop.gearSlots[i + 1].upgradeButton.uiItem;
			}
		}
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
	// two, passed only by the doors. West half: the start, the save point, the shop machine, the teleport (closed
	// until Map 08's teleport room is found), door A; east half: door B and the transit to Map 03 at the east side.
	public const float Ground = 1.75f;   // a standing character's centre on the maps' floor
	public const float Map02Start = 2.4f, Map02SavePoint = 4f, Map02Shop = 6f, Map02Teleport = 8f, Map02DoorA = 10.8f,
		Map02DoorB = 13.6f, Map02Transit = 22.6f, Map02TransitEnter = 21.4f;
	public const int Map02SavePointID = 201, Map02TransitID = 21, Map02TeleportID = 22;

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
		Maps.AddParts("Map 02", m);
	}

	// ---- Map 03 (build index 10, Map_03): Monkey Cage ----
	// Tiles 40 x 20: floor rows 0-3, walls x 0-1 and 38-39; the transit back to Map 02 at the west side, a save point
	// and an open teleport to Map 02's teleport. (Astromonkey and HueBot, which Map_03's sequences use, are the
	// map scripts' and bosses' part.)
	public const float Map03Start = 3f, Map03Transit = 1f, Map03TransitEnter = 2.2f, Map03SavePoint = 5f, Map03Teleport = 8f;
	public const int Map03TransitID = 31, Map03TeleportID = 32, Map03SavePointID = 301;

	[SceneBuilder("Map 03")]
	static void Map03() {
		MapScene m = Maps.Base<Map_03>(3, "MAP_NAME_03", 40, 20, Map03Start, Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(38, 39);
		GameObject c = m.container.gameObject;
		TransitPoint(c, Map03TransitID, "Map 02", Map02TransitID, Map03Transit, Ground, Map03TransitEnter - Map03Transit);
		SavePoint(c, Map03SavePointID, Map03SavePoint, Ground);
		Teleport(c, Map03TeleportID, "Map 02", Map02TeleportID, Global.eItemState.OPEN, Map03Teleport, Ground);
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

	// A teleport: ACTION at it (when open) takes the character to the teleport with the destination's id.
	public static Teleport Teleport(GameObject parent, int id, string toMap, int toId, Global.eItemState state, float x, float y) {
		GameObject go = Build.Child(parent, "Teleport" + id, x, y);
		go.tag = "Teleport";
		go.layer = LayerMask.NameToLayer("InteractItems");
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = 0.4f;
		circle.isTrigger = true;
		Build.Sprite(go, "Vortex", "Teleport_Vortex", 0f, 0f, -0.01f);
		Build.Child(go, "EnterPoint", 0f, 0f);
		Teleport t = go.AddComponent<Teleport>();
		t.currentState = state;
		t.localInfo = Transit(id, null, 0, Global.eDirection.FRONT);
		t.destinationInfo = Transit(toId, toMap);
		t.quickNote = Build.Text(go, "QuickNote", "OUT OF ORDER", 0f, 0.8f).gameObject;
		return t;
	}
}
