// The ending and cutscene scenes as their roots stood in the Unity scenes: End_Credits (the camera rolls down the
// credits), Epilogue_TheBeach (Willy's story, Saiyanmonkey's chase, the Gravonites' goodbye), TheEnd_Sign (the
// thanks and "the end" signs), WillyTravel_Cutscene (Willy's ship leaves for home) and Map 08 Demo_End (the demo's
// last page). Each has its LevelManager with the scene's SceneControl, and the objects, dialogs and AI lists that
// its script reads; art and clips are placeholders, lengths and speeds placeholder values. Also two pick-ups
// that carry an Achievement (a shop coupon, the Bat-Willy suit coupon), for a test to put into a running map.
using System;
using UnityEngine;

public static class Cutscenes {
	// The ending's placeholder timings (seconds, units a second).
	public const float CreditsHoldSeconds = 2f;
	public const float CreditsCameraSpeed = 2f;
	public const float CreditsRollLength = 20f;
	public const float SignHoldSeconds = 3f;
	public const float SignPostFadeSeconds = 1f;

	// The scene's DialogsManager: the speakers, and a Dialog child per conversation (named as the scripts start
	// it) with its XML from Resources/Dialogs, started by the scripts only.
	static DialogsManager Dialogs(params (string name, string xml)[] dialogs) {
		GameObject go = Build.Root("DialogsManager");
		DialogsManager dm = go.AddComponent<DialogsManager>();
		string[] speakers = { "Willy", "BatWilly", "Astromonkey", "Gravonite" };
		dm.characters = new DialogsManager.Character[speakers.Length];
		for (int i = 0; i < speakers.Length; i++)
			dm.characters[i] = new DialogsManager.Character {
				name = speakers[i], color = Color.white, avatarName = "Avatar_" + speakers[i],
				typingSound = Build.Clip("Typing_" + speakers[i], 0.05f), voices = new AudioClip[0]
			};
		foreach (var d in dialogs)
			Build.Dialog(Build.Child(go, d.name), (TextAsset)Resources.Load("Dialogs/" + d.xml, typeof(TextAsset)));
		return dm;
	}

	// An AI node holding a list of actions for an NPC (the scripts hand its list over).
	static AINode Node(GameObject parent, string name, params AINode.AIActionData[] actions) {
		return Build.Actions(Build.Child(parent, name), actions);
	}

	// ---- End_Credits (build index 4): the camera holds, rolls down the credits, holds, fades to the epilogue ----
	[SceneBuilder("End_Credits")]
	static void EndCredits() {
		End_Credits sc = Build.LevelManager<End_Credits>(22, "", SoundManager.eMusicID.SILENCE);
		sc.camStartPoint = Build.Root("CamStartPoint", 0f, CreditsRollLength, -10f).transform;
		sc.camEndPoint = Build.Root("CamEndPoint", 0f, 0f, -10f).transform;
		sc.cameraSpeed = CreditsCameraSpeed;
		sc.cameraHoldTime = CreditsHoldSeconds;
		sc.npcWilly = Build.Sprite(null, "NPC_Willy", "Willy_Idle", 0f, -1.5f, -0.1f).gameObject;
		sc.npcWilly.SetActive(false);
		sc.npcBatWilly = Build.Sprite(null, "NPC_BatWilly", "BatWilly_Idle", 0f, -1.5f, -0.1f).gameObject;
		sc.npcBatWilly.SetActive(false);
	}

