/*
 * Plays Map 02's shop with the pad and checks the effects on the player's status and on the shop
 * UI. Each test boots the map, picks a coupon, adds credit, opens the shop and then steps through
 * buttons with Go. Every input sequence therefore depends on where focus sits when the shop opens.
 * Each test ends by asserting that the engine logged no errors.
 */
using UnityEngine;
using Xunit;

// The shop (ACTION at Map 02's shop machine), its slots from the Shop prefab, played with the pad.
public class ShopTests : WorldTest {
	static ShopManager Shop { get { return ShopManager.instance; } }
	static WeaponsManager.WeaponsManagerStatus Weapons { get { return Status.allWeaponsStatus; } }

	// Credit to spend, held by a player who has had the first-2000-credits talk (Player.CheckPlayerEvents) already.
	static void Credit(int value) {
		Status.AddCredit(value);
		// This is set after AddCredit, so the stored value is the new total and not the one from
		// before this grant.
		GameHost.Player.playerEventsData.oldCreditValue = Status.credit;
	}

	static void OpenShop() {
		WalkTo(World.Map02Shop);
		GameHost.Press("ACTION");
		// Go input starts only after the shop camera settles on the shop, and the test fails if
		// that takes longer than 2 seconds.
		Assert.True(GameHost.RunUntil(() => ShopCameraControl.instance.getCurrentState() == ShopCameraControl.eShopCameraState.STAYING_SHOP, 2f));
	}

