// Weapons: in TestRoom_1 the player gets weapons as the game gives them (a weapon coupon picked up, then
// equipped to a slot as the shop does), holds FIRE1 / FIRE2, and the weapons' shots fly, hit crates and explode.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponsTests : GameTest {
	BreakableObject Crate(float dx, float health = 1000f, string tag = "Untagged", float height = 0.4f) {
		// The crate stands dx along x from the character, at the character's height.
		return Arms.Crate(Char.transform.position + new Vector3(dx, 0f, 0f), health, tag, height);
	}

	[Fact]
	public void MGunFromCouponFiresShotsThatFlyAndHitACrate() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		BreakableObject crate = Crate(2f);
		GameHost.Hold("FIRE1");
		GameHost.Run(0.1f);
		BaseShot shot = Find<BaseShot>();
		Assert.NotNull(shot);
		Assert.Equal(LayerMask.NameToLayer("CharacterShot"), shot.gameObject.layer);
		float x = shot.transform.position.x;
		GameHost.Run(0.05f);
		// 0.3 in 0.05 s means the shot moves faster than 6 units a second.
		Assert.True(shot.transform.position.x > x + 0.3f);          // flies right at its speed
		GameHost.Run(0.85f);
		GameHost.Release("FIRE1");
		GameHost.Run(0.5f);
		float lost = 1000f - crate.health;
		// At least five hits, each exactly 5. For example, 35 lost means 7 hits.
		Assert.True(lost >= 5 * 5f && lost % 5f == 0f, "crate lost " + lost);   // several 5-point M-Gun hits
		// No shot hurts its shooter: the player's health stays at 50.
		Assert.Equal(50f, Status.hp);
		Assert.Empty(All<BaseShot>());        // every shot ended on the crate
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Each other weapon, fired at a crate in front: its own shot class flies and the crate takes damage
	// (the mine launcher charges while FIRE1 is held and throws on release; the broom sweeps what it touches).
	[Theory]
	[InlineData(BaseWeapon.eWeaponType.SHURIKENS, "Shuriken")]
	[InlineData(BaseWeapon.eWeaponType.FLAMER, "BaseShot")]
	[InlineData(BaseWeapon.eWeaponType.PULSE, "BaseShot")]
	[InlineData(BaseWeapon.eWeaponType.MULTI_WAY, "BaseShot")]
	[InlineData(BaseWeapon.eWeaponType.RAYGUN, "BaseShot")]
	[InlineData(BaseWeapon.eWeaponType.MINI_NUKER, "MiniNuke")]
	[InlineData(BaseWeapon.eWeaponType.MINE_LAUNCHER, "ExploBullet")]
	[InlineData(BaseWeapon.eWeaponType.THE_BROOM, null)]
	[InlineData(BaseWeapon.eWeaponType.BOUNCER, "Bouncer")]
	[InlineData(BaseWeapon.eWeaponType.TRACKER, "Tracker")]
	public void EachWeaponHitsACrateInFront(BaseWeapon.eWeaponType type, string shotClass) {
		BootRoom(facing: "RIGHT");
		GiveWeapon(type);
		bool broom = type == BaseWeapon.eWeaponType.THE_BROOM;
		// (a tall crate, near: the mini nukes leave with a random climb or dive, and blow up on the floor close by)
		BreakableObject crate = broom ? Crate(0.45f, 1000f, "Enemy") : Crate(1f, 1000f, "Untagged", 3f);
		// The mine launcher is held only 0.4 s because it throws on release.
		List<BaseShot> shots = Fire("FIRE1", type == BaseWeapon.eWeaponType.MINE_LAUNCHER ? 0.4f : 1.5f, 1.5f);
		// The broom fires no shot, so only the crate's damage is checked for it.
		if (shotClass != null) Assert.Contains(shots, s => s.GetType().Name == shotClass);
		Assert.True(crate.health < 1000f, type + ": crate untouched");
		Assert.Equal(50f, Status.hp);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// TestRoom_1's weapons shelf, from the start: up with the jetpack, along the shelf over a coupon of each weapon, to
	// the shop machine, whose last weapon slot (the Tracker's, last of eWeaponType) equips it; fired from beside the
	// machine, it hits the target.
	[Fact]
	public void TheTestRoomShelfGivesEveryWeaponAndItsShopEquipsTheLast() {
		BootRoom(facing: "RIGHT");
		Assert.True(HoldUntil("JETPACK", () => Char.transform.position.y > Arms.ShelfY + 0.4f, 3f));
		GameHost.Hold("RIGHT");
		Assert.True(GameHost.RunUntil(() => X > Arms.ShelfShopX, 4f));
		GameHost.Release("RIGHT");
		GameHost.Run(0.5f);
		// After the shelf, every weapon that has a baseWeapon must be out of LOCKED.
		Assert.All(Status.allWeaponsStatus.weaponsData, d => Assert.True(d.baseWeapon == null || d.shopState != ShopManager.eItemShopState.LOCKED));
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.IN_SHOP, 3f));
		GameHost.Run(1.5f);
		Go("LEFT", "LEFT");
		// The rows follow eWeaponType, so the Tracker's enum value is its row index. The next
		// assert checks the row shown.
		for (int i = 0; i < (int)BaseWeapon.eWeaponType.TRACKER; i++) Go("DOWN");
		Assert.Equal(Langs._tr("WEAPON_TECH_INFO_TRACKER"), ShopManager.instance.txtTechInfo.text);
		Go("ACCEPT", "ACCEPT");   // its equip button, then the first equipped slot
		Assert.Equal(BaseWeapon.eWeaponType.TRACKER, Status.allWeaponsStatus.equippedSlots[0]);
		Assert.Equal("TRACKER", ShopManager.instance.equippedWeaponsSlots[0].infoCard.txtWeaponName.text);
		GameHost.Press("CANCEL");
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.ACTIVE, 2f));
		// The target is the first crate tagged Enemy in the room.
		BreakableObject target = Array.Find(All<BreakableObject>(), b => b.tag == "Enemy");
		// The character steps left of the machine, then taps RIGHT to face the target again.
		Assert.True(HoldUntil("LEFT", () => X < Arms.ShelfShopX - 0.4f, 2f));
		GameHost.Press("RIGHT", 0.05f);   // the shots cross the machine
		Assert.Contains(Fire("FIRE1", 0.3f, 1f), s => s is Tracker);
		Assert.True(target.health < 1000f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// The Deflektor's shield turns an enemy's shot back, as the player's, onto what is behind it; with the button let
	// go the shield drops and the next shot hurts.
	[Fact]
	public void DeflektorTurnsEnemyShotsBackWhileFireIsHeld() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.DEFLEKTOR);
		BreakableObject crate = Crate(2.5f, 1000f, "Untagged", 3f);
		GameHost.Hold("FIRE1");
		GameHost.Run(0.1f);
		BaseShot shot = EnemyShotAtThePlayer();
		// The shot was sent at -4 in x, so a positive x velocity means the shield turned it back.
		Assert.True(GameHost.RunUntil(() => shot.velocity.x > 0f, 1f));
		Assert.Equal(Global.ePlayerId.PLAYER1, shot.playerId);
		Assert.True(GameHost.RunUntil(() => shot == null, 1f));
		// 993 = 1000 - 7, the enemy shot's damage, landed once.
		Assert.Equal(993f, crate.health);
		Assert.Equal(50f, Status.hp);

		GameHost.Release("FIRE1");
		// One second after FIRE1 is let go, the shield is down.
		GameHost.Run(1f);
		shot = EnemyShotAtThePlayer();
		Assert.True(GameHost.RunUntil(() => shot == null, 1f));
		// 43 = 50 - 7: the unshielded shot hits the player. The crate is not touched again.
		Assert.Equal(43f, Status.hp);
		Assert.Equal(993f, crate.health);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	BaseShot EnemyShotAtThePlayer() {
		// Starting 1.5 ahead at -4 in x, the shot reaches the player in about 0.4 s.
		BaseShot shot = Shot(Char.transform.position + new Vector3(1.5f, 0.1f, 0f), 7f, Global.ePlayerId.ENEMY, Global.eDamageType.ENERGY_SHOT, 0f);
		shot.velocity = new Vector2(-4f, 0f);
		return shot;
	}

	// The mini nukes keep the climb or dive that the weapon gave them (at most 3 at the first level) and, meeting
	// nothing, fly their range.
	[Fact]
	public void MiniNukesKeepTheirClimbOrDiveAndFlyTheirRange() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MINI_NUKER);
		float range = Status.allWeaponsStatus.weaponsData[(int)BaseWeapon.eWeaponType.MINI_NUKER].baseWeapon.currentProperties.range;
		Dictionary<MiniNuke, (Vector3 start, Vector3 end, float vy)> flights = new Dictionary<MiniNuke, (Vector3, Vector3, float)>();
		GameHost.Hold("FIRE1");
		// Six seconds of steps with FIRE1 held for the first four. The last two let the nukes
		// finish flying.
		for (int i = 0; i < (int)(6f / EngineLoop.StepSeconds); i++) {
			if (i == (int)(4f / EngineLoop.StepSeconds)) GameHost.Release("FIRE1");
			EngineLoop.Step(1);
			foreach (MiniNuke n in All<MiniNuke>()) {
				// A blown-up nuke's collider is off. It is skipped so its last flying position
				// stays recorded.
				if (!n.myCollider.enabled) continue;   // blown up
				float vy = n.velocity.y;
				// A nuke's vertical speed is taken when first seen, then must stay the same each
				// step and within ±3.
				if (!flights.ContainsKey(n)) flights[n] = (n.transform.position, n.transform.position, vy);
				Assert.Equal(flights[n].vy, vy, 3);
				Assert.InRange(vy, -3f, 3f);
				flights[n] = (flights[n].start, n.transform.position, vy);
			}
		}
		Assert.True(flights.Count >= 4);
		foreach (var f in flights.Values)
			if (f.vy >= 0f) Assert.InRange((f.end - f.start).magnitude, range - 0.3f, range + 0.3f);
		Assert.Empty(All<MiniNuke>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void Fire2ShootsWithTheSecondSlotAndFire1SwitchesBack() {
		BootRoom(facing: "RIGHT");
		// PULSE goes to slot 1. MGUN, given without a slot, ends in slot 0, as the equippedSlots
		// check shows.
		GiveWeapon(BaseWeapon.eWeaponType.PULSE, 1);
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		WeaponsManager.WeaponsManagerStatus wm = Status.allWeaponsStatus;
		GameObject mgun = wm.weaponsData[(int)BaseWeapon.eWeaponType.MGUN].weaponObject;
		GameObject pulse = wm.weaponsData[(int)BaseWeapon.eWeaponType.PULSE].weaponObject;

		List<BaseShot> shots = Fire("FIRE2", 0.5f);
		Assert.Equal(1, wm.currentSlotIndex);
		Assert.Equal(BaseWeapon.eWeaponType.PULSE, wm.currentWeaponType);
		Assert.True(pulse.activeInHierarchy && !mgun.activeInHierarchy);
		Assert.NotEmpty(shots);
		Assert.All(shots, s => Assert.StartsWith("Shot_Pulse", s.name));

		// This gives the pulse shots time to end, so none are among the M-Gun shots checked next.
		GameHost.Run(1f);
		shots = Fire("FIRE1", 0.3f);
		Assert.Equal(0, wm.currentSlotIndex);
		Assert.Equal(BaseWeapon.eWeaponType.MGUN, wm.currentWeaponType);
		Assert.True(mgun.activeInHierarchy && !pulse.activeInHierarchy);
		Assert.All(shots, s => Assert.StartsWith("Shot_MGun", s.name));
		Assert.Equal(new[] { BaseWeapon.eWeaponType.MGUN, BaseWeapon.eWeaponType.PULSE }, wm.equippedSlots);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A mine thrown at a row of tall crates explodes on the first: the blast (not the mine) damages every target
	// within its radius, once each, and nothing beyond it.
	[Fact]
	public void MineBlastDamagesTargetsWithinItsRadiusOnly() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MINE_LAUNCHER);
		// The blast must reach the crate 0.5 beyond the first one, but not the crate 1.5 beyond
		// it.
		BreakableObject hit = Crate(1.5f, 1000f, "Untagged", 3f), near = Crate(2.0f, 1000f, "Untagged", 3f), far = Crate(3.0f, 1000f, "Untagged", 3f);
		List<BaseShot> mines = Fire("FIRE1", 0.4f, 1f);
		Assert.Single(mines);
		// One mine thrown leaves 7.
		Assert.Equal(7, Status.mineLauncherAmmo);
		float damage = Status.allWeaponsStatus.weaponsData[(int)BaseWeapon.eWeaponType.MINE_LAUNCHER].baseWeapon.levelsProperties[0].damage;
		// The weapon is still at level 0, so each crate in the blast loses level 0's damage
		// exactly once.
		Assert.Equal(1000f - damage, hit.health);
		Assert.Equal(1000f - damage, near.health);
		Assert.Equal(1000f, far.health);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Holding FIRE1 fires once every fireRate seconds, and a shot that meets nothing ends when it has flown its range.
	[Fact]
	public void ShotsComeAtTheFireRateAndEndAtTheirRange() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		// Index 0 is the MGUN's entry.
		BaseWeapon.WeaponLevelProperties p = Status.allWeaponsStatus.weaponsData[0].baseWeapon.currentProperties;
		float startX = Char.transform.position.x;
		float farthest = 0f;
		GameHost.Hold("FIRE1");
		List<BaseShot> seen = new List<BaseShot>();
		// The fire-rate bounds take these 60 steps as one second. For example, with fireRate 0.1
		// and 1/60 s steps, the count must be 8 to 10.
		for (int i = 0; i < 60; i++) {
			EngineLoop.Step(1);
			foreach (BaseShot s in All<BaseShot>()) {
				if (!seen.Contains(s)) seen.Add(s);
				farthest = Math.Max(farthest, s.transform.position.x);
			}
		}
		GameHost.Release("FIRE1");
		// one shot every fireRate seconds (rounded up to whole frames)
		Assert.InRange(seen.Count, (int)(1f / (p.fireRate + EngineLoop.StepSeconds)), (int)Math.Ceiling(1f / p.fireRate));
		GameHost.RunUntil(() => All<BaseShot>().Length == 0, 2f);
		// Up to 60 more steps for any shot the wait left still flying.
		for (int i = 0; i < 60 && All<BaseShot>().Length > 0; i++) EngineLoop.Step(1);
		Assert.InRange(farthest - startX, p.range, p.range + 0.6f);
		Assert.Empty(All<BaseShot>());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// An upgrade bought with credit raises the weapon's level and its shots' damage; the player's own level-up adds
	// its bonus on top. Without credit nothing changes.
	[Fact]
	public void UpgradeAndLevelUpRaiseTheShotsDamage() {
		BootRoom(facing: "RIGHT");
		GiveWeapon(BaseWeapon.eWeaponType.MGUN);
		BaseWeapon mgun = Status.allWeaponsStatus.weaponsData[0].baseWeapon;
		// With no credit the upgrade is refused and the level stays 0.
		Assert.False(Char.weaponsManager.BuyOrUpgradeWeapon(BaseWeapon.eWeaponType.MGUN));
		Assert.Equal(0, mgun.currentLevel);

		// The 100 over the price must be all that is left, so exactly the level 0 upgrade price is
		// charged.
		int price = mgun.levelsProperties[0].upgradePrice;
		Status.AddCredit(price + 100);
		Assert.True(Char.weaponsManager.BuyOrUpgradeWeapon(BaseWeapon.eWeaponType.MGUN));
		Assert.Equal(1, mgun.currentLevel);
		Assert.Equal(100, Status.credit);
		Assert.Equal(mgun.levelsProperties[1].damage, FirstHit());

		Status.LevelUp();
		// The level-up bonus multiplies the level 1 damage. For example, 5 with 0.1 extra gives
		// 5.5. The next line keeps the bonus from being zero.
		Assert.Equal(mgun.levelsProperties[1].damage * (1f + Status.levelBonusValues.extraDamagePercent), FirstHit(), 3);
		Assert.True(Status.levelBonusValues.extraDamagePercent > 0f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Damage of one shot on a fresh crate.
	float FirstHit() {
		BreakableObject crate = Crate(1.5f);
		HoldUntil("FIRE1", () => crate.health < 1000f, 1f);
		float lost = 1000f - crate.health;
		// The remaining shots get time to end before the crate goes.
		GameHost.Run(1f);
		UnityEngine.Object.Destroy(crate.gameObject);
		// Destroy takes effect at the end of the frame, so the crate is gone before the next call
		// puts a fresh one in the same place.
		GameHost.Run(0.1f);
		return lost;
	}
}
