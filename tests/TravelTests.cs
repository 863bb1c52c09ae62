using UnityEngine;
using Xunit;

// The world's tests (travel here; the shop, save points and map scripts in their files): on the maps of host/World.cs,
// host/MapScripts.cs and host/MapScripts2.cs.
public abstract class WorldTest : GameTest {
	// SoundManager's music source (its clip is named after the music's id: "Music_ANGRY_BOSS_FIGHT") and the camera.
	protected static AudioSource MusicSource {
		get {
			foreach (AudioSource s in SoundManager.instance.GetComponentsInChildren<AudioSource>())
				if (s.gameObject.name == "Music") return s;
			throw new System.InvalidOperationException("no music source");
		}
	}

	protected static bool MusicPlaying { get { return MusicSource.isPlaying; } }

	protected static Vector3 Camera { get { return GameCameraControl.instance.transform.position; } }

	// The killing blow once the boss can be hurt (the fights themselves are BossesTests').
	protected static bool Kill(Enemy boss, float seconds) {
		return GameHost.RunUntil(() => {
			if (boss == null || boss.currentState == Enemy.eState.DEAD || boss.currentState == Enemy.eState.DYING) return true;
			if (!boss.myHitInterface.unbreakable && (boss.currentState == Enemy.eState.ACTIVE || boss.currentState == Enemy.eState.HIT))
				boss.myHitInterface.SendDamage(boss.currentStatus.health + 1f, Global.eDamageType.GENERIC, null, Global.ePlayerId.PLAYER1);
			return false;
		}, seconds);
	}

	// Boots straight into a map and lets it start (the character standing, the level in progress).
	protected void BootMap(string map) {
		BootRoom(map);
		GameHost.Run(0.3f);
	}

	// Walks (holding LEFT or RIGHT) until the character is at x, or for 10 s when something stops it on the way (the
	// world's tests look at where it stopped), then lets it stop.
	protected static new void WalkTo(float x) {
		string button = x > X ? "RIGHT" : "LEFT";
		float dir = x > X ? 1f : -1f;
		GameHost.Hold(button);
		GameHost.RunUntil(() => (x - X) * dir < 0.2f, 10f);
		GameHost.Release(button);
		GameHost.Run(0.4f);
	}

	// Map 02's door A -> door B, then east into the transit: Map 03 loads on top (the old map's roots cleared).
	protected static void GoToMap03() {
		WalkTo(World.Map02DoorA);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => X > World.Map02DoorB - 0.1f && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => GameState.instance.loadedSceneName == "Map 03", 10f));
		GameHost.Release("RIGHT");
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 3 && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.5f);
	}
}

