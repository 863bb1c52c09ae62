// The enemies: their prefabs, built in code from the game's own components with the fields and children
// that their scripts read (one generic way for the parts of every Enemy, then each enemy's own), their shots, and
// the generators that spawn them. The prefabs are assets built once (Build.Asset) that no script loads by
// name: a map holds generators pointing at them (NewGenerator, then MapScene.AddGenerator in a scene builder) or
// the enemies themselves; PlaceGenerator and Place put them in the running map.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Enemies {
	// The enemy prefabs by name, and their builders.
	static readonly Dictionary<string, Action<GameObject>> builders = new Dictionary<string, Action<GameObject>> {
		{ "Skully", Skully }, { "RhinoFrog", RhinoFrog }, { "Floater", Floater }, { "Wasp", Wasp }, { "WaspNest", WaspNest },
		{ "SurvTurret", SurvTurret }
	};

	// The prefab (an asset) of an enemy by name: "Skully", "RhinoFrog", "Floater", "Wasp", "WaspNest", "SurvTurret".
	public static GameObject Prefab(string name) {
		// An unknown name throws KeyNotFoundException here. Build.Asset builds each prefab once,
		// so later calls such as NewGenerator's two Prefab calls get the same asset back.
		return Build.Asset(name, builders[name]);
	}

	// ---- The parts of every enemy (Enemy's own fields) ----
	// Root tagged "Enemy" on the Enemies layer, a "Body" child with the sprite and its animator (bodySpr, bodyAni,
	// myRenderer), a rigidbody, a solid collider with a material, the HitInterface that takes the player's shots
	// (every damage type at factor 1), an audio source, its status, loot and FX, and placeholder clips.
	public static T Base<T>(GameObject go, float hp, float contactDamage, int credit, float gravity = 1f, float size = 0.4f, bool body = true) where T : Enemy {
		go.tag = "Enemy";
		go.layer = LayerMask.NameToLayer("Enemies");
		GameObject bodyGO = Build.Child(go, "Body");
		tk2dSprite spr = Build.SpriteOn(bodyGO, go.name);
		Tk2dAssets.AddAnimator(bodyGO);

		Rigidbody2D rb = null;
		// With body false, myRigidbody stays null. FluidChecker and code that touches
		// e.myRigidbody (Wasp's drag) need an enemy built with body true.
		if (body) {
			rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = gravity;
			rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		}
		BoxCollider2D col = go.AddComponent<BoxCollider2D>();
		// The collider is a square of side `size`. WalkerCheckers' `half` must be half of it
		// (Skully 0.4 gives 0.2, RhinoFrog 0.5 gives 0.25) so the checkers sit at its edges.
		col.size = new Vector2(size, size);
		// Each enemy gets its own material, named after it.
		col.sharedMaterial = new PhysicsMaterial2D(go.name + "_Material") { friction = 0.4f };

		HitInterface hit = Build.Hit(go);

		T e = go.AddComponent<T>();
		// WaspNest and SurvTurret overwrite this with ACTIVE after Base returns.
		e.currentState = Enemy.eState.SPAWNING;
		e.myRenderer = bodyGO.GetComponent<Renderer>();
		e.myRigidbody = rb;
		e.myAudioSource = go.AddComponent<AudioSource>();
		e.myHitInterface = hit;
		e.bodySpr = spr;
		e.bodyAni = bodyGO.GetComponent<tk2dSpriteAnimator>();
		e.autoUpdateTargetCharacter = true;
		e.displayName = go.name;
		e.spawnFX = FXManager.eFXType.SPAWN_STARS_RED;
		e.deathFX = FXManager.eFXType.SMOKE_CLOUD_MEDIUM;
		e.currentStatus = new Enemy.StatusData {
			health = hp, healthMax = hp, contactDamage = contactDamage, meleeDamage = contactDamage, shootDamage = contactDamage,
			creditPoints = credit, powerOrbPoints = 5, minesQuantity = 1, expPoints = credit / 2f
		};
		e.lootProbabilities = new Enemy.LootProbabilites { hp = 20, mines = 10 };
		e.soundHit = Build.Clip(go.name + "_Hit", 0.2f);
		e.soundDeath = Build.Clip(go.name + "_Death");
		e.soundShoot = Build.Clip(go.name + "_Shoot", 0.2f);
		e.soundAttack = Build.Clip(go.name + "_Attack", 0.3f);
		return e;
	}

	// The checkers that walkers read: the ground under the feet and obstacles at the sides (sets of areas: Skully
	// asks set 1 while it jumps). Walkers and flyers also read the fluid they are in (FluidChecker).
	internal static void WalkerCheckers(Enemy e, float half, int sets) {
		GroundChecker g = e.gameObject.AddComponent<GroundChecker>();
		// The ground box is centred on the bottom edge and is 1.5 times `half` wide: 0.3 for
		// Skully.
		g.checkerOffset = new Vector2(0f, -half);
		g.checkerSize = new Vector2(half * 1.5f, 0.06f);
		g.groundPropertiesDetectPoint = new Vector2(0f, -half - 0.05f);
		e.myGroundChecker = g;
		ObstacleChecker o = e.gameObject.AddComponent<ObstacleChecker>();
		o.myCollider1 = e.GetComponent<Collider2D>();
		o.areaSets = new ObstacleChecker.AreaSet[sets];
		for (int i = 0; i < sets; i++) {
			// Each later set reaches 0.1 further out. Skully's two sets (half 0.2) reach 0.25 and
			// 0.35 from the centre on every side.
			float reach = half + 0.05f + 0.1f * i;
			Vector2 side = new Vector2(0.06f, half);
			o.areaSets[i] = new ObstacleChecker.AreaSet {
				areaLeft = new ObstacleChecker.Area { position = new Vector2(-reach, 0.05f), size = side },
				areaRight = new ObstacleChecker.Area { position = new Vector2(reach, 0.05f), size = side },
				areaUp = new ObstacleChecker.Area { position = new Vector2(0f, reach), size = new Vector2(half, 0.06f) },
				areaDown = new ObstacleChecker.Area { position = new Vector2(0f, -reach), size = new Vector2(half, 0.06f) }
			};
		}
		e.myObstacleChecker = o;
	}

	internal static void FluidChecker(Enemy e) {
		FluidCheckerObject f = e.gameObject.AddComponent<FluidCheckerObject>();
		f.myRigidbody = e.myRigidbody;
		// The chained assignment sets both scales to 1.
		f.fluidDragScale = f.fluidGravityScale = 1f;
		f.autoApplyProperties = true;
		f.damageRate = 0.5f;
		f.myHitInterface = e.myHitInterface;
		e.myFluidChecker = f;
	}

	// The HP bar over an enemy that takes more than one hit (HPDisplay: shown for a while each time its health
	// changes, hidden again after displayTime): a child of the enemy with the bar "HP_Bar" (scaled to the health
	// left) over its background "HP_Bg".
	public static HPDisplay HPBar(GameObject go, float y) {
		// A z below the enemy's, and the bar below its background, keeps the bar nearer the camera
		// than what it covers.
		GameObject bar = Build.Child(go, "HPDisplay", 0f, y, -0.05f);
		Build.Sprite(bar, "HP_Bg", "HP_Bg");
		Build.Sprite(bar, "HP_Bar", "HP_Bar", 0f, 0f, -0.01f);
		HPDisplay display = bar.AddComponent<HPDisplay>();
		display.displayTime = 2f;
		return display;
	}

	// ---- Skully: a skull that walks about, chases the player near it, jumps at it and throws bouncing skulls;
	// a fire skull: fire hurts it half, explosions double, electricity not at all (blocked) ----
	static void Skully(GameObject go) {
		EnemySkully e = Base<EnemySkully>(go, 30f, 10f, 25);
		e.myHitInterface.fireDmgFactor = 0.5f;
		e.myHitInterface.explosiveDmgFactor = 2f;
		e.myHitInterface.blockElectric = true;
		// This replaces the 10 that Base copied from contactDamage.
		e.currentStatus.shootDamage = 8f;
		e.myCollider = go.GetComponent<Collider2D>();
		e.movementMods = new EnemySkully.SkullyMovementModifiers {
			speed = 1.2f, jumpForce = 4.5f, minJumpToCharDistance = 0.3f, maxJumpToCharDistance = 1.6f, maxDetectDistance = 5f, minWalkTime = 0.5f
		};
		e.shotPrefab = SkullyShot();
		e.shootEnabled = true;
		e.shootRate = 1f;
		e.shootAngle = 45f;
		WalkerCheckers(e, 0.2f, 2);
		FluidChecker(e);
		HPBar(go, 0.4f);
		e.myAchievement = go.AddComponent<Achievement>();
		e.myAchievement.achievementID = AchievementsManager.eAchievementID.EXTERMINATOR;
	}

	// ---- RhinoFrog: hops left and right around where it was spawned ----
	static void RhinoFrog(GameObject go) {
		EnemyRhinoFrog e = Base<EnemyRhinoFrog>(go, 40f, 12f, 30, 1f, 0.5f);
		e.movementMods = new EnemyRhinoFrog.RhinoFrogMovementModifiers { speed = 1.5f, jumpForce = 3f, maxDistance = 3f };
		e.attackSoundVolume = 0.6f;
		e.maxSoundPitch = 1.2f;
		WalkerCheckers(e, 0.25f, 1);
		FluidChecker(e);
		HPBar(go, 0.45f);
	}

	// ---- Floater: a flyer (the orange one wanders and chases the player near it) that shoots at the player ----
	static void Floater(GameObject go) {
		EnemyFloater e = Base<EnemyFloater>(go, 20f, 8f, 20, 0f, 0.35f);
		e.enemySubclass = EnemyFloater.eFloaterSubclass.ORANGE;
		e.movementType = Enemy.eMovementType.RANDOM;
		e.movementMods = new EnemyFloater.FloaterMovementModifiers {
			speed = new Vector2(1f, 1f), freeMoveSpeed = 1.2f, maxDistance = 2f, maxChaseDistance = 4f, rotationSpeed = 2f
		};
		e.shotPrefab = EnemyShot();
		e.shootEnabled = true;
		e.shootRate = 1.5f;
		e.attackRate = 3f;
		FluidChecker(e);
		HPBar(go, 0.35f);
	}

	// ---- Wasp: flies about in circles around its start position (given by the nest it comes out of) and dives at
	// the player near it (contact damage) ----
	static void Wasp(GameObject go) {
		EnemyWasp e = Base<EnemyWasp>(go, 15f, 10f, 15, 0f, 0.3f);
		e.movementMods = new EnemyWasp.WaspMovementModifiers {
			speed = 1.5f, rotationSpeed = 3f, maxDistance = 2f, maxAttackDistance = 2.5f, moveForce = 6f, rotationForce = 3f
		};
		e.myTrail = Build.Child(go, "Trail").AddComponent<TrailRenderer>();
		// This needs the rigidbody that Base adds because body is left true for Wasp.
		e.myRigidbody.drag = 3f;   // the air slows its dives down (it ends a dive when it has nearly stopped)
		FluidChecker(e);
	}

	// ---- WaspNest (Egg): closed until the player comes near, then lets out wasps (two alive at most); broken, it
	// stays as an empty shell ----
	static void WaspNest(GameObject go) {
		Egg e = Base<Egg>(go, 40f, 0f, 50, 0f, 0.6f, false);
		e.currentState = Enemy.eState.ACTIVE;
		e.autoUpdateTargetCharacter = false;
		// The nest's builder builds the Wasp prefab as well, or reuses it if it was already built.
		e.childPrefab = Prefab("Wasp");
		e.spawnRate = 1.5f;
		// At most two wasps from this nest are alive at a time.
		e.numberOfObjects = 2;
		e.detectDistance = 4f;
		e.spawnPos = Build.Child(go, "SpawnPos", 0f, 0.4f).transform;
		e.childStartPos = Build.Child(go, "ChildStartPos", 0f, 1.2f).transform;
		Build.Particles(Build.Child(go, "BreakParticles"), 1f, false, false);
		HPBar(go, 0.55f);
	}

	// ---- SurvTurret: a fixed turret whose laser looks ahead; when the player crosses it, it opens and fires
	// bursts of instant shots along it ----
	static void SurvTurret(GameObject go) {
		EnemySurvTurret e = Base<EnemySurvTurret>(go, 50f, 0f, 40, 0f, 0.4f, false);
		e.currentState = Enemy.eState.ACTIVE;
		e.autoUpdateTargetCharacter = false;
		e.currentStatus.shootDamage = 6f;
		e.turretMods = new EnemySurvTurret.SurvTurretModifiers { detectDistance = 6f, fireRate = 0.2f, shotRange = 6f, shotsInBurst = 3, burstPauseTime = 1f };
		e.shotPrefab = InstantShot();
		e.soundMotor = Build.Clip("SurvTurret_Motor");
		// These child names are what the turret's script reads, so they must stay as they are.
		Build.Sprite(go, "Laser_beam", "SurvTurret_Laser", 0.25f, 0.26f, -0.01f);
		Build.Sprite(go, "Laser_point", "SurvTurret_LaserPoint", 0.25f, 0.26f, -0.01f);
		Build.Child(go, "Laser_touch");
		GameObject head = Build.Sprite(go, "Head", "SurvTurret_Head", 0f, 0.13f, 0.001f).gameObject;
		Build.Child(head, "FirePoint", 0.25f, 0.13f);
		Build.Sprite(head, "ShotFire", "SurvTurret_ShotFire", 0.3f, 0.13f, -0.01f);
		HPBar(go, 0.45f);
	}

	// ---- Shots ----
	// The enemies' plain shot: a small body flying straight (BaseShot; the enemy sets damage, range, velocity).
	public static GameObject EnemyShot() {
		return Build.Asset("EnemyShot", s => {
			// Gravity 0 keeps this shot flying straight, while SkullyShot's gravity 1 gives it an
			// arc.
			Shot(s, 0f);
			WireShot(s.AddComponent<BaseShot>(), Global.eDamageType.ENERGY_SHOT);
		});
	}

	// Skully's skull: a ballistic bouncing shot with a trail.
	static GameObject SkullyShot() {
		return Build.Asset("SkullyShot", s => {
			Rigidbody2D rb = Shot(s, 1f);
			rb.constraints = RigidbodyConstraints2D.None;
			SkullyShot shot = s.AddComponent<SkullyShot>();
			shot.mySprite = s.GetComponent<tk2dSprite>();
			shot.trailParticles = Build.Particles(Build.Child(s, "Trail"), 1f, true);
			shot.impactFX = FXManager.eFXType.FIRE_BURST_SMALL;
			WireShot(shot, Global.eDamageType.FIRE);
		});
	}

	// The turret's instant shot: it lands at once where the laser touches and draws a laser beam.
	static GameObject InstantShot() {
		return Build.Asset("SurvTurretShot", s => {
			Rigidbody2D rb = Shot(s, 0f);
			// Kinematic, physics never moves it; the shot lands where the laser touches.
			rb.isKinematic = true;
			InstantShot shot = s.AddComponent<InstantShot>();
			shot.beamColor = Global.eColor.RED;
			shot.beamThickness = 2;
			shot.beamDuration = 0.1f;
			shot.impactFX = FXManager.eFXType.IMPACT_WHITE_MINI;
			WireShot(shot, Global.eDamageType.ENERGY_SHOT);
		});
	}

	internal static Rigidbody2D Shot(GameObject s, float gravity) {
		Build.SpriteOn(s, s.name);
		Rigidbody2D rb = s.AddComponent<Rigidbody2D>();
		rb.gravityScale = gravity;
		CircleCollider2D col = s.AddComponent<CircleCollider2D>();
		col.radius = 0.08f;
		// As a trigger, a shot passes through what it hits instead of bouncing off it physically.
		col.isTrigger = true;
		return rb;
	}

	internal static void WireShot(BaseShot shot, Global.eDamageType type) {
		// WireShot must run after Shot: it looks up the rigidbody and collider that Shot added.
		shot.myRigidbody = shot.GetComponent<Rigidbody2D>();
		shot.myCollider = shot.GetComponent<Collider2D>();
		shot.damageType = type;
		shot.range = 10f;
		shot.useDeflector = true;   // turned back by the Deflektor's shield and the broom's sweep
		// Both deflector and broom leave speed and damage unchanged (factor 1).
		shot.deflectorFactors = shot.theBroomFactors = new BaseShot.DeflectorFactors { velocityFactor = 1f, damageFactor = 1f };
	}

	// ---- In a map: generators and enemies ----
	// A generator of `enemy` (the generator class that goes with it: Generator_Skully for Skully...) at (x, y) in map
	// zone `zone`: `count` enemies a wave, one every spawnDelay seconds; a wave generator spawns the next wave
	// respawnTime seconds after the last one of a wave died.
	public static Generator NewGenerator(string enemy, float x, float y, int zone = 0, int count = 1, bool isWave = true, float respawnTime = 2f) {
		GameObject go = Build.Root("Generator_" + enemy, x, y);
		Generator gen;
		switch (enemy) {
			case "Skully": gen = go.AddComponent<Generator_Skully>(); break;
			case "RhinoFrog": {
				Generator_RhinoFrog r = go.AddComponent<Generator_RhinoFrog>();
				// The RhinoFrog generator gets its movement settings from the prefab, so tuning
				// stays in RhinoFrog alone.
				r.movementModifiers = Prefab("RhinoFrog").GetComponent<EnemyRhinoFrog>().movementMods;
				gen = r;
				break;
			}
			case "Floater": {
				Generator_Floater f = go.AddComponent<Generator_Floater>();
				EnemyFloater p = Prefab("Floater").GetComponent<EnemyFloater>();
				// The Floater generator gets its movement type and settings from the prefab as
				// well.
				f.movementType = p.movementType;
				f.movementModifiers = p.movementMods;
				gen = f;
				break;
			}
			// Wasp, WaspNest and SurvTurret use the plain Generator.
			default: gen = go.AddComponent<Generator>(); break;
		}
		return Setup(gen, Prefab(enemy), zone, count, isWave, respawnTime);
	}

	// The fields that every generator takes.
	static T Setup<T>(T gen, GameObject prefab, int zone, int count, bool isWave, float respawnTime) where T : Generator {
		gen.objPrefab = prefab;
		gen.numberOfObjects = count;
		gen.isWave = isWave;
		gen.respawnTime = respawnTime;
		// Every generator waits 0.1 s before starting and 0.5 s between enemies of a wave.
		gen.spawnDelay = 0.5f;
		gen.startDelay = 0.1f;
		gen.mapZoneID = zone;
		return gen;
	}

	// A generator that a map holds (under its SceneContainer, in its GeneratorsManager's list), built by a scene
	// builder: NewGenerator's of `enemy`, or a generator class `T` of its own spawning `prefab`.
	public static Generator MapGenerator(MapScene m, string enemy, float x, float y, int zone = 0, int count = 1, bool isWave = true, float respawnTime = 2f) {
		Generator gen = NewGenerator(enemy, x, y, zone, count, isWave, respawnTime);
		// This parents the generator under the map's container before it is registered with the
		// map.
		gen.transform.parent = m.container.transform;
		m.AddGenerator(gen);
		return gen;
	}

	public static T MapGenerator<T>(MapScene m, GameObject prefab, float x, float y, int zone = 0, int count = 1, bool isWave = true, float respawnTime = 2f) where T : Generator {
		T gen = Setup(m.Object("Generator_" + prefab.name, x, y).AddComponent<T>(), prefab, zone, count, isWave, respawnTime);
		m.AddGenerator(gen);
		return gen;
	}

	// A generator placed in the running map (by the map's GeneratorsManager, GameState.instance.generatorsManager,
	// which starts its waves when the camera is near it and the character is in its zone).
	public static Generator PlaceGenerator(string enemy, float x, float y, int zone = 0, int count = 1, bool isWave = true, float respawnTime = 2f) {
		Generator gen = NewGenerator(enemy, x, y, zone, count, isWave, respawnTime);
		GeneratorsManager gm = GameState.instance.generatorsManager;
		// The generators list is an array, so it is copied, extended and replaced as a whole. A
		// null array counts as empty.
		List<Generator> list = new List<Generator>(gm.generators ?? new Generator[0]);
		list.Add(gen);
		gm.generators = list.ToArray();
		return gen;
	}

	// ---- TestRoom_1's enemies: a zone of the room beyond its right wall (tiles 62-111; the floor at the same height),
	// entered by ACTION at door A, between the save point and the start (x 4.75, a narrow one: neither stands in
	// reach of the other), which leads to door B at x 26.2 and back. Its generators start when the character comes
	// in: a Skully at x 30, two RhinoFrogs hopping about x 34, an orange Floater at (38, 4) ----
	public const float TestRoomDoorA = 4.75f, TestRoomDoorB = 26.2f, TestRoomSkullyX = 30f;

	[MapPart("TestRoom_1")]
	static void TestRoomEnemies(MapScene m) {
		int zone = m.Zone(62, 0, 111, 23);
		GameObject c = m.container.gameObject;
		// Door A is in zone 0 next to the start. Door B is inside the enemy zone, so passing
		// through puts the character in the zone that starts the generators.
		Door a = World.Door(c, "DoorA_Enemies", 0, TestRoomDoorA, Maps.TestRoomStartY);
		// The narrow collider keeps door A out of reach from the save point and the start.
		a.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.8f);
		World.Link(a, World.Door(c, "DoorB_Enemies", zone, TestRoomDoorB, Maps.TestRoomStartY));
		MapGenerator(m, "Skully", TestRoomSkullyX, 1.7f, zone);
		MapGenerator(m, "RhinoFrog", 34f, 1.8f, zone, 2);
		MapGenerator(m, "Floater", 38f, 4f, zone);
	}

	// An enemy placed in the running map (not spawned by a generator, under the SceneContainer) in map zone `zone`.
	public static Enemy Place(string enemy, float x, float y, int zone = 0) {
		// Instantiate parents the enemy under the SceneContainer as it is created.
		GameObject go = UnityEngine.Object.Instantiate(Prefab(enemy), new Vector3(x, y, 0f), Quaternion.identity, SceneContainer.instance.transform);
		// This drops the "(Clone)" suffix that Unity adds to the name.
		go.name = enemy;
		Enemy e = go.GetComponent<Enemy>();
		e.mapZoneID = zone;
		return e;
	}
}
