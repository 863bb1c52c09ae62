// Enemies. Booted at "TestRoom_1" (the maps' bare room: the character stands on the floor at
// Maps.TestRoomStartX, free floor ahead of him up to the water; an acid pool behind him, lava farther on), with a
// generator or an enemy of host/Enemies.cs placed in the running map, or the room's own (its enemies' zone), or
// at a map that holds the enemies of host/EnemiesAC.cs ("Map 14") or host/Enemies2.cs. The enemies are hit the
// game's ways: the character's M-Gun (FIRE1), an explosion (ExplosionCaster) and plain shots (BaseShot) that fly
// into them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests : GameTest {
	/// <summary>
	/// This is 0.3 above the floor's top.
	/// </summary>
	const float FloorY = 1.7f;   // an enemy's place standing on TestRoom_1's floor (top at 1.4)
	const float StartX = Maps.TestRoomStartX;
	// The floor between the lava and the right wall, 17 from the start: farther than an enemy sees.
	static readonly float FarX = Maps.RightEdge(Maps.TestRoomLava) + 2.5f;

	// A plain shot put on the enemy: it hits it at the next physics step.
	static BaseShot ShotAt(Enemy e, float damage, Global.eDamageType type, Global.ePlayerId by = Global.ePlayerId.PLAYER1) {
		// Shot is placed on the enemy and hits it at the next physics step.
		return Shot(e.transform.position, damage, by, type);
	}

	// The room's own enemies (host/Enemies.cs): their zone's generators wait while the player is in another zone; the
	// door takes him there, and its Skully comes out.
	[Fact]
	public void TheRoomsGeneratorSpawnsASkullyThatChasesAndHurtsThePlayerAndDiesToHisGunDroppingGems() {
		BootRoom();
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		GameHost.Run(1f);
		// The room's generators wait while the player is in another zone, so there are no enemies
		// yet.
		Assert.Empty(All<Enemy>());
		WalkTo(Enemies.TestRoomDoorA);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => All<EnemySkully>().Length == 1, 3f));
		// The door puts the player at door B, checked to one decimal.
		Assert.Equal(Enemies.TestRoomDoorB, X, 1);
		EnemySkully skully = All<EnemySkully>()[0];
		float spawnX = skully.transform.position.x, hp = Status.hp;

		// It sees the player, chases him and jumps at him.
		Assert.True(GameHost.RunUntil(() => Status.hp < hp, 8f));
		Assert.Equal(EnemySkully.eSkullyBehaviour.CHASING, skully.currentBehaviour);
		Assert.NotEqual(spawnX, skully.transform.position.x);

		// He turns to it and fires until it dies; it leaves its credit in gems and counts for the achievement.
		Assert.True(HoldUntil("FIRE1", () => {
			if (skully == null) return true;
			bool left = skully.transform.position.x < X;
			if (left != (Char.lookDirection == Global.eDirection.LEFT)) GameHost.Press(left ? "LEFT" : "RIGHT", 0.02f);
			return false;
		}, 15f));
		Gem[] gems = All<Gem>();
		Assert.NotEmpty(gems);
		// Gem values add up to the Skully's credit of 25.
		Assert.Equal(25, gems.Sum(g => g.itemInfo.intValue));
		Assert.Equal(1, AchievementsManager.instance.achievements[(int)AchievementsManager.eAchievementID.EXTERMINATOR].count);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// HitInterface: each damage type times the enemy's factor (Skully: fire x0.5, explosive x2), a blocked type
	// (electric) stops the shot without damage, an enemy's shot passes through (IGNORE) without damage.
	[Fact]
	public void DamageIsScaledByTypeBlockedTypesStopTheShotAndEnemyShotsPassThrough() {
		BootRoom();
		EnemySkully skully = PlaceEnemy<EnemySkully>("Skully", StartX + 3f, FloorY);

		// The Skully starts at 30 health. Ballistic 10 gives 20, fire 10 × 0.5 gives 15, and an
		// explosion of 5 × 2 gives 5.
		ShotAt(skully, 10f, Global.eDamageType.BALLISTIC_SHOT);
		Assert.Equal(20f, skully.currentStatus.health);
		ShotAt(skully, 10f, Global.eDamageType.FIRE);
		Assert.Equal(15f, skully.currentStatus.health);
		ExplosionCaster.CastExplosion(skully.transform.position, 0.5f, 5f, Global.ePlayerId.PLAYER1, ExplosionCaster.eExplosionLayer.CHARACTER_SHOT);
		Assert.Equal(5f, skully.currentStatus.health);

		BaseShot blocked = ShotAt(skully, 10f, Global.eDamageType.ELECTRIC);
		Assert.Equal(5f, skully.currentStatus.health);
		// A blocked shot is destroyed on the hit, so it compares equal to null.
		Assert.True(blocked == null);
		BaseShot enemyShot = ShotAt(skully, 10f, Global.eDamageType.BALLISTIC_SHOT, Global.ePlayerId.ENEMY);
		Assert.Equal(5f, skully.currentStatus.health);
		// An enemy's shot passes through and stays alive.
		Assert.False(enemyShot == null);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Generator: a wave generator keeps to its count while its enemies live and spawns the next wave respawnTime
	// after the last of them died; a generator that is not a wave spawns its enemies once. (RhinoFrogs hop about
	// their place and leave the player alone.)
	[Fact]
	public void WaveGeneratorKeepsToItsCountAndRespawnsOnlyAfterTheWholeWaveDied() {
		BootRoom();
		Generator wave = Enemies.PlaceGenerator("RhinoFrog", StartX + 4f, FloorY, count: 2, isWave: true, respawnTime: 1f);
		Generator once = Enemies.PlaceGenerator("RhinoFrog", FarX, FloorY, count: 1, isWave: false);
		// Three seconds are long enough for both generators to spawn.
		GameHost.Run(3f);
		Assert.Equal(2, Frogs(wave).Length);
		Assert.Single(Frogs(once));

		ShotAt(Frogs(wave)[0], 100f, Global.eDamageType.BALLISTIC_SHOT);
		ShotAt(Frogs(once)[0], 100f, Global.eDamageType.BALLISTIC_SHOT);
		GameHost.Run(2f);
		// One wave frog still lives, so the wave sends none.
		Assert.Single(Frogs(wave));
		Assert.Empty(Frogs(once));

		ShotAt(Frogs(wave)[0], 100f, Global.eDamageType.BALLISTIC_SHOT);
		// 0.8 s is under respawnTime (1 s), so the next wave is not out yet.
		GameHost.Run(0.8f);
		Assert.Empty(Frogs(wave));
		Assert.True(GameHost.RunUntil(() => Frogs(wave).Length == 2, 2f));
		GameHost.Run(2f);
		// Once the wave is full again, it stays at its count.
		Assert.Equal(2, Frogs(wave).Length);
		Assert.Empty(Frogs(once));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	/// <summary>
	/// Enemies point at their generator's GameObject, not at the Generator.
	/// </summary>
	static EnemyRhinoFrog[] Frogs(Generator g) { return All<EnemyRhinoFrog>().Where(f => f.generator == g.gameObject).ToArray(); }

	// Zones and distance: a generator of another map zone does not spawn though the camera sees it, an enemy of
	// another zone does not target the player next to it, one of his zone farther than it sees stays idle; one of
	// his zone that near chases him.
	[Fact]
	public void EnemiesOfAnotherZoneOrOutOfSightLeaveThePlayerAlone() {
		BootRoom();
		Enemies.PlaceGenerator("Skully", StartX + 3f, FloorY, zone: 1);
		// This enemy belongs to zone 1, though it stands next to the player.
		EnemySkully otherZone = PlaceEnemy<EnemySkully>("Skully", StartX + 2.5f, FloorY, 1);
		EnemySkully far = PlaceEnemy<EnemySkully>("Skully", FarX, FloorY);
		GameHost.Run(2f);
		// Only the two placed Skullys exist: the zone-1 generator sent none, though it is in view.
		Assert.Equal(2, All<EnemySkully>().Length);
		Assert.Equal(EnemySkully.eSkullyBehaviour.IDLE, otherZone.currentBehaviour);
		Assert.Equal(EnemySkully.eSkullyBehaviour.IDLE, far.currentBehaviour);

		// A Skully of the player's zone at the same spot chases him within a second.
		EnemySkully sameZone = PlaceEnemy<EnemySkully>("Skully", StartX + 2.5f, FloorY);
		Assert.True(GameHost.RunUntil(() => sameZone.currentBehaviour == EnemySkully.eSkullyBehaviour.CHASING, 1f));
		Assert.Equal(EnemySkully.eSkullyBehaviour.IDLE, otherZone.currentBehaviour);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// States without damage: while it spawns, while it is unbreakable, while the game is paused (pause menu);
	// and once dead a second hit in the same moment does not kill it again (its loot drops once).
	[Fact]
	public void EnemyIsNotHurtWhileSpawningUnbreakableOrPausedAndDiesOnce() {
		BootRoom();
		// Place does not wait out the spawn, so the shot lands while the Skully is still SPAWNING.
		EnemySkully skully = (EnemySkully)Enemies.Place("Skully", StartX + 3f, FloorY);
		ShotAt(skully, 10f, Global.eDamageType.BALLISTIC_SHOT);
		Assert.Equal(Enemy.eState.SPAWNING, skully.currentState);
		Assert.Equal(30f, skully.currentStatus.health);
		Assert.True(GameHost.RunUntil(() => skully.currentState == Enemy.eState.ACTIVE, 1f));

		skully.currentStatus.unbreakable = true;
		BaseShot stopped = ShotAt(skully, 10f, Global.eDamageType.BALLISTIC_SHOT);
		Assert.True(stopped == null);
		Assert.Equal(30f, skully.currentStatus.health);
		skully.currentStatus.unbreakable = false;

		GameHost.Press("PAUSE");
		GameHost.Run(0.3f);
		Assert.True(GameState.instance.levelManager.isPaused);
		Vector3 at = skully.transform.position;
		ExplosionCaster.CastExplosion(at, 0.5f, 5f, Global.ePlayerId.PLAYER1, ExplosionCaster.eExplosionLayer.CHARACTER_SHOT);
		GameHost.Run(0.5f);
		Assert.Equal(30f, skully.currentStatus.health);
		// Unchanged position shows the explosion did not push it either.
		Assert.Equal(at, skully.transform.position);
		GameHost.Press("PAUSE");
		GameHost.Run(0.3f);
		Assert.False(GameState.instance.levelManager.isPaused);

		// With run: 0, two lethal shots land in the same moment. Its loot still totals 25 and the
		// count stays 1.
		Shot(skully.transform.position, 100f, run: 0f);
		Shot(skully.transform.position, 100f, run: 0f);
		Assert.True(GameHost.RunUntil(() => skully == null, 0.2f));
		Assert.Equal(25, All<Gem>().Sum(g => g.itemInfo.intValue));
		Assert.Equal(1, AchievementsManager.instance.achievements[(int)AchievementsManager.eAchievementID.EXTERMINATOR].count);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 14 (host/EnemiesAC.cs): its MultiACTankGenerator sends a tank from each of its spawn points in turn, the
	// first heading left and the second right, then no more (a fixed number), though they die.
	[Fact]
	public void TheMultiGeneratorSendsOneTankFromEachOfItsPointsThenNoMore() {
		BootRoom("Map 14");
		MultiACTankGenerator multi = Find<MultiACTankGenerator>();
		Assert.True(GameHost.RunUntil(() => All<EnemyACTank>().Count(t => t.generator == multi.gameObject) == 2, 3f));
		EnemyACTank[] tanks = All<EnemyACTank>().Where(t => t.generator == multi.gameObject).OrderBy(t => t.transform.position.x).ToArray();
		// tanks[0] is the leftmost tank, and it sits at the first spawn point, checked to whole
		// units.
		Assert.Equal(multi.spawnPoints[0].position.x, tanks[0].transform.position.x, 0);
		Assert.Equal(Global.eDirection.LEFT, tanks[0].movementMods.startDirection);
		Assert.Equal(Global.eDirection.RIGHT, tanks[1].movementMods.startDirection);
		foreach (EnemyACTank t in tanks) ShotAt(t, 100f, Global.eDamageType.BALLISTIC_SHOT);
		// After both die, no more tanks come from the multi-generator.
		GameHost.Run(3f);
		Assert.DoesNotContain(All<EnemyACTank>(), t => t.generator == multi.gameObject);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A surveillance turret sleeps while its laser touches no character; when the player stands in its laser it
	// opens and fires bursts of instant shots that hurt him.
	[Fact]
	public void TurretFiresOnlyWhenThePlayerStandsInItsLaser() {
		BootRoom();
		float hp = Status.hp;
		// x-scale -1 faces the turret left, so this turret's laser points at the wall behind the
		// player.
		Enemy toWall = Enemies.Place("SurvTurret", StartX - 1.6f, 1.6f);
		toWall.transform.localScale = new Vector3(-1f, 1f, 1f);
		Assert.False(GameHost.RunUntil(() => All<InstantShot>().Length > 0, 3f));
		Assert.Equal(hp, Status.hp);

		// The same facing, placed ahead of the player, puts him in this turret's laser.
		Enemy toPlayer = Enemies.Place("SurvTurret", StartX + 3.2f, 1.6f);
		toPlayer.transform.localScale = new Vector3(-1f, 1f, 1f);
		Assert.True(GameHost.RunUntil(() => Status.hp < hp, 3f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 12's jelly squids come from the generator in the worm's water tank. In the water a squid swims by strokes
	// (no gravity); out of it, it falls and drowns after its time on air, without loot, which tells its generator:
	// the next squid comes respawnTime later.
	[Fact]
	public void JellySquidSwimsInItsWaterAndDrownsOutOfItThenItsGeneratorSendsTheNext() {
		BootRoom("Map 12");
		Generator_JellySquid gen = Find<Generator_JellySquid>();
		Func<EnemyJellySquid> squidOf = () => All<EnemyJellySquid>().FirstOrDefault(s => s.generator == gen.gameObject);
		EnemyJellySquid squid = null;
		Assert.True(GameHost.RunUntil(() => (squid = squidOf()) != null, 2f));
		float swum = 0f;
		Vector3 last = squid.transform.position;
		// Path length is summed frame by frame, because strokes go back and forth and the net
		// travel can be small.
		for (int i = 0; i < 180; i++) {
			EngineLoop.Step(1);
			swum += Vector3.Distance(last, squid.transform.position);
			last = squid.transform.position;
		}
		Assert.True(swum > 0.5f, "swum " + swum);
		Assert.Equal(0f, squid.myRigidbody.gravityScale);
		Assert.Equal(TileMapManager.eFluidType.WATER, squid.myFluidChecker.fluidType);

		// Moved out of the tank to above the map's floor.
		squid.transform.position = new Vector3(Enemies2.Map12TankWest - 3f, MapScripts.Map12FloorTop + 1.5f, 0f);
		GameHost.Run(1f);
		Assert.Equal(1f, squid.myRigidbody.gravityScale);
		Assert.True(squid.transform.position.y < MapScripts.Map12FloorTop + 0.5f);
		Assert.True(GameHost.RunUntil(() => squid == null, 2.5f));
		// Drowning drops no loot.
		Assert.Empty(All<Gem>());
		// The next squid is due respawnTime after the drowning. One extra second is allowed.
		Assert.True(GameHost.RunUntil(() => squidOf() != null, gen.respawnTime + 1f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 19's 8-way turrets fire their sequence from one point: fireballs straight, then diagonally, in bursts of
	// two (they fly through each other), and leave fire where they hit the temple's floor and ceiling.
	[Fact]
	public void EightWayTurretsFireTheirSequenceAndTheirFireballsLeaveFire() {
		BootRoom("Map 19");
		Vector3 at = Find<Enemy8WayTurret>().transform.position;
		Func<Vector3, bool> straight = p => Mathf.Abs(p.x - at.x) < 0.05f || Mathf.Abs(p.y - at.y) < 0.05f;
		// Only fireballs between 1 and 2 units from the turret count, which are the ones just
		// fired.
		Func<TurretFireball[]> flying = () => All<TurretFireball>().Where(b => Vector3.Distance(b.transform.position, at) > 1f && Vector3.Distance(b.transform.position, at) < 2f).ToArray();
		Assert.True(GameHost.RunUntil(() => flying().Length == 4, 3f));
		Assert.All(flying(), b => Assert.True(straight(b.transform.position)));
		// The next four are all diagonal.
		Assert.True(GameHost.RunUntil(() => flying().Length == 4 && !flying().Any(b => straight(b.transform.position)), 2f));
		Assert.True(GameHost.RunUntil(() => All<PersistentFire>().Length > 0, 3f));
		// Fire is left only where fireballs hit, away from the turret itself.
		Assert.All(All<PersistentFire>(), f => Assert.True(Vector3.Distance(f.transform.position, at) > 1f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
