// The doors, switches, dispenser and other map pieces, built into the maps where they belong (the
// maps' own builders are in host/World.cs, host/MapScripts.cs and host/MapScripts2.cs; the parts below add to them):
//   Map 02  the bat signal over the east half's floor (x 18): once BAT_WILLY and GRAVOS_HERO are done, its switch
//           turns Willy into Bat-Willy (ON) and back (OFF); the Bat-Willy suit coupon (BAT_WILLY) before door A (x 9.6);
//   Map 03  east of door C: a lever (x 13) that opens a laser door (x 14), a bunch of gems behind it (x 14.6);
//   Map 15  two breakable plants of the flora past the start, before the help kid (x 86.8, 87.3);
//   Map 16  the sword chamber's temple doors (MapScripts2.Map16 calls TempleDoors);
//   Map 18  between the key and HueBot's trigger: a row of Pac-Man gems (x 99-102), a cell door (x 104.4) and the
//           lever that opens it (x 103.4), an express dispenser of disrupter mines (x 109.4); the cell lies west of
//           the map's wall (x 84.2-88.2, its door out at x 87.4) with a gravonite pacing in it until it opens;
//   TestRoom_1  a bubbles generator at the bottom of the water pool (x 13);
// and the space junk of WillyTravel_Cutscene (SpaceJunk, called by host/Cutscenes.cs) and FusionBot's teleport
// lights (TeleportLight, called by host/Bosses.cs).
using UnityEngine;

public static class Interactables {
	public const float Map02BatSignal = 18f, Map02BatSuit = 9.6f, Map03Lever = 13f, Map03LaserDoor = 14f, Map03GemsBunch = 14.6f, Map18PacmanGems = 99f,
		Map18CellLever = 103.4f, Map18CellDoor = 104.4f, Map18CellExit = 87.4f, Map18Prisoner = 85.8f, Map18Dispenser = 109.4f;
	public static readonly float[] Map15Plants = { 86.8f, 87.3f };

	[MapPart("Map 02")]
	static void Map02(MapScene m) {
		BatSignal(m, Map02BatSignal, World.Ground);
		m.Persistent(m.Place(Cutscenes.PickUp(Cutscenes.BatSuitCoupon), Map02BatSuit, World.Ground));
	}

	[MapPart("Map 03")]
	static void Map03(MapScene m) {
		// The beam is centred at 1.4 + 6.4/2 = 4.6, so it spans y 1.4 to 7.8.
		SideDoor_Laser laser = LaserDoor(m, "LaserDoor", Map03LaserDoor, 1.4f, 6.4f);
		// The laser door needs a single activator, so this one lever opens it.
		MapScripts.Lever(m, "LaserLever", "Lever", Map03Lever, World.Ground, laser.gameObject);
		m.Persistent(m.Place("Item_GemsBunch", Map03GemsBunch, World.Ground));
	}

	[MapPart("Map 15")]
	static void Map15(MapScene m) {
		foreach (float x in Map15Plants) m.Persistent(m.Place("Item_BreakablePlant", x, 1.65f));
	}

	[MapPart("Map 18")]
	static void Map18(MapScene m) {
		// Seven gems half a unit apart, at x 99, 99.5 up to 102.
		for (int i = 0; i < 7; i++) m.Persistent(m.Place("Item_GemPacman", Map18PacmanGems + 0.5f * i, World.Ground));

		// The cell: its west wall, the gravonite pacing in it, the door out; the cell door and its lever.
		m.Wall(209, 210);
		GameObject c = m.container.gameObject;
		NPC_Gravonite prisoner = MapScripts2.Npc<NPC_Gravonite>(c, "CellPrisoner", Map18Prisoner, World.Ground, Npc.eNPCBehaviour.LOCKED);
		prisoner.movementMods.lockedDistance = 0.6f;
		prisoner.movementMods.maxDistance = 1.2f;
		// The bars rise 0.8 when the cell door opens.
		CellDoor cell = Door<CellDoor>(m, "CellDoor", Map18CellDoor, World.Ground, Global.eItemState.CLOSED, new Vector2(0f, 0.8f));
		// The prisoner is held by the cell door until that door opens.
		cell.lockedObjects = new[] { prisoner.gameObject };
		// When open, ACTION at the cell door takes the character to CellExit at x 87.4, west of
		// the wall.
		World.Link(cell, World.Door(c, "CellExit", 0, Map18CellExit, World.Ground));
		MapScripts.Lever(m, "CellLever", "Lever", Map18CellLever, World.Ground, cell.gameObject);

		Dispenser(m, Map18Dispenser, 1.4f);
	}

