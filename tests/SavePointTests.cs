using UnityEngine;
using Xunit;

// Save points (ACTION at one saves), and the game over's "load saved" back to the point.
public class SavePointTests : WorldTest {
	[Fact]
	public void ReloadingTheLastSaveBringsBackTheMapThePointAndTheSavedState() {
		BootMap("Map 02");
		Status.AddCredit(700);
		// 20 damage taken before saving. HP is 50 after the save, so saving heals to full.
		Char.GetComponent<HitInterface>().SendDamage(20f);
		WalkTo(World.Map02SavePoint);
		SaveAt(World.Map02SavePointID);
		Assert.Equal(50f, Status.hp);   // saving heals

		WalkTo(World.Map02DoorA);
		// Credit gained after the save must be lost on reload: 700 expected, not 1000.
		Status.AddCredit(300);
		DieAndLoadTheSave();
		Assert.Equal("Map 02", GameState.instance.loadedSceneName);
		Assert.Equal(World.Map02SavePoint, X, 2);
		Assert.Equal(World.Ground, Char.transform.position.y, 1);
		Assert.Equal(700, Status.credit);
		Assert.Equal(50f, Status.hp);
		Assert.Equal(Player.ePlayerState.INGAME, Status.mainState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void APointSavesTheMapItStandsInAfterATransitAndItsEquippedWeapon() {
		BootMap("Map 02");
		WalkTo(World.Map02SavePoint);
		SaveAt(World.Map02SavePointID);   // a save in Map 02 first: the later one must replace it
		GoToMap03();
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		WalkTo(World.Map03SavePoint);
		SaveAt(World.Map03SavePointID);

		DieAndLoadTheSave();
		Assert.Equal("Map 03", GameState.instance.loadedSceneName);
		// The scene's control script must be Map 03's, not only the scene name.
		Assert.IsType<Map_03>(GameState.instance.levelManager.sceneControl);
		Assert.Equal(World.Map03SavePoint, X, 2);
		Assert.Equal(BaseWeapon.eWeaponType.MGUN, Status.allWeaponsStatus.currentWeaponType);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
