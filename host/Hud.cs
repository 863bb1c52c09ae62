// The HUD's and the in-game screens' parts that the maps held, built in code: the stats and map screen
// of each map scene (StatsScreenManager + MapManager: the stats texts, the minimap picture, its fog of war and the
// marks; it lies off the maps, where ShopCameraControl.EnterStats turns the camera to it), the minimap picture that
// StatsScreenManager loads by the scene's name (one pixel a tile, from the map's tile map), the screen limits that
// ScreenRadar casts its rays against (children of the HUD prefab, Prefabs.HUD), and the target marker that an
// enemy puts on the character (EnemyACHeavyDrone.targetMarkerPrefab).
//
// Tests may add objects to the next map built, before the map's scripts wake (LevelManager counts the quest items
// of the radar in its Awake):  Hud.NextMapExtras = m => m.Place(Items.Prefab("Trash"), x, y)  -- run once, then cleared.
using System;
using UnityEngine;

public static class Hud {
	// ---- The stats / map screen (a child of the map's SceneContainer, so a map transit clears it with the map) ----
	// Where it lies, away from the maps, and the minimap panel's size in world units.
	public static readonly Vector3 StatsScreenPosition = new Vector3(-200f, 200f, 0f);
	public const float PanelWidth = 6.4f, PanelHeight = 3.2f;
	// World units of the map that one cell of the fog of war covers (GameState.MapProperties.fogOfWar: 2048 cells).
	public const float FogCellWidth = 3.2f, FogCellHeight = 2.4f;

	// A test's objects for the next map built (once).
	public static Action<MapScene> NextMapExtras;

	// Every map scene of the game held its stats screen.
	[MapPart("Map 00")] [MapPart("Map 01")] [MapPart("Map 02")] [MapPart("Map 03")] [MapPart("Map 04")] [MapPart("Map 05")]
	[MapPart("Map 06")] [MapPart("Map 07")] [MapPart("Map 08")] [MapPart("Map 09")] [MapPart("Map 10")] [MapPart("Map 11")]
	[MapPart("Map 12")] [MapPart("Map 13")] [MapPart("Map 14")] [MapPart("Map 15")] [MapPart("Map 16")] [MapPart("Map 17")]
	[MapPart("Map 18")] [MapPart("Map 19")] [MapPart("Map 20")] [MapPart("TestRoom_1")] [MapPart("TestRoom_2")]
	static void MapParts(MapScene m) {
		// The hook is read and cleared before it runs, so it runs for one map only, stays cleared
		// even if it throws, and a hook it sets itself is kept for the next map.
		StatsScreen(m);
		Action<MapScene> extras = NextMapExtras;
		NextMapExtras = null;
		if (extras != null) extras(m);
	}

