// The bosses: HueBot, FusionBot (with its cannons, laser, bombs, genki ball and broken body), Scolopendra (head and
// body parts on their paths), the dragons (Map 00's and the red and blue ones of the generators), Astromonkey's
// ship and map 07's barrel-throwing Astromonkey, each built with the fields, children and
// clips (Animator states with their events, tk2d clips with their frame events) that their scripts read.
// They fight in "TestRoom_2", whose arena Bosses.Arena chooses (setting BOSS_ARENA, default HueBot).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Bosses {
	public const string Scene = "TestRoom_2";

	// The fight that TestRoom_2 holds: HueBot, HueBotBroken, FusionBot, Scolopendra, Dragon (Map 00's), Dragons (red
	// and blue from their generators), AstromonkeyShip, Astromonkey07.
	public static string Arena = Environment.GetEnvironmentVariable("BOSS_ARENA") ?? "HueBot";

	// ---- Shared parts ----
	// A polygon's points: a box of w x h centred at (cx, cy).
	static Vector2[] Box(float w, float h, float cx = 0f, float cy = 0f) {
		// Corners run counter-clockwise from the bottom left.
		return new[] { new Vector2(cx - w / 2, cy - h / 2), new Vector2(cx + w / 2, cy - h / 2), new Vector2(cx + w / 2, cy + h / 2), new Vector2(cx - w / 2, cy + h / 2) };
	}

	static ParticleSystem Particles(GameObject parent, string name, float duration, bool loop = false, bool playOnAwake = false) {
		return Build.Particles(Build.Child(parent, name), duration, loop, playOnAwake);
	}

	// A burst FX that removes itself.
	internal static GameObject Fx(string name, float seconds = 1f) {
		return Build.Asset(name, go => {
			Build.Particles(go, seconds);
			// The FX removes itself after the same time as its particle burst.
			go.AddComponent<FXLifetime>().seconds = seconds;
		});
	}

	// An enemy shot: a small trigger body that flies at its velocity.
	static GameObject Shot(string name, Global.eDamageType type = Global.eDamageType.ENERGY_SHOT) {
		return Build.Asset(name, go => {
			go.tag = "Shot";
			go.layer = Build.Layer("CommonShot");
			Build.SpriteOn(go, name);
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = 0f;
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.1f;
			// A trigger, so a shot passes through bodies and reports contacts instead of bouncing.
			col.isTrigger = true;
			BaseShot shot = go.AddComponent<BaseShot>();
			shot.damageType = type;
			shot.myRigidbody = rb;
			shot.myCollider = col;
			shot.impactFX = FXManager.eFXType.SHOT_EXPLO_BLUE;
		});
	}

	// The bots' mine: falls, detonates after its time, on the character or when shot.
	static GameObject Mine() {
		return Build.Asset("Huebot_Mine", go => {
			go.tag = "Shot";
			Build.SpriteOn(go, "Huebot_Mine");
			go.AddComponent<AudioSource>();
			Build.Hit(go);
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = 1f;
			go.AddComponent<PolygonCollider2D>().points = Box(0.25f, 0.25f);
			Huebot_Mine mine = go.AddComponent<Huebot_Mine>();
			mine.damageType = Global.eDamageType.EXPLOSIVE;
			mine.detonationTime = 2f;
			mine.myRigidbody = rb;
			mine.myCollider = go.GetComponent<Collider2D>();
			mine.detonationSound = Build.Clip("Mine_Detonation");
		});
	}

	// The common part of a boss: tag and layer, body sprite and its renderer, rigidbody, audio, hit interface,
	// status and the HUD's boss bar.
	static void EnemyParts(Enemy e, tk2dSprite body, float hp, string displayName, bool kinematic = true) {
		GameObject go = e.gameObject;
		go.tag = "Enemy";
		go.layer = Build.Layer("Enemies");
		e.bodySpr = body;
		e.myRenderer = body.GetComponent<Renderer>();
		// Each component is reused when present, so roots built by BotFrame (which already have a
		// rigidbody, audio source and hit interface) do not get a second one.
		if (e.myRigidbody == null) e.myRigidbody = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
		e.myRigidbody.isKinematic = kinematic;
		// A non-kinematic body gets gravity 1 here. Callers that want a floating body must set
		// gravityScale to 0 after this call, as the bubble, the arka ball and the dragons do.
		e.myRigidbody.gravityScale = kinematic ? 0f : 1f;
		e.myRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		if (e.myAudioSource == null) e.myAudioSource = go.GetComponent<AudioSource>() ?? go.AddComponent<AudioSource>();
		if (e.myHitInterface == null) e.myHitInterface = go.GetComponent<HitInterface>() ?? Build.Hit(go);
		// A fresh status for every enemy. Callers that change a value, such as the arka ball,
		// change only their own.
		e.currentStatus = new Enemy.StatusData {
			health = hp, healthMax = hp, shootDamage = 4f, meleeDamage = 10f, contactDamage = 10f,
			creditPoints = 500, powerOrbPoints = 20, minesQuantity = 2, expPoints = 200f
		};
		// Only bosses get the HUD bar. Body parts, bubbles, balls and barrels pass a null name,
		// which also leaves displayName empty instead of null.
		e.showBossDisplay = displayName != null;
		e.displayName = displayName ?? "";
		e.autoUpdateTargetCharacter = true;
		e.deathFX = FXManager.eFXType.FIRE_BURST_BIG;
		e.spawnFX = FXManager.eFXType.SMOKE_BURST_MED;
		e.lootProbabilities = new Enemy.LootProbabilites { hp = 30, mines = 20 };
	}

	// An ObstacleChecker with one set of areas just outside a body of half-size `half`.
	static ObstacleChecker Obstacles(GameObject go, Collider2D body, float half) {
		ObstacleChecker o = go.AddComponent<ObstacleChecker>();
		o.myCollider1 = body;
		// Side areas are 0.06 wide and top and bottom areas 0.06 tall, each set 0.05 beyond the
		// half-size. With half 0.3 the left area sits at x -0.35 and the top one at y 0.35.
		Vector2 side = new Vector2(0.06f, half), flat = new Vector2(half, 0.06f);
		o.areaSets = new[] { new ObstacleChecker.AreaSet {
			areaLeft = new ObstacleChecker.Area { position = new Vector2(-half - 0.05f, 0.05f), size = side },
			areaRight = new ObstacleChecker.Area { position = new Vector2(half + 0.05f, 0.05f), size = side },
			areaUp = new ObstacleChecker.Area { position = new Vector2(0f, half + 0.05f), size = flat },
			areaDown = new ObstacleChecker.Area { position = new Vector2(0f, -half - 0.05f), size = flat }
		} };
		return o;
	}

	static PersistentState Persistent(GameObject go, int objectID) {
		PersistentState ps = go.AddComponent<PersistentState>();
		ps.objectID = objectID;
		return ps;
	}

	// The frame of the bots (HueBot, FusionBot): the root (inactive until built; rigidbody, audio, an unbreakable
	// hit interface, its persistent state) and its "Body" (sprite, polygon of the bot's size on "Enemies").
	static tk2dSprite BotFrame(GameObject parent, string name, string sprite, float x, float y, int objectID, Vector2[] shape) {
		GameObject go = Build.Child(parent, name, x, y);
		// The root stays inactive until every field is set. Unity does not run Awake or OnEnable
		// on components added to an inactive object until it is activated, so the scripts first
		// see a finished bot when SetActive(true) runs at the end.
		go.SetActive(false);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<AudioSource>();
		Build.Hit(go, true);
		Persistent(go, objectID);

		GameObject bodyGO = Build.Child(go, "Body");
		tk2dSprite body = Build.SpriteOn(bodyGO, sprite);
		bodyGO.tag = "Enemy";
		bodyGO.layer = Build.Layer("Enemies");
		bodyGO.AddComponent<PolygonCollider2D>().points = shape;
		return body;
	}

	// The bots' damage sparks on the body (shown one by one as their health goes), hidden.
	static ParticleSystem[] Sparks(GameObject body) {
		ParticleSystem[] sparks = new ParticleSystem[4];
		for (int i = 0; i < sparks.Length; i++) {
			// Looping and playing on awake, but inactive, so a spark starts only when the bot
			// activates it.
			sparks[i] = Particles(body, "Sparks" + i, 1f, true, true);
			sparks[i].gameObject.SetActive(false);
		}
		return sparks;
	}

	// The laser's charger, with the light under it that the bots show while charging and look at when the game
	// pauses and resumes (chargerLaser.transform.GetChild(0)).
	static ParticleSystem ChargerLaser(GameObject bot) {
		ParticleSystem charger = Particles(bot, "ChargerLaser", 1f);
		// The light must stay the charger's first child, because the bots reach it through
		// transform.GetChild(0).
		Build.Child(charger.gameObject, "ChargerLight").SetActive(false);
		return charger;
	}

	// ---- HueBot: a wheeled bot with one cannon (its Animator's "Cannon_Shot" calls eventShoot, then
	// eventChangeShootSequence, on the cannon's HueBot_Cannon) ----
	public static HueBot HueBot(GameObject parent, string name, float x, float y, HueBot.eHueSequence sequence, HueBot.eDirectionHuebot direction, int objectID) {
		tk2dSprite body = BotFrame(parent, name, "HueBot_Body", x, y, objectID, Box(1.2f, 2f, 0f, -0.1f));
		// BotFrame returns the body sprite; the bot's root is that body's parent.
		GameObject bodyGO = body.gameObject, go = bodyGO.transform.parent.gameObject;
		// The body gets its own unbreakable hit interface as well as the root's.
		Build.Hit(bodyGO, true);

		// BROKEN is the only sequence that gets the HueBot_Broken subclass. HueBotParts casts to
		// it on that sequence, so this choice and that case must stay together.
		HueBot bot = sequence == global::HueBot.eHueSequence.BROKEN ? go.AddComponent<HueBot_Broken>() : go.AddComponent<HueBot>();
		EnemyParts(bot, body, 200f, "HUEBOT");
		bot.currentSequence = sequence;
		bot.initDirection = direction;
		bot.movementMods = new HueBot.HueBotMovementModifiers {
			speed = 60f, waitingTime = 0.6f, waitingWheelsTime = 0.4f, movTime = 1.5f, weaponSpeed = 200f, maxDistance = 2.5f,
			maxDetectDistance = 4f, normalAssaultTime = 1.2f, hardAssaultTime = 1f
		};
		bot.fusionMods = new HueBot.HueBotFusionModifiers {
			assaultTime = 1f, waitingTime = 1f, waitingWheelsTime = 0.4f, movTime = 1f, firstWeaponMovement = 200f, weaponSpeed = 200f, maxDetectDistance = 2f
		};
		bool left = direction == global::HueBot.eDirectionHuebot.LEFT;
		// One sequence sweeps one way and the second sweeps back. In hard mode five angles 20
		// degrees apart replace three at 30.
		bot.shotMods = new[] { ShotMods(left, 150f, 180f, 210f), ShotMods(left, 210f, 180f, 150f) };
		bot.shotModsHard = new[] { ShotMods(left, 140f, 160f, 180f, 200f, 220f), ShotMods(left, 220f, 200f, 180f, 160f, 140f) };
		bot.explosionDamage = 20f;
		bot.speedShotInHard = 2f;

		GameObject cannon = Build.Child(go, "Cannon", 0f, 0.3f, -0.01f);
		Build.SpriteOn(cannon, "HueBot_Cannon");
		// The two facings mirror each other: 150 degrees when facing left, 180 - 150 = 30 when
		// facing right.
		cannon.transform.eulerAngles = new Vector3(0f, 0f, left ? 150f : 30f);
		Build.Hit(cannon, true);
		// Both events fall inside the 0.35 s clip, eventShoot at 0.1 s before
		// eventChangeShootSequence at 0.3 s. Keep that order if the length changes.
		MediaAssets.AddState(cannon.AddComponent<Animator>(), "Cannon_Shot", 0.35f, (0.1f, "eventShoot"), (0.3f, "eventChangeShootSequence"));
		cannon.AddComponent<HueBot_Cannon>().huebot = bot;
		bot.cannon = cannon;
		bot.hand = Build.Sprite(cannon, "Hand", "HueBot_Hand", 0.3f, 0f).gameObject;
		bot.flashFXCannon = Build.Sprite(cannon, "FlashFX", "HueBot_CannonFlash", 1.2f, 0f, -0.01f);
		bot.eye = Build.Sprite(bodyGO, "Eye", "HueBot_Eye", 0f, 0.3f, -0.01f);
		bot.leg = Build.Sprite(go, "Leg", "HueBot_Leg", 0f, -0.5f).gameObject;

		GameObject wheel = Build.Sprite(go, "Wheel", "HueBot_Wheel", 0f, -0.7f, -0.01f).gameObject;
		wheel.AddComponent<AudioSource>();
		bot.wheel = new HueBot.HueBotWheel { wheelGo = wheel, smokeTime = 0.2f, smokePS = Particles(wheel, "Smoke", 1f, true) };
		bot.effects = Build.Child(go, "Effects");
		bot.effects.SetActive(false);
		bot.bomb = new HueBot.HueBotBomb { bombGo = Mine(), damage = 15f, bombTime = 0.2f, range = 0.6f, NumBombs = 4, speed = new Vector2(2f, 2f) };

		bot.sparks = Sparks(bodyGO);
		bot.chargerLaser = ChargerLaser(go);
		// Two armour plates at x -0.5 and 0.5 on the body, hidden until hard mode shows them.
		bot.GameObjectsHardMode = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			bot.GameObjectsHardMode[i] = Build.Sprite(bodyGO, "HardArmor" + i, "HueBot_HardArmor", i == 0 ? -0.5f : 0.5f, 0f, -0.02f).gameObject;
			bot.GameObjectsHardMode[i].SetActive(false);
		}
		bot.reprogramming_FX = Reprogramming(go);
		bot.explosionCannonPrefab = Fx("Explosion_Cannon");
		// Rises from 1 at 0 to 1.5 at 1.
		bot.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1.5f));
		HueBotParts(bot, go, sequence);
		Wire.Fields(bot);
		go.SetActive(true);
		return bot;
	}

	// The parts that a HueBot's sequences call for: the bomb cannon of maps 11 and 15 (their hard BOMB_ATTACK: a
	// burst of mines out of the raised cannon), the laser beam cannon of map 18 (its hard BEAM_ATTACK: a beam swept
	// from low ahead up over the bot, burning where it touches), the broken HueBot's smoke (and no hard mode).
	static void HueBotParts(HueBot bot, GameObject go, HueBot.eHueSequence sequence) {
		switch (sequence) {
			case global::HueBot.eHueSequence.HBMAPA11_NORMAL: case global::HueBot.eHueSequence.HBMAPA11_HARD:
			case global::HueBot.eHueSequence.HBMAPA15_NORMAL: case global::HueBot.eHueSequence.HBMAPA15_HARD: {
				HueBot_BombCannon bombs = Build.Child(go, "BombCannon", 0f, 0.3f).AddComponent<HueBot_BombCannon>();
				bombs.hueBot = bot;
				bombs.bombGo = Mine();
				bombs.bombRange = bot.bomb.range;   // a mine's blast, as HueBot's own
				bombs.initAngle = 60f;
				bombs.finiAngle = 120f;
				bombs.initSpeed = 2f;
				bombs.finiSpeed = 4f;
				bombs.timeNextBomb = 0.3f;
				bot.bombCannon = bombs;
				break;
			}
			case global::HueBot.eHueSequence.HBMAPA18_NORMAL: case global::HueBot.eHueSequence.HBMAPA18_HARD: {
				GameObject laserGO = LaserCannon(go, 0.3f);
				HueBot_LaserBeamCannon laser = laserGO.AddComponent<HueBot_LaserBeamCannon>();
				laser.huebot = bot;
				// The beam's raycast stops only on the character's body and the ground.
				laser.raycastLayerMask = new LayerMask { value = LayerMask.GetMask("CharacterBody", "Ground") };
				laser.laserBeamForBots = LaserBeam(laserGO);
				laser.impactSpr = Build.Sprite(laserGO, "ImpactSpr", "LaserBeam_Impact").gameObject;
				laser.impactSpr.SetActive(false);
				Wire.Fields(laser);   // its three burn effects
				bot.laserBeamCannon = laser;
				break;
			}
			case global::HueBot.eHueSequence.BROKEN:
				bot.canActiveHardMode = false;   // it keeps its own sequence to its death
				((HueBot_Broken)bot).smookes = new[] { Particles(go, "Smoke0", 1f, true, true), Particles(go, "Smoke1", 1f, true, true) };
				break;
		}
	}

	static HueBot.HueBotShotModifiers ShotMods(bool left, params float[] angles) {
		if (!left)
			for (int i = 0; i < angles.Length; i++) angles[i] = (540f - angles[i]) % 360f;
		return new HueBot.HueBotShotModifiers { shotPrefab = Shot("HueBot_Shot"), shotSequence = angles, shootRate = 0.15f, shootVelocity = 4f, weaponSpeed = 300f, waitingSequence = 0.6f };
	}

	static Reprogramming_FX Reprogramming(GameObject parent) {
		Reprogramming_FX fx = Build.Child(parent, "Reprogramming_FX", 0f, 0.8f, -0.1f).AddComponent<Reprogramming_FX>();
		fx.charsSpeed = 0.1f;
		fx.maxChars = 12;
		fx.maxStartOffset = 0.5f;
		fx.maxParabOffset = 0.3f;
		return fx;
	}

	// ---- FusionBot: the fused bot that teleports between its attack pivots (0-5 around the room, 6 over its
	// centre) and fires its two cannons (Animator "FusionBotCannon_Shot" -> FusionBot_Cannon.eventShoot, then
	// eventChangeShootSequence), its laser, its bombs and, in hard mode, the genki ball. Its broken body
	// ("FusionBotDestroyed") waits inactive. Start() hides it: the fight begins when it is shown and activated. ----
	public static FusionBot FusionBot(GameObject parent, float x, float y, int objectID) {
		tk2dSprite body = BotFrame(parent, "FusionBot", "FusionBot_Body", x, y, objectID, Box(1.6f, 1.6f));
		GameObject bodyGO = body.gameObject, go = bodyGO.transform.parent.gameObject;

		FusionBot bot = go.AddComponent<FusionBot>();
		EnemyParts(bot, body, 300f, "FUSIONBOT");
		bot.percentageHardMode = 50;
		bot.shotPrefab = Shot("FusionBot_Shot");
		bot.explosionCannonPrefab = Fx("Explosion_Cannon");
		bot.prefabInLightEffect = Interactables.TeleportLight("FusionBot_InLight", 0.5f);
		bot.prefabOutLightEffect = Interactables.TeleportLight("FusionBot_OutLight", 0.5f);
		bot.prefabPosLightEffect = Fx("FusionBot_PosLight", 1f);
		bot.prefabRippleEffect = Fx("FusionBot_Ripple", 1f);
		bot.shotVolume = 1f;

		bot.leftCannon = FusionCannon(go, bot, "LeftCannon", -0.9f, AttackPivot.eDirectionCannon.LEFT);
		bot.rightCannon = FusionCannon(go, bot, "RightCannon", 0.9f, AttackPivot.eDirectionCannon.RIGHT);
		// Relies on FusionCannon naming its flash child "FlashFX".
		bot.flashFXLeftCannon = bot.leftCannon.transform.Find("FlashFX").GetComponent<tk2dSprite>();
		bot.flashFXRightCannon = bot.rightCannon.transform.Find("FlashFX").GetComponent<tk2dSprite>();
		bot.eye = Build.Sprite(bodyGO, "Eye", "FusionBot_Eye", 0f, 0.4f, -0.01f);
		bot.bodyLight = Build.Sprite(bodyGO, "BodyLight", "FusionBot_BodyLight", 0f, 0f, -0.01f);
		bot.bodyLight.gameObject.SetActive(false);
		bot.shieldDome = Build.Sprite(go, "ShieldDome", "FusionBot_ShieldDome", 0f, 0f, -0.05f).gameObject;
		bot.reprogramming_FX = Reprogramming(go);
		bot.fxRocks = Particles(go, "FxRocks", 1f, true);
		bot.sparks = Sparks(bodyGO);
		bot.chargerLaser = ChargerLaser(go);
		bot.GameObjectsHardMode = new[] { Build.Sprite(bodyGO, "HardArmor", "FusionBot_HardArmor", 0f, -0.4f, -0.02f).gameObject };
		bot.GameObjectsHardMode[0].SetActive(false);
		bot.myAudioSource2 = Build.Child(go, "AudioSource2").AddComponent<AudioSource>();

		// The laser: a beam cannon turning from initAngle through midAngle to finiAngle.
		GameObject laserGO = LaserCannon(go, -0.3f);
		FusionBot_LaserBeamCannon laser = laserGO.AddComponent<FusionBot_LaserBeamCannon>();
		laser.fusionBot = bot;
		laser.raycastLayerMask = new LayerMask { value = LayerMask.GetMask("CharacterBody", "Ground") };
		laser.laserBeamForBots = LaserBeam(laserGO);
		laser.impactSpr = Build.Sprite(laserGO, "ImpactSpr", "LaserBeam_Impact").gameObject;
		laser.impactSpr.SetActive(false);
		bot.laserBeamCannon = laser;

		FusionBot_BombCannon bombs = Build.Child(go, "BombCannon", 0f, 0.6f, -0.02f).AddComponent<FusionBot_BombCannon>();
		bombs.fusionBot = bot;
		bombs.bombGo = Mine();
		bot.bombCannon = bombs;
		bot.genkiBall = GenkiBall();

		// The attack pivots: 0-5 around the room (sector pivot in the middle; 2 and 3 low, in the character's line of
		// fire), 6 the genki ball's place.
		bot.sectorPivot = Build.Child(parent, "FusionBot_SectorPivot", x, y - 1f);
		// Seven places, indexed as the bot's pivots: 0 to 5 around the room, 6 over the centre for
		// the genki ball.
		Vector2[] places = { new Vector2(-4f, 1.5f), new Vector2(4f, 1.5f), new Vector2(-4f, -1.1f), new Vector2(4f, -1.1f), new Vector2(0f, 2.5f), new Vector2(0f, 0.5f), new Vector2(0f, 1f) };
		bot.pivots = new AttackPivot[places.Length];
		for (int i = 0; i < places.Length; i++) bot.pivots[i] = Pivot(parent, i, x, y, places[i]);

		bot.FusionBotBronked = FusionBotBroken(parent, x, y);
		Wire.Fields(bot);
		go.SetActive(true);
		return bot;
	}

	static GameObject FusionCannon(GameObject bot, FusionBot fusionBot, string name, float x, AttackPivot.eDirectionCannon direction) {
		GameObject cannon = Build.Child(bot, name, x, 0f, -0.01f);
		Build.SpriteOn(cannon, "FusionBot_Cannon");
		Build.Sprite(cannon, "Hand", "FusionBot_Hand", 0.3f, 0f);
		cannon.transform.eulerAngles = new Vector3(0f, 0f, 270f);
		cannon.tag = "Enemy";
		cannon.layer = Build.Layer("Enemies");
		cannon.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.4f);
		MediaAssets.AddState(cannon.AddComponent<Animator>(), "FusionBotCannon_Shot", 0.3f, (0.1f, "eventShoot"), (0.25f, "eventChangeShootSequence"));
		FusionBot_Cannon c = cannon.AddComponent<FusionBot_Cannon>();
		c.fusionBot = fusionBot;
		c.direction = direction;
		Build.Sprite(cannon, "FlashFX", "FusionBot_CannonFlash", 1.2f, 0f, -0.01f);
		return cannon;
	}

	// An attack pivot at `place` beside the bot at (x, y); its side (the bombs' angles) from its place.
	static AttackPivot Pivot(GameObject parent, int index, float x, float y, Vector2 place) {
		// Pivots are placed in absolute room coordinates. With FusionBot at (12, 3.4), place (-4,
		// 1.5) puts pivot 0 at (8, 4.9).
		AttackPivot p = Build.Child(parent, "AttackPivot" + index, x + place.x, y + place.y).AddComponent<AttackPivot>();
		// A pivot exactly at x 0 (pivots 4 to 6) counts as the right side.
		bool leftSide = place.x < 0f;
		p.shotModifiers = new AttackPivot.fusionBotShot {
			leftSequence = new[] { 200f, 230f, 260f }, rightSequence = new[] { 340f, 310f, 280f },
			shootRate = 0.1f, shootVelocity = 4f, weaponSpeed = 400f, startAttackTime = 0.5f, attackTime = 4f, endAttackTime = 0.3f
		};
		// The beam turns from 190 through 270 (straight down) to 350, so each half of the sweep
		// covers 80 degrees.
		p.laserBeamModifiers = new AttackPivot.fusionBotLaserBeam { startAttackTime = 1f, attackTime = 4f, endAttackTime = 0.5f, speed = 120f, initAngle = 190f, midAngle = 270f, finiAngle = 350f };
		// The bombs' fan mirrors by side. Left pivots start at 30 degrees and step +10, right
		// pivots start at 150 and step -10, so matching angles sum to 180.
		p.bombModifiers = new AttackPivot.fusionBotBomb { startAttackTime = 0.5f, attackTime = 3f, endAttackTime = 0.5f, initAngle = leftSide ? 30f : 150f, incAngle = leftSide ? 10f : -10f, initSpeed = 3f, incSpeed = 0.5f, bombTime = 0.2f, numBombs = 4 };
		p.genkiModifiers = new AttackPivot.fusionBotGenki { startAttackTime = 1.5f, attackTime = 6f, endAttackTime = 1f, speed = 3f };
		return p;
	}

	// A bot's laser beam cannon: its sound and the beam shot that it hurts with (HueBot_LaserBeam).
	static GameObject LaserCannon(GameObject bot, float y) {
		GameObject laserGO = Build.Child(bot, "LaserBeamCannon", 0f, y, -0.02f);
		laserGO.AddComponent<AudioSource>();
		HueBot_LaserBeam beam = laserGO.AddComponent<HueBot_LaserBeam>();
		beam.damage = 20f;
		beam.damageType = Global.eDamageType.ENERGY_SHOT;
		return laserGO;
	}

	static LaserBeamForBots LaserBeam(GameObject parent) {
		GameObject go = Build.Child(parent, "LaserBeam");
		go.AddComponent<LineRenderer>();
		LaserBeamForBots beam = go.AddComponent<LaserBeamForBots>();
		beam.thickness = 5;
		beam.duration = 1f;
		beam.constant = true;
		beam.showImpactPoint = true;
		beam.color = Global.eColor.RED;
		beam.impactSpr = Build.Sprite(go, "Impact", "LaserBeam_Impact");
		beam.impactSpr.gameObject.SetActive(false);
		Wire.Fields(beam);
		return beam;
	}

	// The genki ball: a big enemy shot that the broom hits back (its HitDisplay counts the hits).
	static GameObject GenkiBall() {
		return Build.Asset("GenkiBall", go => {
			go.tag = "Shot";
			go.layer = Build.Layer("CommonShot");
			GameObject spr = Build.Sprite(go, "Sprite", "GenkiBall").gameObject;
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = 0f;
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.5f;
			col.isTrigger = true;
			GenkiBall ball = go.AddComponent<GenkiBall>();
			ball.damageType = Global.eDamageType.ENERGY_SHOT;
			ball.myRigidbody = rb;
			ball.myCollider = col;
			ball.fightTime = 5f;
			ball.explosionDamage = 30f;
			ball.damageToFusionBot = 100f;
			ball.MaxHits = 10;
			ball.sprGo = spr;
			ball.render = spr.GetComponent<Renderer>();
			ball.pointlight = Build.Child(go, "PointLight").AddComponent<Light>();
			ball.pushButton = Build.Sprite(go, "PushButton", "Glyph_Push").gameObject;
			ball.pushButton.SetActive(false);
			HitDisplay display = Build.Child(go, "HitDisplay", 0f, 0.8f).AddComponent<HitDisplay>();
			display.hpBarSpr = Build.Sprite(display.gameObject, "HPBar", "HUD_Bar");
			display.textMesh = Build.Text(display.gameObject, "Text", "");
			ball.hitDisplay = display;
			ball.chargerEffects = new[] { Particles(go, "Charger", 1f, true, true) };
			ball.soundDeath = Build.Clip("GenkiBall_Death");
		});
	}

	// FusionBot's broken body: shown when the fight ends; Map 20's smash blows it up into its parts.
	static GameObject FusionBotBroken(GameObject parent, float x, float y) {
		GameObject go = Build.Child(parent, "FusionBotDestroyed", x, y - 0.5f);
		go.AddComponent<AudioSource>();
		tk2dSprite body = Build.SpriteOn(go, "FusionBot_Broken");
		FusionBot_Broken broken = go.AddComponent<FusionBot_Broken>();
		broken.bodySpr = body;
		broken.myRenderer = go.GetComponent<Renderer>();
		broken.myAudioSource = go.GetComponent<AudioSource>();
		broken.soundDeath = Build.Clip("FusionBot_Explosion");
		broken.soundSmashBlowUp = Build.Clip("FusionBot_SmashBlowUp");
		broken.partsImpulseForce = 5f;
		broken.maxPartsTorque = 2f;
		broken.brokenParts = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			// Copies the loop index so each asset callback keeps its own part number. A for loop's
			// variable is shared by every lambda that captures it.
			int n = i;
			broken.brokenParts[i] = Build.Asset("FusionBot_Part" + n, p => {
				Build.SpriteOn(p, "FusionBot_Part" + n);
				p.AddComponent<Rigidbody2D>();
				p.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			});
		}
		// An empty status with every value at its default.
		broken.currentStatus = new Enemy.StatusData();
		return go;
	}

	// ---- TestRoom_2 (build index 30): a closed room (floor rows 0-3, top at y 1.4; walls x 0-1 and 46-47; ceiling
	// rows 22-23) with the arena of Bosses.Arena; the character starts at (2.4, 1.75). Behind it, the weapon as the
	// game gives one: an M-Gun coupon (x 1.6) to walk over and the shop machine (x 1) to equip it at. HueBot's
	// arena: HueBot (HBMAPA06) at x 9 facing left, which wakes when the character comes within 4; HueBotBroken's:
	// the broken HueBot there (HueBot_Broken: it only stands and fires its bursts). ----
	public const float StartX = 2.4f, StartY = 1.75f, FloorTop = 1.4f, CouponX = 1.6f, ShopX = 1f;

	[SceneBuilder(Scene)]
	static void TestRoom2() {
		// Any arena name not listed throws, so a mistyped BOSS_ARENA stops the scene build instead
		// of yielding an empty room.
		switch (Arena) {
			case "HueBot":
				Room<Map_Testroom>();
				// Stands at y 2.5 (1.1 above the floor top), 6.6 to the right of the character's
				// start.
				HueBot(null, "HueBot", 9f, FloorTop + 1.1f, global::HueBot.eHueSequence.HBMAPA06_NORMAL, global::HueBot.eDirectionHuebot.LEFT, 1);
				break;
			case "HueBotBroken":
				Room<Map_Testroom>();
				HueBot(null, "HueBot", 9f, FloorTop + 1.1f, global::HueBot.eHueSequence.BROKEN, global::HueBot.eDirectionHuebot.LEFT, 1);
				break;
			case "FusionBot": FusionBotRoom(); break;
			case "Scolopendra": ScolopendraRoom(); break;
			case "Dragons": DragonsRoom(); break;
			case "AstromonkeyShip": AstromonkeyShipRoom(); break;
			case "Astromonkey07": Astromonkey07Room(); break;
			case "Dragon": DragonMap00Room(); break;
			default: throw new ArgumentException("No boss arena '" + Arena + "'");
		}
	}

	static MapScene Room<T>(float startX = StartX, float startY = StartY) where T : SceneControl {
		// Build index 30, a room of 48 x 24 tiles.
		MapScene m = Maps.Base<T>(30, "MAP_NAME_TESTROOM", 48, 24, startX, startY, SoundManager.eMusicID.ANGRY_BOSS_FIGHT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(46, 47).Block(0, 22, 47, 23);
		// The coupon and the shop machine are placed behind the character's start at x 2.4.
		m.Place(Items.Prefab("WeaponCoupon"), CouponX, StartY);
		World.ShopMachine(m.container.gameObject, ShopX, StartY);
		return m;
	}

	// FusionBot's room as Map 20 holds it (FusionBot starts only from Map_20's fusion sequence): Map_20 as the
	// scene's control, FusionBot over the room's middle with its pivots, its broken body, and a trigger at x 5 that
	// sends "FUSIONBOT_FUSION_EFFECT" (in the game the last HueBot of the fusion sends it); the objects that
	// Map_20 touches when the fight ends (Willy's objects and AI nodes, the room's platforms and doors).
	public const float FusionX = 12f, FusionY = 3.4f;

	static void FusionBotRoom() {
		MapScene m = Room<Map_20>();
		Map_20 sc = (Map_20)m.control;
		// The fusion pivot and FusionBot share the point (12, 3.4).
		sc.fusionPivotTrf = m.Object("FusionPivot", FusionX, FusionY).transform;
		sc.fusionBot = FusionBot(null, FusionX, FusionY, 1);
		sc.soundFusion = Build.Clip("FusionBot_Fusion", 1f);
		sc.soundRipple = Build.Clip("FusionBot_Ripple", 1f);
		sc.prefabLightEffect = Fx("FusionBot_FusionLight", 3f);
		sc.prefabRippleEffect = Fx("FusionBot_Ripple", 1f);
		m.Dialog("01_Fusionbot_Raising", "Dialogs/01_Fusionbot_Raising");
		// The trigger at (5, 2.4) is 0.4 wide and 2 tall, so walking right from the start crosses
		// it.
		MapScripts.SceneTrigger(m, "FUSIONBOT_FUSION_EFFECT", 5f, FloorTop + 1f, 0.4f, 2f);

		sc.willyObjects = m.Object("WillyObjects", FusionX, FloorTop);
		sc.willyObjects.SetActive(false);
		sc.AI_willyWalkLeft = AINodeAt(m, "AI_WillyWalkLeft", FusionX + 2f, Global.eDirection.LEFT);
		sc.AI_willyWalkRignt = AINodeAt(m, "AI_WillyWalkRight", FusionX - 2f, Global.eDirection.RIGHT);
		sc.AI_WillyStand = AINodeAt(m, "AI_WillyStand", FusionX, Global.eDirection.FRONT);
		m.Object("FusionBot Room Platforms", FusionX, FloorTop + 3f);
		// An empty list, so activating the doors touches nothing.
		m.Object("Fusionbot Doors Activator", FusionX, FloorTop).AddComponent<ObjectActivator>().objects = new GameObject[0];
	}

	// An AI node: a walk for a second that way, then stand. It is up above the character's line of fire (a shot
	// ends on any collider without a HitInterface); the scripts read only its x and its actions.
	static AINode AINodeAt(MapScene m, string name, float x, Global.eDirection direction) {
		// At y 5.4, 4 above the floor top.
		GameObject go = m.Object(name, x, FloorTop + 4f);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.4f, 1f);
		AINode node = go.AddComponent<AINode>();
		node.aiActions = new[] {
			new AINode.AIActionData(AINode.eActionType.WALK, direction, Npc.eNPCBehaviour.IDLE_WALK, 1f),
			new AINode.AIActionData(AINode.eActionType.STAND, direction, Npc.eNPCBehaviour.IDLE_WALK, 1f)
		};
		return node;
	}

	// ---- Scolopendra: a flying centipede head that wakes up (its Animation "Scolopendra_Awake"), sleeps, then runs
	// one of its six paths (PathFollower from pathStartNodes) with its body parts trailing, spitting bubbles or
	// acid rain while inside shotAreaCollider; hits on its parts count on the head. ----
	public static Scolopendra Scolopendra(GameObject parent, float x, float y, PathNode[] paths, Collider2D shotArea) {
		GameObject go = Build.Child(parent, "Scolopendra", x, y);
		go.SetActive(false);
		go.AddComponent<Rigidbody2D>();
		CircleCollider2D col = go.AddComponent<CircleCollider2D>();
		col.radius = 0.45f;
		col.isTrigger = true;
		Build.Animation(go, ("Scolopendra_Awake", 1.5f));
		Build.Child(go, "FirePoint", 0.4f, 0f);
		PathFollower path = go.AddComponent<PathFollower>();
		// SINGLE: the head runs a path once instead of looping it.
		path.wrapMode = PathFollower.ePathWrapMode.SINGLE;
		path.pathSmoothness = 0.3f;
		path.speed = 3f;

		GameObject bodyGO = Build.Child(go, "Body");
		tk2dSprite body = Build.SpriteOn(bodyGO, "Scolopendra_head");
		Scolopendra sc = go.AddComponent<Scolopendra>();
		EnemyParts(sc, body, 300f, "SCOLOPENDRA");
		sc.bodyAni = Tk2dAssets.AddAnimator(bodyGO, Tk2dAssets.Clip("Scolopendra_head", 8f, 4, true),
			Tk2dAssets.Clip("Scolopendra_head_awake", 8f, 8, false), Tk2dAssets.Clip("Scolopendra_head_dying", 8f, 4, true));
		sc.attackWarmingFX = Particles(go, "AttackWarmingFX", 1f, true);
		sc.shot1Prefab = Bubble();
		sc.shot2Prefab = Shot("Scolopendra_Acid", Global.eDamageType.ACID);
		sc.attackRate = 2f;
		sc.rainBurstsNumber = 3;
		sc.rainBurstsRate = 0.4f;
		sc.bubblesNumber = 4;
		sc.bubblesRate = 0.3f;
		sc.bodyPrefab = BodyPart("Scolopendra_body");
		sc.tailPrefab = BodyPart("Scolopendra_tail");
		sc.bodyPartsNumber = 6;
		sc.moveResolution = 0.05f;
		sc.sleepingTime = 1f;
		sc.pathStartNodes = paths;
		sc.shotAreaCollider = shotArea;
		sc.deathFX = FXManager.eFXType.BUBBLES_BURST_GREEN;
		Wire.Fields(sc);
		go.SetActive(true);
		return sc;
	}

	static GameObject BodyPart(string name) {
		return Build.Asset(name, go => {
			go.tag = "Enemy";
			go.layer = Build.Layer("Enemies");
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.35f;
			col.isTrigger = true;
			GameObject bodyGO = Build.Child(go, "Body");
			tk2dSprite body = Build.SpriteOn(bodyGO, name);
			Scolopendra_body part = go.AddComponent<Scolopendra_body>();
			EnemyParts(part, body, 30f, null);
			// Parts start ACTIVE instead of spawning, since the head creates them mid-fight.
			part.currentState = Enemy.eState.ACTIVE;
			part.speed = 6f;
			part.bodyAni = Tk2dAssets.AddAnimator(bodyGO, Tk2dAssets.Clip("Scolopendra_body_1", 8f, 4, true), Tk2dAssets.Clip("Scolopendra_body_2", 8f, 4, true));
			Wire.Fields(part);
		});
	}

	// Scolopendra's bubble: grows, floats, bursts (green star explosion) on the character or when its time is up.
	static GameObject Bubble() {
		return Build.Asset("Scolopendra_bubble", go => {
			go.tag = "Enemy";
			go.layer = Build.Layer("Enemies");
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.2f;
			col.isTrigger = true;
			Build.Animation(go, ("Bubble_Float", 1f));
			tk2dSprite body = Build.SpriteOn(go, "Scolopendra_bubble");
			Scolopendra_bubble b = go.AddComponent<Scolopendra_bubble>();
			EnemyParts(b, body, 10f, null, false);
			b.myRigidbody.gravityScale = 0f;
			b.startSpeed = 2f;
			b.minSpeed = 1f;
			b.maxLifeTime = 4f;
			Wire.Fields(b);
		});
	}

	// Scolopendra's paths: a chain of PathNodes (under parent, moved by offset) for each list of points; their first
	// nodes.
	public static PathNode[] Paths(GameObject parent, Vector2 offset, Vector2[][] ways) {
		// A path with no points leaves its start as null.
		PathNode[] starts = new PathNode[ways.Length];
		for (int i = 0; i < ways.Length; i++) {
			PathNode prev = null;
			for (int n = 0; n < ways[i].Length; n++) {
				Vector2 at = ways[i][n] + offset;
				PathNode node = Build.Child(parent, "Path" + i + "_Node" + n, at.x, at.y).AddComponent<PathNode>();
				// Links the nodes both ways: next on the previous node, previous on the new one.
				// The first node of each list becomes that path's start.
				if (prev != null) { prev.next = node; node.previous = prev; } else starts[i] = node;
				prev = node;
			}
		}
		return starts;
	}

	// A switch that the character turns with ACTION: sends OnActivatorEvent(ON) to its linked objects.
	static SimpleSwitch Switch(MapScene m, float x, params GameObject[] linked) {
		GameObject go = m.Object("BossSwitch", x, FloorTop + 0.4f);
		go.tag = "SimpleSwitch";
		go.layer = Build.Layer("InteractItems");
		Build.SpriteOn(go, "SimpleSwitch");
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		Build.Animation(go, ("SimpleSwitch_on", 0.3f), ("SimpleSwitch_off", 0.3f));
		SimpleSwitch sw = go.AddComponent<SimpleSwitch>();
		sw.linkedObjects = linked;
		sw.switchSound = Build.Clip("Switch");
		return sw;
	}

	// Scolopendra's hall: six paths across the room (4 and 5 low, along the floor, first), the shot area over the
	// room's upper part, and the switch that wakes it at x 1.9 (behind the character, out of its line of fire).
	static void ScolopendraRoom() {
		MapScene m = Room<Map_Testroom>();
		Vector2[][] ways = {
			new[] { new Vector2(3f, 7f), new Vector2(10f, 3.5f), new Vector2(17f, 7f) },
			new[] { new Vector2(17f, 7f), new Vector2(10f, 3.5f), new Vector2(3f, 7f) },
			new[] { new Vector2(3f, 4f), new Vector2(10f, 8f), new Vector2(17f, 4f) },
			new[] { new Vector2(17f, 4f), new Vector2(10f, 8f), new Vector2(3f, 4f) },
			new[] { new Vector2(17f, 2f), new Vector2(10f, 2f), new Vector2(5f, 2f) },
			new[] { new Vector2(17f, 2f), new Vector2(12f, 2.2f), new Vector2(6f, 2f) }
		};
		PathNode[] starts = Paths(m.container.gameObject, Vector2.zero, ways);
		// The shot area is above the character's line of fire (its shots would end on it): on the low paths the
		// head does not shoot.
		BoxCollider2D box = MapScripts.Trigger(m.container.gameObject, "ScolopendraShotArea", 9.6f, 5.75f, 17f, 6.5f).GetComponent<BoxCollider2D>();
		// The head starts at (14, 6), inside the shot area.
		Scolopendra sc = Scolopendra(null, 14f, 6f, starts, box);
		// The switch is linked to the head, so turning it sends the head OnActivatorEvent(ON).
		Switch(m, 1.9f, sc.gameObject);
	}

	// ---- The dragons: a flying body with its head (its own sprite and renderer), a fire point and the
	// "FlamerDetectPoint" child that the flamer's check looks for ----
	static T DragonParts<T>(GameObject go, string name, float hp, string displayName) where T : Enemy {
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		BoxCollider2D col = go.AddComponent<BoxCollider2D>();
		col.size = new Vector2(1.2f, 0.8f);
		GameObject bodyGO = Build.Child(go, "Body");
		tk2dSprite body = Build.SpriteOn(bodyGO, name + "-body");
		T d = go.AddComponent<T>();
		EnemyParts(d, body, hp, displayName, false);
		// Must follow EnemyParts, which set gravity to 1 for this non-kinematic body. Without it
		// the dragons would fall.
		rb.gravityScale = 0f;
		rb.drag = 2f;
		Build.Child(go, "FirePoint", 0.7f, 0.2f);
		// The flamer's check finds this child by name, so the name must not change.
		Build.Child(go, "FlamerDetectPoint", 1.2f, -0.3f);
		return d;
	}

	static EnemyDragon_Red.RedDragonMovementModifiers RedMods() {
		return new EnemyDragon_Red.RedDragonMovementModifiers {
			speed = new Vector2(1f, 0.3f), rotationSpeed = 3f, freeMoveSpeed = 2f, maxDistance = 5f, maxDetectDistance = 8f, standDistance = 2f
		};
	}

	static GameObject RedDragon() {
		return Build.Asset("Dragon_Red", go => {
			EnemyDragon_Red d = DragonParts<EnemyDragon_Red>(go, "Dragon_red", 150f, null);
			d.currentState = Enemy.eState.SPAWNING;
			d.movementMods = RedMods();
			d.headSpr = Build.Sprite(go, "Head", "Dragon_red-head/0", 0.6f, 0.2f, -0.01f);
			d.headRenderer = d.headSpr.GetComponent<Renderer>();
			// Relies on DragonParts naming its fire child "FirePoint".
			d.firePoint = go.transform.Find("FirePoint");
			d.shotPrefab = Shot("Dragon_Fireball", Global.eDamageType.FIRE);
			d.flamerPrefab = Enemies2.DragonFlame();
			d.shootEnabled = true;
			d.shootRate = 3f;
			d.shootBurstTime = 2f;
			d.shotsPerBurst = 3;
			Wire.Fields(d);
		});
	}

	static GameObject BlueDragon() {
		return Build.Asset("Dragon_Blue", go => {
			EnemyDragon_Blue d = DragonParts<EnemyDragon_Blue>(go, "Dragon_blue", 120f, null);
			d.currentState = Enemy.eState.SPAWNING;
			d.movementMods = new EnemyDragon_Blue.BlueDragonMovementModifiers {
				speed = new Vector2(1f, 0.3f), rotationSpeed = 3f, freeMoveSpeed = 2f, maxDistance = 5f, maxDetectDistance = 8f, standDistance = 2f
			};
			GameObject head = Build.Child(go, "Head", 0.6f, 0.2f, -0.01f);
			d.headSpriteAnim = Tk2dAssets.AddAnimator(head, Tk2dAssets.Clip("Dragon_blue_head_idle", 8f, 4, true), Tk2dAssets.Clip("Dragon_blue_head_attack", 8f, 4, true));
			head.AddComponent<MeshRenderer>();
			d.headRenderer = head.GetComponent<Renderer>();
			d.firePoint = go.transform.Find("FirePoint");
			d.shotPrefab = Shot("Dragon_IceBall", Global.eDamageType.ENERGY_SHOT);
			d.shootEnabled = true;
			d.shootRate = 3f;
			d.shootBurstTime = 2f;
			d.shotsPerBurst = 3;
			Wire.Fields(d);
		});
	}

	// The red and blue dragons' room: a generator of each (Generator_Dragon_Red/Blue, which set the dragon's
	// movement) spawning one dragon each over the room's middle when the map starts.
	static void DragonsRoom() {
		MapScene m = Room<Map_Testroom>();
		Generator_Dragon_Red red = m.Object("Generator_Dragon_Red", 8f, 3.5f).AddComponent<Generator_Dragon_Red>();
		red.objPrefab = RedDragon();
		red.movementType = Enemy.eMovementType.RANDOM;
		red.movementModifiers = RedMods();
		Generator_Dragon_Blue blue = m.Object("Generator_Dragon_Blue", 12f, 4.5f).AddComponent<Generator_Dragon_Blue>();
		blue.objPrefab = BlueDragon();
		blue.movementType = Enemy.eMovementType.RANDOM;
		blue.movementModifiers = new EnemyDragon_Blue.BlueDragonMovementModifiers { maxDistance = 5f, maxDetectDistance = 8f };
		foreach (Generator g in new Generator[] { red, blue }) {
			// One dragon from each generator, respawned after 60 s.
			g.numberOfObjects = 1;
			g.autoActivate = true;
			g.respawnTime = 60f;
			m.AddGenerator(g);
		}
	}

	// ---- Astromonkey's ship (the fight of Map 12): it grows in (spawning, no damage), says its line, then flies
	// left and right, charging and firing an arkanoid ball or a wave of bullets. Beaten, it falls burning until it
	// meets a "Detonator", blows up and lets Astromonkey out. ----
	public static AstromonkeyShip_map14 AstromonkeyShip(GameObject parent, float x, float y) {
		GameObject go = Build.Child(parent, "AstromonkeyShip", x, y);
		go.SetActive(false);
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 1f);
		GameObject bodyGO = Build.Child(go, "Body");
		tk2dSprite body = Build.SpriteOn(bodyGO, "AstromonkeyShip");
		AstromonkeyShip_map14 ship = go.AddComponent<AstromonkeyShip_map14>();
		EnemyParts(ship, body, 250f, "ASTROMONKEY");
		ship.movementMods = new AstromonkeyShip_map14.AstromonkeyShipMovementModifiers { moveSpeed = new Vector2(1.5f, 0.3f), maxDistance = 3f, rotationSpeed = 2f, moveSmoothness = 0.5f };
		ship.attackChargeTime = 1f;
		ship.attackRate = 2.5f;
		ship.chargeParticles = Particles(go, "ChargeParticles", 1f, true);
		ship.chargeParticles.transform.localPosition = new Vector3(0f, -0.7f, -0.01f);
		ship.arkaballParticles = Particles(go, "ArkaballParticles", 0.5f);
		ship.arkaballPrefab = ArkaBall();
		ship.bulletPrefab = Shot("Astromonkey_Bullet");
		ship.shotFlareRenderer = Build.Sprite(go, "ShotFlare", "Astromonkey_Flare", 0f, -0.7f, -0.02f).GetComponent<Renderer>();
		ship.bulletsPerWave = 8;
		ship.bulletVelocity = 5f;
		ship.bulletsAngle = 45f;
		ship.bulletsRate = 0.1f;
		// Grows from a tenth of its size to full size.
		ship.spawnScaleCurve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(1f, 1f));
		GameObject cabin = Build.Child(go, "Cabin", 0f, 0.4f, -0.01f);
		ship.cabinAnim = Tk2dAssets.AddAnimator(cabin, Tk2dAssets.Clip("Cabin_Angry", 8f, 8, false));
		cabin.AddComponent<MeshRenderer>();
		ship.cabinSpr = cabin.GetComponent<tk2dSprite>();
		ship.cabinRenderer = cabin.GetComponent<Renderer>();
		ship.startingColor = new Gradient();
		ship.engineJetsFX = Build.Child(go, "EngineJetsFX", 0f, -0.5f);
		Particles(ship.engineJetsFX, "JetL", 1f, true, true).transform.localPosition = new Vector3(-0.8f, 0f, 0f);
		Particles(ship.engineJetsFX, "JetR", 1f, true, true).transform.localPosition = new Vector3(0.8f, 0f, 0f);
		ship.brokenEngineJetsFX = Build.Child(go, "BrokenEngineJetsFX", 0f, -0.5f);
		Particles(ship.brokenEngineJetsFX, "BrokenJet", 1f, true);
		ship.enginesJetColliders = Build.Child(go, "EnginesJetColliders", 0f, -0.6f);
		ship.enginesJetColliders.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.2f);
		ship.engineAudioSource = Build.Child(go, "EngineAudio").AddComponent<AudioSource>();
		// Astromonkey in the cabin: let out of the wreck (AstromonkeyShip_map14 gives it a 500 impulse up: 10 units/s
		// with its mass), it follows the AI nodes it meets.
		Astromonkey_map12 monkey = NpcBody<Astromonkey_map12>(parent, "Astromonkey", x, y);
		monkey.currentState = Npc.eState.ACTIVE;
		// With mass 50 the ship's 500 impulse gives 10 units/s upward.
		monkey.myRigidbody.mass = 50f;
		ship.npcMonkeyChild = monkey.gameObject;
		Wire.Fields(ship);
		rb.isKinematic = true;
		go.SetActive(true);
		return ship;
	}

	static GameObject ArkaBall() {
		return Build.Asset("ArkaBall", go => {
			go.tag = "Shot";
			go.layer = Build.Layer("Enemies2");
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.2f;
			col.sharedMaterial = new PhysicsMaterial2D("ArkaBall") { bounciness = 1f, friction = 0f };
			tk2dSprite body = Build.SpriteOn(go, "ArkaBall");
			ArkaBall ball = go.AddComponent<ArkaBall>();
			EnemyParts(ball, body, 10f, null, false);
			ball.myRigidbody.gravityScale = 0f;
			ball.currentState = Enemy.eState.ACTIVE;
			// Overrides the 10 that EnemyParts gives every enemy.
			ball.currentStatus.contactDamage = 20f;
			// The ship's shot: its death pays nothing.
			ball.currentStatus.creditPoints = 0;
			ball.currentStatus.expPoints = 0f;
			ball.lootProbabilities = new Enemy.LootProbabilites();
			ball.speed = 4f;
			ball.speedIncrFactor = 0.1f;
			ball.exploRange = 0.8f;
			ball.flashColor = Color.yellow;
			ball.maxShipHits = 3;
			Wire.Fields(ball);
		});
	}

	// The clips that Npc plays (SetCurrentAnimation), then these more.
	internal static tk2dSpriteAnimationClip[] NpcClips(params tk2dSpriteAnimationClip[] more) {
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
		foreach (string c in new[] { "Stand", "Stand_back", "Walk", "Run", "Jump", "Jump_long", "Angry", "Angry_Hammer", "Crazy_Run", "Crazy_Stand" })
			clips.Add(Tk2dAssets.Clip(c, 8f, 4, c != "Jump" && c != "Jump_long"));
		clips.AddRange(more);
		return clips.ToArray();
	}

	// An NPC (the Astromonkeys, the gravonites): Npc's animator clips, body, rigidbody and obstacle checker.
	internal static T NpcBody<T>(GameObject parent, string name, float x, float y, params tk2dSpriteAnimationClip[] more) where T : Npc {
		GameObject go = Build.Child(parent, name, x, y);
		// Keeps the child's own active state so it can be restored after the components are added
		// inactive.
		bool active = go.activeSelf;
		go.SetActive(false);
		go.tag = "NPC";
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.gravityScale = 2f;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.8f);
		GameObject bodyGO = Build.Child(go, "Body");
		T npc = go.AddComponent<T>();
		npc.myBodyAnim = Tk2dAssets.AddAnimator(bodyGO, NpcClips(more));
		bodyGO.AddComponent<MeshRenderer>();
		npc.myBodyRenderer = bodyGO.GetComponent<Renderer>();
		npc.myRigidbody = rb;
		npc.myAudioSource = go.AddComponent<AudioSource>();
		npc.myObstacleChecker = Obstacles(go, go.GetComponent<Collider2D>(), 0.3f);
		npc.movementMods = new Npc.NPCMovementModifiers { speed = 1f, runSpeed = 2f, maxDistance = 2f, lockedDistance = 1f };
		Wire.Fields(npc);
		// Restores whatever active state Build.Child gave the node; it is not forced on.
		go.SetActive(active);
		return npc;
	}

	// Astromonkey's fight: the ship over the room's middle at the character's shooting height (the character
	// starts on a ledge, x 0.4-4.2, top at y 3.0), the switch that calls it in, the detonator along the floor.
	static void AstromonkeyShipRoom() {
		MapScene m = Room<Map_Testroom>(StartX, 3.35f);
		m.Block(2, 7, 10, 7);
		m.Dialog("01_InicioAstromonkey", "Dialogs/01_InicioAstromonkey");
		AstromonkeyShip_map14 ship = AstromonkeyShip(null, 8f, 3.4f);
		GameObject det = m.Object("Detonator", 12f, FloorTop + 0.3f);
		det.tag = "Detonator";
		BoxCollider2D box = det.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		// 16 wide around x 12, so it spans x 4 to 20 just over the floor. The falling ship meets
		// it anywhere across that width.
		box.size = new Vector2(16f, 0.4f);
		// Switch places it at the floor's height (1.8). It is moved up to 3.4, the height of the
		// ledge the character starts on.
		Switch(m, 1.9f, ship.gameObject).transform.position = new Vector3(1.9f, 3.4f, 0f);
	}

	// ---- Astromonkey of map 07: on its AI node's SPECIAL_ACTION "ATTACK_MODE_1" it plays "Throw_high", whose frame
	// events pick up the barrel ("HOLD_BARREL": the "HoldingBarrel" sprite shows) and throw it ("THROW_BARREL": a
	// DonkeyBarrel flies from "ThrowPoint" to "ThrowTargetPoint0"). ----
	public static Astromonkey_map07 Astromonkey07(GameObject parent, float x, float y) {
		Astromonkey_map07 monkey = NpcBody<Astromonkey_map07>(parent, "Astromonkey", x, y,
			Tk2dAssets.Clip("Throw_high", 10f, 8, false, "", "", "HOLD_BARREL", "", "", "", "THROW_BARREL", ""));
		GameObject go = monkey.gameObject;
		// NpcBody has already restored the node's active state. It is switched off again so the
		// throw points and the held barrel exist before the scripts start.
		go.SetActive(false);
		monkey.currentState = Npc.eState.ACTIVE;
		monkey.shotPrefab = Barrel();
		monkey.shootRate1 = 1.5f;
		monkey.shootRate2 = 1f;
		monkey.shootAngle = 45f;
		Build.Child(go, "ThrowPoint", -0.3f, 0.6f);
		// The three targets lie 4, 6 and 8 units to the left, 0.35 below the monkey's origin.
		Build.Child(go, "ThrowTargetPoint0", -4f, -0.35f);
		Build.Child(go, "ThrowTargetPoint1", -6f, -0.35f);
		Build.Child(go, "ThrowTargetPoint2", -8f, -0.35f);
		Build.Sprite(go, "HoldingBarrel", "DonkeyBarrel", -0.1f, 0.7f, -0.01f);
		go.SetActive(true);
		return monkey;
	}

	// The barrel: rolls on, turns at obstacles, blows up on the character, when shot or when its time is up.
	static GameObject Barrel() {
		return Build.Asset("DonkeyBarrel", go => {
			CircleCollider2D col = go.AddComponent<CircleCollider2D>();
			col.radius = 0.2f;
			tk2dSprite body = Build.SpriteOn(Build.Child(go, "Body"), "DonkeyBarrel");
			DonkeyBarrel b = go.AddComponent<DonkeyBarrel>();
			EnemyParts(b, body, 10f, null, false);
			b.currentState = Enemy.eState.ACTIVE;
			b.movementMods = new DonkeyBarrel.DonkeyBarrelMovementMods { speed = 1.5f, HInvert = true };
			b.myObstacleChecker = Obstacles(go, col, 0.2f);
			Wire.Fields(b);
		});
	}

	static void Astromonkey07Room() {
		MapScene m = Room<Map_Testroom>();
		Astromonkey_map07 monkey = Astromonkey07(null, 12f, FloorTop + 0.4f);
		AINode node = m.Object("AI_AstromonkeyAttack", 12f, FloorTop + 0.4f).AddComponent<AINode>();
		BoxCollider2D box = node.gameObject.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.6f, 1f);
		// The node fires its action only the first time it is reached.
		node.onlyOnce = true;
		// The special action lasts 999 s.
		node.aiActions = new[] { new AINode.AIActionData(AINode.eActionType.SPECIAL_ACTION, Global.eDirection.LEFT, Npc.eNPCBehaviour.AI_MODE, 999f, "ATTACK_MODE_1") };
	}

	// ---- Map 00's dragon: asleep (WAIT_FOR_ACTION: no damage) until Map_00 calls StartAttack 6 s into the map; it
	// flies to its first step position, cries ("DRAGON_CRY": the gravonites run off), fires, then fights there and
	// moves on to the next step position below 70% and 40% of its health. Beaten, it sends "GRAVONITE_SAVED". ----
	public static EnemyDragon_MAP00 DragonMap00(GameObject parent, float x, float y, Transform[] steps) {
		GameObject go = Build.Child(parent, "Dragon_MAP00", x, y);
		go.SetActive(false);
		EnemyDragon_MAP00 d = DragonParts<EnemyDragon_MAP00>(go, "Dragon_red", 400f, null);
		// DragonParts built a dynamic body; this dragon is switched back to kinematic afterwards,
		// so the order of these two steps matters.
		d.myRigidbody.isKinematic = true;
		d.currentState = Enemy.eState.ACTIVE;
		// Idles without dealing damage until Map_00 calls StartAttack.
		d.movementType = Enemy.eMovementType.WAIT_FOR_ACTION;
		d.movementMods = RedMods();
		// Safe to change, because RedMods builds new modifiers on every call: the other dragons
		// keep 8.
		d.movementMods.maxDetectDistance = 12f;
		d.headSpr = Build.Sprite(go, "Head", "Dragon_red-head/0", 0.6f, 0.2f, -0.01f);
		d.headRenderer = d.headSpr.GetComponent<Renderer>();
		d.firePoint = go.transform.Find("FirePoint");
		d.shotPrefab = Shot("Dragon_Fireball", Global.eDamageType.FIRE);
		d.flamerPrefab = Enemies2.DragonFlame();
		d.shootEnabled = true;
		d.shootRate = 3f;
		d.shootBurstTime = 2.5f;
		d.shotsPerBurst = 3;
		d.stepPositions = steps;
		Wire.Fields(d);
		go.SetActive(true);
		return d;
	}

	// Map 00 as far as its dragon fight goes (the dragon starts only from Map_00): Map_00 as the control, six
	// gravonites that the run node (shown on "DRAGON_CRY") sends off one "GRAVONITE_ESCAPED" each -- the last
	// ends the opening sequence --, the dragon with its three step positions low over the floor, the tutorial and
	// the nodes that Map_00 uses once the dragon is beaten.
	static void DragonMap00Room() {
		MapScene m = Room<Map_00>();
		Map_00 sc = (Map_00)m.control;
		sc.gravonites = new GameObject[6];
		// Six gravonites from x 14 to 16.5, 0.5 apart.
		for (int i = 0; i < 6; i++) sc.gravonites[i] = NpcBody<NPC_Gravonite>(null, "Gravonite" + i, 14f + 0.5f * i, FloorTop + 0.4f).gameObject;
		sc.AI_gravonitesRun = m.Object("AI_GravonitesRun", 15.25f, FloorTop + 0.4f);
		AINode run = Build.Child(sc.AI_gravonitesRun, "Node").AddComponent<AINode>();
		BoxCollider2D box = run.gameObject.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		// The 4-wide box around x 15.25 spans 13.25 to 17.25, which covers all six gravonites.
		box.size = new Vector2(4f, 1f);
		run.aiActions = new[] { new AINode.AIActionData(AINode.eActionType.SCENE_EVENT, Global.eDirection.RIGHT, Npc.eNPCBehaviour.AI_MODE, 0f, "GRAVONITE_ESCAPED"),
			new AINode.AIActionData(AINode.eActionType.HIDE, Global.eDirection.RIGHT, Npc.eNPCBehaviour.AI_MODE, 0f) };
		sc.AI_gravonitesRun.SetActive(false);
		sc.AI_gravonitesBack = m.Object("AI_GravonitesBack", 15f, FloorTop + 0.4f);
		sc.AI_gravonitesBack.SetActive(false);
		sc.AI_GravoniteStandPoints = m.Object("AI_GravoniteStandPoints", 15f, FloorTop + 0.4f);
		sc.AI_GravoniteStandPoints.SetActive(false);
		sc.AI_willyWalkLeft = AINodeAt(m, "AI_WillyWalkLeft", 9f, Global.eDirection.LEFT);
		sc.AI_willyWalkRignt = AINodeAt(m, "AI_WillyWalkRight", 5f, Global.eDirection.RIGHT);
		sc.AI_willyStand = AINodeAt(m, "AI_WillyStand", 7f, Global.eDirection.RIGHT);
		sc.tutorialManager = m.Object("TutorialManager", 4f, 3f).AddComponent<TutorialManager>();
		sc.tutorialManager.tutorialSigns = new[] { Build.Sprite(sc.tutorialManager.gameObject, "Sign", "Tutorial_Sign").gameObject };
		sc.soundGravonitesScream = Build.Clip("Gravonites_Scream");
		// Three step positions, in the order the dragon moves through them.
		Transform[] steps = { m.Object("DragonStep0", 7f, 2.1f).transform, m.Object("DragonStep1", 9f, 2.3f).transform, m.Object("DragonStep2", 6f, 2.2f).transform };
		sc.dragon = DragonMap00(null, 17f, 7f, steps);
	}
}