	[Fact]
	public void BuyingAtTheMachineSpendsCreditEquipsAndUpgradesTheWeaponAndShortCreditShowsThePopup() {
		BootMap("Map 02");
		PickCoupon(BaseWeapon.eWeaponType.MGUN);
		BaseWeapon.WeaponLevelProperties[] levels = Weapons.weaponsData[0].baseWeapon.levelsProperties;
		// This is one credit short of all three prices. With prices of 100, 200 and 300 it is 599.
		// That leaves 499 after the purchase, 299 after the first upgrade, and 299 against the 300
		// the second upgrade costs.
		int credit = levels[0].upgradePrice + levels[1].upgradePrice + levels[2].upgradePrice - 1;
		Credit(credit);
		OpenShop();
		Assert.Equal(Character.eCharacterState.IN_SHOP, Char.currentState);
		ShopWeaponSlot mgun = Shop.weaponSlots[0];
		Assert.Equal(credit.ToString("#,##0"), Shop.txtCash.text);
		Assert.Equal(levels[0].upgradePrice.ToString("#,##0"), mgun.upgradeButton.txtPrice.text);

		Go("LEFT", "ACCEPT");   // the MGun's upgrade button: bought
		credit -= levels[0].upgradePrice;
		Assert.Equal(credit, Status.credit);
		Assert.Equal(BaseWeapon.eWeaponType.MGUN, Weapons.equippedSlots[0]);
		Assert.Equal(BaseWeapon.eWeaponType.MGUN, Weapons.currentWeaponType);
		// Lv. 2 here pairs with currentLevel reaching 2 only after the next upgrade, so the card
		// shows one above currentLevel.
		Assert.Equal("Lv. 2/" + levels.Length, mgun.infoCard.txtWeaponLevel.text);
		Assert.Equal(credit.ToString("#,##0"), Shop.txtCash.text);
		Assert.Equal(levels[1].upgradePrice.ToString("#,##0"), mgun.upgradeButton.txtPrice.text);

		Go("ACCEPT");   // upgraded
		credit -= levels[1].upgradePrice;
		Assert.Equal(credit, Status.credit);
		Assert.Equal(2, Weapons.weaponsData[0].baseWeapon.currentLevel);
		Assert.False(Shop.noCreditPopup.gameObject.activeSelf);

		Go("ACCEPT");   // one credit short
		// A refused purchase shows the popup and leaves both the credit and the level as they
		// were.
		Assert.True(Shop.noCreditPopup.gameObject.activeSelf);
		Assert.Equal(credit, Status.credit);
		Assert.Equal(2, Weapons.weaponsData[0].baseWeapon.currentLevel);

		GameHost.Press("CANCEL");
		Assert.True(GameHost.RunUntil(() => Char.currentState == Character.eCharacterState.ACTIVE, 2f));
		Assert.False(Shop.isVisible);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void LockedWeaponsCannotBeBoughtAndTheEquipActionMovesAWeaponToTheChosenSlot() {
		BootMap("Map 02");
		PickCoupon(BaseWeapon.eWeaponType.PULSE);
		Credit(50000);
		int price = Weapons.weaponsData[(int)BaseWeapon.eWeaponType.PULSE].baseWeapon.GetBuyPrice();
		OpenShop();

		// Only the Pulse coupon was picked, so the MGun stays LOCKED, with no charge and no
		// no-credit popup.
		Go("LEFT", "ACCEPT");   // the MGun: no coupon, its button does nothing
		Assert.Equal(ShopManager.eItemShopState.LOCKED, Weapons.weaponsData[0].shopState);
		Assert.Equal(50000, Status.credit);
		Assert.False(Shop.noCreditPopup.gameObject.activeSelf);

		// Weapon rows follow eWeaponType order, which the indexing of weaponSlots by the Pulse's
		// enum value relies on.
		Go("DOWN", "DOWN", "DOWN", "DOWN", "ACCEPT");   // the Pulse: bought, into the free slot 0
		Assert.Equal(50000 - price, Status.credit);
		Assert.Equal(BaseWeapon.eWeaponType.PULSE, Weapons.equippedSlots[0]);

		Go("LEFT", "ACCEPT");   // its equip button: pick a slot
		Assert.True(Shop.selectSlotMessage.activeSelf);
		Assert.Same(Shop.equippedWeaponsSlots[0].uiItem, Shop.focusManager.currentUIItem);
		// Choosing slot 1 moves the weapon instead of copying it, so slot 0 becomes NONE and its
		// info card is hidden.
		Go("RIGHT", "ACCEPT");   // slot 1: the weapon moves there, slot 0 is left empty
		Assert.Equal(BaseWeapon.eWeaponType.NONE, Weapons.equippedSlots[0]);
		Assert.Equal(BaseWeapon.eWeaponType.PULSE, Weapons.equippedSlots[1]);
		Assert.False(Shop.selectSlotMessage.activeSelf);
		Assert.False(Shop.equippedWeaponsSlots[0].infoCard.gameObject.activeSelf);
		Assert.Equal(Weapons.weaponsData[(int)BaseWeapon.eWeaponType.PULSE].baseWeapon.weaponName, Shop.equippedWeaponsSlots[1].infoCard.txtWeaponName.text);
		Assert.Same(Shop.weaponSlots[(int)BaseWeapon.eWeaponType.PULSE].equipButton.uiItem, Shop.focusManager.currentUIItem);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void AGearIsUnequippedFromItsSlotUpgradedAndEquippedAgainWithItsNewLevel() {
		BootMap("Map 02");
		PickCoupon(BaseGear.eGearType.GEMS_MAGNET);
		GearsManager gears = Char.gearsManager;
		Assert.True(gears.magnetGO.activeSelf);   // a gear's coupon equips it
		BaseGear magnet = Status.allGearsStatus.gearsData[(int)BaseGear.eGearType.GEMS_MAGNET].baseGear;
		// This is exactly the magnet's buy price, so the purchase through its upgrade button
		// brings the balance down to 0.
		Credit(magnet.GetBuyPrice());
		OpenShop();
		ShopEquippedGearSlot slot0 = Shop.equippedGearSlots[0];
		Assert.True(slot0.iconSpr.gameObject.activeSelf);

		// DOWN from the shop's first focus reaches the equipped gear slots, and ACCEPT there
		// unequips, hiding both the magnet object and the slot icon.
		Go("DOWN", "ACCEPT");   // the first equipped gear slot: unequipped
		Assert.False(gears.magnetGO.activeSelf);
		Assert.False(slot0.iconSpr.gameObject.activeSelf);

		Go("RIGHT", "RIGHT", "RIGHT", "RIGHT", "RIGHT", "RIGHT", "DOWN", "DOWN", "ACCEPT");   // the magnet's upgrade button
		Assert.Equal(0, Status.credit);
		Assert.Equal(1, magnet.currentLevel);
		Assert.False(gears.magnetGO.activeSelf);
		Go("LEFT", "ACCEPT");   // its equip button
		Assert.True(gears.magnetGO.activeSelf);
		Assert.True(slot0.iconSpr.gameObject.activeSelf);
		// The re-equipped magnet takes the new level's range as its collider radius, with
		// currentLevel 1 selecting levelsProperties[1].
		Assert.Equal(magnet.levelsProperties[1].range, gears.magnetGO.GetComponent<CircleCollider2D>().radius);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