	public static StatsScreenManager StatsScreen(MapScene m) {
		// The map's picture, made from the map's tile map when StatsScreenManager loads it by the scene's name.
		for (int i = 7; i < GameHost.SceneNames.Length; i++)   // the maps' build indexes (GameState: > 6)
			EngineLoop.RegisterResource(GameHost.SceneNames[i], () => Minimap(GameState.instance.tilemapManager.GetComponent<tk2dTileMap>()));

		// It hangs under the map's container, so a map transit removes it with the map.
		GameObject go = Build.Child(m.container.gameObject, "StatsScreen");
		go.transform.position = StatsScreenPosition;
		StatsScreenManager stats = go.AddComponent<StatsScreenManager>();
		GameObject screen = Build.Child(go, "Screen");
		stats.statsScreen = screen;
		stats.txtMapName = Build.Text(screen, "TxtMapName", "", 0f, 3.2f);
		string[] names = { "TxtLevel", "TxtHP", "TxtJet", "TxtExp", "TxtExtraDamage", "TxtExtraFireRate" };
		tk2dTextMesh[] texts = new tk2dTextMesh[names.Length];
		// The six texts go down the right side from y 1.5 in steps of 0.4, so the last is at -0.5.
		// Their order must match the assignments below.
		for (int i = 0; i < names.Length; i++) texts[i] = Build.Text(screen, names[i], "", 4.5f, 1.5f - 0.4f * i);
		stats.txtLevel = texts[0]; stats.txtHP = texts[1]; stats.txtJet = texts[2];
		stats.txtExp = texts[3]; stats.txtExtraDamage = texts[4]; stats.txtExtraFireRate = texts[5];
		stats.txtGoldenIdols = Build.Text(screen, "TxtGoldenIdols", "", 4.5f, -1.2f);
		stats.translators = new Translator[0];

		// The minimap: the map's picture, the fog over it, the marks between the panel's corners.
		GameObject panel = Build.Child(screen, "MapPanel", -1.5f, 0f);
		MapManager map = panel.AddComponent<MapManager>();
		map.statsScreenManager = stats;
		stats.mapManager = map;
		// Depths from back to front: map 0.2, fog 0.1, marks -0.1, light effect -0.2, SIGNAL LOST
		// -0.3. The fog covers the picture, and the marks show over the fog.
		map.map = Build.Child(panel, "Map", 0f, 0f, 0.2f);
		stats.mapRenderer = map.map.AddComponent<MeshRenderer>();
		MediaAssets.SetBounds(stats.mapRenderer, new Vector3(PanelWidth, PanelHeight, 0f));
		map.lightEffect = Build.Child(panel, "LightEffect", 0f, 0f, -0.2f);
		MediaAssets.SetBounds(map.lightEffect.AddComponent<MeshRenderer>(), new Vector3(PanelWidth, PanelHeight, 0f));
		// The marks are placed between these two corners: bottom-left here, top-right next.
		map.initMark = Build.Child(panel, "InitMark", -PanelWidth / 2f, -PanelHeight / 2f).transform;
		map.finiMark = Build.Child(panel, "FiniMark", PanelWidth / 2f, PanelHeight / 2f).transform;
		map.parent = Build.Child(panel, "Marks", 0f, 0f, -0.1f);
		map.signalLost = Build.Text(panel, "SignalLost", "SIGNAL LOST", 0f, 0f, -0.3f).gameObject;
		map.colorFog = new Color(0f, 0f, 0.2f, 1f);

		GameObject fogGO = Build.Child(panel, "FogOfWar", 0f, 0f, 0.1f);
		MediaAssets.SetBounds(fogGO.AddComponent<MeshRenderer>(), new Vector3(PanelWidth, PanelHeight, 0f));
		FogOfWar fog = fogGO.AddComponent<FogOfWar>();
		fog.mapMan = map;
		fog.colorFog = map.colorFog;
		// A cell of the fog: FogCellWidth x FogCellHeight of the map (zone 0), in pixels of the panel.
		Vector2 size = ZoneSize(m);
		// Falls back to 100 px a unit when no tk2dCamera exists yet, for example in a test.
		float ppm = tk2dCamera.Instance != null ? tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter : 100f;
		// Example: a zone 64 x 32 units wide at 100 px a unit gives 3.2/64*6.4*100 = 32 px by
		// 2.4/32*3.2*100 = 24 px.
		fog.sizeTilePant = new Vector2(FogCellWidth / size.x * PanelWidth * ppm, FogCellHeight / size.y * PanelHeight * ppm);
		// With a 32 x 24 px cell this gives radiusOut ceil(32*0.75) = 24 and radiusIn 20.
		fog.radiusOut = Mathf.CeilToInt(Math.Max(fog.sizeTilePant.x, fog.sizeTilePant.y) * 0.75f);
		fog.radiusIn = fog.radiusOut - 4;
		map.fogOfWar = fog;

		map.playerMarkPrefab = Mark("Map_PlayerMark");
		map.objectiveMarkPrefab = Mark("Map_ObjectiveMark");
		map.dungeonMarkPrefab = Mark("Map_DungeonMark");
		map.recyclingPointMarkPrefab = Mark("Map_RecyclerMark");
		map.savegameRoomMarkPrefab = Mark("Map_SavegameRoomMark");
		map.transitionMarkPrefab = Mark("Map_TransitionMark");
		map.shopMarkPrefab = Mark("Map_ShopMark");
		map.saveMarkPrefab = Mark("Map_SaveMark");
		map.questMarkPrefab = Mark("Map_QuestMark");
		return stats;
	}

