using Steamworks;
using UnityEngine;
using Xunit;

// Achievements: unlocked in play (in TestRoom_1 the character walks right into a shop coupon, COUPON_HUNTER one of
// 16, then the Bat-Willy suit coupon, BAT_WILLY), shown on the HUD, listed on the main menu's achievements screen,
// saved in the Steam cloud file and read back at the next boot, passed to Steam.
public class AchievementsTests : GameTest {
	const AchievementsManager.eAchievementID BAT_WILLY = AchievementsManager.eAchievementID.BAT_WILLY;
	const AchievementsManager.eAchievementID COUPON_HUNTER = AchievementsManager.eAchievementID.COUPON_HUNTER;

	/// <summary>
	/// The achievements array is indexed by the id's enum value, so its order must follow
	/// eAchievementID.
	/// </summary>
	static AchievementsManager.AchievementData Data(AchievementsManager.eAchievementID id) {
		return AchievementsManager.instance.achievements[(int)id];
	}

	/// <summary>
	/// Found by child name on the HUD on each read; renaming that child breaks every test here.
	/// </summary>
	static AchievementDisplay Display {
		get { return HUDManager.instance.transform.Find("AchievementDisplay").GetComponent<AchievementDisplay>(); }
	}

	static bool SteamHas(AchievementsManager.eAchievementID id) {
		bool achieved;
		SteamUserStats.GetAchievement(id.ToString(), out achieved);
		return achieved;
	}

	GameObject shopCoupon, suitCoupon;

	// Boots the room and puts the two coupons ahead of the character: the shop coupon 0.8 to its right, the suit 1.6.
	void BootWithCoupons() {
		BootRoom();
		Vector3 pos = Char.transform.position;
		shopCoupon = Cutscenes.PlacePickUp(Cutscenes.HunterCoupon, pos.x + 0.8f, pos.y);
		suitCoupon = Cutscenes.PlacePickUp(Cutscenes.BatSuitCoupon, pos.x + 1.6f, pos.y);
	}

	// Picked: the coupon's trigger is off (it plays its pick animation, fades and goes).
	static bool Picked(GameObject coupon) {
		// A destroyed coupon compares equal to null in Unity, so a coupon already gone also counts
		// as picked.
		return coupon == null || !coupon.GetComponent<Collider2D>().enabled;
	}

