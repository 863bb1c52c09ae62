using System;
using UnityEngine;
using Xunit;

// Credits and endings: the main menu's credits screen; the ending chain End_Credits -> Epilogue_TheBeach ->
// TheEnd_Sign -> main menu; Willy's travel cutscene -> a new game in Map 01; the demo's last page.
public class EndingsTests : GameTest {
	static string DialogText {
		// Line breaks are removed so that a wrapped line compares as one string.
		get { return HUDManager.instance.dialogWindow.textMesh.text.Replace("\n", ""); }
	}

	// Presses ACCEPT every half second (to read on through dialogs) until `done` holds.
	static bool AcceptUntil(Func<bool> done, float maxSeconds) {
		float end = GameHost.Elapsed + maxSeconds;
		while (GameHost.Elapsed < end) {
			if (done()) return true;
			GameHost.Press("ACCEPT");
			// Each press is followed by up to 0.4 s of play, ending early if done() holds.
			if (GameHost.RunUntil(done, 0.4f)) return true;
		}
		return done();
	}

	[Fact]
	public void EndCreditsEpilogueAndTheEndSignLeadToTheMainMenu() {
		Boot("End_Credits");
		GameHost.Run(0.5f);
		Assert.True(Find<End_Credits>().npcWilly.activeSelf);
		// The camera starts at the top of the roll, checked to one decimal.
		Assert.Equal(Cutscenes.CreditsRollLength, GameCameraControl.instance.transform.position.y, 1);
		// The camera rolls down the credits to the end point, then the fade leads to the epilogue.
		Assert.True(GameHost.RunUntil(() => GameCameraControl.instance.transform.position.y <= 0f, 15f));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Epilogue_TheBeach", 8f));

		// Willy tells his story; Saiyanmonkey comes, chases him off and back, the Gravonites say goodbye.
		Assert.True(GameHost.RunUntil(() => DialogText == "...and that is how I got back home. The end!", 10f));
		Assert.True(AcceptUntil(() => DialogText == "What on earth was that?", 10f));
		Assert.True(AcceptUntil(() => DialogText == "Goodbye, Willy! Come back soon!", 20f));
		Assert.True(AcceptUntil(() => GameHost.ActiveScene == "TheEnd_Sign", 10f));

		// Thanks, then "the end", then the main menu.
		TheEnd_Sign sign = Find<TheEnd_Sign>();
		Assert.True(sign.thanksSign.activeSelf);
		Assert.True(GameHost.RunUntil(() => sign.theendSign.activeSelf, 10f));
		Assert.False(sign.thanksSign.activeSelf);
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 12f));
		Assert.True(WaitForSaves());   // GameState.GotoMainMenu saves the achievements
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void CreditsScreenRollsTheCreditsRoundAndBackReturnsToTheTitle() {
		BootMenu();
		Go("DOWN", "DOWN", "DOWN");
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.CREDITS, 2f));
		ScreenCredits credits = (ScreenCredits)GameHost.CurrentScreen;
		Assert.True(credits.content.activeSelf);
		float start = credits.startPoint.position.y, end = credits.endPoint.position.y;
		Assert.Equal(start, credits.content.transform.position.y, 2);
		GameHost.Run(2f);
		// speed is in units per second, so 2 s of play moves the content by 2 × speed.
		Assert.Equal(start + 2f * credits.speed, credits.content.transform.position.y, 1);
		// At the end point the roll starts again from the start point.
		Assert.True(GameHost.RunUntil(() => credits.content.transform.position.y <= start + 0.01f, (end - start) / credits.speed));

		GameHost.Press("CANCEL");
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 2f));
		Assert.False(credits.content.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void CancelDuringTheCreditsRollGoesStraightToTheEpilogue() {
		Boot("End_Credits");
		// The hold at the top ignores CANCEL; once rolling, CANCEL fades out at once.
		GameHost.Run(Cutscenes.CreditsHoldSeconds * 0.5f);
		GameHost.Press("CANCEL");
		GameHost.Run(Cutscenes.CreditsHoldSeconds);
		float y = GameCameraControl.instance.transform.position.y;
		// The camera has started down, so the roll went on despite the earlier CANCEL.
		Assert.True(y < Cutscenes.CreditsRollLength);
		GameHost.Press("CANCEL");
		// A CANCEL during the roll reaches the epilogue within the fade's time.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Epilogue_TheBeach", 4.5f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void TheEndSignShowsBatWillyUnlockedWhenItWasJustEarned() {
		Boot("TheEnd_Sign");
		GameHost.Run(0.1f);   // GameState.Start has read the saved achievements
		// As Map_20 leaves it: FusionBot beaten (GRAVOS_HERO), the suit found before (BAT_WILLY).
		AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.BAT_WILLY);
		AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.GRAVOS_HERO);
		// This flag is what TheEnd_Sign reads to show the unlock message.
		GameState.instance.showCharacterUnlockedMsg = true;
		// Accept skips the two holds.
		Assert.True(AcceptUntil(() => Find<TextRolling>() != null, 20f));
		GameHost.Run(0.1f);
		Assert.Equal("BAT-WILLY\nUNLOCKED!", Find<TextRolling>().txtMesh.text);
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 10f));
		// The flag is cleared once the message has been shown.
		Assert.False(GameState.instance.showCharacterUnlockedMsg);
		Assert.True(GameState.instance.IsCharacterChangeEnabled());
		Assert.True(WaitForSaves());   // GameState.GotoMainMenu saves the achievements
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void WillyTravelsHomeAndANewGameStartsInMap01() {
		Boot("WillyTravel_Cutscene");
		GameHost.Run(0.5f);
		Assert.Equal("THE JOURNEY HOME", HUDManager.instance.transform.Find("MessageSlide").GetComponent<tk2dTextMesh>().text);
		TravelShip ship = Find<TravelShip>();
		Assert.True(GameHost.RunUntil(() => DialogText == "Home, here I come!", 5f));
		Assert.False(ship.takeOff.isPlaying);
		// The takeoff plays only after the dialog is accepted.
		Assert.True(AcceptUntil(() => ship.takeOff.isPlaying, 3f));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Map 01", 6f));
		// The new game enters Map 01 with no map-enter mode.
		Assert.Equal(SceneControl.eMapEnterMode.NONE, GameState.instance.mapEnterMode);
		Assert.Equal(Player.ePlayerState.INGAME, Status.mainState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void DemoEndIsAMapPageThatStaysOnShow() {
		Boot("Map 08 Demo_End");
		GameHost.Run(1f);
		Assert.Equal("GRAVONITE VILLAGE (DEMO)", HUDManager.instance.transform.Find("MessageSlide").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(Player.ePlayerState.INGAME, Status.mainState);
		// No fade is left running on this map.
		Assert.False(GlobalFader.instance.isFadeActive);
		// Its credits pages fade one after another (the end of one starts the next), then none is left on show.
		Transform page2 = GameObject.Find("CreditsPages").transform.Find("Page2"), page3 = page2.parent.Find("Page3");
		Assert.Equal((true, false), (page2.gameObject.activeSelf, page3.gameObject.activeSelf));
		Assert.Equal("GRAVONITE VILLAGE (DEMO)", page2.Find("Text").GetComponent<tk2dTextMesh>().text);
		// After one page's time, the next page has taken over.
		GameHost.Run(Cutscenes.DemoEndPageSeconds);
		Assert.Equal((false, true), (page2.gameObject.activeSelf, page3.gameObject.activeSelf));
		Assert.Equal("CREDITS", page3.Find("Text").GetComponent<tk2dTextMesh>().text);
		// DemoEndCredits does nothing more: the page stays (the demo ends here).
		GameHost.Run(10f);
		Assert.False(page3.gameObject.activeSelf);
		Assert.Equal("Map 08 Demo_End", GameHost.ActiveScene);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
