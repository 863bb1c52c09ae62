// The enemies, second part: the prefabs of the other enemy kinds, built like host/Enemies.cs's on the game's
// own components with the fields and children that their scripts read (turrets, eyetopus, polyp, floaters, spinner,
// rail gun, spores, driller, thorny bush, water worm, lava bombs, rock balls, spears, the dragons' flamer ball), their
// shots, their generators, and the maps that hold them -- each added to a map by a [MapPart] below, where the map's
// own tests do not walk:
//   Map 02  the east half: a floater's generator high over the way to Map 03.
//   Map 04  a wasp nest high on the east wall.
//   Map 05  a surveillance turret on the west wall over the pass.
//   Map 06  an upper gallery over the start (x 40.8-50.6, y 17.4; the jetpack's way): a lava pool with its lava bombs,
//           a skully's generator, a fire spore, a gems driller, rock balls falling from the map's top, a spinner's
//           generator between two bumpers, a rail gun on its rail over them.
//   Map 12  the worm's hall: a water tank (x 90.8-99.6) with the jelly squids' generator, an eyetopus, a polyp and a
//           water worm; the worm's slime (gone with the worm); past the worm's wall, thorny bushes and a wasp nest.
//   Map 19  the sky temple behind the big door (x 0.6-15): two 8-way turrets and their synchronizer, spears, a
//           surveillance turret, a directional turret on the ceiling, a skully floater and a blue floater.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Enemies2 {
	// The enemy prefabs by name, and their builders.
	static readonly Dictionary<string, Action<GameObject>> builders = new Dictionary<string, Action<GameObject>> {
		{ "Eyetopus", Eyetopus }, { "EyetopusBubble", EyetopusBubble }, { "FireSpore", FireSpore }, { "GemsDriller", GemsDriller },
		{ "Polyp", Polyp }, { "PolypBubble", PolypBubble }, { "RailGun", RailGun }, { "SkullyFloater", SkullyFloater },
		{ "SkullyFloaterEgg", SkullyFloaterEgg }, { "SkullyFloaterMini", SkullyFloaterMini }, { "Spinner", Spinner },
		{ "SurvDirTurret", SurvDirTurret }, { "ThornyBush", ThornyBush }, { "FloaterBlue", FloaterBlue }, { "WormMini", WormMini },
		{ "LavaBomb", LavaBomb }
	};

	// The prefab (an asset) of an enemy by name (the keys above).
	static GameObject Prefab(string name) {
		// A name not among the builders' keys throws KeyNotFoundException here; every name passed
		// to Prefab must be in the table above.
		return Build.Asset(name, builders[name]);
	}

	// An enemy with a round body (the bubbles: their scripts look for a CircleCollider2D).
	static T Round<T>(GameObject go, float hp, float contactDamage, int credit, float gravity, float radius) where T : Enemy {
		// Base gets the diameter as the body's size: a radius of 0.15 gives a 0.3 box, which the
		// circle below replaces.
		T e = Enemies.Base<T>(go, hp, contactDamage, credit, gravity, radius * 2f);
		// DestroyImmediate, not Destroy: a deferred Destroy would leave the box on the object
		// until the frame's end, and GetComponent<Collider2D> (as in LavaBomb) could still find
		// it.
		UnityEngine.Object.DestroyImmediate(go.GetComponent<BoxCollider2D>());
		go.AddComponent<CircleCollider2D>().radius = radius;
		return e;
	}

	// ---- Eyetopus: a water eye that drifts about at random and, with the character near, swims at him shooting
	// bubbles; out of the water it sinks and keeps to the ground ----
	static void Eyetopus(GameObject go) {
		EnemyEyetopus e = Enemies.Base<EnemyEyetopus>(go, 30f, 8f, 35, 0f, 0.5f);
		e.currentState = Enemy.eState.ACTIVE;
		e.movementType = Enemy.eMovementType.RANDOM;
		// It chases at twice its drifting speed (1 against 0.5), and it keeps on a chase out to 4,
		// twice its drifting range of 2.
		e.movementMods = new EnemyEyetopus.EyetopusMovementModifiers { randomMoveSpeed = 0.5f, chaseMoveSpeed = 1f, maxDistance = 2f, maxChaseDistance = 4f };
		e.myRigidbody.drag = 1f;
		Build.Sprite(Build.Child(go, "Eye", 0f, 0f, -0.01f), "EyeBody", "Eyetopus_Eye");
		e.shotPrefab = Prefab("EyetopusBubble");
		e.fireRate = 2f;
		Enemies.WalkerCheckers(e, 0.25f, 1);
		Enemies.FluidChecker(e);
		e.myFluidChecker.autoApplyProperties = false;   // it sets its gravity itself
	}

	// Its bubble: grows, drifts at its start velocity; out of the water, or touching the character, it bursts into a
	// dark zone.
	static void EyetopusBubble(GameObject go) {
		EnemyEyetopusBubble b = Round<EnemyEyetopusBubble>(go, 5f, 0f, 0, 0f, 0.15f);
		b.myAnimation = Build.Animation(go, ("EyetopusBubble_idle", 1f));
		b.maxLifeTime = 4f;
		b.darkZonePrefab = Build.Asset("DarkZone", d => MapScripts.DarkZone(d, 6f));
		b.lootProbabilities = new Enemy.LootProbabilites();
		Enemies.FluidChecker(b);
		b.myFluidChecker.autoApplyProperties = false;
	}

	// ---- Fire spore: it grows out of the ground, flashes, spits fire in a spread and withers; it grows again after a
	// while (shot down, it only withers sooner) ----
	static void FireSpore(GameObject go) {
		// It gives no credit (0), even though it grows back every respawnTime.
		EnemyFireSpore e = Enemies.Base<EnemyFireSpore>(go, 15f, 10f, 0, 0f, 0.4f, false);
		e.myCollider = go.GetComponent<Collider2D>();
		e.shotPrefab = FireSporeShot();
		// Five shots over an 80-degree spread, each at a speed between shotVelMin and shotVelMax
		// (2 to 3.5).
		e.bullets = 5;
		e.shotVelMin = 2f;
		e.shotVelMax = 3.5f;
		e.shotSpreadAngle = 80f;
		// One round lasts growTime 1.5 s, then shotWarmingTime 1 s of flashing; respawnTime 3 s
		// later it grows again.
		e.growTime = 1.5f;
		e.shotWarmingTime = 1f;
		e.respawnTime = 3f;
		// A spore starts at 0.2 of its full scale and reaches 1 at the curve's end.
		e.growingCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 1f));
		e.myHPBar = Enemies.HPBar(go, 0.45f);
		e.firePointTrf = Build.Child(go, "FirePoint", 0f, 0.25f).transform;
		e.spawnFX = FXManager.eFXType.SPAWN_STARS_RED;
		e.deathFX = FXManager.eFXType.FIRE_BURST_SMALL;
	}

	// ---- Gems driller: a drilling machine stuck in the rock; broken, it blows up (blue blasts that hurt whoever is
	// near) and leaves its gems ----
	static void GemsDriller(GameObject go) {
		EnemyGemsDriller e = Enemies.Base<EnemyGemsDriller>(go, 60f, 10f, 80, 0f, 0.6f, false);
		e.currentState = Enemy.eState.ACTIVE;
		e.currentStatus.meleeDamage = 10f;
		Build.Sprite(go, "Drill", "GemsDriller_Drill", 0.4f, 0f, -0.01f);
	}

	// ---- Polyp: sits on the ground and breathes out bubbles by turns from its three holes; the bubbles float off
	// waving and burst (green blasts that hurt the character) when their life is over or on touching him ----
	static void Polyp(GameObject go) {
		EnemyPolyp e = Enemies.Base<EnemyPolyp>(go, 25f, 8f, 30, 0f, 0.5f, false);
		e.currentState = Enemy.eState.ACTIVE;
		// The bubbles come out of the three hole children below, in turns, one every shootRate (2
		// s).
		e.shotPrefab = Prefab("PolypBubble");
		e.shootRate = 2f;
		e.shotDirection = Global.eDirection.UP;
		e.bubbleLifeTime = 2.5f;
		e.minStartVelocity = 0.2f;
		e.maxStartVelocity = 0.5f;
		// Nothing here keeps these children in a field; the polyp's own script finds them, so
		// their names and places are what it gets.
		Build.Child(go, "LeftHole", -0.2f, 0.25f);
		Build.Child(go, "CenterHole", 0f, 0.3f);
		Build.Child(go, "RightHole", 0.2f, 0.25f);
	}

	static void PolypBubble(GameObject go) {
		// Touching the bubble does no contact damage (0); the 8 it deals is its shootDamage, set
		// below.
		EnemyPolypBubble b = Round<EnemyPolypBubble>(go, 5f, 0f, 0, 0f, 0.12f);
		b.myAnimation = Build.Animation(go, ("PolypBubble_idle", 1f));
		b.currentStatus.shootDamage = 8f;
		b.lootProbabilities = new Enemy.LootProbabilites();
		// Drag 1 soon slows its start velocity (0.2 to 0.5) to a float.
		b.myRigidbody.drag = 1f;
	}

	// ---- Rail gun: runs along its rail tiles (layer 4) and fires where its cannon looks ----
	static void RailGun(GameObject go) {
		EnemyRailGun e = Enemies.Base<EnemyRailGun>(go, 40f, 8f, 40, 0f, 0.4f, false);
		e.moveDirection = Global.eDirection.RIGHT;
		e.lookDirection = Global.eDirection.DOWN;
		e.speed = 1f;
		e.shootRate = 1.5f;
		e.shotSpeed = 3f;
		e.currentStatus.shootDamage = 6f;
		e.shotPrefab = Enemies.EnemyShot();
		tk2dSprite cannon = Build.Sprite(go, "Cannon", "RailGun_Cannon", 0f, 0f, -0.01f);
		e.cannonTrf = cannon.transform;
		e.cannonRenderer = cannon.GetComponent<Renderer>();
		// The fire point is a child of the cannon, so it turns with it: always 0.3 out along the
		// cannon's x axis.
		e.firePoint = Build.Child(cannon.gameObject, "FirePoint", 0.3f, 0f).transform;
	}

	// ---- Skully floater: flies waving to and fro, throws fire at the character in sight and lays eggs near him that
	// hatch mini skullies (two alive at most); the minis dart about and at him ----
	static void SkullyFloater(GameObject go) {
		EnemySkullyFloater e = Enemies.Base<EnemySkullyFloater>(go, 35f, 10f, 45, 0f, 0.45f);
		e.movementType = Enemy.eMovementType.SIN_HORIZONTAL;
		e.movementMods = new EnemySkullyFloater.SkullyFloaterMovementModifiers { speed = new Vector2(1f, 0.6f), rotationSpeed = 3f, maxDistance = 3f };
		e.attackPrefab = Prefab("SkullyFloaterEgg");
		e.attackEnabled = true;
		// An egg every 4 s, but never more than maxChildren (2) of its brood alive at once.
		e.attackRate = 4f;
		e.maxChildren = 2;
		e.shotPrefab = Enemies.EnemyShot();
		e.shootEnabled = true;
		e.shootRate = 2.5f;
		Build.Particles(Build.Child(go, "ChargeParticles"), 0.5f, true, false);
		Build.Particles(Build.Child(go, "TrailParticles"), 1f, true, false);
	}

	static void SkullyFloaterEgg(GameObject go) {
		// Gravity 1: the egg falls from where it is laid, unlike the floater (gravity 0).
		EnemySkullyFloaterEgg e = Enemies.Base<EnemySkullyFloaterEgg>(go, 10f, 0f, 0, 1f, 0.3f);
		e.currentState = Enemy.eState.ACTIVE;
		e.maxLifeTime = 2f;
		// The chain prefab, egg, mini goes through Prefab, so all three names must stay in the
		// builders' table.
		e.content = Prefab("SkullyFloaterMini");
		e.flashColor = Color.red;
	}

	static void SkullyFloaterMini(GameObject go) {
		EnemySkullyFloaterMini e = Enemies.Base<EnemySkullyFloaterMini>(go, 8f, 6f, 10, 0f, 0.25f);
		e.movementType = Enemy.eMovementType.RANDOM;
		e.movementMods = new EnemySkullyFloaterMini.SkullyFloaterMiniMovementModifiers {
			moveForce = 2f, waitTime = 1f, lowSpeedThreshold = 0.2f, maxDistance = 2f, maxChaseDistance = 4f
		};
		e.myRigidbody.drag = 2f;
		Build.Particles(Build.Child(go, "TrailParticles"), 1f, true, false);
	}

	// ---- Spinner: rolls along the ground, back and forth between the obstacles it meets ----
	static void Spinner(GameObject go) {
		// Gravity 1, so it keeps to the ground it rolls on.
		EnemySpinner e = Enemies.Base<EnemySpinner>(go, 25f, 10f, 25, 1f, 0.4f);
		e.movementMods = new EnemySpinner.SpinnerMovementModifiers { speed = 1.5f };
		e.crossTrf = Build.Sprite(go, "Cross", "Spinner_Cross", 0f, 0f, -0.01f).transform;
		Enemies.WalkerCheckers(e, 0.2f, 1);
	}

	// ---- Directional turret: asleep until the character walks in its area (a floor strip under it: TurretArea),
	// then turns its cannon after him and fires bursts ----
	static void SurvDirTurret(GameObject go) {
		// Contact damage 0: touching the turret does not hurt; only its shots do (shootDamage 6).
		EnemySurvDirTurret e = Enemies.Base<EnemySurvDirTurret>(go, 40f, 0f, 40, 0f, 0.4f, false);
		e.currentState = Enemy.eState.ACTIVE;
		// It does not pick its target by itself: its area (the AreaDetector and the trigger from
		// TurretArea) wakes it.
		e.autoUpdateTargetCharacter = false;
		e.currentStatus.shootDamage = 6f;
		// Three shots a burst, fireRate apart, then a pause of 1 s before the next burst.
		e.turretMods = new EnemySurvDirTurret.SurvDirTurretModifiers { fireRate = 0.25f, shotsPerBurst = 3, burstPauseTime = 1f, shotSpeed = 3f, rotationSpeed = 4f };
		e.shotPrefab = Build.Asset("SurvDirTurretShot", s => {
			Enemies.Shot(s, 0f);
			SurvDirTurretShot shot = s.AddComponent<SurvDirTurretShot>();
			Enemies.WireShot(shot, Global.eDamageType.ENERGY_SHOT);
			shot.impactFX = FXManager.eFXType.SHOT_SPARK_RED_STAR;
		});
		GameObject cannon = Build.Sprite(go, "Cannon", "SurvDirTurret_Cannon", 0f, 0f, -0.01f).gameObject;
		// At 270 degrees the cannon's x axis, along which the fire point and the flash lie, points
		// straight down.
		cannon.transform.eulerAngles = new Vector3(0f, 0f, 270f);
		Build.Child(cannon, "FirePoint", 0.3f, 0f);
		Build.Sprite(cannon, "ShotFire", "SurvDirTurret_ShotFire", 0.35f, 0f, -0.01f);
		// The area's collider is not made here: TurretArea adds it once the turret is placed, as
		// its offset depends on the turret's height.
		go.AddComponent<AreaDetector>();
	}

	// The area of a directional turret placed at (x, y): a trigger strip of `width` at the floor's top, floorTop (where
	// the character's feet are, under his shots: a shot that flew into the area would hit the turret).
	static void TurretArea(GameObject turret, float floorTop, float width) {
		BoxCollider2D area = turret.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(width, 0.12f);
		// The offset is from the turret down to the floor. For Map 19 (turret at 11.8, 6.8; floor
		// top 1.4; width 5.6): offset y = 1.4 + 0.02 - 6.8 = -5.38, a strip from y 1.36 to 1.48
		// and x 9 to 14.6.
		area.offset = new Vector2(0f, floorTop + 0.02f - turret.transform.position.y);
	}

	// ---- Thorny bush: it stands and pricks whoever touches it, its thorns flashing; killed, it burns down ----
	static void ThornyBush(GameObject go) {
		// No credit (0) for a bush.
		EnemyThornyBush e = Enemies.Base<EnemyThornyBush>(go, 30f, 10f, 0, 0f, 0.6f, false);
		e.currentState = Enemy.eState.ACTIVE;
		e.objectSize = Global.eSize.MEDIUM;
		e.totalBurnTime = 1.5f;
		e.burnSoundVolume = 0.6f;
		e.myAudioSource.clip = Build.Clip("ThornyBush_Burn", 1.5f);
		e.bodyFlashSpr = Build.Sprite(go, "Flash", "ThornyBush_Flash", 0f, 0f, -0.01f);
		e.toxicParticles = Build.Particles(Build.Child(go, "ToxicParticles"), 1f, true, true);
		e.flameParticles = Build.Particles(Build.Child(go, "FlameParticles"), 1f, true, false);
		// The flash rises from 0 to 1 and falls back to 0 over two units of the curve's time.
		e.thornFlashCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f), new Keyframe(2f, 0f));
	}

	// ---- Blue floater: flies waving to and fro and shoots at the character in sight; near him, it charges and
	// darts at him in an electric shock ----
	static void FloaterBlue(GameObject go) {
		EnemyFloater e = Enemies.Base<EnemyFloater>(go, 25f, 8f, 25, 0f, 0.35f);
		e.enemySubclass = EnemyFloater.eFloaterSubclass.BLUE;
		e.movementType = Enemy.eMovementType.SIN_HORIZONTAL;
		e.movementMods = new EnemyFloater.FloaterMovementModifiers { speed = new Vector2(1f, 0.5f), rotationSpeed = 3f, freeMoveSpeed = 1.2f, maxDistance = 2f, maxChaseDistance = 4f };
		// Heavy (mass 8) and damped (drag 4), so pushes barely move it and its dart stops quickly.
		e.myRigidbody.mass = 8f;
		e.myRigidbody.drag = 4f;
		e.attackEnabled = true;
		e.attackRate = 4f;
		e.attackPrefab = Build.Asset("FloaterShock", s => {
			CircleCollider2D col = s.AddComponent<CircleCollider2D>();
			// Body size 0.35 against a shock radius of 0.35: the shock's circle is 0.7 across,
			// twice the floater's body.
			col.radius = 0.35f;
			col.isTrigger = true;
			Build.SpriteOn(s, "FloaterShock");
			FloaterShock shock = s.AddComponent<FloaterShock>();
			shock.myCollider = col;
			shock.damageType = Global.eDamageType.ELECTRIC;
		});
		e.shotPrefab = Build.Asset("FloaterShot", s => {
			Enemies.Shot(s, 0f);
			FloaterShot shot = s.AddComponent<FloaterShot>();
			Enemies.WireShot(shot, Global.eDamageType.ENERGY_SHOT);
			shot.impactFX = FXManager.eFXType.SHOT_SPARK_BLUE_STAR;
		});
		e.shootEnabled = true;
		e.shootRate = 2f;
		Build.Particles(Build.Child(go, "TrailParticles"), 1f, true, false);
		Build.Particles(Build.Child(go, "ChargeParticles"), 1f, true, false);
		// autoApplyProperties stays as it comes here, unlike the eyetopus's, the bubbles' and the
		// lava bomb's.
		Enemies.FluidChecker(e);
	}

	// ---- Water worm: it waits in the ground and, with the character in its reach, comes out and drags him in;
	// beaten, it blows up for a second ----
	static void WormMini(GameObject go) {
		Worm_Mini w = Enemies.Base<Worm_Mini>(go, 30f, 6f, 60, 0f, 0.4f);
		w.currentState = Enemy.eState.ACTIVE;
		// Kinematic: physics never moves it; it keeps the spot it was put on.
		w.myRigidbody.isKinematic = true;
		w.displayName = "WATER WORM";
		w.deathFX = FXManager.eFXType.BUBBLES_BURST_RED;
		// The pivot is at its feet: placed on the floor, the body's sprite centre is 0.5 up, and
		// the idle collider below spans floor to floor + 1.
		w.bodySpr.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		w.bodyAni.library = Tk2dAssets.Library(Tk2dAssets.Clip("Worm_stand", 8f, 4, true), Tk2dAssets.Clip("Worm_attack", 8f, 4, true),
			Tk2dAssets.Clip("Worm_dying", 8f, 4, true));
		Build.Animation(go, ("WaterWorm_idle_movement", 1f), ("WaterWorm_attack_movement", 1f));
		Build.Child(go, "DeathFXPos", 0f, 0.6f);
		Build.Particles(Build.Child(go, "DragParticles", 0f, 0.1f), 1f, true, false);
		GameObject drag = MapScripts.Trigger(go, "DragPoint", 0f, 2.2f, 2.4f, 4.4f);   // its water's depth
		drag.layer = Build.Layer("Ignore Raycast");   // a sensor: shots pass it
		drag.AddComponent<DragPoint>().dragForce = 3f;
		BoxCollider2D idle = go.GetComponent<BoxCollider2D>();
		idle.size = new Vector2(0.4f, 1f);
		idle.offset = new Vector2(0f, 0.5f);
		w.idleCollider = idle;
		// While attacking, its body is this box, from the floor up to 1.4 (centre 0.7); it is
		// tagged and layered as an enemy's body so it is hit and touched as one.
		BoxCollider2D attack = Build.Child(go, "AttackCollider", 0f, 0.7f).AddComponent<BoxCollider2D>();
		attack.gameObject.tag = "Enemy";
		attack.gameObject.layer = Build.Layer("Enemies");
		attack.size = new Vector2(0.5f, 1.4f);
		// It starts off; the worm switches between idleCollider and attackCollider itself.
		attack.enabled = false;
		w.attackCollider = attack;
		w.waitTime = 1.5f;
		w.attackTime = 1.5f;
	}

	// ---- Lava bomb: shot up out of the lava by its generator; it bursts back in the lava, on the ground or on the
	// character (whom it burns) ----
	static void LavaBomb(GameObject go) {
		EnemyLavaBomb e = Round<EnemyLavaBomb>(go, 5f, 8f, 2, 1f, 0.15f);
		// GetComponent finds the circle, as Round destroyed the box at once; as a trigger, the
		// bomb passes through things and bursts by its script.
		go.GetComponent<Collider2D>().isTrigger = true;
		e.currentState = Enemy.eState.ACTIVE;
		e.maxLifeTime = 4f;
		e.deathFX = FXManager.eFXType.FIRE_BURST_SMALL;
		e.lootProbabilities = new Enemy.LootProbabilites();
		Enemies.FluidChecker(e);
		e.myFluidChecker.autoApplyProperties = false;
	}

	// ---- Shots ----
	// An enemy's fire ball on "CommonShot" (tagged "Shot", as the bosses' shots): its sprite child, which it spins,
	// and its particles.
	static (T shot, tk2dSprite sprite, ParticleSystem particles) FireBall<T>(GameObject s, string sprite) where T : BaseShot {
		Enemies.Shot(s, 0f);
		// Set after Enemies.Shot, so whatever tag and layer it gave are overridden.
		s.tag = "Shot";
		s.layer = Build.Layer("CommonShot");
		T shot = s.AddComponent<T>();
		Enemies.WireShot(shot, Global.eDamageType.FIRE);
		shot.impactFX = FXManager.eFXType.FIRE_BURST_SMALL;
		return (shot, Build.Sprite(s, "Sprite", sprite), Build.Particles(Build.Child(s, "Particles"), 1f, true));
	}

	// The turrets' fireball: it spins as it flies and leaves fire where it hits the ground or a wall.
	static GameObject TurretFireball() {
		return Build.Asset("TurretFireball", s => {
			var (f, spr, particles) = FireBall<TurretFireball>(s, "TurretFireball");
			f.mySpr = spr;
			f.mySprTrf = spr.transform;
			f.particles = particles;
			f.persistentFireObject = Build.Asset("PersistentFire", p => MapScripts.Fire(p, 3f));
		});
	}

	// The fire spore's spit: falls in an arc.
	static GameObject FireSporeShot() {
		return Build.Asset("FireSporeShot", s => {
			// The only shot here with 0.5 as Shot's second argument, against 0 for the straight
			// ones: this spit falls in an arc.
			Enemies.Shot(s, 0.5f);
			s.tag = "Shot";
			BaseShot shot = s.AddComponent<BaseShot>();
			Enemies.WireShot(shot, Global.eDamageType.FIRE);
			shot.impactFX = FXManager.eFXType.FIRE_BURST_SMALL;
		});
	}

	// The dragons' flamer (host/Bosses.cs): a fire ball that grows as it flies and fades out at the end of its life,
	// burning what it passes through.
	public static GameObject DragonFlame() {
		return Build.Asset("Dragon_Flame", s => {
			var (f, spr, particles) = FireBall<DragonFlamerFireBall>(s, "Dragon_Flame");
			f.mySpr = spr;
			f.mySprTrf = spr.transform;
			f.particles = particles;
			f.maxBallScale = 1f;
			f.lifeTime = 1.2f;
		});
	}

	// ---- Fixtures: the 8-way turret, spears, rock balls ----
	// An 8-way turret: a vortex that fires fireballs by its sequence, straight (0 s) then diagonally (1 s), in bursts
	// of two, with a pause between sequences. It cannot be hurt.
	static Enemy8WayTurret EightWayTurret(MapScene m, float x, float y) {
		GameObject go = m.Object("8WayTurret", x, y);
		Build.SpriteOn(go, "8WayTurret");
		Build.Sprite(go, "Vortex", "8WayTurret_Vortex", 0f, 0f, -0.01f);
		Enemy8WayTurret t = go.AddComponent<Enemy8WayTurret>();
		t.shotPrefab = TurretFireball();
		t.shotSound = Build.Clip("8WayTurret_Shot", 0.3f);
		t.shootRate = 4f;
		t.shotSpeed = 2f;
		// At shotSpeed 2, a shot flies its range of 4.5 in about 2.25 s.
		t.shotRange = 4.5f;
		t.damage = 8f;
		t.firstStartDelay = 1f;
		t.sequenceCooldown = 2f;
		// One sequence: four straight bursts at 0 s, four diagonal ones at 1 s, two shots each, so
		// 16 shots; then sequenceCooldown (2 s) before the next.
		List<Enemy8WayTurret.TurretSequenceBurst> bursts = new List<Enemy8WayTurret.TurretSequenceBurst>();
		Global.eDirection[] straight = { Global.eDirection.UP, Global.eDirection.RIGHT, Global.eDirection.DOWN, Global.eDirection.LEFT };
		Global.eDirection[] diagonal = { Global.eDirection.UP_RIGHT, Global.eDirection.DOWN_RIGHT, Global.eDirection.DOWN_LEFT, Global.eDirection.UP_LEFT };
		foreach (Global.eDirection d in straight) bursts.Add(new Enemy8WayTurret.TurretSequenceBurst { time = 0f, direction = d, shotsCount = 2 });
		foreach (Global.eDirection d in diagonal) bursts.Add(new Enemy8WayTurret.TurretSequenceBurst { time = 1f, direction = d, shotsCount = 2 });
		t.sequenceBursts = bursts.ToArray();
		return t;
	}

	// Spears in the floor at x (its top at floorTop): the character stepping on them makes them shoot up and hurt
	// him for a second, then they go back in and wait.
	static Spears Spears(MapScene m, float x, float floorTop) {
		GameObject go = m.Object("Spears", x, floorTop);
		BoxCollider2D detect = go.AddComponent<BoxCollider2D>();
		detect.isTrigger = true;
		// The detector spans floorTop to floorTop + 0.6, 1.2 wide: 0.1 past the spikes' 1-wide
		// body on each side, so it is stepped on a little before the spikes are reached.
		detect.size = new Vector2(1.2f, 0.6f);
		detect.offset = new Vector2(0f, 0.3f);
		Build.Animation(go, ("SpearsOut", 0.5f), ("SpearsIn", 0.5f));
		GameObject body = Build.Child(go, "Body", 0f, 0.3f);
		Build.SpriteOn(body, "Spears");
		PolygonCollider2D spikes = body.AddComponent<PolygonCollider2D>();
		spikes.isTrigger = true;
		// With the body 0.3 up, the spikes' box covers floorTop to floorTop + 0.6, the detector's
		// height.
		spikes.points = new[] { new Vector2(-0.5f, -0.3f), new Vector2(0.5f, -0.3f), new Vector2(0.5f, 0.3f), new Vector2(-0.5f, 0.3f) };
		ContactDamage cd = body.AddComponent<ContactDamage>();
		cd.damage = 12f;
		cd.damagePlayer = true;
		Spears s = go.AddComponent<Spears>();
		s.deploySound = Build.Clip("Spears_Deploy", 0.4f);
		s.launchCooldown = 2f;
		// Out for outspreadWait (1 s), then back in; launchCooldown (2 s) before they can shoot up
		// again.
		s.outspreadWait = 1f;
		return s;
	}

	// A rock ball: a heavy ball that rolls, falls, sinks in fluids; the character can carry it.
	static GameObject RockBall() {
		return Build.Asset("RockBall", go => {
			go.tag = "PortableItem";
			go.layer = Build.Layer("MapObjects");
			Build.SpriteOn(go, "RockBall");
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.mass = 3f;
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.3f;
			Items.InteractTrigger(go, "PortableItem", 0.4f);
			// The body circle (radius 0.3), not the interact trigger (0.4), is the one the carried
			// object switches.
			go.AddComponent<PortableObject>().normalCollider = col;
			FluidCheckerObject fluid = go.AddComponent<FluidCheckerObject>();
			fluid.myRigidbody = rb;
			// Scale 1: the fluid's drag and gravity apply as they are; unlike the enemies'
			// checkers, this one applies them itself.
			fluid.fluidDragScale = fluid.fluidGravityScale = 1f;
			fluid.autoApplyProperties = true;
			RockBall r = go.AddComponent<RockBall>();
			r.damage = 10f;
			r.soundHit1 = Build.Clip("RockBall_Hit1", 0.3f);
			r.soundHit2 = Build.Clip("RockBall_Hit2", 0.3f);
			r.myRigidbody = rb;
			r.myRenderer = go.GetComponent<Renderer>();
			r.myAudio = MediaAssets.Loop(go.AddComponent<AudioSource>());
			r.myAudio.clip = Build.Clip("RockBall_Rumble", 1f);
			r.myFluidChecker = fluid;
		});
	}

	// ---- Generators ----
	// A generator that the map holds (Enemies.MapGenerator, zone 0): of its kind T for `prefab`, or of host/Enemies.cs's
	// kind `enemy`, at (x, y): `count` enemies a wave, the next wave respawnTime after the last of them died.
	static T Gen<T>(MapScene m, GameObject prefab, float x, float y, int count = 1, float respawnTime = 4f) where T : Generator {
		return Enemies.MapGenerator<T>(m, prefab, x, y, 0, count, true, respawnTime);
	}

	static Generator Gen(MapScene m, string enemy, float x, float y, int count = 1, float respawnTime = 4f) {
		return Enemies.MapGenerator(m, enemy, x, y, 0, count, true, respawnTime);
	}

	// An enemy of the kinds above placed in a map being built, at (x, y) (where it wakes: the water worm keeps the
	// place of its death FX from its Awake).
	static T Put<T>(MapScene m, string name, float x, float y) where T : Enemy {
		// The position goes to Instantiate, not set afterwards: Awake runs inside Instantiate, and
		// the water worm keeps its death FX's place from there.
		GameObject go = UnityEngine.Object.Instantiate(Prefab(name), new Vector3(x, y, 0f), Quaternion.identity, m.container.transform);
		// Drops the "(Clone)" that Instantiate adds to the name.
		go.name = name;
		// Null if the prefab has no T; the callers here use the result only for TurretArea.
		return go.GetComponent<T>();
	}

	// ---- The maps ----
	// Map 02 (Junk Valley): a floater's generator high over the east half, on the way to Map 03.
	[MapPart("Map 02")]
	static void Map02(MapScene m) {
		Gen(m, "Floater", 18f, 5.6f, 1, 8f);
	}

	// Map 04 (Deep Caves): a wasp nest's generator high on the east wall, out of the floor's reach (its wasps keep
	// above it until the character flies up to them).
	[MapPart("Map 04")]
	static void Map04(MapScene m) {
		Gen(m, "WaspNest", 14.6f, 6.4f, 1, 10f);
	}

	// Map 05 (Rocky Pass): a surveillance turret's generator on the west wall, its laser over the pass at y 6.3 (it
	// fires at the character flying across).
	[MapPart("Map 05")]
	static void Map05(MapScene m) {
		Gen(m, "SurvTurret", 1f, 6f, 1, 10f);
	}

	// Map 06 (Gravonite Caverns): an upper gallery over the start, reached with the jetpack from x 50.8-51.8 (tiles
	// 102-126, rows 41-43: x 40.8-50.6, its floor's top at y 17.4, far enough over the map's floor for its enemies not
	// to see the character there; a rim at its east end, x 50.2-50.6, up to y 18.6). West to east: a lava pool
	// (x 41-42.2) whose generator shoots lava bombs, a fire spore (x 43), a gems driller (44.2), a skully's generator
	// (45.6; the skully walks about between the driller and the bumper), rock balls falling from the map's top (46.6:
	// a burst of three when the map starts), a bumper (x 47.6) and the rim with a spinner's generator between them
	// and a rail gun running over them (its rail at y 18.8).
	const float Map06GalleryTop = 17.4f, Map06LavaX = 41.6f, Map06SporeX = 43f, Map06DrillerX = 44.2f, Map06SkullyX = 45.6f,
		Map06RocksX = 46.6f, Map06SpinnerX = 48.8f, Map06RailY = 18.8f;

	[MapPart("Map 06")]
	static void Map06(MapScene m) {
		const float top = Map06GalleryTop;
		// Columns and rows are tiles: the gallery's rock, a lava pool in it (103-105), a rim three
		// tiles high at column 126 and a one-tile bumper at column 119.
		m.Block(102, 41, 126, 43, Maps.TILE_ROCK).Pool(103, 105, 42, 43, TileMapManager.eFluidType.LAVA).Block(126, 44, 126, 46).Block(119, 44, 119, 44);
		Generator_LavaBomb lava = m.Object("Generator_LavaBomb", Map06LavaX, top - 0.6f).AddComponent<Generator_LavaBomb>();
		lava.objPrefab = Prefab("LavaBomb");
		lava.width = 0.8f;
		lava.constantRate = 0.6f;
		lava.duration = 5f;
		// No bursts: the bombs come only at constantRate, 0.6, over a duration of 5.
		lava.bursts = new Generator_Objects.GeneratorBurst[0];
		lava.startForce = new Vector2(0f, 6.5f);

		Gen(m, "Skully", Map06SkullyX, top + 0.35f, 1, 6f);
		Put<EnemyFireSpore>(m, "FireSpore", Map06SporeX, top + 0.2f);
		Put<EnemyGemsDriller>(m, "GemsDriller", Map06DrillerX, top + 0.3f);

		// At y 19.2, over the gallery: the rocks fall onto it.
		Generator_Objects rocks = m.Object("Generator_RockBall", Map06RocksX, 19.2f).AddComponent<Generator_Objects>();
		rocks.objPrefab = RockBall();
		rocks.width = 0.8f;
		rocks.duration = 4f;
		rocks.looping = false;
		// Not looping: a single burst, three rocks at 0.5 s, and no more.
		rocks.bursts = new[] { new Generator_Objects.GeneratorBurst { time = 0.5f, objects = 3f, rate = 1f } };

		Generator_Spinner spinner = Gen<Generator_Spinner>(m, Prefab("Spinner"), Map06SpinnerX, top + 0.2f);
		// The same speed (1.5) as the spinner prefab's own; keep the two alike.
		spinner.movementModifiers = new EnemySpinner.SpinnerMovementModifiers { speed = 1.5f };
		// Math.Round rounds a half to the even row; the rail gun below is put at Map06RailY, on
		// this row's tiles.
		int row = (int)Math.Round(Map06RailY / Maps.TILE);
		// Layer 4, the rail: columns 120-124 share one tile, and the two ends, 119 and 125, have
		// their own.
		m.Tiles(4, 120, row, 124, row, 212).Tiles(4, 119, row, 119, row, 208).Tiles(4, 125, row, 125, row, 209);
		Put<EnemyRailGun>(m, "RailGun", Map06SpinnerX, Map06RailY);
	}

	// Map 12 (Savage Tribe), the worm's hall: a water tank (walls x 90.8 and 99.6, water y 17.4-21.8) with the jelly
	// squids' generator (x 94, y 19.6), an eyetopus, a polyp on its floor and a water worm in its east corner; the
	// worm's slime (x 100.1), which the worm's death clears with the eggs; past the worm's wall, two thorny bushes
	// and a wasp nest up over them.
	public const float Map12TankWest = 90.8f;
	const float Map12Eyetopus = 97f, Map12Polyp = 95.6f,
		Map12WormMini = 98.4f, Map12Slime = 100.1f;

	[MapPart("Map 12")]
	static void Map12(MapScene m) {
		const float floor = MapScripts.Map12FloorTop;
		// Rock columns 227 and 249 are the tank's walls; the water fills the columns between them,
		// rows 44-54.
		m.Block(227, 44, 227, 54, Maps.TILE_ROCK).Block(249, 44, 249, 54, Maps.TILE_ROCK).Fluid(228, 44, 248, 54, TileMapManager.eFluidType.WATER);
		Generator_JellySquid squids = Gen<Generator_JellySquid>(m, MapScripts.JellySquid(), MapScripts.Map12Squid, floor + 2.2f, 1, 6f);
		squids.movementModifiers = new EnemyJellySquid.JellySquidMovementModifiers { moveForce = 1f, impulseForce = 1.2f, impulseTime = 1.2f, maxDistance = 2f, lifeTimeOnAir = 3f };
		Put<EnemyEyetopus>(m, "Eyetopus", Map12Eyetopus, floor + 2.4f);
		Put<EnemyPolyp>(m, "Polyp", Map12Polyp, floor + 0.25f);
		Put<Worm_Mini>(m, "WormMini", Map12WormMini, floor);

		GameObject slime = m.Object("WormSlime", Map12Slime, floor + 0.3f);
		slime.layer = Build.Layer("MapObjects");
		Build.SpriteOn(slime, "WormSlime");
		slime.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
		m.Persistent(slime);
		slime.AddComponent<WormSlime>().deathFX = FXManager.eFXType.BUBBLES_BURST_GREEN;
		// Throws InvalidCastException if the map's control is not a Map_12.
		Map_12 sc = (Map_12)m.control;
		// The breaker's objects so far (the eggs) are kept, and the slime is added after them.
		List<GameObject> broken = new List<GameObject>(sc.wormEggsBreaker.objects) { slime };
		sc.wormEggsBreaker.objects = broken.ToArray();

		Put<EnemyThornyBush>(m, "ThornyBush", 101.8f, floor + 0.3f);
		Put<EnemyThornyBush>(m, "ThornyBush", 103.6f, floor + 0.3f);
		Gen(m, "WaspNest", 102.8f, floor + 4f);
	}

	// Map 19 (the sky temple, behind its big door: x 0.6-15, floor top 1.4, ceiling at 7): a surveillance turret's
	// generator on the west wall, two 8-way turrets (x 4 and 10.4) started together by their synchronizer, spears in
	// the floor at x 7.2, a directional turret on the ceiling over the east part (its area x 9-14.6), a skully
	// floater and a blue floater's generator.
	[MapPart("Map 19")]
	static void Map19(MapScene m) {
		const float floor = 1.4f;
		Gen(m, "SurvTurret", 1f, 1.6f, 1, 10f);
		// The synchronizer sits at x 7.2, halfway between the turrets: (4 + 10.4) / 2.
		Enemy8WayTurret[] turrets = { EightWayTurret(m, 4f, 4.6f), EightWayTurret(m, 10.4f, 4.6f) };
		Enemy8WayTurretSynchronizer sync = m.Object("8WayTurretSynchronizer", 7.2f, 4.6f).AddComponent<Enemy8WayTurretSynchronizer>();
		sync.startDelay = 0.5f;
		sync.turrets = turrets;
		Spears(m, 7.2f, floor);
		TurretArea(Put<EnemySurvDirTurret>(m, "SurvDirTurret", 11.8f, 6.8f).gameObject, floor, 5.6f);
		Put<EnemySkullyFloater>(m, "SkullyFloater", 6f, 5.8f);
		Generator_Floater blue = Gen<Generator_Floater>(m, Prefab("FloaterBlue"), 12.4f, 3.2f, 1, 8f);
		EnemyFloater p = Prefab("FloaterBlue").GetComponent<EnemyFloater>();
		// The generator's floaters take their movement from the prefab's, so a change to
		// FloaterBlue reaches them.
		blue.movementType = p.movementType;
		blue.movementModifiers = p.movementMods;
	}
}