	// ---- Epilogue_TheBeach (build index 5): Willy tells his story, Saiyanmonkey arrives and chases him out and
	// back across the beach, the Gravonites say goodbye, fade to the end sign. The camera is at (17.2, 4): the
	// NPCs leave its view to the right. ----
	[SceneBuilder("Epilogue_TheBeach")]
	static void EpilogueTheBeach() {
		Epilogue_TheBeach sc = Build.LevelManager<Epilogue_TheBeach>(24, "MAP_NAME_EPILOGUE", SoundManager.eMusicID.SILENCE);
		Dialogs(("01_WillyStory_End", "01_WillyStory_End"), ("02_Willy_WTF", "07_WTF"), ("03_Gravonite_Final", "03_Gravonite_Final"));

		NPC_Willy willy = Build.Npc<NPC_Willy>(Build.Root("NPC_Willy", 15f, 2.5f, -0.1f), "Willy_Idle", 2f, 5f);
		NPC_Willy batWilly = Build.Npc<NPC_Willy>(Build.Root("NPC_BatWilly", 15f, 2.5f, -0.1f), "BatWilly_Idle", 2f, 5f);
		willy.gameObject.SetActive(false);
		batWilly.gameObject.SetActive(false);
		sc.willyGO = willy.gameObject;
		sc.batWillyGO = batWilly.gameObject;
		Saiyanmonkey monkey = Build.Npc<Saiyanmonkey>(Build.Root("Saiyanmonkey", 8f, 2.5f, -0.05f), "Saiyanmonkey_Idle", 2f, 5f);
		monkey.targetCharacter = willy.gameObject;
		sc.saiyanMonkey = monkey;

		const AINode.eActionType STAND = AINode.eActionType.STAND, WALK = AINode.eActionType.WALK, RUN = AINode.eActionType.RUN;
		const Global.eDirection R = Global.eDirection.RIGHT;
		GameObject ai = Build.Root("AINodes");
		sc.AI_monkeyEnterStart = Node(ai, "AI_MonkeyEnterStart", Build.Act(WALK, R, 2f), Build.Act(STAND, R, 0.5f),
			Build.Act(AINode.eActionType.DIALOG_AND_WAIT, R, 0f, "02_Willy_WTF"), Build.Act(STAND, R, 0.1f));
		sc.AI_willyRun_1 = Node(ai, "AI_WillyRun_1", Build.Act(RUN, R, 8f), Build.Act(STAND, R, 0.1f));
		sc.AI_monkeyRun_1 = Node(ai, "AI_MonkeyRun_1", Build.Act(STAND, R, 0.3f), Build.Act(RUN, R, 8f), Build.Act(STAND, R, 0.1f));
		sc.AI_willyRun_2 = Node(ai, "AI_WillyRun_2", Build.Act(RUN, R, 1.5f), Build.Act(AINode.eActionType.SCENE_EVENT, R, 0f, "ON_FINAL_EXIT"),
			Build.Act(RUN, R, 8f), Build.Act(STAND, R, 0.1f));
		sc.AI_monkeyRun_2 = Node(ai, "AI_MonkeyRun_2", Build.Act(STAND, R, 0.6f), Build.Act(RUN, R, 8f), Build.Act(STAND, R, 0.1f));
	}

	// ---- TheEnd_Sign (build index 6): "thanks for playing", then "the end" (ACCEPT or CANCEL skip each), the
	// Bat-Willy message if it was just unlocked, then the main menu ----
	[SceneBuilder("TheEnd_Sign")]
	static void TheEndSign() {
		TheEnd_Sign sc = Build.LevelManager<TheEnd_Sign>(23, "", SoundManager.eMusicID.SILENCE);
		GameObject signs = Build.Root("Signs", 6.6f, 3.8f);
		sc.thanksSign = Build.Sprite(signs, "ThanksSign", "TheEnd_Thanks").gameObject;
		sc.theendSign = Build.Sprite(signs, "TheEndSign", "TheEnd_Sign").gameObject;
		sc.theendSign.SetActive(false);
		sc.holdTime = SignHoldSeconds;
		sc.postFadeTime = SignPostFadeSeconds;
	}

	// ---- WillyTravel_Cutscene (build index 3): Willy says goodbye from his ship, the ship takes off, a new game
	// starts in Map 01. The scene's dialog "WillyTravel_dialog" holds the XML asset "Intro_WillyTravel" (the name
	// the script checks). ----
	[SceneBuilder("WillyTravel_Cutscene")]
	static void WillyTravelCutscene() {
		WillyTravel_Cutscene sc = Build.LevelManager<WillyTravel_Cutscene>(25, "MAP_NAME_WILLY_TRAVEL", SoundManager.eMusicID.SILENCE);
		Dialogs(("WillyTravel_dialog", "Intro_WillyTravel"));

		GameObject ship = Build.Root("WillyShip", 9f, 7.5f, -0.2f);
		Build.SpriteOn(ship, "WillyShip");
		ship.AddComponent<TravelShip>().takeOff = Build.Animation(ship, ("WillyShip_TakeOff", 3f));
		sc.shipGO = ship;
		Interactables.SpaceJunk();
	}

	// ---- Map 08 Demo_End (build index 28): the demo's last page, loaded as a map (the player in play, the map
	// name shown). DemoEndCredits's Start and Update do nothing: nothing hands on from here, the demo ends. Its
	// credits pages fade in and out one after another (CreditsFadingPage: the end of each starts the next; the
	// first, blank, hides at once and starts the second); their texts have Langs keys. ----
	public const float DemoEndPageSeconds = 3f;
	public static readonly string[] DemoEndPageKeys = { "", "MAP_NAME_08_DEMO_END", "MENU_CREDITS" };

