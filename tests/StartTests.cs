/*
 * Boots the game from scratch and follows it through the intro movie to the English title screen,
 * where ACCEPT opens the game slots.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void BootReachesTitleInEnglishAndAcceptOpensGameSlots() {
		Boot();
		// Over the intro movie's start: the fast-forward sign blinks, the caption fades in and holds.
		Assert.True(GameHost.RunUntil(() => GameObject.Find("FF_Button") != null, 60f));
		GameObject icon = GameObject.Find("FF_Button").transform.Find("Icon").gameObject;
		bool shown = icon.activeSelf;
		// The icon must change state within 1.1 seconds, which shows that the fast-forward sign
		// blinks.
		Assert.True(GameHost.RunUntil(() => icon.activeSelf != shown, 1.1f));
		GameHost.Run(Scenes.IntroCaptionStart + 2f);
		// Two seconds after the caption starts, its alpha is fully up, checked to three decimals.
		Assert.Equal(1f, GameObject.Find("Caption").GetComponent<tk2dTextMesh>().color.a, 3);
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE, 120f));
		Assert.Equal("MainMenu", GameHost.ActiveScene);
		Assert.Equal(SystemLanguage.English, Langs.instance.getCurrentLanguage());
		Assert.Equal("SHIP LANDING", Langs._tr("MAP_NAME_01"));
		GameHost.Run(0.5f);
		GameHost.Press("ACCEPT");
		GameHost.Run(0.1f);
		Assert.Equal(MenuManager.eMenuScreenType.GAME_SLOTS, GameHost.MenuScreen);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
