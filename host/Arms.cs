// The weapons and gears that Player.Initialize loads by name (Player.cs: "Weapon_MGun"... and "Gear_MinesAmmo"...),
// each built from its game class with the children and fields that its script reads, its level table and its own
// shot prefabs (the BaseShot subclass of each weapon, on layer CharacterShot, tagged "Shot").
// Also a target for the tests: a crate (the game's BreakableObject with its HitInterface) placed in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Arms {
	// A level of a weapon's table: upgrade price, shot speed, range (seconds for the flamer's flames), damage,
	// seconds between shots.
	struct L {
		public int price; public float speed, range, damage, rate;
		public L(int price, float speed, float range, float damage, float rate) {
			this.price = price; this.speed = speed; this.range = range; this.damage = damage; this.rate = rate;
		}
	}

	// ---- Weapons ----
	[PrefabBuilder("Weapon_MGun")] [PrefabBuilder("Weapon_MineLauncher")] [PrefabBuilder("Weapon_Shurikens")]
	[PrefabBuilder("Weapon_Flamer")] [PrefabBuilder("Weapon_Pulse")] [PrefabBuilder("Weapon_MultiWay")]
	[PrefabBuilder("Weapon_Bouncer")] [PrefabBuilder("Weapon_Raygun")] [PrefabBuilder("Weapon_MiniNuker")]
	[PrefabBuilder("Weapon_Deflektor")] [PrefabBuilder("Weapon_TheBroom")] [PrefabBuilder("Weapon_Tracker")]
	static void Weapon(GameObject go) {
		switch (go.name) {
			case "Weapon_MGun": {
				WeaponMGun w = Common<WeaponMGun>(go, BaseWeapon.eWeaponType.MGUN, "M-GUN",
					Levels(5, new L(600, 10f, 5.5f, 5f, 0.14f), new L(600, 0f, 0.5f, 1.25f, -0.01f)),
					Shots("Shot_MGun", 3, typeof(BaseShot), Global.eDamageType.BALLISTIC_SHOT, 0.05f));
				w.shotStartPoint = Build.Child(go, "ShotStartPoint", 0.22f, 0.02f).transform;
				Flare(w.shotStartPoint.gameObject, "MGun_fire/0", out w.fireFxSprite, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_Shurikens": {
				WeaponShurikens w = Common<WeaponShurikens>(go, BaseWeapon.eWeaponType.SHURIKENS, "SHURIKENS",
					Levels(5, new L(900, 7f, 4.5f, 8f, 0.25f), new L(700, 0.25f, 0.5f, 2f, -0.015f)),
					Shots("Shot_Shuriken", 3, typeof(Shuriken), Global.eDamageType.BALLISTIC_SHOT, 0.07f, s => {
						((Shuriken)s).rotationSpeed = 720f;
						s.multipleHit = true;
					}));
				w.shotStartPoint = Build.Child(go, "ShotStartPoint", 0.22f, 0.02f).transform;
				Flare(w.shotStartPoint.gameObject, "Shurikens_Flare/0", out w.fireFxSprite, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_Flamer": {
				WeaponFlamer w = Common<WeaponFlamer>(go, BaseWeapon.eWeaponType.FLAMER, "FLAMER",
					Levels(5, new L(1000, 4f, 0.45f, 2f, 0.05f), new L(800, 0.2f, 0.05f, 0.5f, 0f)),
					Shots("Shot_Flame", 1, typeof(BaseShot), Global.eDamageType.FIRE, 0.08f, s => {
						s.useLifeTime = true;
						s.multipleHit = true;
					}));
				w.firePoint = Build.Child(go, "FirePoint", 0.25f, 0.01f).transform;
				w.flameStarter = Build.Particles(Build.Child(w.firePoint.gameObject, "FlameStarter"), 0.5f, true, false);
				w.bubbles = Build.Particles(Build.Child(w.firePoint.gameObject, "Bubbles"), 0.5f, true, false);
				w.flameLight = Build.Child(w.firePoint.gameObject, "FlameLight").AddComponent<Light>();
				w.flameLight.enabled = false;
				w.bubblesSound = Build.Clip("Flamer_Bubbles", 1f);
				GameObject checkerGO = Build.Child(go, "FluidChecker");
				FluidCheckerObject checker = checkerGO.AddComponent<FluidCheckerObject>();
				checker.myRigidbody = checkerGO.AddComponent<Rigidbody2D>();
				checker.myRigidbody.isKinematic = true;
				checker.fluidDetectPoint = new Vector2(0.25f, 0f);
				checker.fluidDragScale = checker.fluidGravityScale = 1f;
				w.myFluidChecker = checker;
				break;
			}
			case "Weapon_Pulse": {
				WeaponPulse w = Common<WeaponPulse>(go, BaseWeapon.eWeaponType.PULSE, "PULSE",
					Levels(6, new L(800, 9f, 6f, 6f, 0.2f), new L(700, 0.3f, 0.2f, 1f, -0.01f)),
					Shots("Shot_Pulse", 3, typeof(BaseShot), Global.eDamageType.ENERGY_SHOT, 0.05f));
				w.shotStartPoint = Build.Child(go, "ShotStartPoint", 0.22f, 0.02f).transform;
				Flare(w.shotStartPoint.gameObject, "Pulse_fire_A/0", out w.fireFxSprite, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_MultiWay": {
				WeaponMultiWay w = Common<WeaponMultiWay>(go, BaseWeapon.eWeaponType.MULTI_WAY, "MULTI WAY",
					Levels(7, new L(900, 8f, 4.5f, 4f, 0.3f), new L(700, 0.2f, 0.25f, 0.75f, -0.015f)),
					Shots("Shot_MultiWay", 3, typeof(BaseShot), Global.eDamageType.ENERGY_SHOT, 0.05f));
				GameObject start = Build.Child(go, "ShotStartPos1", 0.22f, 0.02f);
				Build.Child(go, "ShotStartPos2", -0.22f, 0.02f);
				Build.Particles(Build.Child(go, "WeaponTrail"), 1f, true, false);
				Flare(start, "Multi Way_fire/0", out w.fireFxSpr, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_Raygun": {
				WeaponRaygun w = Common<WeaponRaygun>(go, BaseWeapon.eWeaponType.RAYGUN, "RAYGUN",
					Levels(5, new L(1200, 12f, 7f, 7f, 0.15f), new L(900, 0.5f, 0.5f, 1.75f, -0.0125f)),
					Shots("Shot_Ray", 3, typeof(BaseShot), Global.eDamageType.ENERGY_SHOT, 0.05f));
				w.cannonTrf = Build.Sprite(go, "Cannon", "Raygun_cannon", -0.01f, 0f, -0.01f).transform;
				Flare(Build.Child(w.cannonTrf.gameObject, "FirePoint", 0.25f, 0f), "Raygun_fire/0", out w.fireFxSpr, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_MiniNuker": {
				WeaponMiniNuker w = Common<WeaponMiniNuker>(go, BaseWeapon.eWeaponType.MINI_NUKER, "MINI NUKER",
					Levels(3, new L(2000, 6f, 7f, 40f, 0.8f), new L(1500, 0.5f, 0.5f, 15f, -0.1f)),
					Shots("Shot_MiniNuke", 2, typeof(MiniNuke), Global.eDamageType.EXPLOSIVE, 0.07f));
				w.shotStartPos = Build.Child(go, "ShotStartPos", 0.25f, 0.05f).transform;
				GameObject smoke = Build.Child(go, "SmokeParticles", -0.1f, 0.05f);
				w.smokeParticles = Build.Particles(smoke, 0.5f, false, false);
				w.smokeLight = smoke.AddComponent<Light>();
				w.smokeLight.enabled = false;
				break;
			}
			case "Weapon_MineLauncher": {
				WeaponMineLauncher_2 w = Common<WeaponMineLauncher_2>(go, BaseWeapon.eWeaponType.MINE_LAUNCHER, "MINE LAUNCHER",
					Levels(4, new L(800, 7f, 10f, 30f, 0.6f), new L(700, 0.5f, 0f, 10f, -0.05f)),
					Shots("Shot_Mine", 1, typeof(ExploBullet), Global.eDamageType.NORMAL, 0.08f, s => {
						ExploBullet mine = (ExploBullet)s;
						mine.exploRange = 0.7f;
						mine.explosionColor = new Color(1f, 0.8f, 0.2f, 1f);
						mine.impactFX = FXManager.eFXType.FIRE_BURST_SMALL;
						s.myRigidbody.gravityScale = 1f;
						s.myRigidbody.drag = 0.2f;
					}));
				w.cannonTrf = Build.Sprite(go, "Cannon", "MineLauncher_cannon", 0.05f, 0.02f).transform;
				w.firePosition = Build.Child(w.cannonTrf.gameObject, "FirePosition", 0.22f, 0f).transform;
				GameObject line = Build.Child(go, "TrajectoryLine");
				w.myLineRenderer = line.AddComponent<LineRenderer>();
				GameObject flare = Build.Child(w.firePosition.gameObject, "Flare");
				w.flareAnim = Build.Animator(flare, ("MineLauncher_flare", 4, 20f, false));
				w.flareFXRenderer = flare.GetComponent<Renderer>();
				w.flareFXLight = flare.AddComponent<Light>();
				w.shotMaxAngle = 45f;
				w.shotIncreaseSpeed = 1.5f;
				w.chargeSound = Build.Clip("MineLauncher_Charge", 0.6f);
				w.chargeSoundVolume = 1f;
				w.noAmmoSound = Build.Clip("MineLauncher_NoAmmo", 0.3f);
				break;
			}
			case "Weapon_TheBroom": {
				WeaponTheBroom w = Common<WeaponTheBroom>(go, BaseWeapon.eWeaponType.THE_BROOM, "THE BROOM",
					Levels(1, new L(0, 0f, 0.6f, 50f, 0.5f), new L(0, 0f, 0f, 0f, 0f)),
					new GameObject[] { Sweep() });
				// The shooting clips raise their hit event on frame 1 (WeaponTheBroom.OnAnimationEvent)
				List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip> {
					Tk2dAssets.Clip("TheBroom", 8f, 1, true), Tk2dAssets.Clip("TheBroom_front", 8f, 1, true)
				};
				foreach (string pose in new[] { "stand", "crouch", "fly" })
					foreach (string skin in new[] { "", "_BatWilly" })
						clips.Add(Tk2dAssets.Clip("TheBroom_shoot_" + pose + skin, 12f, 4, false, null, "Hit"));
				go.GetComponent<tk2dSpriteAnimator>().library = Tk2dAssets.Library(clips.ToArray());
				w.glowSprite = Build.Sprite(go, "Glow", "The_Broom_light", 0f, 0f, -0.01f);
				w.glowSprRenderer = w.glowSprite.GetComponent<Renderer>();
				w.glowGradient = new Gradient();
				w.flareLight = Build.Child(go, "FlareLight").AddComponent<Light>();
				w.flareLight.intensity = 4f;
				w.flareLight.enabled = false;
				w.flareIntensity = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(1f, 0f));
				w.flareDuration = 0.3f;
				// The broom's head: enemies that it touches while it swings are hit (WeaponTheBroom.OnTriggerEnter2D)
				BoxCollider2D head = go.AddComponent<BoxCollider2D>();
				head.size = new Vector2(0.6f, 0.4f);
				head.offset = new Vector2(0.15f, 0f);
				head.isTrigger = true;
				head.enabled = false;
				go.AddComponent<BroomHead>().box = head;
				go.layer = LayerMask.NameToLayer("CharacterShot");
				break;
			}
			case "Weapon_Tracker": {
				WeaponTracker w = Common<WeaponTracker>(go, BaseWeapon.eWeaponType.TRACKER, "TRACKER",
					Levels(4, new L(1500, 5f, 4f, 15f, 0.5f), new L(1000, 0.5f, 0.5f, 5f, -0.05f)),
					Shots("Shot_Tracker", 2, typeof(Tracker), Global.eDamageType.EXPLOSIVE, 0.06f));
				w.shotStartPos = Build.Child(go, "ShotStartPos", 0.25f, 0.03f).transform;
				w.fireFXLight = Build.Child(w.shotStartPos.gameObject, "FireLight").AddComponent<Light>();
				w.fireFXLight.enabled = false;
				w.myWeaponTrail = Build.Particles(Build.Child(go, "WeaponTrail"), 1f, true, false);
				w.smokeParticles = Build.Particles(Build.Child(go, "SmokeParticles", -0.1f, 0.05f), 0.5f, false, false);
				break;
			}
			case "Weapon_Bouncer": {
				// range: the seconds a ball bounces about (Bouncer.CheckRange); solid balls that fall and bounce back
				// off floors and walls, and hurt what they run into (Bouncer.OnCollisionEnter2D)
				WeaponBouncer w = Common<WeaponBouncer>(go, BaseWeapon.eWeaponType.BOUNCER, "BOUNCER",
					Levels(5, new L(1000, 6f, 3f, 8f, 0.3f), new L(800, 0.25f, 0.5f, 2f, -0.02f)),
					Shots("Shot_Bouncer", 3, typeof(Bouncer), Global.eDamageType.ENERGY_SHOT, 0.06f, s => {
						s.myCollider.isTrigger = false;
						s.myCollider.sharedMaterial = new PhysicsMaterial2D("Bouncer") { bounciness = 1f };
						s.myRigidbody.gravityScale = 1f;
						s.impactFX = FXManager.eFXType.SHOT_SPARK_BLUE_STAR;
					}));
				w.shotStartPoint = Build.Child(go, "ShotStartPoint", 0.22f, 0.02f).transform;
				Flare(w.shotStartPoint.gameObject, "Bouncer_fire/0", out w.fireFxSprite, out w.fireFXRenderer, out w.fireFXLight);
				break;
			}
			case "Weapon_Deflektor": {
				// range: the seconds the shield stays up after each shot; the shield is on the character's layer, so
				// that its own shots pass through it and the shots it turns back (moved to CharacterShot) leave it
				WeaponDeflektor w = Common<WeaponDeflektor>(go, BaseWeapon.eWeaponType.DEFLEKTOR, "DEFLEKTOR",
					Levels(5, new L(1000, 0f, 0.5f, 0f, 0.3f), new L(800, 0f, 0.1f, 0f, -0.02f)), new GameObject[0]);
				tk2dSprite shield = Build.Sprite(go, "Deflector", "Deflektor_shield", 0.3f, 0f, -0.01f);
				shield.gameObject.tag = "Deflector";
				shield.gameObject.layer = LayerMask.NameToLayer("CharacterBody");
				BoxCollider2D box = shield.gameObject.AddComponent<BoxCollider2D>();
				box.size = new Vector2(0.2f, 0.9f);
				box.isTrigger = true;
				w.deflectorCollider = box;
				w.deflectorRenderer = shield.GetComponent<Renderer>();
				break;
			}
		}
	}

	// The parts every weapon has: its sprite and animator, its audio source, its class with name, tech info
	// (a Langs key), levels, shots and shot sound.
	static T Common<T>(GameObject go, BaseWeapon.eWeaponType type, string name, BaseWeapon.WeaponLevelProperties[] levels, GameObject[] shots) where T : BaseWeapon {
		Build.SpriteOn(go, go.name);
		Tk2dAssets.AddAnimator(go);
		go.AddComponent<AudioSource>();
		T w = go.AddComponent<T>();
		w.weaponType = type;
		w.weaponName = name;
		w.techInfo = "WEAPON_TECH_INFO_" + type;
		w.levelsProperties = levels;
		w.shotPrefabs = shots;
		w.shotSound = Build.Clip(go.name + "_Shot", 0.2f);
		return w;
	}

	// n levels: the first, then each one adding `step` (the price of the last is never asked: it is the top level).
	static BaseWeapon.WeaponLevelProperties[] Levels(int n, L first, L step) {
		BaseWeapon.WeaponLevelProperties[] levels = new BaseWeapon.WeaponLevelProperties[n];
		for (int i = 0; i < n; i++)
			levels[i] = new BaseWeapon.WeaponLevelProperties {
				upgradePrice = first.price + i * step.price, shotSpeed = first.speed + i * step.speed, range = first.range + i * step.range,
				damage = first.damage + i * step.damage, fireRate = first.rate + i * step.rate
			};
		return levels;
	}

	// The muzzle flare under `parent`: its sprite, renderer and light, off until a shot.
	static void Flare(GameObject parent, string sprite, out tk2dSprite spr, out Renderer renderer, out Light light) {
		spr = Build.Sprite(parent, "FireFX", sprite, 0.05f, 0f, -0.01f);
		renderer = spr.GetComponent<Renderer>();
		renderer.enabled = false;
		light = spr.gameObject.AddComponent<Light>();
		light.enabled = false;
	}

	// ---- Shots ----
	// `count` shot prefabs (name_1, name_2...; the weapons pick one by level): a body without gravity, a trigger
	// circle of `radius`, the shot class with its damage type.
	static GameObject[] Shots(string name, int count, Type type, Global.eDamageType damageType, float radius, Action<BaseShot> more = null) {
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) {
			string path = name + "_" + (i + 1);
			float r = radius * (1f + 0.25f * i);
			list[i] = Shot(path, type, damageType, r, more);
		}
		return list;
	}

	static GameObject Shot(string path, Type type, Global.eDamageType damageType, float radius, Action<BaseShot> more) {
		return Build.Asset(path, go => {
			go.tag = "Shot";
			go.layer = LayerMask.NameToLayer("CharacterShot");
			Build.SpriteOn(go, path);
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = 0f;
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = radius;
			col.isTrigger = true;
			BaseShot s = (BaseShot)Build.AddComponent(go, type);
			s.damageType = damageType;
			s.myRigidbody = rb;
			s.myCollider = col;
			if (more != null) more(s);
		});
	}

	// The Broom's sweep: a short-lived trigger tagged "TheBroom" that turns enemy shots back (BaseShot.useDeflector).
	static GameObject Sweep() {
		return Build.Asset("TheBroom_Sweep", go => {
			go.tag = "TheBroom";
			go.layer = LayerMask.NameToLayer("CharacterShot");
			Build.SpriteOn(go, "TheBroom_Sweep");
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			BoxCollider2D col = go.AddComponent<BoxCollider2D>();
			col.size = new Vector2(0.7f, 0.6f);
			col.offset = new Vector2(0.3f, 0f);
			col.isTrigger = true;
			go.AddComponent<FXLifetime>().seconds = 0.25f;
		});
	}

	// ---- Gears (Player keeps one of each; GearsManager turns on what the gear gives the character) ----
	[PrefabBuilder("Gear_MinesAmmo")] [PrefabBuilder("Gear_ScubaGo")] [PrefabBuilder("Gear_GemsMagnet")] [PrefabBuilder("Gear_DrOne")]
	[PrefabBuilder("Gear_Shield")] [PrefabBuilder("Gear_Finder")] [PrefabBuilder("Gear_JetFastCharge")]
	static void Gear(GameObject go) {
		switch (go.name) {
			// capacity: the mines bought (the price is per mine, MineLauncherAmmo.GetBuyPrice)
			case "Gear_MinesAmmo": GearBase<MineLauncherAmmo>(go, BaseGear.eGearType.MINES_AMMO, "MINES", true, (50, 1f, 0f, 0f)); break;
			// capacity: how much of a fluid's drag and weight is taken away (FluidCheckerPlayer.effectAttenuation)
			case "Gear_ScubaGo": GearBase<BaseGear>(go, BaseGear.eGearType.SCUBA_GO, "SCUBA GO", false, (1500, 0.5f, 0f, 0f), (2500, 0.75f, 0f, 0f), (0, 1f, 0f, 0f)); break;
			// range: the radius of the character's magnet
			case "Gear_GemsMagnet": GearBase<BaseGear>(go, BaseGear.eGearType.GEMS_MAGNET, "GEMS MAGNET", false, (1000, 0f, 1f, 0f), (2000, 0f, 1.5f, 0f), (0, 0f, 2f, 0f)); break;
			// capacity: the shield's points (a spendable gear: the shop refills it)
			case "Gear_Shield": GearBase<BaseGear>(go, BaseGear.eGearType.SHIELD, "SHIELD", true, (500, 40f, 0f, 0f)); break;
			case "Gear_Finder": GearBase<BaseGear>(go, BaseGear.eGearType.FINDER, "FINDER", false, (1500, 0f, 6f, 0f), (0, 0f, 10f, 0f)); break;
			// capacity: the jetpack's reload speed factor
			case "Gear_JetFastCharge": GearBase<BaseGear>(go, BaseGear.eGearType.JET_FAST_CHARGE, "JET FAST CHARGE", false, (1500, 1.5f, 0f, 0f), (2500, 2f, 0f, 0f), (0, 2.5f, 0f, 0f)); break;
			// capacity: shot damage; range: the distance it looks for enemies and its shots fly; fireRate: seconds between shots
			case "Gear_DrOne": {
				Drone d = GearBase<Drone>(go, BaseGear.eGearType.DRONE, "DR. ONE", false,
					(2000, 4f, 4f, 0.25f), (3000, 6f, 4.5f, 0.2f), (4000, 8f, 5f, 0.5f), (0, 12f, 5.5f, 0.4f));
				Build.SpriteOn(go, "Drone");
				d.bodyTrf = Build.Sprite(go, "Body", "Drone/Body").transform;
				d.haloSpr = Build.Sprite(go, "Flare", "Drone/Flare 1", 0f, 0f, -0.01f);
				d.flareRenderer = d.haloSpr.GetComponent<Renderer>();
				d.flareRenderer.enabled = false;
				GameObject[] pulses = Shots("Shot_DronePulse", 2, typeof(BaseShot), Global.eDamageType.ENERGY_SHOT, 0.05f);
				d.shotPrefabs = new GameObject[] { pulses[0], pulses[1], Shot("Shot_DroneLaser", typeof(InstantShot), Global.eDamageType.ENERGY_SHOT, 0.08f, s => {
					InstantShot laser = (InstantShot)s;
					laser.beamColor = Global.eColor.BLUE;
					laser.impactFX = FXManager.eFXType.SHOT_SPARK_BLUE_STAR;
					s.myRigidbody.isKinematic = true;
				}) };
				d.rotationSpeed = 90f;
				d.offsetFromChar = new Vector2(0.5f, 0.6f);
				d.maxWaveOffset = new Vector2(0.1f, 0.1f);
				d.pulseShotSound = Build.Clip("Drone_Pulse", 0.2f);
				d.laserShotSound = Build.Clip("Drone_Laser", 0.4f);
				d.shotVolume = 1f;
				d.shotsPerBurst = 3;
				d.burstPauseTime = 1f;
				d.myAudioSource = go.AddComponent<AudioSource>();
				break;
			}
		}
	}

	static T GearBase<T>(GameObject go, BaseGear.eGearType type, string name, bool spendable, params (int price, float capacity, float range, float fireRate)[] levels) where T : BaseGear {
		T g = go.AddComponent<T>();
		g.gearType = type;
		g.gearName = name;
		g.techInfo = "GEAR_TECH_INFO_" + type;
		g.spendable = spendable;
		g.levelsProperties = new BaseGear.GearLevelProperties[levels.Length];
		for (int i = 0; i < levels.Length; i++)
			g.levelsProperties[i] = new BaseGear.GearLevelProperties { upgradePrice = levels[i].price, capacity = levels[i].capacity, range = levels[i].range, fireRate = levels[i].fireRate };
		return g;
	}

	// ---- TestRoom_1's weapons shelf, up under the ceiling out of the way of the floor below, reached with the
	// jetpack: tiles 16-31 of row 16 (x 6.2-12.6, its top at y 6.6; a standing character's centre at y 6.95), with a
	// coupon of each weapon (the first at x 7.4, one every 0.3, in the order of eWeaponType), the shop machine that
	// equips them, and at the shelf's east end a practice target: a crate of 1000 points, 0.8 high, tagged "Enemy" on
	// the Enemies layer (the broom hits what is so tagged; the trackers chase that layer) ----
	public const float ShelfY = 6.95f, ShelfCouponX = 7.4f, ShelfCouponStep = 0.3f, ShelfShopX = 11.2f, ShelfTargetX = 12.4f;

	[MapPart("TestRoom_1")]
	static void WeaponsShelf(MapScene m) {
		m.Platform(16, 16, 16);
		for (BaseWeapon.eWeaponType type = BaseWeapon.eWeaponType.MGUN; type != BaseWeapon.eWeaponType.NONE; type++) {
			GameObject coupon = m.Place(Items.Prefab("WeaponCoupon"), ShelfCouponX + ShelfCouponStep * (int)type, ShelfY);
			m.Persistent(coupon);
			ShopCoupon c = coupon.GetComponent<ShopCoupon>();
			c.itemInfo.weaponType = type;
			c.itemName = c.myText.text = type.ToString().Replace('_', ' ');
		}
		World.ShopMachine(m.container.gameObject, ShelfShopX, ShelfY);
		Crate(new Vector3(ShelfTargetX, ShelfY + 0.05f), 1000f, "Enemy", 0.8f, "Enemies").transform.parent = m.container.transform;
	}

	// ---- A target for the tests: a crate (BreakableObject with its HitInterface) of `health` points, 0.4 wide and
	// `height` high, centred at `position` ----
	public static BreakableObject Crate(Vector3 position, float health, string tag = "Untagged", float height = 0.4f, string layer = "MapObjects") {
		GameObject crate = Build.Asset("Target_Crate", go => {
			Build.SpriteOn(go, "Crate");
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			HitInterface hit = Build.Hit(go);
			hit.enemyDamageManagement = HitInterface.eDamageManagement.ALLOW;
			BreakableObject b = go.AddComponent<BreakableObject>();
			b.currentState = BreakableObject.eObjectState.ALIVE;
			b.myRenderer = go.GetComponent<Renderer>();
			b.myHitInterface = hit;
			b.hitSound = Build.Clip("Crate_Hit", 0.2f);
			b.breakSound = Build.Clip("Crate_Break", 0.4f);
			b.breakParticles = FXManager.eFXType.WOOD_BURST_MEDIUM;
		});
		GameObject t = UnityEngine.Object.Instantiate(crate, position, Quaternion.identity);
		t.tag = tag;
		t.layer = LayerMask.NameToLayer(layer);
		t.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, height);
		BreakableObject target = t.GetComponent<BreakableObject>();
		target.health = health;
		return target;
	}
}

// The engine's part of the broom's head: 2D Toolkit gives each sprite of a clip its own collider, so the head's box
// is there only in the frames of the swing clips ("TheBroom_shoot_..."), and an enemy in reach is hit at each swing.
public class BroomHead : MonoBehaviour {
	public Collider2D box;

	static readonly string[] swings = {
		"TheBroom_shoot_stand", "TheBroom_shoot_crouch", "TheBroom_shoot_fly",
		"TheBroom_shoot_stand_BatWilly", "TheBroom_shoot_crouch_BatWilly", "TheBroom_shoot_fly_BatWilly"
	};

	tk2dSpriteAnimator anim;

	void Awake() {
		anim = GetComponent<tk2dSpriteAnimator>();
	}

	void LateUpdate() {
		bool swinging = false;
		foreach (string clip in swings) swinging |= anim.IsPlaying(clip);
		box.enabled = swinging;
	}
}
