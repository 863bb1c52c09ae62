// Items and breakables: in TestRoom_1 the character walks into pick-ups (a gem, a coupon, a golden idol, a
// key, a chest's content), a weapon's shots break a vase and a wooden post that drop gems, walking pushes a box;
// then the rules they rest on: what a map remembers of its pieces on the next visit, and junk carried (ACTION) and
// thrown (FIRE) into the recycler. The pieces come from host/Items.cs, placed beside the character; the other maps'
// pieces are played where host/Interactables.cs builds them (Map 15's plants, Map 18's gems and dispenser, Map 02's
// signal).
using UnityEngine;
using Xunit;

public class ItemsTests : GameTest {
	// Where the character starts, standing (dry floor from the acid pool at 3.0 to the water at 8.6).
	const float StartX = Maps.TestRoomStartX;

	// The coupon inside an alien chest (shown when the chest opens).
	static GameObject ChestContent(GameObject chest) { return chest.transform.Find("Content").GetChild(0).gameObject; }

	// Holds FIRE1 until the target is broken (gone).
	static void Shoot(GameObject target) {
		// A destroyed Unity object compares equal to null, so the wait ends on the frame the
		// target is gone, not when its health runs out.
		Assert.True(HoldUntil("FIRE1", () => target == null));
	}

	[Fact]
	public void PicksUpItemsBreaksAVaseForGemsPushesABoxAndAChestOpens() {
		BootRoom();
		Items.Place("Gem", X + 0.5f, Ground);
		Items.Place("WeaponCoupon", X + 0.9f, Ground);
		Items.Place("GoldenIdol", X + 1.3f, Ground);
		GameObject key = Items.Place("Key", X + 1.7f, Ground);
		// The pieces lie at +0.5, +0.9, +1.3 and +1.7, so the key is the last one walked into. Its
		// collider switching off marks the whole row as taken.
		Assert.True(HoldUntil("RIGHT", () => !key.GetComponent<Collider2D>().enabled));
		// Only the gem pays: 100 credits, the same as the lone gem in the next test. The coupon
		// and the idol show up as a weapon and a quest count instead.
		Assert.Equal(100, Status.credit);
		Assert.True(Char.weaponsManager.wmStatus.IsWeaponAvailable(BaseWeapon.eWeaponType.MGUN));
		Assert.Equal(1, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.MAP08_FIND_GOLDEN_IDOLS, "GET_GOLDEN_IDOL"));
		Assert.True(GameHost.RunUntil(() => key == null, 2f));   // the key rises, then goes

