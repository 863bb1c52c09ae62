// The map scenes (the engine's part): the roots that every map scene of the game holds, as its scripts look them
// up, built in code -- "LevelManager" (LevelManager + the map's SceneControl), "TileMap" (tk2dTileMap +
// TileMapManager: layers, zones, fluids), "TileMap Render Data", "DialogsManager", "GeneratorsManager", "Info",
// "SceneContainer" (with its Animation) and "WillyStartPoint" -- and a small toolkit to lay out tiles and place
// objects. Scenes built here: "Map 01" (the ship landing of a new game) and "TestRoom_1" (a bare room to try things).
//
// Use (a scene builder of another host file):
//   [SceneBuilder("Map 05")] static void Map05() {
//       MapScene m = Maps.Base<Map_05>(5, "MAP_NAME_05", 80, 40, 3f, 1.75f, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
//       m.Floor(0, 3).Wall(0, 1).Wall(78, 79).Platform(10, 7, 5).Pool(20, 27, 1, 3, TileMapManager.eFluidType.WATER);
//       m.Place("Loot_Gem", m.TileX(12), m.TopOf(3) + 0.2f);
//   }
// (floor rows 0-3: its top at y 1.4, a standing character's centre at y 1.75; objects go under "SceneContainer").
// and the parts of an existing map (Map 01, TestRoom_1) are added with [MapPart("Map 01")] static void X(MapScene m).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Marks a static method `void X(MapScene m)` that adds its objects to a map built here (Map 01, TestRoom_1)
// after the base layout, so other host files can add to these scenes without a builder of their own.
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class MapPartAttribute : Attribute {
	public readonly string scene;
	public MapPartAttribute(string scene) { this.scene = scene; }
}

public static class Maps {
	// Tile size in world units (tk2d's tile map: tile (x, y) is centred at the map's position + (x, y) * TILE).
	public const float TILE = 0.4f;

	// Layers of the tile map that TileMapManager reads.
	public const int LAYER_FLUIDS = 5;        // GetFluidTypeAtPosition
	public const int LAYER_PLATFORMS = 6;     // solid (colliders on layer "Ground"); GetTileSlopeAtPosition
	public const int LAYER_NO_COLLISION = 9;  // drawn, not solid
	public const int LAYER_ZONES = 10;        // zone corners (106/107), hidden-zone marks (113)

	// Tile ids of TileMapManager's tables.
	public const int TILE_BLOCK = 0;                // a full block
	public const int TILE_ROCK = 7;                 // big rock fill (a full block)
	public const int TILE_SLOPE_DOWN_RIGHT = 30;    // eGroundSlope.DOWN_RIGHT (solid here: the stand-in's tiles are boxes)
	public const int TILE_SLOPE_DOWN_LEFT = 32;     // eGroundSlope.DOWN_LEFT
	public const int TILE_WATER = 108, TILE_ACID = 109, TILE_LAVA = 110;
	public const int TILE_ZONE_START = 106, TILE_ZONE_END = 107, TILE_HIDDEN_ZONE = 113;