	[Fact]
	public void CouponsPickedInPlayUnlockShowSaveAndListTheirAchievements() {
		BootWithCoupons();
		// The suit coupon lies beyond the shop coupon, so BAT_WILLY completing means both were
		// walked over.
		Assert.True(HoldUntil("RIGHT", () => Data(BAT_WILLY).completed, 3f));
		// Half a second more so the HUD display has come up before it is checked.
		GameHost.Run(0.5f);

		// Shown on the HUD, passed to Steam (the completed one set, the progressive one's progress indicated).
		Assert.True(Display.gameObject.activeInHierarchy);
		Assert.Equal("ACHIEVEMENT UNLOCKED!", Display.achText.text);
		Assert.Equal("Achievements_Icons/" + (int)BAT_WILLY, Display.iconSpr.CurrentSpriteName);
		Assert.True(SteamHas(BAT_WILLY));
		uint current, max;
		Assert.True(SteamClientStandIn.TryGetProgress("COUPON_HUNTER", out current, out max));
		// One coupon of sixteen: COUPON_HUNTER is progressive, so Steam gets only its progress and
		// the flag stays off.
		Assert.Equal((1u, 16u), (current, max));
		Assert.False(SteamHas(COUPON_HUNTER));
		// Saves must land before BootMenu, which reads the cloud file back.
		Assert.True(WaitForSaves());
		// Any error logged during the run fails the test.
		Assert.Equal(0, EngineLoop.ErrorCount);

		// The next boot reads them back; the achievements screen lists them.
		BootMenu();
		Go("DOWN", "DOWN", "ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.ACHIEVEMENTS, GameHost.MenuScreen);
		MenuUIItem[] options = GameHost.CurrentScreen.options;
		// The screen's options follow the achievement ids, so the id indexes them as well.
		AchievementProgress batWilly = (AchievementProgress)options[(int)BAT_WILLY];
		AchievementProgress couponHunter = (AchievementProgress)options[(int)COUPON_HUNTER];
		Assert.True(batWilly.isCompleted);
		Assert.Equal("Bat-Willy", batWilly.txtName.text);
		Assert.Equal("Star", batWilly.checkSpr.CurrentSpriteName);
		Assert.False(couponHunter.isCompleted);
		Assert.Equal("Coupon Hunter (1 / 16)", couponHunter.txtName.text);
		// The bar is scaled to count / max: 1 / 16 = 0.0625, compared to four decimals.
		Assert.Equal(1f / 16f, couponHunter.progressSpr.scale.x, 4);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void ProgressiveAchievementCompletesExactlyAtItsMaxAndIsShownOnce() {
		BootWithCoupons();
		// Fifteen coupons found before this one (each coupon sends one step).
		for (int i = 0; i < 15; i++) AchievementsManager.instance.NotifyAchievement(COUPON_HUNTER);
		uint current, max;
		Assert.True(SteamClientStandIn.TryGetProgress("COUPON_HUNTER", out current, out max));
		// Fifteen steps stop one short of the max, so there is no completion and no display yet.
		Assert.Equal((15u, 16u), (current, max));
		Assert.False(Data(COUPON_HUNTER).completed);
		Assert.False(Display.gameObject.activeSelf);

		// The sixteenth, picked in play, completes it.
		Assert.True(HoldUntil("RIGHT", () => Data(COUPON_HUNTER).completed, 2f));
		Assert.Equal(16, Data(COUPON_HUNTER).count);
		Assert.True(SteamHas(COUPON_HUNTER));
		Assert.True(Display.gameObject.activeSelf);
		Assert.Equal("Achievements_Icons/" + (int)COUPON_HUNTER, Display.iconSpr.CurrentSpriteName);

		// A further step changes nothing and is not shown again: the display closes after its one showing.
		AchievementsManager.instance.NotifyAchievement(COUPON_HUNTER);
		Assert.Equal(16, Data(COUPON_HUNTER).count);
		Assert.True(GameHost.RunUntil(() => !Display.gameObject.activeSelf, 5f));
		// The extra second checks that the refused step did not bring the display back.
		GameHost.Run(1f);
		Assert.False(Display.gameObject.activeSelf);
		Assert.True(WaitForSaves());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void DisabledAchievementsIgnorePickUpsUntilEnabledAgain() {
		BootWithCoupons();
		// As the prologue (Map_00) keeps them off until its end.
		AchievementsManager.instance.SetAchievementsEnabled(false);
		// Waiting on the farther suit coupon makes sure the shop coupon was walked over as well.
		Assert.True(HoldUntil("RIGHT", () => Picked(suitCoupon), 3f));
		Assert.True(Picked(shopCoupon));
		Assert.False(Data(BAT_WILLY).completed);
		Assert.Equal(0, Data(COUPON_HUNTER).count);
		Assert.False(SteamHas(BAT_WILLY));
		uint current, max;
		// While disabled, no progress reached Steam at all.
		Assert.False(SteamClientStandIn.TryGetProgress("COUPON_HUNTER", out current, out max));
		Assert.False(Display.gameObject.activeSelf);

		AchievementsManager.instance.SetAchievementsEnabled(true);
		// Notified directly rather than by a pickup, since both coupons are already used.
		AchievementsManager.instance.NotifyAchievement(BAT_WILLY);
		Assert.True(Data(BAT_WILLY).completed);
		Assert.True(SteamHas(BAT_WILLY));
		Assert.True(WaitForSaves());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	[Fact]
	public void ProgressIsSavedWhenQuittingToTheMainMenu() {
		BootWithCoupons();
		// Only the shop coupon: stop once it is picked.
		Assert.True(HoldUntil("RIGHT", () => Data(COUPON_HUNTER).count == 1, 3f));
		Assert.False(Data(BAT_WILLY).completed);
		GameHost.Run(0.5f);
		QuitToTitle();   // GameState.GotoMainMenu saves the achievements
		Assert.True(WaitForSaves());

		BootMenu();
		// As on the next boot, the count is read back from the saved file.
		Assert.Equal(1, Data(COUPON_HUNTER).count);
		Assert.False(Data(BAT_WILLY).completed);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
