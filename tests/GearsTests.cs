// Gears: in TestRoom_1 the player gets gears as the game gives them (a gear coupon picked up: GearsManager
// makes it available and equips it) and uses them: the shield takes the hits, the drone shoots at enemies, the mine
// launcher spends its mines and the mines gear refills them, the magnet pulls gems, the jet charger refills faster.
using System.Linq;
using UnityEngine;
using Xunit;

public class GearsTests : GameTest {
	// An enemy's shot (the enemies' own prefab) coming at the character from 2 m to its right.
	static BaseShot EnemyShot(float damage) {
		// Run is 0 so the shot can't move or hit before its velocity is set below.
		BaseShot s = Shot(Char.transform.position + new Vector3(2f, 0f, 0f), damage, Global.ePlayerId.ENEMY, Global.eDamageType.ENERGY_SHOT, 0f);
		// At 6 m/s from 2 m away, the shot reaches the character in about a third of a second.
		s.velocity = new Vector2(-6f, 0f);
		return s;
	}

	// Hit by an enemy's shot: the shield takes it (and a hit that drains the shield breaks it: it goes off and out
	// of the gear slots, the character gets its short immunity); after it the hits reach the HP.
	[Fact]
	public void ShieldFromCouponAbsorbsEnemyShotsUntilDrainedThenBreaksAndHitsReachTheHP() {
		BootRoom(facing: "RIGHT");
		PickCoupon(BaseGear.eGearType.SHIELD);
		Assert.True(Status.shieldActive);
		Assert.Equal(40f, Status.shieldMaxValue);
		Assert.Equal(40f, Status.shieldValue);
		Assert.True(Char.gearsManager.shieldObj.myRenderer.enabled);

		BaseShot shot = EnemyShot(15f);
		Assert.True(GameHost.RunUntil(() => shot == null, 1f));
		// 40 - 15 leaves 25 on the shield, and the HP stays untouched.
		Assert.Equal(25f, Status.shieldValue);
		Assert.Equal(50f, Status.hp);
		Assert.True(Status.shieldActive);

		GameHost.Run(0.5f);
		// 30 against the 25 left drains the shield. The HP check below shows the 5 beyond it
		// doesn't carry over.
		shot = EnemyShot(30f);
		Assert.True(GameHost.RunUntil(() => shot == null, 1f));
		Assert.Equal(0f, Status.shieldValue);
		Assert.False(Status.shieldActive);
		Assert.False(Char.gearsManager.shieldObj.myRenderer.enabled);
		Assert.DoesNotContain(BaseGear.eGearType.SHIELD, Status.allGearsStatus.equippedSlots);
		Assert.Equal(50f, Status.hp);

		// Waits out the immunity the break gives, so the next shot counts.
		GameHost.Run(2.2f);
		shot = EnemyShot(10f);
		Assert.True(GameHost.RunUntil(() => shot == null, 1f));
		// With no shield, the 10 comes off the HP: 50 - 10 = 40.
		Assert.Equal(40f, Status.hp);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The drone follows the character and, while a fire button is held, shoots at the nearest enemy within its range
	// (none without a weapon of the character's own); an enemy farther off is left alone.
	[Fact]
	public void DroneShootsAnEnemyInItsRangeWhileFireIsHeld() {
		BootRoom(facing: "RIGHT");
		PickCoupon(BaseGear.eGearType.DRONE);
		Drone drone = Find<Drone>();
		Assert.NotNull(drone);
		Assert.True(Vector2.Distance(drone.transform.position, Char.transform.position) < 1.5f);
		float x = Char.transform.position.x, y = Char.transform.position.y;
		float range = drone.currentProperties.range;
		// Range + 1.5 across and 2 up puts this turret beyond the drone's range.
		Enemy far = Enemies.Place("SurvTurret", x + range + 1.5f, y + 2f);
		GameHost.Hold("FIRE1");
		GameHost.Run(1.5f);
		Assert.Equal(far.currentStatus.healthMax, far.currentStatus.health);
		Assert.DoesNotContain(All<BaseShot>(), s => s.name.StartsWith("Shot_Drone"));

		Enemy near = Enemies.Place("SurvTurret", x + 2f, y + 2f);
		// Fire is released before the near turret is tested, so the check below shows the drone
		// doesn't shoot unless fire is held.
		GameHost.Release("FIRE1");
		GameHost.Run(1f);
		Assert.Equal(near.currentStatus.healthMax, near.currentStatus.health);
		GameHost.Press("FIRE1", 1.5f);
		float lost = near.currentStatus.healthMax - near.currentStatus.health;
		// Taken as whole drone hits of `capacity` each. With a capacity of 5, a loss of 15 means
		// three hits.
		Assert.True(lost > 0f && lost % drone.currentProperties.capacity == 0f, "enemy lost " + lost);
		Assert.Equal(far.currentStatus.healthMax, far.currentStatus.health);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The mine launcher throws one mine per charge-and-release and spends one of the player's mines each time; when
	// they run out it throws nothing; the mines gear then refills them for its price per missing mine.
	[Fact]
	public void MinesRunOutAndTheMinesGearRefillsThem() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MINE_LAUNCHER);
		// Getting the launcher makes the mines gear buyable.
		Assert.Equal(ShopManager.eItemShopState.SPENDABLE, Status.allGearsStatus.gearsData[(int)BaseGear.eGearType.MINES_AMMO].shopState);
		int max = Status.maxMineLauncherAmmo;
		Assert.Equal(max, Status.mineLauncherAmmo);

		int thrown = 0;   // each: charge, throw, wait past the fire rate
		// Runs one round more than there are mines; the last round must throw nothing.
		for (int i = 0; i < max + 1; i++) thrown += Fire("FIRE1", 0.2f, 0.75f).Count;
		Assert.Equal(max, thrown);
		Assert.Equal(0, Status.mineLauncherAmmo);
		GameHost.Run(0.1f);
		Assert.Equal("x0", HUDManager.instance.playerDisplay.minesAmmoText.text);

		BaseGear mines = Status.allGearsStatus.gearsData[(int)BaseGear.eGearType.MINES_AMMO].baseGear;
		// The price per mine times the mines missing, which is all of them here. At 10 each with a
		// max of 5, this is 50.
		int price = mines.levelsProperties[0].upgradePrice * max;
		Assert.Equal(price, mines.GetBuyPrice());
		// Adds 5 over the price, so the 5 left afterwards shows exactly the price was taken.
		Status.AddCredit(price + 5);
		Assert.True(Char.gearsManager.BuyOrUpgradeGear(BaseGear.eGearType.MINES_AMMO));
		Assert.Equal(max, Status.mineLauncherAmmo);
		Assert.Equal(5, Status.credit);
		Assert.False(Char.gearsManager.BuyOrUpgradeGear(BaseGear.eGearType.MINES_AMMO));   // full: nothing to buy
		GameHost.Run(0.1f);
		Assert.Equal("x" + max, HUDManager.instance.playerDisplay.minesAmmoText.text);
		Assert.Single(Fire("FIRE1", 0.2f, 0.75f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The magnet pulls a gem from beyond reach to the character; the jet charger refills the jetpack faster; once
	// unequipped (the shop's slot click) neither does any more.
	[Fact]
	public void MagnetPullsGemsAndJetChargerRefillsFasterUntilUnequipped() {
		BootRoom(facing: "RIGHT");
		PickCoupon(BaseGear.eGearType.GEMS_MAGNET);
		PickCoupon(BaseGear.eGearType.JET_FAST_CHARGE);
		// The coupons fill slots 0 and 1 in pick order; the unequips below rely on that order.
		Assert.Equal(new[] { BaseGear.eGearType.GEMS_MAGNET, BaseGear.eGearType.JET_FAST_CHARGE }, Status.allGearsStatus.equippedSlots.Take(2));

		Assert.True(PullsGem());
		float charged = JetRefillPerSecond();
		// With the charger the rate is 1.5 times the reload speed (to one decimal place); without
		// it, 1.
		Assert.Equal(1.5f, charged, 1);

		Assert.True(Char.gearsManager.UnequipGearFromCharacter(0));
		Assert.True(Char.gearsManager.UnequipGearFromCharacter(1));
		Assert.False(PullsGem());
		Assert.Equal(1f, JetRefillPerSecond(), 1);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The Scuba-Go takes away half of the water's pull up (level 0): the character, who floats at the surface
	// without it (PlayerTests), goes down in the pool.
	[Fact]
	public void ScubaGoLetsTheCharacterSinkInWater() {
		BootRoom(facing: "RIGHT");
		PickCoupon(BaseGear.eGearType.SCUBA_GO);
		Assert.True(HoldUntil("RIGHT", () => X > Maps.LeftEdge(Maps.TestRoomWater) + 0.8f, 3f));
		GameHost.Run(1.5f);
		// Ground - 0.9 is below the lowest point of the surface range.
		Assert.True(Char.transform.position.y < Ground - 0.9f);   // near the bottom (0.55), not at the surface (1.1 to 1.5)
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	bool PullsGem() {
		int credit = Status.credit;
		GameObject gem = UnityEngine.Object.Instantiate(Resources.Load("Loot_Gem") as GameObject, Char.transform.position + new Vector3(1.8f, 0.2f, 0f), Quaternion.identity, SceneContainer.instance.transform);
		bool collected = GameHost.RunUntil(() => Status.credit > credit, 2f);
		// Removes a gem still lying there, so the next call starts without one.
		if (gem != null) UnityEngine.Object.Destroy(gem);
		GameHost.Run(0.1f);
		return collected;
	}

	// Flies the jetpack a second, lets go, and measures the jetpack's refill over its first 0.3 s (per second, in
	// units of the jetpack's own reload speed).
	float JetRefillPerSecond() {
		GameHost.Hold("JETPACK");
		GameHost.Run(1f);
		GameHost.Release("JETPACK");
		float last = Status.jetpack;
		// Waits for the first frame the jetpack rises, so the measured window skips any delay
		// before the refill starts.
		Assert.True(GameHost.RunUntil(() => { bool up = Status.jetpack > last; last = Status.jetpack; return up; }, 2f));
		float before = Status.jetpack;
		GameHost.Run(0.3f);
		// If the jetpack were still below max, the 0.3 s window wasn't cut short by reaching max.
		Assert.True(Status.jetpack < Status.jetpackMax);
		float rate = (Status.jetpack - before) / 0.3f;
		// Refills to full, so each measurement starts from the same state.
		GameHost.RunUntil(() => Status.jetpack >= Status.jetpackMax, 5f);
		GameHost.Run(0.5f);
		return rate / Char.jetpackController.reloadSpeed;
	}
}