	// Builds the roots of a map scene and returns the map to lay out. Call it first in a scene builder.
	//   T           the map's SceneControl (Map_01, Map_Testroom, or SceneControl itself); on "LevelManager".
	//   mapID       LevelManager.mapID: the map's number (0 is the main menu's: never for a map).
	//   mapNameKey  LevelManager.mapName, a Langs key ("MAP_NAME_01"); shown sliding in when the map starts.
	//   width, height   tiles of the tile map (all empty); one zone (0) covers it all, see Zone() for more.
	//   startX, startY  world position of "WillyStartPoint", where a new game / map load puts the character
	//                   (its centre: stand it 0.35 above the floor's top); must lie inside zone 0.
	//   music, background   LevelManager.mainMusic and .background.
	public static MapScene Base<T>(int mapID, string mapNameKey, int width, int height, float startX, float startY,
			SoundManager.eMusicID music = SoundManager.eMusicID.DEFAULT, BGManager.eBGType background = BGManager.eBGType.NONE) where T : SceneControl {
		MapScene m = new MapScene();
		GameObject lmGO = Build.Root("LevelManager");
		m.level = lmGO.AddComponent<LevelManager>();
		m.level.mapID = mapID;
		m.level.mapName = mapNameKey;
		m.level.mainMusic = music;
		m.level.background = background;
		m.control = lmGO.AddComponent<T>();
		m.control.translators = new Translator[0];
		m.control.soundBatSignal = Build.Clip("BatSignal");

		GameObject tmGO = Build.Root("TileMap");
		m.tiles = Tk2dAssets.AddTileMap(tmGO, width, height, 11, TILE);
		m.tileMap = tmGO.AddComponent<TileMapManager>();
		m.tileMap.mapZones = new TileMapManager.mapZoneInfo[0];
		m.Zone(0, 0, width - 1, height - 1);
		Build.Root("TileMap Render Data");

		GameObject dmGO = Build.Root("DialogsManager");
		m.dialogs = dmGO.AddComponent<DialogsManager>();
		m.dialogs.characters = DialogCharacters();

		m.generators = Build.Root("GeneratorsManager").AddComponent<GeneratorsManager>();
		m.generators.generators = new Generator[0];

		Build.Root("Info").AddComponent<Info>();

		GameObject scGO = Build.Root("SceneContainer");
		m.sceneAnimation = scGO.AddComponent<Animation>();
		m.container = scGO.AddComponent<SceneContainer>();

		m.startPoint = Build.Child(scGO, "WillyStartPoint", startX, startY).AddComponent<WillyStartPoint>().transform;
		// The bridge to the page that holds the game (GameInterface): its pause and resume calls pause the level.
		GameInterface gi = Build.Child(scGO, "GameInterface").AddComponent<GameInterface>();
		gi.pauseDelegate = () => m.level.SetLevelPaused(true);
		gi.unPauseDelegate = () => m.level.SetLevelPaused(false);
		return m;
	}

	// The speakers of the dialog XMLs (DialogsManager.characters): name, text colour, avatar, typing sound.
	static DialogsManager.Character[] DialogCharacters() {
		string[] names = { "Willy", "BatWilly", "Gladys", "Astromonkey", "FusionBot", "Gravonite", "KeyAdvisor", "Saiyanmonkey" };
		DialogsManager.Character[] list = new DialogsManager.Character[names.Length];
		for (int i = 0; i < names.Length; i++)
			list[i] = new DialogsManager.Character {
				name = names[i], color = Color.white, avatarName = "Avatar_" + names[i],
				typingSound = Build.Clip("Typing_" + names[i], 0.05f), voices = new AudioClip[0]
			};
		return list;
	}

