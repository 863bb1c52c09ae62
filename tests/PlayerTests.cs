// The player: walk, jump, jetpack, fluids, damage and death -- in TestRoom_1 (floor, a save point and an acid
// pool left of the start, water and lava pools to the right) with the keyboard; and Map 01, where a new game starts.
// The respawn at a save point after death is SavePointTests'.
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest {
	float Y { get { return Char.transform.position.y; } }
	TileMapManager.eFluidType Fluid { get { return Char.GetComponent<FluidCheckerPlayer>().fluidType; } }

	/// <summary>
	/// Positions after physics are never exact. The default band is ±0.05 units around the expected
	/// value.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.05f) {
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	[Fact]
	public void JumpsWalksIntoWaterFliesOutWithTheJetpackAndDiesInLava() {
		BootRoom();
		Near(Maps.TestRoomStartX, X);
		Near(Ground, Y);
		GameHost.Press("JUMP");
		// RunUntil returns false when time runs out, so a missed condition fails the assert
		// instead of hanging.
		Assert.True(GameHost.RunUntil(() => Y > Ground + 1f, 1f));
		Assert.True(GameHost.RunUntil(() => Char.currentAction == Character.eActionType.STANDING, 2f));
		Near(Ground, Y);

		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => Fluid == TileMapManager.eFluidType.WATER, 3f));
		// Gives the character time to rise and settle at the surface.
		GameHost.Run(1.5f);
		Assert.InRange(Y, 1.1f, 1.5f);             // floats at the surface (1.4), not on the pool's bottom (0.2)
		Assert.InRange(X, Maps.LeftEdge(Maps.TestRoomWater), Maps.RightEdge(Maps.TestRoomWater));   // kept in by its far side

		GameHost.Hold("JETPACK");
		// The extra 0.3 makes sure the character is clear of the water's edge.
		Assert.True(GameHost.RunUntil(() => X > Maps.RightEdge(Maps.TestRoomWater) + 0.3f, 3f));
		GameHost.Release("JETPACK");
		// Full fuel is 3. Below 2.9 proves some was burnt; above 0.5 proves it did not run out.
		Assert.InRange(Status.jetpack, 0.5f, 2.9f);

		// RIGHT is still held, so the character goes on into the lava.
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.DYING, 4f));
		GameHost.Release("RIGHT");
		Assert.Equal(0f, Status.hp);
		Assert.True(GameHost.RunUntil(() => GameHost.MenuScreen == MenuManager.eMenuScreenType.GAME_OVER, 4f));

		// LOAD SAVED GAME with no save in the game's slot: a new game, at full HP.
		GameHost.Run(0.5f);
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Map 01", 5f));
		Assert.Equal(Status.hpMax, Status.hp);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Acid takes 35 HP on entering, then the character is immune for 2 s; at 0 HP it dies.
	[Fact]
	public void AcidHurtsWithImmunityAndKillsAtZeroHP() {
		BootRoom();
		Assert.True(HoldUntil("LEFT", () => Fluid == TileMapManager.eFluidType.ACID, 4f));
		GameHost.Run(0.1f);
		// Full HP is 50, and one acid hit of 35 leaves 15.
		Assert.Equal(15f, Status.hp);
		GameHost.Run(1.5f);
		// Still 15 after 1.6 s in the acid, within the 2 s immunity.
		Assert.Equal(15f, Status.hp);
		// The next hit of 35 at 15 HP stops at 0, never below.
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.DYING, 2f));
		Assert.Equal(0f, Status.hp);
		Assert.False(Char.gameObject.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The jetpack burns 1 fuel a second; empty, it stops though the button is held, and refills after a release.
	[Fact]
	public void JetpackFuelRunsOutThenRefills() {
		BootRoom();
		GameHost.Hold("JETPACK");
		GameHost.Run(1f);
		Assert.Equal(Character.eActionType.FLYING, Char.currentAction);
		Assert.True(Y > Ground + 1.5f);
		// One second of flight from 3 fuel leaves about 2.
		Assert.InRange(Status.jetpack, 1.9f, 2.1f);
		Assert.True(GameHost.RunUntil(() => Status.jetpack <= 0f, 2.5f));
		// With the tank empty the character falls back to standing although JETPACK is still held.
		Assert.True(GameHost.RunUntil(() => Char.currentAction == Character.eActionType.STANDING, 3f));
		Near(Ground, Y);
		GameHost.Release("JETPACK");
		// Fuel refills only after the release.
		Assert.True(GameHost.RunUntil(() => Status.jetpack >= Status.jetpackMax, 4f));
		GameHost.Press("JETPACK", 0.5f);
		Assert.True(Y > Ground + 0.3f);
	}

	// A new game's map: the ship lands with Willy in it (the player has no control), he jumps out onto the ground,
	// the first dialog opens; when it is read the player walks.
	[Fact]
	public void Map01LandsTheShipThenTheFirstDialogThenThePlayerWalks() {
		Boot("Map 01");
		// Player and Char may still be null while the map sets up, so they are checked first in
		// the condition.
		Assert.True(GameHost.RunUntil(() => GameHost.Player != null && Char != null && Char.currentState == Character.eCharacterState.AI_MODE, 2f));
		DialogWindow window = HUDManager.instance.dialogWindow;
		Assert.True(GameHost.RunUntil(() => window.gameObject.activeSelf, Maps.Map01LandingSeconds + 2f));
		Assert.True(GameState.instance.levelManager.sceneControl.isDialogActive);
		Near(8.2f, X);
		Near(10.15f, Y);
		Assert.True(GameHost.RunUntil(() => window.textMesh.text.StartsWith("Ouch"), 2f));
		// At most 6 pages, so a dialog that never closes fails the assert below instead of
		// looping. There is a 1.5 s wait before each ACCEPT.
		for (int i = 0; i < 6 && GameState.instance.levelManager.sceneControl.isDialogActive; i++) {
			GameHost.Run(1.5f);
			GameHost.Press("ACCEPT");
		}
		Assert.False(GameState.instance.levelManager.sceneControl.isDialogActive);
		Assert.Equal(Character.eCharacterState.ACTIVE, Char.currentState);
		GameHost.Press("RIGHT", 0.5f);
		// Starting at 8.2, half a second of RIGHT must move the player.
		Assert.True(X > 9f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
