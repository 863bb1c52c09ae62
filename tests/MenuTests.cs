// The main menu. Booted at "MainMenu" (the start itself is StartTests'): the title, focus moves, sub-screens
// opened with ACCEPT and closed with CANCEL, the background that moves behind the title, and the exit option.
using UnityEngine;
using Xunit;

// The menu tests' base: the main menu's texts.
public abstract class MenuTest : GameTest {
	// The same button n times (for Go).
	protected static string[] Times(int n, string button) {
		string[] r = new string[n];
		for (int i = 0; i < n; i++) r[i] = button;
		return r;
	}

	// A text of the main menu, by its path under the menu's root.
	protected static string Text(string path) {
		// The path is taken under the "MainMenu" object, so a missing object, child or
		// tk2dTextMesh throws instead of returning a text.
		return GameObject.Find("MainMenu").transform.Find(path).GetComponent<tk2dTextMesh>().text;
	}
}

public class MenuTests : MenuTest {
	[Fact]
	public void TitleFocusMovesSubScreensOpenAndCloseBackgroundMovesAndExitQuits() {
		BootMenu();
		Assert.Equal("OptStartGame", Focus);
		Transform cloud = GameObject.Find("Cloud1").transform, jetman = GameObject.Find("MiniJetman").transform;
		Vector3 cloudAt = cloud.position, jetmanAt = jetman.position;

		Go("DOWN");
		Assert.Equal("OptOptions", Focus);
		Go("ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_GAME, GameHost.MenuScreen);
		// A sub-screen is shown by moving the menu camera onto it, so the camera's x matches the
		// open screen's.
		Assert.Equal(GameHost.CurrentScreen.transform.position.x, MenuCameraControl.instance.transform.position.x);
		Go("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.TITLE, GameHost.MenuScreen);
		Assert.Equal("OptOptions", Focus);

		Go("DOWN", "DOWN", "ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.CREDITS, GameHost.MenuScreen);
		Go("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.TITLE, GameHost.MenuScreen);
		// Back on the title, the camera returns to x 0.
		Assert.Equal(0f, MenuCameraControl.instance.transform.position.x);

		// The cloud drifts left and the mini Jetman moves while the sub-screens are visited.
		Assert.True(cloud.position.x < cloudAt.x);
		Assert.NotEqual(jetmanAt, jetman.position);

		// CANCEL leaves the focus on the credits option, two below OptOptions. Three UP reach
		// OptStartGame, and four DOWN reach OptExit.
		Go("UP", "UP", "UP", "DOWN", "DOWN", "DOWN", "DOWN");
		Assert.Equal("OptExit", Focus);
		// This is false before ACCEPT, so the quit can only come from the exit option.
		Assert.False(EngineLoop.QuitRequested);
		Go("ACCEPT");
		Assert.True(EngineLoop.QuitRequested);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}

public class MenuRuleTests : MenuTest {
	// GameInputManager's button repeat: a held DOWN moves once, then again after 0.4 s and every 0.1 s after that.
	[Fact]
	public void HeldDownRepeatsAfterTheDelay() {
		BootMenu();
		GameHost.Press("DOWN", 0.3f);
		Assert.Equal("OptOptions", Focus);
		// A 0.65 s hold moves at 0, 0.4, 0.5 and 0.6 s, four times. From the second option the UP
		// moves end on the first, so the list does not wrap at the top. The DOWN moves reach
		// OptExit, four below OptStartGame.
		GameHost.Press("UP", 0.65f);
		Assert.Equal("OptStartGame", Focus);
		GameHost.Press("DOWN", 0.65f);
		Assert.Equal("OptExit", Focus);
	}

	// ScreenTitle: left alone for its timeout the title plays the intro cutscene; a visit to a sub-screen starts
	// the count again.
	[Fact]
	public void IdleTitlePlaysTheIntroAndAVisitRestartsTheCount() {
		BootMenu();
		GameHost.Run(16f);
		// Opening and closing the focused option's sub-screen is the visit that restarts the
		// count.
		Go("ACCEPT", "CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.TITLE, GameHost.MenuScreen);
		GameHost.Run(16f);   // 32 s on the title, but not in a row
		Assert.Equal("MainMenu", GameHost.ActiveScene);
		// The intro must come within 34 s of the visit (16 + 18), and 16 s alone did not bring it.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Astromonkey_Cutscene", 18f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
