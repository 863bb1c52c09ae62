// The items and map objects, as the maps' prefabs held them, built in code from the game's own
// components with the fields and children that their scripts read: pick-ups (gem, key, golden idol, weapon and
// gear coupons), the alien chest with its content, breakables (vase, rock, wood), a moveable box (pushed by walking
// into it), a quest item (trash: a portable object, picked up with ACTION, thrown with FIRE into the recycler) and
// the recycler; and the other maps' pieces: a gems bunch, Pac-Man gems, a gems vein, a breakable plant, the
// legendary sword with the broom's coupon, the disrupter mine of the express dispenser. Each is a prefab registered
// as "Item_<name>" (so a map's builder can also put one with MapScene.Place("Item_Gem", x, y)).
//
// Use, in a running map (e.g. after GameHost.Boot("TestRoom_1")):  Items.Place("Gem", x, y)  puts a copy into the
// scene's SceneContainer at a world position (as the map held it; GameState.ClearScene removes it with the map).
// Pieces with a PersistentState get a fresh object id, or the one given (below 1500), so that a test can put "the
// same" piece back on the next visit of the map.
using UnityEngine;

public static class Items {
	// Object ids of the placed pieces' PersistentStates, given from the top of the map's table down (the maps'
	// own pieces count from 1; a caller's own ids should stay below 1500), again from the top in each session.
	public const int LastPersistentID = 2047;
	static int nextPersistentID = LastPersistentID;
	static GameState idsSession;

	// The prefab "Item_<name>" (an asset: Instantiate it, or put it with Place / MapScene.Place).
	public static GameObject Prefab(string name) {
		return Registered("Item_" + name);
	}

	public static GameObject Registered(string path) {
		GameObject prefab = Resources.Load(path) as GameObject;
		// Resources.Load gives null for an unknown path, and "as" gives null for a non-GameObject.
		// Both fail here with the path named.
		if (prefab == null) throw new System.ArgumentException("No prefab registered as '" + path + "'");
		return prefab;
	}

	// A copy of the prefab "Item_<name>" in the running scene at (x, y); persistentID > 0 gives its PersistentState
	// that id.
	public static GameObject Place(string name, float x, float y, int persistentID = 0) {
		return Put(Prefab(name), x, y, persistentID);
	}

