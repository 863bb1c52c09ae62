using System.Threading;
using UnityEngine;
using Xunit;

// Job 17: save points (ACTION at one saves), and the game over's "load saved" back to the point.
public class SavePointTests : WorldTest {
	// ACTION at a save point: it plays its saved animation, and the game is written by a thread of its own (real time).
	static void SaveAt(int pointID) {
		GameHost.Press("ACTION");
		Assert.False(SavegamePoint.GetSavegamePoint(pointID).isReadyToSave);
		Assert.True(SpinWait.SpinUntil(() => !GameDataSaver.instance.savingGameAsync, 5000));
	}

	// Killed (as a fall into the void kills), then the game over screen's first option: load the last save.
	static void DieAndLoadTheSave() {
		Character.GetComponent<HitInterface>().SendInstantKill();
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.GAME_OVER, 6f));
		GameHost.Run(0.5f);
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => Character.currentState == global::Character.eCharacterState.ACTIVE && GameHost.MenuScreen == MenuManager.eMenuScreenType.NONE, 5f));
		GameHost.Run(0.5f);
	}

	[Fact]
	public void ReloadingTheLastSaveBringsBackTheMapThePointAndTheSavedState() {
		BootMap("Map 02");
		Player.currentStatus.AddCredit(700);
		Character.GetComponent<HitInterface>().SendDamage(20f);
		WalkTo(World.Map02SavePoint);
		SaveAt(World.Map02SavePointID);
		Assert.Equal(50f, Player.currentStatus.hp);   // saving heals

		WalkTo(World.Map02DoorA);
		Player.currentStatus.AddCredit(300);
		DieAndLoadTheSave();
		Assert.Equal("Map 02", GameState.instance.loadedSceneName);
		Assert.Equal(World.Map02SavePoint, X, 2);
		Assert.Equal(World.Ground, Character.transform.position.y, 1);
		Assert.Equal(700, Player.currentStatus.credit);
		Assert.Equal(50f, Player.currentStatus.hp);
		Assert.Equal(Player.ePlayerState.INGAME, Player.currentStatus.mainState);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void APointSavesTheMapItStandsInAfterATransitAndItsEquippedWeapon() {
		BootMap("Map 02");
		WalkTo(World.Map02SavePoint);
		SaveAt(World.Map02SavePointID);   // a save in Map 02 first: the later one must replace it
		GoToMap03();
		PlayersManager.instance.SendItemPickEffect(Global.ePlayerId.PLAYER1, new BaseItem.ItemInfo { itemType = BaseItem.eItemType.WEAPON_COUPON, weaponType = BaseWeapon.eWeaponType.MGUN });
		Character.weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.MGUN, 0);
		WalkTo(World.Map03SavePoint);
		SaveAt(World.Map03SavePointID);

		DieAndLoadTheSave();
		Assert.Equal("Map 03", GameState.instance.loadedSceneName);
		Assert.IsType<Map_03>(GameState.instance.levelManager.sceneControl);
		Assert.Equal(World.Map03SavePoint, X, 2);
		Assert.Equal(BaseWeapon.eWeaponType.MGUN, Player.currentStatus.allWeaponsStatus.currentWeaponType);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