	[SceneBuilder("Map 08 Demo_End")]
	static void DemoEnd() {
		DemoEndCredits sc = Build.LevelManager<DemoEndCredits>(8, "MAP_NAME_08_DEMO_END", SoundManager.eMusicID.SILENCE);
		GameObject root = Build.Root("CreditsPages");
		CreditsFadingPage[] pages = new CreditsFadingPage[DemoEndPageKeys.Length];
		(tk2dTextMesh, string)[] texts = new (tk2dTextMesh, string)[DemoEndPageKeys.Length - 1];
		for (int i = 0; i < pages.Length; i++) {
			GameObject go = Build.Child(root, "Page" + (i + 1));
			pages[i] = go.AddComponent<CreditsFadingPage>();
			pages[i].texts = new tk2dTextMesh[0];
			pages[i].fadeGradient = Build.Fade((0f, 0f), (0.25f, 1f), (0.75f, 1f), (1f, 0f));
			pages[i].fadeTime = DemoEndPageSeconds;
			if (i == 0) continue;
			tk2dTextMesh text = Build.Text(go, "Text");
			pages[i].texts = new[] { text };
			texts[i - 1] = (text, DemoEndPageKeys[i]);
			pages[i - 1].fadeoutCallback = pages[i].StartFade;
			go.SetActive(false);
		}
		sc.translators = new Translator[] { Build.Translator(sc.gameObject, texts) };
	}

	// ---- Pick-ups that carry an Achievement: the Bat-Willy suit coupon (BAT_WILLY; Map 02 holds one) and a shop
	// coupon with the Achievement that every shop coupon of the maps carries (COUPON_HUNTER, one of 16), which a test
	// puts into a running map (as Items.Place does) ----
	public const string BatSuitCoupon = "BatSuit_Coupon", HunterCoupon = "ShopCoupon_Pulse";

	// The pick-up `name`'s prefab.
	public static GameObject PickUp(string name) {
		Action<GameObject> build;
		if (name == BatSuitCoupon)
			build = go => Coupon<BatSuit_Coupon>(go, AchievementsManager.eAchievementID.BAT_WILLY, BaseItem.eItemType.NONE, "BAT-WILLY SUIT");
		else if (name == HunterCoupon)
			build = go => Coupon<ShopCoupon>(go, AchievementsManager.eAchievementID.COUPON_HUNTER, BaseItem.eItemType.WEAPON_COUPON, "PULSE")
				.itemInfo.weaponType = BaseWeapon.eWeaponType.PULSE;
		else throw new ArgumentException("No pick-up '" + name + "'");
		return Build.Asset(name, build);
	}

	// A copy of the pick-up `name` in the running map's SceneContainer at (x, y).
	public static GameObject PlacePickUp(string name, float x, float y) {
		GameObject placed = UnityEngine.Object.Instantiate(PickUp(name), new Vector3(x, y, -0.05f), Quaternion.identity, SceneContainer.instance.transform);
		placed.name = name;
		return placed;
	}

	// A coupon: its sprite and label, a trigger box, the collect animation, and the Achievement it sends when
	// picked; where a map holds it, it is gone once picked (its PersistentState). T is ShopCoupon or BatSuit_Coupon
	// (the same fields, not shared).
	static T Coupon<T>(GameObject go, AchievementsManager.eAchievementID id, BaseItem.eItemType type, string label) where T : BaseItem {
		go.layer = LayerMask.NameToLayer("InteractItems");
		go.AddComponent<PersistentState>().autodestroyByState = true;
		tk2dSprite spr = Build.SpriteOn(go, go.name);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.3f, 0.3f);
		Achievement ach = go.AddComponent<Achievement>();
		ach.achievementID = id;
		T item = go.AddComponent<T>();
		item.mySprite = spr;
		item.myRenderer = go.GetComponent<Renderer>();
		item.collectSound = Build.Clip(go.name + "_Collect");
		item.hoverAnimActive = true;
		item.persistentStateEnabled = true;
		item.itemInfo = new BaseItem.ItemInfo { itemType = type, weaponType = BaseWeapon.eWeaponType.NONE, gearType = BaseGear.eGearType.NONE };
		Animation anim = Build.Animation(go, ("Coupon_Collect", 1.5f));
		tk2dTextMesh text = Build.Text(go, "Text", label, 0f, -0.3f);
		ShopCoupon shop = item as ShopCoupon;
		if (shop != null) { shop.myAnimation = anim; shop.myText = text; shop.myAchievement = ach; shop.itemName = label; }
		BatSuit_Coupon suit = item as BatSuit_Coupon;
		if (suit != null) { suit.myAnimation = anim; suit.myText = text; suit.myAchievement = ach; suit.itemName = label; }
		return item;
	}
}