	// A copy of a prefab in the running scene (under SceneContainer) at (x, y), its PersistentState (if any) given
	// persistentID or a fresh id.
	public static GameObject Put(GameObject prefab, float x, float y, int persistentID = 0) {
		// Under SceneContainer, so clearing the scene removes the copy with the map.
		GameObject go = Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity, SceneContainer.instance.transform);
		// Instantiate adds "(Clone)" to the name. This puts back the prefab's own name.
		go.name = prefab.name;
		PersistentState ps = go.GetComponent<PersistentState>();
		if (ps != null) {
			// A new GameState starts a new session, so ids count down from 2047 again.
			if (idsSession != GameState.instance) {
				idsSession = GameState.instance;
				nextPersistentID = LastPersistentID;
			}
			// An id above 0 is used as given. Otherwise the next fresh id is taken: 2047, then
			// 2046, 2045 and so on.
			ps.objectID = persistentID > 0 ? persistentID : nextPersistentID--;
		}
		return go;
	}

	// ---- Pick-ups: a trigger that the character walks into (BaseItem.OnTriggerEnter2D), with a PersistentState
	// that the item sets COLLECTED and by which it is gone on the next visit ----
	public static T Pickup<T>(GameObject go, string sprite, BaseItem.eItemType type, int value, string collectText, float radius = 0.2f) where T : BaseItem {
		PersistentState ps = go.AddComponent<PersistentState>();
		ps.autodestroyByState = true;
		tk2dSprite spr = Build.SpriteOn(go, sprite);
		CircleCollider2D trigger = go.AddComponent<CircleCollider2D>();
		trigger.isTrigger = true;
		trigger.radius = radius;
		T item = go.AddComponent<T>();
		item.mySprite = spr;
		item.myRenderer = go.GetComponent<Renderer>();
		// The clip is looked up by the object's name, so the name must be set before this runs.
		item.collectSound = Build.Clip(go.name + "_Collect");
		item.collectFX = FXManager.eFXType.STAR_6_SMALL;
		item.collectTextMsg = collectText;
		item.persistentStateEnabled = true;
		// Weapon and gear start as NONE; the coupon builders overwrite one of them afterwards.
		item.itemInfo = new BaseItem.ItemInfo { itemType = type, intValue = value, weaponType = BaseWeapon.eWeaponType.NONE, gearType = BaseGear.eGearType.NONE };
		return item;
	}

	[PrefabBuilder("Item_Gem")]
	static void Gem(GameObject go) {
		Pickup<Gem>(go, "Gem/C_blue", BaseItem.eItemType.CREDIT_POINTS, 100, "", 0.15f).hoverAnimActive = true;
	}

	// A key resting where it is put (kinematic: Key makes it fall only after its spawning, on its small solid body
	// "Solid", which rests it on the floor); collected, it rises, tells the scene KEY_COLLECTED and goes.
	[PrefabBuilder("Item_Key")]
	static void Key(GameObject go) {
		Key k = Pickup<Key>(go, "Key", BaseItem.eItemType.TREASURE_KEY, 1, "KEY!");
		GameObject solid = Build.Child(go, "Solid");
		// Solid is the small body on QuestItems that rests the key on the floor.
		solid.layer = LayerMask.NameToLayer("QuestItems");
		solid.AddComponent<CircleCollider2D>().radius = 0.1f;
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// Kinematic, so the key rests where it is put until Key makes it fall.
		rb.isKinematic = true;
		k.myRigidbody = rb;
		k.currentState = Global.eItemState.ACTIVE;
		k.spawningFX = FXManager.eFXType.SPAWN_STARS_YELLOW;
		k.spawnDelay = 1f;
		k.startCollectSound = Build.Clip("Key_StartCollect");
	}

	// A golden idol: counts for the quest of the twenty idols (a QuestNotifier beside it).
	[PrefabBuilder("Item_GoldenIdol")]
	static void GoldenIdol(GameObject go) {
		Pickup<GoldenIdol>(go, "GoldenIdol", BaseItem.eItemType.NONE, 0, "").hoverAnimActive = true;
		Build.Quest(go, QuestsManager.eQuestID.MAP08_FIND_GOLDEN_IDOLS, "GET_GOLDEN_IDOL");
	}

	// A coupon of the shop: the weapon (or gear) becomes available; the coupon plays its pick animation, fades, goes.
	static ShopCoupon Coupon(GameObject go, BaseItem.eItemType type, string itemName) {
		ShopCoupon c = Pickup<ShopCoupon>(go, "Coupon", type, 0, "", 0.25f);
		c.myAnimation = Build.Animation(go, ("Coupon_Collect", 1f));
		c.myText = Build.Text(go, "Text", itemName, 0f, -0.3f);
		c.itemName = itemName;
		c.showFlashFX = true;
		// This holds for every coupon built here, including the broom's and the chest's.
		Achievement ach = go.AddComponent<Achievement>();   // every shop coupon of the maps counts for COUPON_HUNTER
		ach.achievementID = AchievementsManager.eAchievementID.COUPON_HUNTER;
		c.myAchievement = ach;
		return c;
	}

	[PrefabBuilder("Item_WeaponCoupon")]
	static void WeaponCoupon(GameObject go) {
		// The weapon type is set after Coupon, which leaves it as NONE.
		Coupon(go, BaseItem.eItemType.WEAPON_COUPON, "M-GUN").itemInfo.weaponType = BaseWeapon.eWeaponType.MGUN;
	}

	[PrefabBuilder("Item_GearCoupon")]
	public static void GearCoupon(GameObject go) {
		Coupon(go, BaseItem.eItemType.GEAR_COUPON, "SCUBA-GO").itemInfo.gearType = BaseGear.eGearType.SCUBA_GO;
	}

	// A bunch of gems: all its credits at once.
	[PrefabBuilder("Item_GemsBunch")]
	static void GemsBunch(GameObject go) {
		Pickup<GemsBunch>(go, "GemsBunch", BaseItem.eItemType.CREDIT_POINTS, 250, "", 0.25f);
	}

	// A gem of the rows laid out like Pac-Man's dots: Gem_Pacman makes it a small one worth 20.
	[PrefabBuilder("Item_GemPacman")]
	static void GemPacman(GameObject go) {
		// Gem_Pacman is added before the Gem that Pickup adds. Its value and the gem's intValue
		// are both 20 and must agree.
		Gem_Pacman p = go.AddComponent<Gem_Pacman>();
		p.gem = Pickup<Gem>(go, "Gem/A_blue", BaseItem.eItemType.CREDIT_POINTS, 20, "", 0.3f);
		p.value = 20;
	}

	// The legendary sword in its stone: touched, it plays its pick animation, then leaves the broom's coupon where it
	// stood (LegendarySword.theBroomItem_Obj) and goes for good.
	[PrefabBuilder("Item_LegendarySword")]
	static void LegendarySword(GameObject go) {
		LegendarySword s = Pickup<LegendarySword>(go, "LegendarySword", BaseItem.eItemType.NONE, 0, "", 0.3f);
		s.myPickAnim = Build.Animation(go, ("LegendarySword_Pick", 1f));
		s.pickSound = Build.Clip("LegendarySword_Pick", 1f);
		// Item_TheBroom must be loadable when the sword is built, or Registered throws.
		s.theBroomItem_Obj = Prefab("TheBroom");
	}

	// The broom's coupon (THE_BROOM), which counts for the quest of the legendary weapon; the sword that leaves it
	// keeps the map's memory.
	[PrefabBuilder("Item_TheBroom")]
	static void TheBroom(GameObject go) {
		ShopCoupon c = Coupon(go, BaseItem.eItemType.WEAPON_COUPON, "THE BROOM");
		c.itemInfo.weaponType = BaseWeapon.eWeaponType.THE_BROOM;
		// The broom's coupon keeps no state of its own and is not removed by state. The sword that
		// leaves it decides whether it comes back.
		c.persistentStateEnabled = false;
		go.GetComponent<PersistentState>().autodestroyByState = false;
		Build.Quest(go, QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON, "GET_LEGENDARY_WEAPON");
	}

	// The alien chest: floats closed until the character comes within 1 m, then opens ("AlienChest_open"), shows
	// its content (a gear coupon under "Content") and throws out extra gems.
	[PrefabBuilder("Item_AlienChest")]
	static void AlienChest(GameObject go) {
		go.AddComponent<PersistentState>();
		Build.SpriteOn(go, "AlienChest");
		Build.Animation(go, ("AlienChest_open", 0.5f));
		GameObject content = Build.Child(go, "Content", 0f, 0.3f, -0.01f);
		// The coupon is built in place under Content instead of being copied from its prefab.
		GameObject coupon = Build.Child(content, "Item_GearCoupon");
		GearCoupon(coupon);
		// The coupon's own state does not remove it; only the chest's PersistentState decides.
		coupon.GetComponent<PersistentState>().autodestroyByState = false;   // the chest keeps the state
		AlienChest chest = go.AddComponent<AlienChest>();
		chest.extraGemsValue = 120;
		chest.openSound = Build.Clip("AlienChest_Open");
	}

	// ---- Breakables: a solid body on "MapObjects" that shots hurt through its HitInterface, tagged "Enemy" as the
	// game's code looks for what can be hit (the broom's sweep, the drone's aim, a disrupter mine's contact) ----
	static T Breakable<T>(GameObject go, string sprite, float health, int lootGems, Vector2 size) where T : BreakableObject {
		go.layer = LayerMask.NameToLayer("MapObjects");
		// "Enemy" is the tag that the broom, the drone and the mine look for. The same tag goes on
		// the plant below.
		go.tag = "Enemy";
		Build.SpriteOn(go, sprite);
		go.AddComponent<BoxCollider2D>().size = size;
		HitInterface hit = Build.Hit(go);
		T b = go.AddComponent<T>();
		b.currentState = BreakableObject.eObjectState.ALIVE;
		b.health = health;
		b.lootGems = lootGems;
		// Loot is always credits and never mines.
		b.lootProbabilities = new BreakableObject.LootProbabilities { credit = 100, mines = 0 };
		b.myRenderer = go.GetComponent<Renderer>();
		b.myHitInterface = hit;
		b.hitSound = Build.Clip(go.name + "_Hit", 0.2f);
		b.breakSound = Build.Clip(go.name + "_Break");
		b.hitFlashIntensity = 1f;
		b.flashColor = Color.white;
		return b;
	}

	[PrefabBuilder("Item_Vase")]
	static void Vase(GameObject go) {
		// Unlike the rock and the vein, the vase has no PersistentState, so Put gives it no id.
		Breakable<BreakableVase>(go, "Vase", 10f, 60, new Vector2(0.35f, 0.5f)).breakParticles = FXManager.eFXType.CLAY_BURST_BROWN;
	}

	// A rock remembers that it was broken (PersistentState DESTROYED; it is not there on the next visit).
	[PrefabBuilder("Item_Rock")]
	static void Rock(GameObject go) {
		// The PersistentState is added before Breakable adds the rock component, so it already
		// exists when that component wakes.
		PersistentState ps = go.AddComponent<PersistentState>();
		ps.autodestroyByState = true;
		BreakableRock r = Breakable<BreakableRock>(go, "Rock_1x1", 30f, 20, new Vector2(0.4f, 0.4f));
		r.rockSize = BreakableRock.eRockSize.SIZE_1X1;
		r.hitParticles = FXManager.eFXType.STONE_BURST_SMALL_GREY;
		r.breakParticles = FXManager.eFXType.STONE_BURST_MEDIUM_GREY;
	}

	[PrefabBuilder("Item_Wood")]
	static void Wood(GameObject go) {
		BreakableWood w = Breakable<BreakableWood>(go, "Wood", 20f, 30, new Vector2(0.4f, 0.8f));
		w.hitParticles = FXManager.eFXType.WOOD_BURST_SMALL;
		w.breakParticles = FXManager.eFXType.WOOD_BURST_MEDIUM;
	}

	// A vein of crystal gems in the rock: shots chip it, broken it drops its gems and stays broken.
	[PrefabBuilder("Item_GemsVein")]
	static void GemsVein(GameObject go) {
		PersistentState ps = go.AddComponent<PersistentState>();
		ps.autodestroyByState = true;
		// global:: is needed because the builder method GemsVein hides the type in this
		// expression. The same holds for BreakablePlant below.
		Breakable<GemsVein>(go, "GemsVein_Crystal", 40f, 150, new Vector2(0.4f, 0.8f)).veinType = global::GemsVein.eGemsVeinType.CRYSTAL;
	}

	// A plant of the flora (a trigger that the character walks through): a shot or a blow breaks it into leaves and
	// light, with gems, and counts for LAWN_MOWER; broken, it is not there on the next visit. Its red balls twitch
	// now and then (myAnim).
	[PrefabBuilder("Item_BreakablePlant")]
	static void BreakablePlant(GameObject go) {
		go.tag = "Enemy";   // what the broom's blow looks for
		go.layer = LayerMask.NameToLayer("MapObjects");
		Build.SpriteOn(go, "Plant_RedBalls");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		// A trigger, so the character walks through the plant instead of being stopped.
		box.isTrigger = true;
		box.size = new Vector2(0.4f, 0.5f);
		PersistentState ps = go.AddComponent<PersistentState>();
		ps.autodestroyByState = true;
		Achievement ach = go.AddComponent<Achievement>();
		ach.achievementID = AchievementsManager.eAchievementID.LAWN_MOWER;
		global::BreakablePlant p = go.AddComponent<global::BreakablePlant>();
		p.plantType = global::BreakablePlant.eBreakableDecoPlantType.RED_BALLS;
		p.myHitInterface = Build.Hit(go);
		p.myPersistentState = ps;
		p.myAchievement = ach;
		p.myAnim = Build.Animator(Build.Child(go, "Balls", 0f, 0.15f, -0.01f), ("Plant_RedBalls_twitch", 4, 10f, false));
		p.breakSound = Build.Clip("Plant_Break");
		p.lootValue = 10;
		p.lootProbability = 1f;
	}

	// ---- Carried and pushed objects ----
	// A box that the character pushes by walking into it (MoveableObject caps its speed).
	[PrefabBuilder("Item_MoveableBox")]
	static void MoveableBox(GameObject go) {
		go.layer = LayerMask.NameToLayer("MapObjects");
		Build.SpriteOn(go, "MoveableBox");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.gravityScale = 1f;
		rb.mass = 2f;
		// Frozen rotation, so the box slides when pushed instead of tumbling.
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
		// Pushing never moves the box faster than 1.5.
		go.AddComponent<MoveableObject>().maxVelocity = 1.5f;
	}

	// Junk to recycle: a portable quest item (PortableObject + BaseQuestItem). SpecialActionsManager finds it by its
	// "InteractTrigger" (tag QuestItem, layer InteractItems; the object is the trigger's parent); in the recycler's
	// trigger it is delivered (credits, the COLLECT_TRASH quest's TRASH_ITEM objective, collected for good).
	[PrefabBuilder("Item_Trash")]
	static void Trash(GameObject go) {
		go.layer = LayerMask.NameToLayer("MapObjects");
		go.AddComponent<PersistentState>();
		Build.SpriteOn(go, "Trash");
		Build.Sprite(go, "Body", "Trash");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.36f, 0.36f);
		// The pick-up circle has radius 0.3, wider than the box's 0.18 half-size, so ACTION
		// reaches it from beside.
		InteractTrigger(go, "QuestItem", 0.3f);
		// PortableObject is given the solid box as the body it uses when not carried.
		go.AddComponent<PortableObject>().normalCollider = box;
		go.AddComponent<MoveableObject>().maxVelocity = 4f;
		FluidCheckerObject fluid = go.AddComponent<FluidCheckerObject>();
		fluid.myRigidbody = rb;
		// Fluids act on it at full drag and full gravity scale.
		fluid.fluidDragScale = fluid.fluidGravityScale = 1f;
		BaseQuestItem q = go.AddComponent<BaseQuestItem>();
		q.deliverSound = Build.Clip("Trash_Deliver");
		q.myRenderer = go.GetComponent<Renderer>();
		Build.Quest(go, QuestsManager.eQuestID.COLLECT_TRASH, "TRASH_ITEM");
	}

	// The trigger by which SpecialActionsManager finds what the character can use with ACTION (an NPC to talk to, an
	// object to carry): a circle on "InteractItems", a child "InteractTrigger" with the tag it looks for.
	public static CircleCollider2D InteractTrigger(GameObject owner, string tag, float radius) {
		GameObject trigger = Build.Child(owner, "InteractTrigger");
		trigger.tag = tag;
		trigger.layer = LayerMask.NameToLayer("InteractItems");
		CircleCollider2D c = trigger.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		c.radius = radius;
		return c;
	}

	// The disrupter mine that an express dispenser hands out: it hangs at the dispenser until picked up with ACTION
	// (a portable object, tag PortableItem), and thrown (FIRE) it goes off after its countdown, or at once against an
	// enemy, with a disrupter blast; then the dispenser loads another.
	public static GameObject DisrupterMine() {
		return Build.Asset("DisrupterMine", go => {
			go.layer = LayerMask.NameToLayer("MapObjects");
			Build.SpriteOn(go, "DisrupterMine");
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.constraints = RigidbodyConstraints2D.FreezeRotation;
			CircleCollider2D body = go.AddComponent<CircleCollider2D>();
			body.radius = 0.12f;
			// The ACTION trigger has radius 0.3, well beyond the 0.12 body.
			CircleCollider2D trigger = InteractTrigger(go, "PortableItem", 0.3f);
			go.AddComponent<PortableObject>().normalCollider = body;
			DisrupterMine mine = go.AddComponent<DisrupterMine>();
			mine.myRigidbody = rb;
			mine.myCollider = body;
			mine.myRenderer = go.GetComponent<Renderer>();
			mine.myInteractTrigger = trigger;
			// It goes off 3 s after being thrown, dealing 40 disrupter damage within 1.2.
			mine.detonationTime = 3f;
			mine.detonationSound = Build.Clip("DisrupterMine_Detonation", 1f);
			mine.damageType = Global.eDamageType.DISRUPTER;
			mine.damage = 40f;
			mine.range = 1.2f;
		});
	}

	[PrefabBuilder("Item_Recycler")]
	static void Recycler(GameObject go) {
		// The trash is delivered when it reaches this trigger, which is 1 by 1.6 in size.
		go.tag = "Recycler";
		Build.Sprite(go, "Body", "Recycler");
		Build.Animation(go, ("Recycler_collect", 0.5f));
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(1f, 1.6f);
		go.AddComponent<Recycler>();
	}
}