// Doors, map transits and teleports between Map 02 and Map 03 (host/World.cs); the laser door (Map 03)
// and cell door (Map 18) where host/Interactables.cs builds them.
public class TravelTests : WorldTest {
	[Fact]
	public void ThroughTheDoorAndTheTransitMap03LoadsWithWillyAtItsEnterPoint() {
		BootMap("Map 02");
		GoToMap03();
		Assert.Single(Object.FindObjectsOfType<LevelManager>());
		Assert.IsType<Map_03>(GameState.instance.levelManager.sceneControl);
		Assert.Null(Object.FindObjectOfType<ShopMachine>());   // Map 02's objects went with its SceneContainer
		Assert.InRange(X, World.Map03TransitEnter - 0.1f, World.Map03TransitEnter + 0.5f);
		Assert.Equal(World.Ground, Char.transform.position.y, 1);
		Assert.Equal(Global.eDirection.RIGHT, Char.lookDirection);
		Assert.True(GameState.instance.IsMapDiscovered(3));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void AClosedTeleportTakesNoOneUntilMap08sTeleportRoomIsFoundThenLeadsToItsPair() {
		BootMap("Map 02");
		Teleport teleport = ((Map_02)GameState.instance.levelManager.sceneControl).teleport;
		WalkTo(World.Map02Teleport);
		GameHost.Press("ACTION");
		GameHost.Run(1f);
		Assert.Equal("Map 02", GameState.instance.loadedSceneName);
		Assert.Equal(Character.eCharacterState.ACTIVE, Char.currentState);
		Assert.True(teleport.quickNote.activeSelf);

		QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM);
		GoToMap03();
		WalkTo(World.Map03Teleport);
		GameHost.Press("ACTION");   // Map 03's teleport: to Map 02's, whose map now opens it
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 2 && Char.currentState == Character.eCharacterState.ACTIVE, 5f));
		Assert.Equal(World.Map02Teleport, X, 1);
		teleport = ((Map_02)GameState.instance.levelManager.sceneControl).teleport;
		Assert.Equal(Global.eItemState.OPEN, teleport.currentState);
		Assert.False(teleport.quickNote.activeSelf);

		GameHost.Run(0.5f);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => GameState.instance.levelManager.mapID == 3 && Char.currentState == Character.eCharacterState.ACTIVE, 5f));
		Assert.Equal(World.Map03Teleport, X, 1);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 03, east of door C: the closed laser door stops the character (and burns it); its lever opens it for good,
	// and the bunch of gems behind it gives all its credits.
	[Fact]
	public void ALeverOpensTheLaserDoorToABunchOfGemsAndItStaysOpen() {
		BootMap("Map 03");
		SideDoor_Laser laser = Object.FindObjectOfType<SideDoor_Laser>();
		float hp = Status.hp;
		// A laser set to burn objects only stops the character and doesn't burn it
		ContactDamage burn = laser.GetComponentInChildren<ContactDamage>();
		(burn.damagePlayer, burn.damageObjects) = (false, true);
		WalkTo(Interactables.Map03GemsBunch);
		Assert.Equal(hp, Status.hp);
		(burn.damagePlayer, burn.damageObjects) = (true, false);
		WalkTo(World.Map03Start);
		WalkTo(Interactables.Map03GemsBunch);
		Assert.True(X < Interactables.Map03LaserDoor);
		Assert.True(Status.hp < hp);
		WalkTo(Interactables.Map03Lever);
		GameHost.Press("ACTION");
		Assert.Equal(Global.eItemState.OPEN, laser.currentState);
		Assert.False(laser.transform.Find("LaserAndAura").gameObject.activeSelf);
		WalkTo(Interactables.Map03GemsBunch);
		Assert.Equal(250, Status.credit);

		ReloadMap("Map 03", laser);
		Assert.Equal(Global.eItemState.OPEN, Object.FindObjectOfType<SideDoor_Laser>().currentState);
		Assert.Null(Object.FindObjectOfType<GemsBunch>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 18's cell: its door takes no ACTION while closed; its lever raises the bars, the gravonite locked in it
	// walks about, and the door leads into the cell and back out.
	[Fact]
	public void ALeverOpensTheCellDoorFreesItsPrisonerAndTheDoorLeadsIntoTheCell() {
		BootMap("Map 18");
		WalkIntoDialog("RIGHT");   // the key advisor's
		CellDoor cell = Object.FindObjectOfType<CellDoor>();
		Npc prisoner = cell.lockedObjects[0].GetComponent<Npc>();
		Assert.Equal(Npc.eNPCBehaviour.LOCKED, prisoner.currentBehaviour);
		WalkTo(Interactables.Map18CellDoor);
		GameHost.Press("ACTION");
		GameHost.Run(0.5f);
		Assert.True(X > Interactables.Map18CellLever, "at " + X);

		WalkTo(Interactables.Map18CellLever);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => cell.currentState == Global.eItemState.OPEN, 2f));
		Assert.Equal(Npc.eNPCBehaviour.IDLE_WALK, prisoner.currentBehaviour);
		WalkTo(Interactables.Map18CellDoor);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => Mathf.Abs(X - Interactables.Map18CellExit) < 0.3f && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameHost.Run(0.3f);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => Mathf.Abs(X - Interactables.Map18CellDoor) < 0.3f && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