		// The M-GUN equipped (the shop's call): its shots break a vase, then a wooden post, which drop their 60 and
		// 30 credits in gems.
		Assert.True(Char.weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.MGUN, 0));
		// A short tap turns the character to face left, towards the vase placed at X - 1, without
		// walking far.
		GameHost.Press("LEFT", 0.05f);
		Shoot(Items.Place("Vase", X - 1f, 1.65f));
		// The vase drops two gems.
		Assert.True(GameHost.RunUntil(() => All<Gem>().Length == 2, 1f));
		// 100 + 60 = 160 once both of the vase's gems are walked into.
		Assert.True(HoldUntil("LEFT", () => Status.credit == 160));
		Shoot(Items.Place("Wood", X - 1f, 1.8f));
		// 160 + 30 = 190 with the post's gems.
		Assert.True(HoldUntil("LEFT", () => Status.credit == 190));

		// Walking into a box pushes it along.
		GameObject box = Items.Place("MoveableBox", X - 0.7f, Ground - 0.05f);
		// The box is placed 0.05 below the ground. Its x is read only after it settles, so only
		// the push counts.
		GameHost.Run(0.3f);
		float boxX = box.transform.position.x;
		GameHost.Press("LEFT", 0.5f);
		GameHost.Run(0.1f);
		// The push must move it at least 0.1 to the left.
		Assert.True(box.transform.position.x < boxX - 0.1f);

		// An alien chest opens as the character comes near: its extra gems and its gear coupon are picked up.
		GameObject chest = Items.Place("AlienChest", X + 1.6f, Ground + 0.1f);
		Assert.True(HoldUntil("RIGHT", () => ChestContent(chest).activeInHierarchy));
		GameHost.Run(0.5f);   // the coupon comes out
		Assert.True(HoldUntil("RIGHT", () => Char.gearsManager.gmStatus.IsGearAvailable(BaseGear.eGearType.SCUBA_GO)));
		GameHost.Run(1f);   // its gems land
		// 190 + 120 = 310: the chest's extra gems bring 120.
		Assert.True(HoldUntil("RIGHT", () => Status.credit == 310));
		// Every test ends by checking that the engine logged no error while it played.
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The map's memory (GameState.currentMapProps.persistentStates by object id): a gem taken and a rock broken are
	// not there on the next visit; a chest opened but left with its coupon opens again with the coupon, without
	// its extra gems.
	[Fact]
	public void TakenGemAndBrokenRockStayGoneOnTheNextVisitAndAnOpenedChestKeepsOnlyItsCoupon() {
		BootRoom();
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		Items.Place("Gem", StartX + 0.8f, Ground, 101);
		Assert.True(HoldUntil("RIGHT", () => Status.credit == 100));
		Shoot(Items.Place("Rock", StartX + 1.8f, 1.6f, 102));
		GameObject chest = Items.Place("AlienChest", StartX + 2.2f, 2.7f, 103);   // over the character's head: its coupon out of reach
		Assert.True(HoldUntil("RIGHT", () => ChestContent(chest).activeInHierarchy));
		Assert.True(GameHost.RunUntil(() => All<Gem>().Length > 0, 1f));      // its extra gems

		ReloadMap("TestRoom_1", chest);
		// The same ids 101 and 102 must find their pieces gone. The gem without an id is not in
		// the map's memory, so it must stay.
		GameObject gem = Items.Place("Gem", StartX + 0.8f, Ground, 101), rock = Items.Place("Rock", StartX + 1.8f, 1.6f, 102), other = Items.Place("Gem", StartX - 0.5f, Ground);
		chest = Items.Place("AlienChest", StartX + 2.2f, 2.7f, 103);
		// One short run lets the placed pieces read the map's memory before they are checked.
		GameHost.Run(0.1f);
		Assert.True(gem == null && rock == null && other != null);
		Assert.True(HoldUntil("RIGHT", () => ChestContent(chest).activeInHierarchy, 3f));
		GameHost.Run(1f);
		// The id-less gem is the only one: the reopened chest drops no extra gems.
		Assert.Single(All<Gem>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Junk (a quest item) picked up with ACTION rides over the character's head; FIRE throws it (no shot) into the
	// recycler, which takes it: credits that grow with each delivery (300, then 400) and one more TRASH_ITEM for
	// the quest COLLECT_TRASH.
	[Fact]
	public void JunkCarriedAndThrownIntoTheRecyclerIsDeliveredForGrowingRewards() {
		BootRoom();
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		Items.Place("Recycler", X + 2f, Ground + 0.2f);
		// Two deliveries, to check that the reward grows.
		for (int n = 1; n <= 2; n++) {
			GameObject junk = Items.Place("Trash", X + 0.5f, Ground - 0.15f);
			Assert.True(HoldUntil("RIGHT", () => ActionIcon.enabled));
			GameHost.Press("ACTION");
			GameHost.Run(0.3f);
			Assert.True(Char.itemCarrier.isCarryingItem);
			// While carried, the junk sits exactly at the item carrier's position.
			Assert.Equal(Char.itemCarrier.transform.position, junk.transform.position);
			GameHost.Press("FIRE1");
			Assert.False(Char.itemCarrier.isCarryingItem);
			// FIRE1 while carrying throws the item and fires no shot.
			Assert.Empty(All<BaseShot>());
			Assert.True(GameHost.RunUntil(() => junk == null, 3f));
			// The first delivery pays 300 and the second 400, so the total is 300 + 400 = 700.
			Assert.Equal(n == 1 ? 300 : 700, Status.credit);
			Assert.Equal(n, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.COLLECT_TRASH, "TRASH_ITEM"));
		}
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	/// <summary>
	/// Reads the count stored at the enum value's index, so the achievements array must be ordered
	/// by id.
	/// </summary>
	static int AchievementCount(AchievementsManager.eAchievementID id) { return AchievementsManager.instance.achievements[(int)id].count; }

	// The broom sweeps what can be hit (breakables are tagged "Enemy"): a vase and a vein of gems break under it; a
	// coupon of the maps counts one more for COUPON_HUNTER.
	[Fact]
	public void TheBroomBreaksAVaseAndAGemsVeinAndAMapCouponCountsForCouponHunter() {
		// Facing right so the broom reaches pieces placed at X + 0.45.
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.THE_BROOM);
		Shoot(Items.Place("Vase", X + 0.45f, 1.65f));
		Shoot(Items.Place("GemsVein", X + 0.45f, 1.8f));
		// The vase drops two gems, so at least one of the three comes from the vein.
		Assert.True(GameHost.RunUntil(() => All<Gem>().Length >= 3, 1f));
		Items.Place("WeaponCoupon", X - 0.5f, Ground);
		Assert.True(HoldUntil("LEFT", () => AchievementCount(AchievementsManager.eAchievementID.COUPON_HUNTER) == 1));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 15's flora: shots break its plants (leaves, gems, one LAWN_MOWER each); broken, they are not there on the
	// map's next visit.
	[Fact]
	public void PlantsOfTheFloraBreakUnderShotsForGemsAndLawnMowerAndStayBroken() {
		BootRoom("Map 15", "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		// Two plants: two LAWN_MOWER counts and two gems are expected below.
		Assert.Equal(2, All<BreakablePlant>().Length);
		Assert.True(HoldUntil("FIRE1", () => All<BreakablePlant>().Length == 0));
		Assert.Equal(2, AchievementCount(AchievementsManager.eAchievementID.LAWN_MOWER));
		Assert.True(GameHost.RunUntil(() => All<Gem>().Length == 2, 1f));

		LevelManager map = GameState.instance.levelManager;
		ReloadMap("Map 15", map);
		Assert.Empty(All<BreakablePlant>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 18: past the key advisor's talk, a row of Pac-Man gems (small ones, 20 credits each), then the express
	// dispenser: its disrupter mine, taken with ACTION and thrown with FIRE, goes off after its countdown, and the
	// dispenser loads the next one.
	[Fact]
	public void PacmanGemsThenTheExpressDispenserLoadsAnotherMineWhenItsMineGoesOff() {
		BootRoom("Map 18");
		WalkIntoDialog("RIGHT");   // the key advisor's
		Gem dot = Find<Gem_Pacman>().gem;
		// The dot shrinks below half scale before the walk starts.
		Assert.True(GameHost.RunUntil(() => dot.transform.localScale.x < 0.5f, 1f));
		Assert.True(HoldUntil("RIGHT", () => X > Interactables.Map18Dispenser, 10f));
		// Seven dots on the way to the dispenser, 20 credits each: 140.
		Assert.Equal(7 * 20, Status.credit);

		ExpressDispenser dispenser = Find<ExpressDispenser>();
		Assert.True(GameHost.RunUntil(() => dispenser.currentState == ExpressDispenser.eDispenserState.READY, 3f));
		DisrupterMine mine = Find<DisrupterMine>();
		Assert.True(HoldUntil("LEFT", () => ActionIcon.enabled, 1f));
		GameHost.Press("ACTION");
		GameHost.Run(0.3f);
		Assert.True(Char.itemCarrier.isCarryingItem);
		// Taking the mine moves the dispenser from READY to ACTIVE.
		Assert.Equal(ExpressDispenser.eDispenserState.ACTIVE, dispenser.currentState);
		GameHost.Press("FIRE1");
		Assert.False(Char.itemCarrier.isCarryingItem);
		Assert.True(GameHost.RunUntil(() => mine == null, 5f));
		// The mine going off puts the dispenser in LOADING. It is READY again only once a new mine
		// is found.
		Assert.Equal(ExpressDispenser.eDispenserState.LOADING, dispenser.currentState);
		Assert.True(GameHost.RunUntil(() => dispenser.currentState == ExpressDispenser.eDispenserState.READY && Find<DisrupterMine>() != null, 3f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 02's bat signal: its switch takes no ACTION until BAT_WILLY (the suit coupon on the way to door A) and
	// GRAVOS_HERO are done; then (the map loaded again) it turns the character into Bat-Willy, and, once the logo has
	// shown, back into Willy.
	[Fact]
	public void TheBatSignalSwitchesToBatWillyAndBackOnceTheCharacterChangeIsUnlocked() {
		BootRoom("Map 02");
		SimpleSwitch signal = Find<SimpleSwitch>();
		// The switch's collider stays off until both achievements are done, so ACTION at it does
		// nothing.
		Assert.False(signal.GetComponent<Collider2D>().enabled);
		AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.GRAVOS_HERO);
		Assert.True(HoldUntil("RIGHT", () => AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.BAT_WILLY), 5f));
		// The switch is checked only when the map loads, so the map is loaded again after
		// BAT_WILLY.
		ReloadMap("Map 02", signal);
		// With BAT_WILLY done, the suit coupon is not placed again.
		Assert.Null(Find<BatSuit_Coupon>());
		Assert.True(HoldUntil("RIGHT", () => X > World.Map02DoorA, 5f));
		GameHost.Press("ACTION");
		// Door A leads out at door B; the character must be ACTIVE again before walking on.
		Assert.True(GameHost.RunUntil(() => X > World.Map02DoorB - 0.1f && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		WalkTo(Interactables.Map02BatSignal);
		GameHost.Press("ACTION");
		Assert.Equal(Character.eCharacterSkin.BAT_WILLY, Char.characterSkin);
		// The skin is saved in the game options as 1 for BAT_WILLY.
		Assert.Equal(1, GameState.instance.gameOptions.characterSkin);
		GameObject logo = Find<BatSignal>().batWillyLogoTrf.gameObject;
		Assert.True(logo.activeSelf);
		// The second ACTION is pressed only after the logo hides, within 1.5 s.
		Assert.True(GameHost.RunUntil(() => !logo.activeSelf, 1.5f));
		GameHost.Press("ACTION");
		Assert.Equal(Character.eCharacterSkin.WILLY, Char.characterSkin);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