	// GameHost.Boot calls this before it loads the first scene: a map booted straight (no FirstLogo before it)
	// gets GameState started the way FirstLogo starts it, and two frames for its first steps (GameState.Start,
	// InitializeAsync), so that GameHost.Boot("TestRoom_1") plays like a map entered from the game. It plays in the
	// first game slot, as a game slot's game does (GameState.LoadSavedGame sets currentSaveSlot; SaveGame saves a
	// straight boot there too), so that the game over's LOAD SAVED GAME reloads as the game does: the slot's save,
	// else a new game (the reload of a game with no slot, GameState.ReloadLastSavedGame's last branch, leaves the
	// character at 0 HP).
	public static void StartGameStateBefore(string scene) {
		if (Array.IndexOf(GameHost.SceneNames, scene) <= 6 || UnityEngine.Object.FindObjectOfType<GameState>() != null) return;
		GameState.instance.Initialize();
		typeof(GameState).GetField("currentSaveSlot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameState.instance, 0);
		EngineLoop.Step(2);
	}

	// Runs the [MapPart(scene)] methods of the host's files on a map built here.
	public static void AddParts(string scene, MapScene m) {
		foreach (var (mi, a) in HostBuilders.Marked<MapPartAttribute>())
			if (a.scene == scene) mi.Invoke(null, new object[] { m });
	}

	// ---- TestRoom_1 (build index 29): a bare room -- floor, walls, a platform, a save point, three pools ----
	// Tiles 112 x 24: floor rows 0-3 (its top at y 1.4; a standing character's centre at y 1.75), walls x 0-1 and
	// 62-63 (inner faces at x 0.6 and 24.6), ceiling rows 22-23 (its bottom at y 8.6); beyond the wall x 64-109 (wall
	// 110-111) for the room's further zones, reached by doors (host/Enemies.cs: the enemies'). Pools carved in the floor
	// (rows 1-3: bottom at y 0.2, surface at 1.4): acid x 4-7 (world 1.4-3.0), water x 30-35 (11.8-14.2), lava
	// x 46-48 (18.2-19.4). A save point at x 4.0 (World.SavePoint, id 291), the character's start at x 5.2 facing
	// the free floor up to the water (x 5.2-11.8: room for other jobs' things), a platform x 38-42 row 7 (world
	// 15.0-16.8, top at y 3.0).
	public const float TestRoomStartX = 5.2f, TestRoomStartY = 1.75f, TestRoomSavePointX = 4f;
	public const int TestRoomSavePointID = 291;
	public static readonly (int x0, int x1) TestRoomAcid = (4, 7), TestRoomWater = (30, 35), TestRoomLava = (46, 48);

	// World x of a tile range's outer edges (for the pools above).
	public static float LeftEdge((int x0, int x1) tiles) { return tiles.x0 * TILE - TILE * 0.5f; }
	public static float RightEdge((int x0, int x1) tiles) { return tiles.x1 * TILE + TILE * 0.5f; }

	[SceneBuilder("TestRoom_1")]
	static void TestRoom1() {
		MapScene m = Base<Map_Testroom>(29, "MAP_NAME_TESTROOM", 112, 24, TestRoomStartX, TestRoomStartY,
			SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(62, 63).Wall(110, 111).Block(0, 22, 111, 23);
		m.Platform(38, 7, 5);
		m.Pool(TestRoomAcid.x0, TestRoomAcid.x1, 1, 3, TileMapManager.eFluidType.ACID);
		m.Pool(TestRoomWater.x0, TestRoomWater.x1, 1, 3, TileMapManager.eFluidType.WATER);
		m.Pool(TestRoomLava.x0, TestRoomLava.x1, 1, 3, TileMapManager.eFluidType.LAVA);
		World.SavePoint(m.container.gameObject, TestRoomSavePointID, TestRoomSavePointX, TestRoomStartY);
		AddParts("TestRoom_1", m);
	}

	// ---- Map 01 (build index 8): where a new game starts; Willy's ship lands, he jumps out, the first dialog ----
	// Tiles 72 x 40: ground rows 0-24 (its top at y 9.8; a standing character's centre at y 10.15), walls x 0-1 and
	// 70-71, a platform x 30-35 row 29, the transit to Map 02 at the east side. During "Map_01-ShipLanding" (the
	// SceneContainer's clip, 6 s) the ship comes down to (6.6, 10.3) with "WillyStartPoint" inside it, which then
	// jumps out to (8.2, 10.15). The tutorial (MAP01_COMPLETE_TUTORIAL), east of the landing: two pieces of junk
	// (x 15, 15.8) to push into the recycler (x 16.8), an M-Gun coupon (x 19), the shop machine (x 20.6) to equip
	// it at, a save point (x 22.2); the transit stays closed until the tutorial quest is complete (Map_01 opens it),
	// and walking into it while closed, Map_01 says what is left to do.
	public const float Map01LandingSeconds = 6f, Map01Ground = 10.15f, Map01Recycler = 16.8f, Map01Coupon = 19f, Map01Shop = 20.6f,
		Map01SavePoint = 22.2f;
	public static readonly float[] Map01Junk = { 15f, 15.8f };
	public const int Map01TransitID = 11;   // the transit to Map 02 at the east side (x 27.4)
	public const int Map01SavePointID = 101;

	[SceneBuilder("Map 01")]
	static void Map01() {
		MapScene m = Base<Map_01>(1, "MAP_NAME_01", 72, 40, 6.6f, 10.3f, SoundManager.eMusicID.COSMIC_SAMBA, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 24).Wall(0, 1).Wall(70, 71);
		m.Platform(30, 29, 6);
		Map_01 sc = (Map_01)m.control;
		sc.soundWillyJump = Build.Clip("Willy_Jump");

		GameObject mist = m.Object("LandingMist", 6.6f, 9.9f, -0.2f);
		sc.landingMist = Build.Particles(mist, 1f, true, false);

		GameObject ship = m.Object("Spaceship", 6.6f, 10.3f, 0.1f);   // landed (a map already discovered)
		Build.SpriteOn(ship, "Spaceship");
		Rigidbody2D rb = ship.AddComponent<Rigidbody2D>();
		rb.isKinematic = true;
		MediaAssets.Loop(ship.AddComponent<AudioSource>()).clip = Build.Clip("Ship_Engine", 2f);
		Build.Particles(Build.Child(ship, "EngineFire", 0f, -0.8f), 1f, true, false);
		SpaceshipControl shipControl = ship.AddComponent<SpaceshipControl>();
		shipControl.sounds = new SpaceshipControl.ShipSound[] {
			new SpaceshipControl.ShipSound { tag = "LANDING_SYSTEM", clip = Build.Clip("Ship_LandingSystem", 1f) },
			new SpaceshipControl.ShipSound { tag = "OPEN_DOOR", clip = Build.Clip("Ship_OpenDoor", 0.5f) }
		};
		sc.shipControl = shipControl;

		// The landing clip: the ship comes down, Willy jumps out of it; its events go to the scene's control.
		MediaAssets.AddClip(m.sceneAnimation, "Map_01-ShipLanding", Map01LandingSeconds);
		ClipEvents clip = m.container.gameObject.AddComponent<ClipEvents>();
		clip.events = new[] {
			new ClipEvents.Event { time = 3f, tag = "SHIP_CLOSE_TO_GROUND" }, new ClipEvents.Event { time = 3.5f, tag = "SHIP_LANDING_SYSTEM" },
			new ClipEvents.Event { time = 4.5f, tag = "SHIP_LANDED" }, new ClipEvents.Event { time = 4.7f, tag = "SHIP_OPEN_DOOR" },
			new ClipEvents.Event { time = 5f, tag = "WILLY_JUMP" }, new ClipEvents.Event { time = 5.8f, tag = "WILLY_ON_GROUND" }
		};
		clip.moves = new[] {
			new ClipEvents.Move { target = ship.transform, from = new Vector3(6.6f, 18f, 0.1f), to = new Vector3(6.6f, 10.3f, 0.1f), start = 0f, end = 4.5f },
			new ClipEvents.Move { target = m.startPoint, from = new Vector3(6.6f, 18f, 0f), to = new Vector3(6.6f, 10.3f, 0f), start = 0f, end = 4.5f },
			new ClipEvents.Move { target = m.startPoint, from = new Vector3(6.6f, 10.3f, 0f), to = new Vector3(8.2f, 10.15f, 0f), start = 5f, end = 5.8f }
		};

		// The dialogs that Map_01 starts by name.
		foreach (string d in new[] { "01_Start", "05_Recogido_Item_1", "05_Recogido_Item_2", "07_Tutorial_Weapon", "08_Tutorial_Items", "09_Tutorial_Savegame" })
			m.Dialog(d, "Dialogs/" + d);
		GameObject c = m.container.gameObject;
		MapTransitPoint tp = World.TransitPoint(c, Map01TransitID, "Map 02", World.Map02WestTransitID, 27.4f, Map01Ground, -1.2f);
		tp.currentState = Global.eItemState.CLOSED;
		m.Persistent(tp.gameObject, false);
		foreach (float x in Map01Junk)
			Build.Quest(m.Persistent(m.Place(Items.Prefab("Trash"), x, 10f)).gameObject, QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "TRASH_ITEM");
		m.Place(Items.Prefab("Recycler"), Map01Recycler, 10.2f);
		m.Persistent(m.Place(Items.Prefab("WeaponCoupon"), Map01Coupon, Map01Ground));
		World.ShopMachine(c, Map01Shop, Map01Ground);
		World.SavePoint(c, Map01SavePointID, Map01SavePoint, Map01Ground);
		AddParts("Map 01", m);
	}
}

// A map being built: its roots (fields) and the calls that lay out tiles and place objects. Tile coordinates are
// the tile map's (x right, y up, (0, 0) at world (0, 0)); a tile covers its centre +- TILE/2.
public class MapScene {
	public LevelManager level;
	public SceneControl control;          // the map's SceneControl (cast to its class)
	public tk2dTileMap tiles;             // the tile grids: tiles.Layers[layer].SetTile(x, y, id)
	public TileMapManager tileMap;
	public DialogsManager dialogs;
	public GeneratorsManager generators;
	public SceneContainer container;
	public Animation sceneAnimation;      // SceneContainer's Animation: add clips with MediaAssets.AddClip
	public Transform startPoint;          // "WillyStartPoint"

	int nextPersistentID = 1;

	// World position of tile (x, y)'s centre, and of its top surface.
	public float TileX(int x) { return x * Maps.TILE; }
	public float TileY(int y) { return y * Maps.TILE; }
	public float TopOf(int y) { return y * Maps.TILE + Maps.TILE * 0.5f; }
	public Vector3 World(int x, int y, float z = 0f) { return new Vector3(TileX(x), TileY(y), z); }

	// Sets tiles x0..x1, y0..y1 (inclusive) of a layer.
	public MapScene Tiles(int layer, int x0, int y0, int x1, int y1, int tileId) {
		tk2dRuntime.TileMap.Layer l = tiles.Layers[layer];
		for (int y = Math.Min(y0, y1); y <= Math.Max(y0, y1); y++)
			for (int x = Math.Min(x0, x1); x <= Math.Max(x0, x1); x++)
				l.SetTile(x, y, tileId);
		return this;
	}

	// Solid blocks (platform layer) over x0..x1, y0..y1.
	public MapScene Block(int x0, int y0, int x1, int y1, int tileId = Maps.TILE_BLOCK) {
		return Tiles(Maps.LAYER_PLATFORMS, x0, y0, x1, y1, tileId);
	}

	// Removes the solid blocks over x0..x1, y0..y1.
	public MapScene Clear(int x0, int y0, int x1, int y1) {
		return Tiles(Maps.LAYER_PLATFORMS, x0, y0, x1, y1, -1);
	}

	// The floor: rows y0..y1 across the whole map.
	public MapScene Floor(int y0, int y1) { return Block(0, y0, tiles.width - 1, y1, Maps.TILE_ROCK); }

	// A wall: columns x0..x1, the whole height.
	public MapScene Wall(int x0, int x1) { return Block(x0, 0, x1, tiles.height - 1, Maps.TILE_ROCK); }

	// A one-tile-thick platform of `length` tiles from (x, y) to the right.
	public MapScene Platform(int x, int y, int length) { return Block(x, y, x + length - 1, y); }

	// A fluid over x0..x1, y0..y1 (fluid layer; the blocks there stay as they are).
	public MapScene Fluid(int x0, int y0, int x1, int y1, TileMapManager.eFluidType type) {
		int id = type == TileMapManager.eFluidType.WATER ? Maps.TILE_WATER : type == TileMapManager.eFluidType.ACID ? Maps.TILE_ACID
			: type == TileMapManager.eFluidType.LAVA ? Maps.TILE_LAVA : -1;
		return Tiles(Maps.LAYER_FLUIDS, x0, y0, x1, y1, id);
	}

	// A pool: the blocks over x0..x1, y0..y1 cleared and filled with the fluid.
	public MapScene Pool(int x0, int x1, int y0, int y1, TileMapManager.eFluidType type) {
		return Clear(x0, y0, x1, y1).Fluid(x0, y0, x1, y1, type);
	}

	// A hidden zone: blocks on `layer` (default the no-collision layer) marked so that
	// TileMapManager.ShowHiddenZone(position, size, ..., layer) clears them.
	public MapScene HiddenZone(int x0, int y0, int x1, int y1, int layer = Maps.LAYER_NO_COLLISION, int tileId = Maps.TILE_ROCK) {
		Tiles(layer, x0, y0, x1, y1, tileId);
		return Tiles(Maps.LAYER_ZONES, x0, y0, x1, y1, Maps.TILE_HIDDEN_ZONE);
	}

	// A map zone over the tiles x0..x1, y0..y1 (its corners on the zones layer; the world limits as
	// TileMapManager.FindLimits computes them: from the start tile's centre + TILE to the end tile's centre).
	// Zone 0 (the whole map) is made by Maps.Base; each call adds the next index. Returns the zone's index.
	public int Zone(int x0, int y0, int x1, int y1) {
		TileMapManager.mapZoneInfo z = new TileMapManager.mapZoneInfo {
			index = tileMap.mapZones.Length, startTileX = x0, startTileY = y0, endTileX = x1, endTileY = y1,
			startWorldCoords = new Vector2(TileX(x0) + Maps.TILE, TileY(y0) + Maps.TILE),
			endWorldCoords = new Vector2(TileX(x1), TileY(y1))
		};
		List<TileMapManager.mapZoneInfo> zones = new List<TileMapManager.mapZoneInfo>(tileMap.mapZones);
		zones.Add(z);
		tileMap.mapZones = zones.ToArray();
		tileMap.zonesCount = zones.Count;
		tiles.Layers[Maps.LAYER_ZONES].SetTile(x0, y0, Maps.TILE_ZONE_START);
		tiles.Layers[Maps.LAYER_ZONES].SetTile(x1, y1, Maps.TILE_ZONE_END);
		return z.index;
	}

	// An object of the map at a world position: a child of "SceneContainer" (GameState.ClearScene, on a map transit,
	// removes the map's named roots only, so the map's objects live under them).
	public GameObject Object(string name, float x, float y, float z = 0f) {
		GameObject go = Build.Child(container.gameObject, name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A copy of a prefab (a Resources path the host registered, e.g. "Loot_Gem", or a prefab asset) at a world position.
	public GameObject Place(string prefabPath, float x, float y, float z = 0f) {
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		if (prefab == null) throw new ArgumentException("No prefab registered as '" + prefabPath + "'");
		return Place(prefab, x, y, z);
	}

	public GameObject Place(GameObject prefab, float x, float y, float z = 0f) {
		GameObject go = UnityEngine.Object.Instantiate(prefab, container.transform);
		go.name = prefab.name;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// The same at tile (x, y)'s centre.
	public GameObject PlaceAtTile(string prefabPath, int x, int y, float z = 0f) { return Place(prefabPath, TileX(x), TileY(y), z); }

	// A PersistentState with the map's next object id (the slot in GameState.currentMapProps.persistentStates).
	public PersistentState Persistent(GameObject go, bool autodestroyByState = true) {
		PersistentState ps = go.GetComponent<PersistentState>() ?? go.AddComponent<PersistentState>();
		ps.objectID = nextPersistentID++;
		ps.autodestroyByState = autodestroyByState;
		return ps;
	}

	// A dialog that DialogsManager.startDialog(name) launches: a child of "DialogsManager" with the XML
	// (a TextAsset under Resources, e.g. "Dialogs/01_Start"); byTrigger: launched when the character walks into
	// a trigger box of `size` at (x, y). Its state is CLOSED, as the scenes hold their dialogs: Dialog sets it only
	// when a conversation ends, and its trigger launches only a CLOSED one.
	public Dialog Dialog(string name, string xmlPath, bool byTrigger = false, float x = 0f, float y = 0f, Vector2 size = default(Vector2)) {
		GameObject go = Build.Child(dialogs.gameObject, name);
		Dialog d = Build.Dialog(go, Resources.Load(xmlPath, typeof(TextAsset)) as TextAsset);
		if (d.XMLConversation == null) throw new ArgumentException("No dialog XML '" + xmlPath + "' under Resources");
		d.activeByTrigger = byTrigger;
		d.currentState = Global.eItemState.CLOSED;
		if (byTrigger) {
			go.transform.position = new Vector3(x, y, 0f);
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = size.x > 0f && size.y > 0f ? size : new Vector2(1f, 1f);
		}
		return d;
	}

	// A hazard that hurts the character on touch (spikes): a solid box of `size` at (x, y) on "MapObjects" with
	// ContactDamage (GENERIC damage through the character's HitInterface, again every 0.1 s while touching).
	public ContactDamage Hazard(string name, float x, float y, Vector2 size, float damage) {
		GameObject go = Object(name, x, y);
		go.layer = LayerMask.NameToLayer("MapObjects");
		go.AddComponent<BoxCollider2D>().size = size;
		ContactDamage cd = go.AddComponent<ContactDamage>();
		cd.damageType = Global.eDamageType.GENERIC;
		cd.damage = damage;
		cd.damagePlayer = true;
		return cd;
	}

	// Adds a generator to GeneratorsManager's list (it starts the generator's waves when the camera is near).
	public void AddGenerator(Generator g) {
		List<Generator> list = new List<Generator>(generators.generators ?? new Generator[0]);
		list.Add(g);
		generators.generators = list.ToArray();
	}
}

// The engine's part of a scene clip (Unity's animation curves and events, which the stand-in's Animation does not
// play): while the Animation beside it plays (a clip started from its beginning), it moves transforms between two
// positions over their times and sends each event's tag to the scene's control (SceneControl.OnSceneEvent) when
// its time is reached. One clip's curves and events per Animation.
public class ClipEvents : MonoBehaviour {
	[Serializable]
	public struct Event {
		public float time;
		public string tag;
	}

	[Serializable]
	public struct Move {
		public Transform target;
		public Vector3 from, to;
		public float start, end;
	}

	public Event[] events = new Event[0];
	public Move[] moves = new Move[0];

	Animation anim;
	bool playing;
	float time;
	int nextEvent;

	void Awake() {
		anim = GetComponent<Animation>();
	}

	void Update() {
		bool now = anim != null && anim.isPlaying;
		if (now && !playing) {
			time = 0f;
			nextEvent = 0;
		}
		playing = now;
		if (!playing) return;
		time += Time.deltaTime;
		foreach (Move mv in moves) {
			if (mv.target == null || time < mv.start) continue;
			float t = mv.end > mv.start ? Math.Min(1f, (time - mv.start) / (mv.end - mv.start)) : 1f;
			mv.target.position = Vector3.Lerp(mv.from, mv.to, t);
		}
		while (nextEvent < events.Length && events[nextEvent].time <= time) {
			string tag = events[nextEvent++].tag;
			LevelManager lm = GameState.instance.levelManager;
			if (lm != null && lm.sceneControl != null) lm.sceneControl.OnSceneEvent(tag);
		}
	}
}
