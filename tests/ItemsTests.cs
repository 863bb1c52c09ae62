// Job 13, items and breakables: in TestRoom_1 the character walks into pick-ups (a gem, a coupon, a golden idol, a
// key, a chest's content), a weapon's shots break a vase and a wooden post that drop gems, walking pushes a box;
// then the rules they rest on: what a map remembers of its pieces on the next visit, and junk carried (ACTION) and
// thrown (FIRE) into the recycler. The pieces come from host/Items.cs, placed beside the character.
using System;
using UnityEngine;
using Xunit;

public class ItemsTests : GameTest {
	// Where the character starts, standing (dry floor from the acid pool at 3.0 to the water at 8.6).
	const float StartX = Maps.TestRoomStartX;

	// The coupon inside an alien chest (shown when the chest opens).
	static GameObject ChestContent(GameObject chest) { return chest.transform.Find("Content").GetChild(0).gameObject; }

	// Holds FIRE1 until the target is broken (gone).
	static void Shoot(GameObject target) {
		Assert.True(HoldUntil("FIRE1", () => target == null));
	}

	[Fact]
	public void PicksUpItemsBreaksAVaseForGemsPushesABoxAndAChestOpens() {
		BootRoom();
		Items.Place("Gem", X + 0.5f, Ground);
		Items.Place("WeaponCoupon", X + 0.9f, Ground);
		Items.Place("GoldenIdol", X + 1.3f, Ground);
		GameObject key = Items.Place("Key", X + 1.7f, Ground);
		Assert.True(HoldUntil("RIGHT", () => !key.GetComponent<Collider2D>().enabled));
		Assert.Equal(100, Status.credit);
		Assert.True(Char.weaponsManager.wmStatus.IsWeaponAvailable(BaseWeapon.eWeaponType.MGUN));
		Assert.Equal(1, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.MAP08_FIND_GOLDEN_IDOLS, "GET_GOLDEN_IDOL"));
		Assert.True(GameHost.RunUntil(() => key == null, 2f));   // the key rises, then goes

		// The M-GUN equipped (the shop's call): its shots break a vase, then a wooden post, which drop their 60 and
		// 30 credits in gems.
		Assert.True(Char.weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.MGUN, 0));
		GameHost.Press("LEFT", 0.05f);
		Shoot(Items.Place("Vase", X - 1f, 1.65f));
		Assert.True(GameHost.RunUntil(() => All<Gem>().Length == 2, 1f));
		Assert.True(HoldUntil("LEFT", () => Status.credit == 160));
		Shoot(Items.Place("Wood", X - 1f, 1.8f));
		Assert.True(HoldUntil("LEFT", () => Status.credit == 190));

		// Walking into a box pushes it along.
		GameObject box = Items.Place("MoveableBox", X - 0.7f, Ground - 0.05f);
		GameHost.Run(0.3f);
		float boxX = box.transform.position.x;
		GameHost.Press("LEFT", 0.5f);
		GameHost.Run(0.1f);
		Assert.True(box.transform.position.x < boxX - 0.1f);

		// An alien chest opens as the character comes near: its extra gems and its gear coupon are picked up.
		GameObject chest = Items.Place("AlienChest", X + 1.6f, Ground + 0.1f);
		Assert.True(HoldUntil("RIGHT", () => ChestContent(chest).activeInHierarchy));
		GameHost.Run(0.5f);   // the coupon comes out
		Assert.True(HoldUntil("RIGHT", () => Char.gearsManager.gmStatus.IsGearAvailable(BaseGear.eGearType.SCUBA_GO)));
		GameHost.Run(1f);   // its gems land
		Assert.True(HoldUntil("RIGHT", () => Status.credit == 310));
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

		GameState.instance.LoadMapByIndex(Array.IndexOf(GameHost.SceneNames, "TestRoom_1"));
		Assert.True(GameHost.RunUntil(() => chest == null && Char.currentState == Character.eCharacterState.ACTIVE, 3f));
		GameObject gem = Items.Place("Gem", StartX + 0.8f, Ground, 101), rock = Items.Place("Rock", StartX + 1.8f, 1.6f, 102), other = Items.Place("Gem", StartX - 0.5f, Ground);
		chest = Items.Place("AlienChest", StartX + 2.2f, 2.7f, 103);
		GameHost.Run(0.1f);
		Assert.True(gem == null && rock == null && other != null);
		Assert.True(HoldUntil("RIGHT", () => ChestContent(chest).activeInHierarchy, 3f));
		GameHost.Run(1f);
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
		for (int n = 1; n <= 2; n++) {
			GameObject junk = Items.Place("Trash", X + 0.5f, Ground - 0.15f);
			Assert.True(HoldUntil("RIGHT", () => ActionIcon.enabled));
			GameHost.Press("ACTION");
			GameHost.Run(0.3f);
			Assert.True(Char.itemCarrier.isCarryingItem);
			Assert.Equal(Char.itemCarrier.transform.position, junk.transform.position);
			GameHost.Press("FIRE1");
			Assert.False(Char.itemCarrier.isCarryingItem);
			Assert.Empty(All<BaseShot>());
			Assert.True(GameHost.RunUntil(() => junk == null, 3f));
			Assert.Equal(n == 1 ? 300 : 700, Status.credit);
			Assert.Equal(n, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.COLLECT_TRASH, "TRASH_ITEM"));
		}
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
