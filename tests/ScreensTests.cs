// The in-game screens: the pause menu (PAUSE), the game over screen (the character's death), the stats and
// map screen (MAP: ShopCameraControl turns to the map's StatsScreen, host/Hud.cs) and the play timer (PlaygameTimer)
// -- in TestRoom_1, and Map 02 / Map 03 (host/World.cs) for the map kept between visits.
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests : GameTest {
	static float Playtime { get { return PlaygameTimer.playtime; } }
	static StatsScreenManager Stats { get { return GameState.instance.statsManager; } }

	// PAUSE stops the level and the play timer; in the pause menu MAP does not open the map, OPTIONS opens the game
	// options and CANCEL comes back to it; CANCEL resumes, and so does CONTINUE. The page that holds the game
	// (GameInterface) pauses and resumes the level; the Steam overlay opens the pause menu.
	[Fact]
	public void PauseStopsTheLevelAndTheTimerItsOptionsComeBackMapIsIgnoredCancelAndContinueResume() {
		BootRoom();
		GameHost.Run(1f);
		Assert.InRange(Playtime, 1f, 1.5f);
		// Pausing in mid-jump lets the test check that the character stays put while paused.
		GameHost.Press("JUMP");
		GameHost.Press("PAUSE");
		Assert.Equal(MenuManager.eMenuScreenType.PAUSE, GameHost.MenuScreen);
		Assert.Equal("OptContinue", Focus);
		Assert.Equal(Player.ePlayerState.PAUSE_MENU, Status.mainState);
		Assert.True(GameState.instance.levelManager.isPaused);
		float y = Char.transform.position.y, time = Playtime;
		Assert.True(y > Ground + 0.3f);
		Go("MAP");
		GameHost.Run(1f);
		Assert.Equal(y, Char.transform.position.y);   // the jump hangs in the air
		Assert.Equal(time, Playtime);
		// MAP pressed in the pause menu must not open the stats screen.
		Assert.False(Stats.stayingStats);
		Assert.Equal(MenuManager.eMenuScreenType.PAUSE, GameHost.MenuScreen);

		Go("DOWN", "ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_GAME, GameHost.MenuScreen);
		Go("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.PAUSE, GameHost.MenuScreen);
		// Coming back from the options puts the focus on CONTINUE again.
		Assert.Equal("OptContinue", Focus);

		GameHost.Press("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.NONE, GameHost.MenuScreen);
		GameHost.Run(1f);
		Assert.Equal(Player.ePlayerState.INGAME, Status.mainState);
		Assert.False(GameState.instance.levelManager.isPaused);
		// After resuming, the hanging jump finishes on the ground.
		Assert.Equal(Ground, Char.transform.position.y, 1);
		// The timer runs again: one more second of play, with 0.2 of slack.
		Assert.InRange(Playtime, time + 1f, time + 1.2f);

		Go("PAUSE", "ACCEPT");   // CONTINUE
		Assert.Equal(MenuManager.eMenuScreenType.NONE, GameHost.MenuScreen);
		Assert.False(GameState.instance.levelManager.isPaused);
		GameObject page = GameObject.Find("GameInterface");   // the page that holds the game pauses and resumes it
		// SendMessage calls by name, so renaming SendPause or SendUnPause breaks this with no
		// compile error.
		page.SendMessage("SendPause");
		Assert.True(GameState.instance.levelManager.isPaused);
		page.SendMessage("SendUnPause");
		Assert.False(GameState.instance.levelManager.isPaused);

		Steamworks.SteamClientStandIn.RaiseOverlay(true);   // the Steam overlay opens during play: the game pauses
		GameHost.Run(0.2f);
		Assert.Equal(MenuManager.eMenuScreenType.PAUSE, GameHost.MenuScreen);
		Assert.True(GameState.instance.levelManager.isPaused);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The character's death opens the game over screen (LOAD SAVED GAME focused) and the play timer stops; its
	// MAIN MENU goes back to the title with the HUD off and the timer reset.
	[Fact]
	public void DeathOpensTheGameOverScreenWhoseMainMenuGoesBackToTheTitle() {
		BootRoom();
		Char.GetComponent<HitInterface>().SendInstantKill();
		// Leaves time for the death and the switch to the game over screen.
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.GAME_OVER, 6f));
		Assert.Equal(Player.ePlayerState.GAMEOVER_MENU, Status.mainState);
		Assert.Equal("OptLoadSaved", Focus);
		float time = Playtime;
		GameHost.Run(1f);
		// The play timer must not move on the game over screen.
		Assert.Equal(time, Playtime);

		// DOWN moves from LOAD SAVED GAME to MAIN MENU.
		GameHost.Press("DOWN");
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 5f));
		Assert.Equal("MainMenu", GameHost.ActiveScene);
		Assert.False(HUDManager.instance.gameObject.activeSelf);
		// Returning to the title resets the play timer to 0.
		Assert.Equal(0f, Playtime);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// ---- The map screen ----

	// Has the camera seen this place of the map (a cell of the fog of war, GameState.MapProperties.fogOfWar)?
	internal static bool Explored(float x, float y) {
		// The fog is row-major over zone 0, one bool per cell. For example, a zone 30 wide with
		// cells 4 by 4 has 8 columns, and the point (14, 5) is row 1, column 3, index 11. x and y
		// must lie inside the zone: an x past the width wraps into the next row.
		int columns = Mathf.CeilToInt(GameState.instance.tilemapManager.GetSizeZone(0).x / Hud.FogCellWidth);
		return GameState.instance.currentMapProps.fogOfWar[(int)(y / Hud.FogCellHeight) * columns + (int)(x / Hud.FogCellWidth)];
	}

	static tk2dSprite Mark(string name) {
		// Single throws on no match or on two, so exactly one clone of each mark must exist.
		return Stats.mapManager.parent.GetComponentsInChildren<tk2dSprite>().Single(s => s.name == name + "(Clone)");
	}

	// MAP: the camera turns to the stats and map screen: the character's stats, the map with the area that the
	// camera has seen so far, the marks of the character and of the save point where they are on the map; MAP
	// again goes back to play. The time spent on it counts as play.
	[Fact]
	public void MapShowsTheStatsAndTheMapExploredSoFarThenMapGoesBackToPlay() {
		BootRoom();
		// At the start the camera has not reached x = 14 yet.
		Assert.False(Explored(14f, Ground));
		// Walking to 11 brings x = 14 into the camera's view.
		WalkTo(11f);
		GameHost.Press("MAP");
		Assert.True(GameHost.RunUntil(() => ShopCameraControl.instance.getCurrentState() == ShopCameraControl.eShopCameraState.STAYING_STATS, 1f));
		Assert.Equal(Player.ePlayerState.STATS_SCREEN, Status.mainState);
		Assert.True(Stats.stayingStats && Stats.statsScreen.activeSelf);
		// Compared as Vector2, so the z of the camera and of the screen does not count.
		Assert.Equal((Vector2)Stats.statsScreen.transform.position, (Vector2)ShopCameraControl.instance.transform.position);
		Assert.Equal(new[] { "TEST ROOM", "LEVEL: 1", "HP MAX: 50", "JETPACK: 3.0 s", "EXP: 0 / 240", "x 0" },
			new[] { Stats.txtMapName.text, Stats.txtLevel.text, Stats.txtHP.text, Stats.txtJet.text, Stats.txtExp.text, Stats.txtGoldenIdols.text });

		Assert.True(Explored(Maps.TestRoomStartX, Ground) && Explored(14f, Ground) && Explored(X, 6f));
		Assert.False(Explored(23f, Ground));   // beyond what the camera has seen
		Vector2 factor = Stats.mapManager.factor;
		// A mark's local position is its place in the map scaled by factor.
		Assert.Equal(X * factor.x, Mark("Map_PlayerMark").transform.localPosition.x, 2);
		Assert.Equal(Maps.TestRoomSavePointX * factor.x, Mark("Map_SaveMark").transform.localPosition.x, 2);
		Assert.False(Stats.mapManager.signalLost.activeSelf);

		float time = Playtime;
		GameHost.Run(0.5f);
		// The map screen counts as play: half a second on it adds about 0.5 to the timer.
		Assert.InRange(Playtime, time + 0.45f, time + 0.6f);
		GameHost.Press("MAP");
		Assert.True(GameHost.RunUntil(() => ShopCameraControl.instance.getCurrentState() == ShopCameraControl.eShopCameraState.NONE, 1f));
		GameHost.Run(0.1f);
		Assert.Equal(Player.ePlayerState.INGAME, Status.mainState);
		Assert.False(Stats.stayingStats || Stats.statsScreen.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}

// The explored area belongs to its map: kept while the player is in another map and shown again on coming back.
public class MapScreenTests : WorldTest {
	[Fact]
	public void TheAreaExploredInAMapIsStillOnItsMapAfterAVisitToAnother() {
		BootMap("Map 02");
		Assert.True(ScreensTests.Explored(World.Map02Start, World.Ground));
		GoToMap03();
		// Holding LEFT in Map 03 walks into its transit back to Map 02.
		Assert.True(HoldUntil("LEFT", () => GameState.instance.loadedSceneName == "Map 02", 10f));   // into Map 03's transit back
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 2 && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.5f);
		Assert.True(X > World.Map02TransitEnter - 1f);   // back at the east end, far from the start
		GameHost.Press("MAP");
		Assert.True(GameHost.RunUntil(() => GameState.instance.statsManager.stayingStats, 1f));
		// The start is far from where the player now stands, so it can only be marked from the fog
		// kept for Map 02.
		Assert.True(ScreensTests.Explored(World.Map02Start, World.Ground));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