	// Zone 0's size in world units (MapManager.initializeDataMap's map size).
	static Vector2 ZoneSize(MapScene m) {
		TileMapManager.mapZoneInfo z = m.tileMap.mapZones[0];
		// Each side is at least 1 unit, so an empty or inverted zone can't become a zero divisor
		// in the fog cell size.
		return new Vector2(Math.Max(1f, z.endWorldCoords.x - z.startWorldCoords.x), Math.Max(1f, z.endWorldCoords.y - z.startWorldCoords.y));
	}

	// The map's picture: a pixel a tile, solid ground in one colour, fluids in another, the rest clear.
	static Texture2D Minimap(tk2dTileMap tiles) {
		Texture2D t = new Texture2D(tiles.width, tiles.height, TextureFormat.RGBA32, false);
		Color ground = new Color(0.3f, 0.6f, 1f, 1f), fluid = new Color(0.1f, 0.3f, 0.8f, 1f);
		for (int y = 0; y < tiles.height; y++)
			for (int x = 0; x < tiles.width; x++) {
				// Platforms win over fluids where both have a tile. A negative tile means the cell
				// is empty.
				if (tiles.Layers[Maps.LAYER_PLATFORMS].GetTile(x, y) >= 0) t.SetPixel(x, y, ground);
				else if (tiles.Layers[Maps.LAYER_FLUIDS].GetTile(x, y) >= 0) t.SetPixel(x, y, fluid);
				else t.SetPixel(x, y, Color.clear);
			}
		// SetPixel changes stay on the CPU copy until Apply uploads them.
		t.Apply();
		return t;
	}

	// A mark of the minimap: a prefab (asset) with its sprite, which MapManager copies under its marks' parent.
	static tk2dSprite Mark(string sprite) {
		return Build.Asset(sprite, go => Build.SpriteOn(go, sprite)).GetComponent<tk2dSprite>();
	}

	// ---- The HUD's screen limits (Prefabs.HUD): four thin boxes on "ScreenLimits" around the HUD camera's view,
	// which ScreenRadar's rays (8 m long, from the HUD's centre) hit to place an arrow at the screen's edge ----
	public const float LimitHalfWidth = 6.1f, LimitHalfHeight = 3.3f;

	/// <summary>
	/// Example: the top box's centre is at y 3.35, and it is 12.4 by 0.1. The farthest corner from
	/// the centre is about 6.94 m away, so an 8 m ray always reaches a box.
	/// </summary>
	public static void ScreenLimits(GameObject hud) {
		GameObject limits = Build.Child(hud, "ScreenLimits");
		// The layer must be defined in the project; NameToLayer gives -1 otherwise.
		int layer = LayerMask.NameToLayer("ScreenLimits");
		float w = LimitHalfWidth, h = LimitHalfHeight, t = 0.1f;
		(string name, float x, float y, float sx, float sy)[] sides = {
			("Top", 0f, h + t / 2f, 2f * w + 2f * t, t), ("Bottom", 0f, -h - t / 2f, 2f * w + 2f * t, t),
			("Left", -w - t / 2f, 0f, t, 2f * h), ("Right", w + t / 2f, 0f, t, 2f * h)
		};
		foreach (var s in sides) {
			GameObject go = Build.Child(limits, s.name, s.x, s.y);
			go.layer = layer;
			go.AddComponent<BoxCollider2D>().size = new Vector2(s.sx, s.sy);
		}
	}

	// ---- The target marker (EnemyACHeavyDrone.targetMarkerPrefab): shrinks in over the character, blinks, goes ----
	public static GameObject TargetMarker() {
		return Build.Asset("TargetMarker", go => {
			TargetMarker marker = go.AddComponent<TargetMarker>();
			marker.mySprite = Build.SpriteOn(go, "TargetMarker");
			marker.myRenderer = go.GetComponent<Renderer>();
			marker.enterSound = Build.Clip("TargetMarker_Enter");
			marker.maxLifeTime = 1.5f;
		});
	}
}
