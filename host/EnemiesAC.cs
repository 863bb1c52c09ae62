// The Adventure Capers enemies and "Map 14", where they fight (its folder Map14/Items holds the tanks'
// MultiACTankGenerator): the drone firing energy balls (EnemyACDrone, EnergyBall), the heavy drone that marks the
// character with the target marker, then fires an instant shot that bursts into energy balls (EnemyACHeavyDrone,
// InstantShot_Cluster), the supply drone that drops a power orb (EnemyACSupplyDrone), the container flying along
// its path (EnemyACContainer), the creepy bot firing chaser rockets (EnemyACCreepyBot, EnemyChaserRocket) and the
// tank rolling on its wheels' motors (EnemyACTank, EnemyACTankCannon), with their generators (Generator_ACDrone,
// Generator_ACSupplyDrone, Generator_ACContainer, Generator_ACTank, MultiACTankGenerator). Built on Enemies' parts.
using UnityEngine;

public static partial class Enemies {
	// ---- The drone: flies a wave about its place and fires an energy ball at a character it sees near ----
	public static GameObject ACDrone() {
		return Build.Asset("AC_Drone", go => {
			EnemyACDrone e = Base<EnemyACDrone>(go, 25f, 8f, 30, 0f, 0.35f);
			e.currentStatus.shootDamage = 6f;
			// A child of the body's sprite, so the trail follows the sprite's wave.
			Build.Child(e.bodySpr.gameObject, "Trail").AddComponent<TrailRenderer>();
			// Default modifiers: its generator on Map 14 sets the real ones.
			e.movementMods = new EnemyACDrone.ACDroneMovementModifiers();
			e.shotPrefab = EnergyBall();
			e.shootRate = 2f;
			HPBar(go, 0.35f);
		});
	}

	// The drones' energy ball: flies straight and bursts in a blue flash where it ends.
	static GameObject EnergyBall() {
		return Build.Asset("EnergyBall", s => {
			Shot(s, 0f);
			EnergyBall shot = s.AddComponent<EnergyBall>();
			shot.impactFX = FXManager.eFXType.SHOT_EXPLO_BLUE;
			WireShot(shot, Global.eDamageType.ENERGY_SHOT);
		});
	}

	// ---- The heavy drone: marks the character it sees, charges for a second, then fires an instant shot at the
	// mark that bursts into a ring of energy balls ----
	public static GameObject ACHeavyDrone() {
		return Build.Asset("AC_HeavyDrone", go => {
			EnemyACHeavyDrone e = Base<EnemyACHeavyDrone>(go, 60f, 12f, 80, 0f, 0.5f);
			e.currentStatus.shootDamage = 10f;
			Build.Child(e.bodySpr.gameObject, "Trail").AddComponent<TrailRenderer>();
			Build.Particles(Build.Child(go, "ChargeParticles"), 1f, true, false);
			go.AddComponent<PersistentState>().autodestroyByState = true;   // the map gives its id: once shot down, gone
			e.movementType = Enemy.eMovementType.SIN_VERTICAL;
			e.movementMods = new EnemyACHeavyDrone.ACHeavyDroneMovementModifiers {
				speed = new Vector2(0.4f, 0.5f), rotationSpeed = 2f, maxDistance = 0.6f, maxAttackDistance = 6f
			};
			e.targetMarkerPrefab = Hud.TargetMarker();
			e.shotPrefab = Build.Asset("AC_ClusterShot", s => {
				// Kinematic: physics does not move the instant shot.
				Shot(s, 0f).isKinematic = true;
				InstantShot_Cluster shot = s.AddComponent<InstantShot_Cluster>();
				shot.beamColor = Global.eColor.RED;
				shot.impactFX = FXManager.eFXType.SHOT_EXPLO_BLUE;
				// The same EnergyBall asset as the drones' shot.
				shot.clusterShot = EnergyBall();
				WireShot(shot, Global.eDamageType.ENERGY_SHOT);
				shot.range = 2f;   // how far its balls fly
			});
			e.shootRate = 3f;
			HPBar(go, 0.5f);
		});
	}