	[MapPart("TestRoom_1")]
	static void TestRoom1(MapScene m) {
		GameObject go = m.Object("BubblesGenerator", 13f, 0.3f);
		Build.Particles(go, 2f, true);
		go.AddComponent<BubblesGenerator>();
	}

	// ---- Doors ----

	// A door of the game's kind T (TempleDoor: its bars slide aside; CellDoor: they rise): ACTION at it, when open,
	// takes the character to its linked door. An activator (a lever, a key hole) opens a closed one; the map keeps its
	// state. open: where its bars go (local).
	public static T Door<T>(MapScene m, string name, float x, float y, Global.eItemState state, Vector2 open) where T : Door {
		// The children and the PersistentState exist before the door component is added, because
		// AddComponent wakes a component on an active object at once. Fields set after
		// AddComponent are not yet set at that moment.
		GameObject go = m.Object(name, x, y);
		go.tag = "Door";
		go.layer = Build.Layer("InteractItems");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.6f, 0.8f);
		Build.SpriteOn(go, name);
		// The bars sit just in front of the door's sprite.
		GameObject bars = Build.Child(go, "Bars", 0f, 0f, -0.01f);
		bars.AddComponent<tk2dClippedSprite>().SetSprite(name + "_Bars");
		bars.AddComponent<MeshRenderer>();
		Build.Child(go, "OpenPosition", open.x, open.y);
		m.Persistent(go, false);
		T door = go.AddComponent<T>();
		door.currentState = state;
		door.activateSound = Build.Clip("Door_Activate");
		return door;
	}

	// A temple door (closed) at x and the one it leads to at insideX (open), linked.
	public static TempleDoor TempleDoors(MapScene m, string name, float x, float insideX, float y) {
		// The outer door starts closed and the inside one open, so the way back out is never
		// barred. Both slide their bars 0.5 sideways.
		TempleDoor door = Door<TempleDoor>(m, name, x, y, Global.eItemState.CLOSED, new Vector2(0.5f, 0f));
		World.Link(door, Door<TempleDoor>(m, name + "_Inside", insideX, y, Global.eItemState.OPEN, new Vector2(0.5f, 0f)));
		return door;
	}

	// A laser door: its "LaserAndAura" (a solid beam that burns on touch) stands `height` high on `bottom` until its
	// activator opens it; its hum plays while it is closed; the map keeps its state.
	static SideDoor_Laser LaserDoor(MapScene m, string name, float x, float bottom, float height) {
		// Centred at bottom + height/2, so the collider covers bottom to bottom + height.
		GameObject go = m.Object(name, x, bottom + height * 0.5f);
		m.Persistent(go, false);
		GameObject laser = Build.Child(go, "LaserAndAura");
		laser.layer = Build.Layer("MapObjects");
		Build.SpriteOn(laser, "Laser");
		laser.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, height);
		ContactDamage burn = laser.AddComponent<ContactDamage>();
		burn.damageType = Global.eDamageType.GENERIC;
		burn.damage = 10f;
		burn.damagePlayer = true;
		SideDoor_Laser d = go.AddComponent<SideDoor_Laser>();
		d.currentState = Global.eItemState.CLOSED;
		d.requiredActivators = 1;
		d.activateSound = Build.Clip("LaserDoor_Activate");
		// The hum loops while the door is closed.
		d.myAudioSource = MediaAssets.Loop(go.AddComponent<AudioSource>());
		d.myAudioSource.clip = Build.Clip("LaserDoor_Hum", 1f);
		return d;
	}

	// ---- Map pieces ----

	// The bat signal over a SimpleSwitch (tag SimpleSwitch on InteractItems, linked to the signal): the signal sets the
	// switch as the character's skin is and lets it take ACTION only when the character can change; switched, the
	// player's character changes and the Bat-Willy logo grows over the signal for a second.
	static BatSignal BatSignal(MapScene m, float x, float y) {
		// The signal hangs 1.2 above its switch.
		GameObject go = m.Object("BatSignal", x, y + 1.2f);
		Build.SpriteOn(go, "BatSignal");
		GameObject logo = Build.Sprite(go, "BatWillyLogo", "BatWilly_Logo", 0f, 0.3f, -0.01f).gameObject;
		// The logo stays hidden until the switch is used.
		logo.SetActive(false);
		GameObject sw = m.Object("BatSignalSwitch", x, y);
		sw.tag = "SimpleSwitch";
		sw.layer = Build.Layer("InteractItems");
		Build.SpriteOn(sw, "SimpleSwitch");
		BoxCollider2D box = sw.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.6f, 0.8f);
		Build.Animation(sw, ("SimpleSwitch_off", 0.3f), ("SimpleSwitch_on", 0.3f));
		SimpleSwitch s = sw.AddComponent<SimpleSwitch>();
		s.linkedObjects = new[] { go };
		s.switchSound = Build.Clip("BatSignal_Switch");
		// global:: names the component type and not this builder method.
		global::BatSignal b = go.AddComponent<global::BatSignal>();
		b.batWillyLogoTrf = logo.transform;
		// The logo grows past full size to 1.2 at 0.3 s, then settles at 1.
		b.logoScaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1.2f), new Keyframe(1f, 1f));
		b.changeSound = Build.Clip("BatSignal_Change", 1f);
		b.mySwitch = s;
		return b;
	}

	// An express dispenser on the wall over floorTop: it loads, hands out a disrupter mine at its "SpawnPoint" (where
	// a character standing below reaches it) and waits until the mine is taken; when the mine goes off it loads the
	// next. Its "Light" shows off, loading or ready.
	static ExpressDispenser Dispenser(MapScene m, float x, float floorTop) {
		// Example: with floorTop 1.4 it hangs at y 2.5, and the mine appears at 2.1.
		GameObject go = m.Object("ExpressDispenser", x, floorTop + 1.1f, 0.05f);
		Build.SpriteOn(go, "ExpressDispenser");
		Build.Child(go, "SpawnPoint", 0f, -0.4f, -0.1f);
		Build.Animator(Build.Child(go, "Light", 0f, 0.4f, -0.01f), ("Dispenser_Off", 1, 1f, true), ("Dispenser_Loading", 4, 8f, true),
			("Dispenser_Ready", 2, 4f, true));
		ExpressDispenser d = go.AddComponent<ExpressDispenser>();
		// It starts loading, so the first mine is ready 2 s after the map wakes.
		d.currentState = ExpressDispenser.eDispenserState.LOADING;
		d.generatedObject = Items.DisrupterMine();
		d.loadingTime = 2f;
		d.readySound = Build.Clip("Dispenser_Ready");
		return d;
	}

	// ---- Cutscenes and bosses ----

	// WillyTravel_Cutscene's space junk: pieces that fade in one after another and drift past the ship, turning and
	// growing as they come nearer.
	public static void SpaceJunk() {
		Gradient fadeIn = new Gradient();
		fadeIn.SetKeys(new[] { new GradientColorKey { color = Color.white, time = 0f } },
			new[] { new GradientAlphaKey { alpha = 0f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 1f } });
		for (int i = 0; i < 3; i++) {
			// Pieces start at (13, 9.5), (11, 8.5) and (9, 7.5).
			GameObject go = Build.Root("MovieTrash" + (i + 1), 13f - 2f * i, 9.5f - 1f * i, 1f);
			MovieTrashItem t = go.AddComponent<MovieTrashItem>();
			t.sprite = Build.SpriteOn(go, "MovieTrash_" + (i + 1));
			// Alpha starts at 0 so a piece is unseen before its delay; the gradient takes it from
			// 0 to 1.
			t.sprite.color = new Color(1f, 1f, 1f, 0f);   // unseen until it fades in
			t.fadeInGradient = fadeIn;
			// They appear at 0.5, 1.5 and 2.5 s, turn by 40, 10 and -20, and drift up by -0.2, 0
			// and 0.2.
			t.startDelay = 0.5f + i;
			t.rotation = 40f - 30f * i;
			t.scaleCurve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 1.5f));
			t.velocity = new Vector2(-0.8f, 0.2f * i - 0.2f);
		}
	}

	// A teleport light of FusionBot (where it goes and where it comes out): its star burst, and a circle that grows
	// from 0.1 to 1 over the burst, then the light is gone.
	public static GameObject TeleportLight(string name, float seconds) {
		return Build.Asset(name, go => {
			TeleportEffect t = go.AddComponent<TeleportEffect>();
			t.starEffect = Build.Particles(Build.Child(go, "StarEffect"), seconds);
			t.circleColl = go.AddComponent<CircleCollider2D>();
			t.circleColl.isTrigger = true;
			// The circle starts at its initial radius, 0.1, and grows to 1.
			t.initRadious = t.circleColl.radius = 0.1f;
			t.finiRadious = 1f;
		});
	}
}
