using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void BootReachesTitleInEnglishAndAcceptOpensGameSlots() {
		Boot();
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