	// ---- The supply drone: harmless, flies a wave about its place; shot down, it drops a power orb ----
	public static GameObject ACSupplyDrone() {
		return Build.Asset("AC_Supply_Drone", go => {
			// Contact damage 0: it never hurts by touch.
			EnemyACSupplyDrone e = Base<EnemyACSupplyDrone>(go, 15f, 0f, 20, 0f, 0.35f);
			Build.Sprite(e.bodySpr.gameObject, "Fire", "AC_Supply_Drone_Fire", 0f, -0.25f, 0.01f);
			e.movementMods = new EnemyACSupplyDrone.ACSupplyDroneMovementModifiers();
			e.dropItem = Items.Registered("Loot_PowerOrb");
			e.dropItemLifeTime = 8f;
			HPBar(go, 0.35f);
		});
	}

	// ---- The container: grows in at its path's start, flies along the path (its PathFollower, speed and start
	// node from the generator), fades out at the end; shot down, it blows up (a blue explosion that hurts whoever
	// is near) and drops its credit ----
	public static GameObject ACContainer() {
		return Build.Asset("AC_Container", go => {
			EnemyACContainer e = Base<EnemyACContainer>(go, 30f, 10f, 40, 0f, 0.6f);
			e.currentState = Enemy.eState.ACTIVE;
			// Kinematic: only its PathFollower moves it.
			e.myRigidbody.isKinematic = true;
			PathFollower path = go.AddComponent<PathFollower>();
			// SINGLE: the path is run once, from its start node to its last.
			path.wrapMode = PathFollower.ePathWrapMode.SINGLE;
			path.pathSmoothness = 0.2f;
			Build.Animator(Build.Sprite(go, "Electric", "AC_Container_Electric", 0f, 0f, -0.01f).gameObject,
				("AC_Container_electric_1", 6, 12f, false), ("AC_Container_electric_2", 6, 12f, false), ("AC_Container_electric_3", 6, 12f, false));
			Build.Sprite(go, "Fire", "AC_Container_Fire", 0f, -0.4f, 0.01f);
			e.exitGradient = new Gradient();
			// White throughout, alpha from 1 to 0: blended, halfway through its exit it is half
			// faded.
			e.exitGradient.SetKeys(new[] { new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } },
				new[] { new GradientAlphaKey { alpha = 1f, time = 0f }, new GradientAlphaKey { alpha = 0f, time = 1f } });
			HPBar(go, 0.5f);
		});
	}

	// ---- The creepy bot: walks to and fro about its place; a character in its view (front or back) makes it stop,
	// turn and fire chaser rockets; one within its reach makes it warn ("!!") and blast about it ----
	public static GameObject ACCreepyBot() {
		return Build.Asset("AC_CreepyBot", go => {
			EnemyACCreepyBot e = Base<EnemyACCreepyBot>(go, 50f, 10f, 60, 1f, 0.5f);
			e.currentStatus.meleeDamage = 15f;
			e.movementType = Enemy.eMovementType.SIN_HORIZONTAL;   // anything but WAIT_FOR_ACTION: walking from the start
			e.movementMods = new EnemyACCreepyBot.ACCreepyBotMovementModifiers {
				speed = 0.8f, maxDistance = 2f, startDirection = Global.eDirection.LEFT, attackRange = 0.9f
			};
			e.shotPrefab = ChaserRocket();
			e.shootRate = 2.5f;
			e.attackRate = 1f;
			// Front view from 0.5 to 4.1 ahead (centre 2.3, width 3.6); back view from 0.5 to 1.9
			// behind (centre -1.2, width 1.4); within 0.5 of its centre neither sees, and
			// attackRange 0.9 covers that.
			e.frontFovTrigger = Sensor(go, "FrontFOV", 2.3f, 3.6f);
			e.backFovTrigger = Sensor(go, "BackFOV", -1.2f, 1.4f);
			e.firePointTrf = Build.Child(go, "FirePoint", 0.45f, 0.1f).transform;
			e.rearSmoke = Build.Particles(Build.Child(go, "RearSmoke", -0.35f, 0.1f), 0.5f, false, false);
			e.frontSmoke = Build.Particles(Build.Child(go, "FrontSmoke", 0.4f, 0.1f), 0.5f, false, false);
			e.soundAlert = Build.Clip("AC_CreepyBot_Alert");
			WalkerCheckers(e, 0.25f, 1);
			HPBar(go, 0.5f);
		});
	}

	// A trigger area that only looks for the character (the layer that shots pass through), at x ahead.
	static Collider2D Sensor(GameObject go, string name, float x, float width) {
		GameObject s = Build.Child(go, name);
		s.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider2D box = s.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		// Each view reaches from 0.4 under the bot's centre to 0.8 over it.
		box.offset = new Vector2(x, 0.2f);
		box.size = new Vector2(width, 1.2f);
		return box;
	}

	// The creepy bot's chaser rocket: turns toward the character after a moment, speeding up; it blows up on what it
	// meets, when shot or when its time is out.
	static GameObject ChaserRocket() {
		return Build.Asset("ChaserRocket", go => {
			EnemyChaserRocket e = Base<EnemyChaserRocket>(go, 5f, 0f, 0, 0f, 0.2f);
			e.currentState = Enemy.eState.ACTIVE;
			e.currentStatus.shootDamage = 10f;
			e.maxLifeTime = 4f;
			e.movementMods = new EnemyChaserRocket.ChaserRocketMovementModifiers {
				speed = 2.5f, rotationSpeed = 2f, accelCurve = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(1f, 1f)), accelTime = 0.6f, chaseDelay = 0.3f
			};
			Build.Particles(Build.Child(go, "FireParticles", -0.15f, 0f), 1f, true);
			Build.Particles(Build.Child(go, "Smoke", -0.25f, 0f), 1f, true);
		});
	}

	// ---- The tank: rolls to and fro about its place on three wheels (WheelJoint2D motors: moveForce is the motor's
	// speed), turns its cannon to the character within reach, marks him with the target marker and fires a thick
	// instant shot at the mark ----
	public static GameObject ACTank() {
		return Build.Asset("AC_Tank", go => {
			EnemyACTank e = Base<EnemyACTank>(go, 80f, 15f, 100, 1f, 0.6f);
			e.currentStatus.shootDamage = 12f;
			e.movementType = Enemy.eMovementType.RANDOM;
			e.movementMods = TankMods();
			e.targetMarkerPrefab = Hud.TargetMarker();
			e.shotPrefab = InstantShot();
			e.shotRate = 2.5f;
			GameObject cannon = Build.Sprite(go, "Cannon", "AC_Tank_Cannon", 0f, 0.35f, -0.01f).gameObject;
			EnemyACTankCannon c = cannon.AddComponent<EnemyACTankCannon>();
			c.rotationSpeed = 3f;
			c.chargeParticles1 = Build.Particles(Build.Child(cannon, "ChargeParticles1", 0.5f, 0f), 1f, true, false);
			c.chargeParticles2 = Build.Particles(Build.Child(cannon, "ChargeParticles2", 0.5f, 0f), 1f, true, false);
			Build.Child(cannon, "FirePoint", 0.6f, 0f);
			e.wheelJoints = new WheelJoint2D[3];
			e.wheelRigidbodies = new Rigidbody2D[3];
			// Four renderers: the three wheels at 0-2, the cannon at 3.
			e.partRenderers = new Renderer[4];
			for (int i = 0; i < 3; i++) {
				// Wheels at x -0.25, 0 and 0.25, 0.3 under the body's centre.
				GameObject wheel = Build.Sprite(go, "Wheel" + i, "AC_Tank_Wheel", -0.25f + 0.25f * i, -0.3f, -0.02f).gameObject;
				Rigidbody2D rb = wheel.AddComponent<Rigidbody2D>();
				rb.isKinematic = true;
				CircleCollider2D rim = wheel.AddComponent<CircleCollider2D>();
				rim.radius = 0.12f;
				rim.isTrigger = true;
				// The joints are on the tank's body, each one connected to its wheel's rigidbody.
				WheelJoint2D joint = go.AddComponent<WheelJoint2D>();
				joint.connectedBody = rb;
				e.wheelJoints[i] = joint;
				e.wheelRigidbodies[i] = rb;
				e.partRenderers[i] = wheel.GetComponent<Renderer>();
			}
			e.partRenderers[3] = cannon.GetComponent<Renderer>();
			WalkerCheckers(e, 0.3f, 1);
			HPBar(go, 0.65f);
		});
	}

	// A motor of 380 degrees a second rolls the tank's wheels (radius 0.12) at 0.8 a second.
	static EnemyACTank.ACTankMovementModifiers TankMods() {
		// A new object on each call: the prefab, the tanks' generator and the MultiACTankGenerator
		// never share one.
		return new EnemyACTank.ACTankMovementModifiers {
			moveForce = 380f, maxDistance = 2f, startDirection = Global.eDirection.LEFT, maxAttackDistance = 6f, startAction = Enemy.eAction.MOVING
		};
	}

	// ---- Map 14 (build index 21): Astromonkey's skies, where the Adventure Capers enemies fight ----
	// Tiles 110 x 30: floor rows 0-3 (its top at y 1.4; a standing character's centre at y 1.75), walls x 0-1 and
	// 108-109, ceiling rows 28-29. West to east: the start (x 2.4); the creepy bot walking about x 8 (its
	// AINavMeshBot keeps the AINavMesh2D path from it to the start); the drones' generator (x 11, flying at y 4.5),
	// the supply drones' (x 14, y 5.5); the containers' generator, a new one every 5 s along the path (16, 7) -
	// (22, 7.5) - (28, 7); the heavy drone (x 19, y 5); the tanks' generator (x 23); the MultiACTankGenerator (x 31),
	// which sends a tank from each of its points (x 28 and 34) when the map starts; a plain MultiGenerator (x 39) that
	// the heavy drone's death starts (its ObjectActivator): a creepy bot from each of its points (x 37 and 41). The
	// GeneratorsManager's generators start when the camera is near: at the start, all of them.
	public const float Map14Start = 2.4f, Map14CreepyBot = 8f, Map14Drones = 11f, Map14SupplyDrones = 14f, Map14Containers = 16f,
		Map14HeavyDrone = 19f, Map14Tanks = 23f, Map14MultiTanks = 31f, Map14MultiBots = 39f;

	[SceneBuilder("Map 14")]
	static void Map14() {
		MapScene m = Maps.Base<SceneControl>(14, "MAP_NAME_14", 110, 30, Map14Start, World.Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(108, 109).Block(0, 28, 109, 29);
		const float floor = 1.4f;

		GameObject bot = m.Place(ACCreepyBot(), Map14CreepyBot, floor + 0.25f);
		AINavMeshBot nav = bot.AddComponent<AINavMeshBot>();
		// The bot's path is kept from it to the map's start point.
		nav.target = m.startPoint.gameObject;

		// Two drones a wave, the next wave 3 s after the last died.
		Generator_ACDrone drones = MapGenerator<Generator_ACDrone>(m, ACDrone(), Map14Drones, 4.5f, 0, 2, true, 3f);
		drones.movementType = Enemy.eMovementType.SIN_HORIZONTAL;
		drones.movementModifiers = new EnemyACDrone.ACDroneMovementModifiers {
			speed = new Vector2(0.8f, 0.5f), rotationSpeed = 3f, maxDistance = 1.5f, maxAttackDistance = 5f
		};
		drones.spawnOffset = new Vector2(1f, 0.5f);

		Generator_ACSupplyDrone supply = MapGenerator<Generator_ACSupplyDrone>(m, ACSupplyDrone(), Map14SupplyDrones, 5.5f, 0, 1, true, 5f);
		supply.movementType = Enemy.eMovementType.SIN_HORIZONTAL;
		supply.movementModifiers = new EnemyACSupplyDrone.ACSupplyDroneMovementModifiers { speed = new Vector2(0.6f, 0.4f), rotationSpeed = 2f, maxDistance = 2f };

		GameObject heavy = m.Place(ACHeavyDrone(), Map14HeavyDrone, 5f);
		m.Persistent(heavy);

		Generator_ACTank tanks = MapGenerator<Generator_ACTank>(m, ACTank(), Map14Tanks, floor + 0.3f, 0, 1, true, 5f);
		tanks.movementType = Enemy.eMovementType.RANDOM;
		tanks.movementModifiers = TankMods();

		// No waves: a container every spawnDelay (5 s) at a constant rate.
		Generator_ACContainer containers = MapGenerator<Generator_ACContainer>(m, ACContainer(), Map14Containers, 7f, 0, 1, false, 0f);
		containers.constantRate = true;
		containers.spawnDelay = 5f;
		containers.speed = 1.2f;
		containers.showEnteringAnim = true;
		// The same credit (40) as the container prefab's.
		containers.creditValue = 40;
		PathNode start = null, last = null;
		// The path's first node is the generator's own place; each node links to the one before
		// and after, and the last has no next, where the path ends.
		foreach (Vector2 p in new[] { new Vector2(Map14Containers, 7f), new Vector2(22f, 7.5f), new Vector2(28f, 7f) }) {
			PathNode node = m.Object("ContainersPath", p.x, p.y).AddComponent<PathNode>();
			if (last != null) { last.next = node; node.previous = last; } else start = node;
			last = node;
		}
		containers.startPathNode = start;

		MultiACTankGenerator multi = m.Object("MultiACTankGenerator", Map14MultiTanks, floor + 0.3f).AddComponent<MultiACTankGenerator>();
		multi.objPrefab = ACTank();
		multi.spawnPoints = new[] { m.Object("SpawnPoint0", 28f, floor + 0.3f).transform, m.Object("SpawnPoint1", 34f, floor + 0.3f).transform };
		// Two objects, one for each spawn point.
		multi.numberOfObjects = 2;
		multi.startDelay = 0.5f;
		multi.spawnRate = 1f;
		multi.generatorMode = MultiGenerator.eGeneratorMode.FIXED_NUMBER;
		multi.movementType = Enemy.eMovementType.RANDOM;
		multi.movementModifiers = TankMods();
		// Activated from the start, unlike the bots' MultiGenerator below.
		multi.activateOnStart = true;

		MultiGenerator bots = m.Object("MultiGenerator", Map14MultiBots, floor + 0.25f).AddComponent<MultiGenerator>();
		bots.objPrefab = ACCreepyBot();
		// Spawn points 2 either side of the generator: x 37 and 41.
		bots.spawnPoints = new[] { m.Object("SpawnPoint0", Map14MultiBots - 2f, floor + 0.25f).transform, m.Object("SpawnPoint1", Map14MultiBots + 2f, floor + 0.25f).transform };
		bots.numberOfObjects = 2;
		bots.startDelay = 0.5f;
		bots.spawnRate = 1f;
		bots.generatorMode = MultiGenerator.eGeneratorMode.FIXED_NUMBER;
		// The heavy drone's death turns the bots' generator ON.
		ObjectActivator starter = heavy.AddComponent<ObjectActivator>();
		starter.objects = new[] { bots.gameObject };
		starter.action = Global.eItemState.ON;
		Maps.AddParts("Map 14", m);
	}
}
