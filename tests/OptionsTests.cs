// The options screens of the main menu: video, language and game options, changed with the menu's buttons,
// saved when leaving (PlayerPrefs) and read back on the next boot in the same data folder.
using UnityEngine;
using Xunit;

public class OptionsTests : MenuTest {
	[Fact]
	public void VideoLanguageAndGameOptionsChangeAndAreReloadedOnTheNextBoot() {
		BootMenu();
		// Music volume starts at 0.8 here, so one LEFT step of 0.1 gives the 0.7 asserted below.
		Go("DOWN", "ACCEPT", "DOWN", "LEFT", "DOWN", "DOWN", "RIGHT", "DOWN", "ACCEPT");   // music -0.1, no damage, no vibration
		Assert.Equal(0.7f, SoundManager.instance.bgmMasterVolume, 3);
		Assert.Equal("NO", Text("Options_Game/OptShowDamage/TxtValue"));

		Go("UP", "UP", "UP", "UP", "RIGHT", "RIGHT");   // tabs: CONTROLS, then VIDEO
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_VIDEO, GameHost.MenuScreen);
		Go("DOWN", "RIGHT", "DOWN", "RIGHT", "RIGHT", "DOWN", "RIGHT");   // window, zoom x2, bilinear
		Assert.Equal("WINDOW", Text("Options_Video/OptScreenMode/Text"));
		// The base window is 1280 wide, so ZOOM X2 gives 2560 (ZOOM X3 gives 3840 in
		// OptionsRuleTests).
		Assert.Equal(2560, Screen.width);

		Go("UP", "UP", "UP", "RIGHT", "DOWN", "DOWN", "ACCEPT");   // tab LANGUAGE, ESPAÑOL
		Assert.Equal(SystemLanguage.Spanish, Langs.instance.getCurrentLanguage());
		// The confirm window of the slots screen is not open, yet its text is already in Spanish:
		// every screen is translated at once, not only the one shown.
		Assert.Equal("SÍ", Text("GameSlots/ConfirmWindow/OptYES/Text"));
		Assert.Equal(("VOLVER", "IDIOMA"), (Text("Options_Language/OptBack/Text"), Text("Options_Language/TabLanguage/Text")));
		Go("UP", "UP", "UP", "LEFT");
		// Going back to VIDEO shows its value texts translated too.
		Assert.Equal("VENTANA", Text("Options_Video/OptScreenMode/Text"));
		Go("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.TITLE, GameHost.MenuScreen);
		Assert.Equal(0, EngineLoop.ErrorCount);

		// A second boot in the same data folder reads the saved PlayerPrefs back.
		BootMenu();
		Assert.Equal(SystemLanguage.Spanish, Langs.instance.getCurrentLanguage());
		Assert.Equal("SÍ", Text("GameSlots/ConfirmWindow/OptYES/Text"));
		Assert.Equal(("EMPEZAR PARTIDA", "SALTAR"), (Text("Title/OptStartGame/Text"), Text("Options_Keyboard/OptAction5/Label")));
		// The pause menu belongs to another manager and must be translated on boot as well.
		Assert.Equal("CONTINUAR", PauseMenuManager.instance.transform.Find("Pause/OptContinue/Text").GetComponent<tk2dTextMesh>().text);
		GameState.GameOptions o = GameState.instance.gameOptions;
		Assert.Equal((Global.eScreenMode.WINDOW, Global.eScreenSize.ZOOM_2X, FilterMode.Bilinear, false, false),
			(o.screenMode, o.screenSize, o.filterMode, o.showDamage, o.vibration));
		Assert.Equal(0.7f, SoundManager.instance.bgmMasterVolume, 3);
		// The window size is applied again on boot, not only stored.
		Assert.Equal(2560, Screen.width);
	}
}

public class OptionsRuleTests : MenuTest {
	/// <summary>
	/// The clip's right edge is the bar's filled fraction, so 0 is an empty bar.
	/// </summary>
	static float Bar(string option, string bar) {
		return GameObject.Find("MainMenu").transform.Find("Options_Game/" + option + "/" + bar).GetComponent<tk2dClippedSprite>().clipTopRight.x;
	}

	// ScreenOptions_Game: ACCEPT raises the volume by steps and from full wraps it to silence; LEFT never takes it
	// below silence. ScreenOptions_Video: the size stops at STRETCH and at ZOOM X3.
	[Fact]
	public void VolumeWrapsFromFullToSilenceAndSizeStopsAtItsEnds() {
		BootMenu();
		// The first DOWN and ACCEPT open the options. Two ACCEPTs on music then take 0.8 to 0.9 to
		// 1.0.
		Go("DOWN", "ACCEPT", "DOWN", "ACCEPT", "ACCEPT");
		Assert.Equal(1f, SoundManager.instance.bgmMasterVolume, 3);
		// ACCEPT at 1.0 wraps to 0, and LEFT at 0 must leave exactly 0, with no tolerance.
		Go("ACCEPT", "LEFT");
		Assert.Equal(0f, SoundManager.instance.bgmMasterVolume);
		Assert.Equal(0f, Bar("OptBGMVolume", "BGMVolBar"));

		Go("UP", "RIGHT", "RIGHT", "DOWN", "RIGHT", "DOWN", "LEFT");   // VIDEO, window, smaller than STRETCH
		Assert.Equal(Global.eScreenSize.STRETCH, GameState.instance.gameOptions.screenSize);
		// Five RIGHTs are more than needed, so the last ones push against ZOOM X3.
		Go("RIGHT", "RIGHT", "RIGHT", "RIGHT", "RIGHT");
		Assert.Equal(Global.eScreenSize.ZOOM_3X, GameState.instance.gameOptions.screenSize);
		Assert.Equal("ZOOM X3", Text("Options_Video/OptSize/Text"));
		Assert.Equal((3840, 2160), (Screen.width, Screen.height));
	}

	// GameDataSaver.LoadLanguageConfig: a stored language that is no language at all is reported and the system's
	// language (English here) is used.
	[Fact]
	public void UnreadableStoredLanguageIsReportedAndBootsInEnglish() {
		BootMenu();
		// The key is written as the game reads it. Any other spelling would leave the stored
		// language untouched.
		PlayerPrefs.SetString("LANGUAJE", "Klingon");
		BootMenu();
		Assert.Equal(SystemLanguage.English, Langs.instance.getCurrentLanguage());
		Assert.Equal("YES", Text("GameSlots/ConfirmWindow/OptYES/Text"));
		// Exactly one error: the report of the unknown language.
		Assert.Equal(1, EngineLoop.ErrorCount);
	}
}
