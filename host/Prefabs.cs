// The prefabs that the scripts load by name with Resources.Load, built in code from the game's own components,
// with the fields, children (the names that transform.Find looks for) and components that their scripts read.
// Each is built once, the first time the game asks for it, and kept as an asset (Instantiate gives live clones).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background and Loot use go.name as their sprite name, so they depend on the asset carrying the
/// name it was registered under. The only state is the two name tables and HUDPosition, all
/// readonly.
/// </summary>
public static class Prefabs {
	// Registers `path` as what Resources.Load(path) returns: the prefab that `build` fills.
	public static void Register(string path, Action<GameObject> build) {
		// The builder is wrapped in a lambda, so nothing is constructed at registration. The same
		// path is given both to the resource table and to Build.Asset, which keeps the two names
		// from drifting apart.
		EngineLoop.RegisterResource(path, () => Build.Asset(path, build));
	}

	// The weapon and gear prefabs of Player.cs are built in Arms.cs (its [PrefabBuilder]s).

	// The backgrounds that BGManager loads (by BGManager.eBGType from NIGHT_SKY).
	public static readonly string[] Backgrounds = { "BG_NightSky", "BG_RedSky", "BG_LavaCaves", "BG_DeepSpace", "BG_NightSky_2", "BG_NightSky_3", "BG_GreenSky" };

	// The FX prefabs that FXManager preloads (FXManager.InitializeStaticData) and the FX component of the special ones.
	public static readonly string[] FX = {
		"Sparks_small", "Smoke_Cloud_big", "Smoke_Cloud_medium", "Leaves_brown", "Leaves_violet", "Leaves_blue", "PlantLight_violet",
		"PlantLight_yellow", "PlantLight_red", "Shot_Spark_Blue_star", "Shot_Spark_Red_star", "Shot_Spark_Yellow_star", "Star_3_small",
		"Star_6_small", "Star_20_medium", "BubblesBurst_blue", "BubblesBurst_red", "Stone_Burst_small", "Stone_Burst_medium",
		"Stone_Burst_small_grey", "Stone_Burst_medium_grey", "Text_Up", "MainMenu_EnterCloud", "MainMenu_ExitCloud", "Splash_Acid",
		"Splash_Lava", "Splash_Water", "Splash_Acid_wide", "Splash_Lava_wide", "Splash_Water_wide", "Star_Circle_blue",
		"Star_Circle_blue_mini", "Star_Circle_yellow_mini", "Star_Circle_yellow_huge", "Fire_Burst_small", "Fire_Burst_medium",
		"LevelUpAura", "HiddenZone_dust", "Jetpack_burst", "Ground_step", "Spawn_Stars_blue", "Spawn_Stars_red", "Spawn_Stars_yellow",
		"BubblesBurst_green", "Text_Up_Parab", "Palmtree_blow", "Impact_white_mini", "Shield_Breakdown_small", "Glass_Breakdown",
		"Wood_Burst_small", "Wood_Burst_medium", "Crystal_Burst_small", "Crystal_Burst_medium", "BubblesBurst_white", "Shell_Burst_small",
		"Shell_Burst_medium", "Fire_Burst_big", "LaserBeam", "ShotExploYellow", "ShotExploBlue", "ShotExploRed", "Smoke_Burst_med",
		"LevelUp_HUDFx", "Star_Circle_yellow_big", "Leaves_green", "PlantLight_orange", "Golem_Death_stones", "Clay_Burst_blue",
		"Clay_Burst_brown", "Jetpack_burst_bubbles", "Star_Circle_yellow_med", "Clay_Burst_grey", "Text_Up_HPIcon",
		"Shot_Spark_Red_star_med", "Cloud_Burst", "Text_Rolling", "Shot_Spark_Blue_star_med", "Shot_Spark_Yellow_star_med",
		"Shot_Spark_Yellow_ball", "Shot_Spark_Yellow_ball_med", "Breaking_Trash", "Glass_Break_medium"
	};

	/// <summary>
	/// Only registers builders; no prefab is built here, because every builder runs inside the
	/// deferred lambda that Register wraps it in.
	/// </summary>
	public static void RegisterAll() {
		Register("Rewired Input Manager", InputManager);
		Register("tk2dGlobalFaderCamera", GlobalFader);
		Register("PlayersManager", PlayersManager);
		Register("Shop", Shop);
		Register("PauseMenu", PauseMenu);
		Register("HUD", HUD);
		Register("BGManager", go => go.AddComponent<BGManager>());
		Register("Controller Glyphs", ControllerGlyphs);
		foreach (string bg in Backgrounds) Register(bg, Background);
		// Since C# 5 the foreach variable is new on each pass, so each lambda keeps its own fx
		// name instead of all of them seeing the last one.
		foreach (string fx in FX) Register(fx, go => Effect(go, fx));
		// The three loot kinds share one builder and differ only in component type and item type:
		// Gem for credit points, plain BaseItem for the other two.
		Register("Loot_Gem", go => Loot<Gem>(go, BaseItem.eItemType.CREDIT_POINTS));
		Register("Loot_PowerOrb", go => Loot<BaseItem>(go, BaseItem.eItemType.HP_RESTORE));
		Register("Loot_MineAmmo", go => Loot<BaseItem>(go, BaseItem.eItemType.MINE_AMMO));
		HostBuilders.RegisterPrefabs();
	}

	// ---- Input: GameInputManager on the Rewired input manager ----
	static void InputManager(GameObject go) {
		GameInputManager gim = go.AddComponent<GameInputManager>();
		gim.buttonRepeatDelay = 0.4f;
		gim.buttonRepeatRate = 0.1f;
		// The gameplay buttons that may not share a key or button: a new mapping replaces the old one.
		GameInputManager.eButtonType[] buttons = {
			GameInputManager.eButtonType.UP, GameInputManager.eButtonType.DOWN, GameInputManager.eButtonType.LEFT, GameInputManager.eButtonType.RIGHT,
			GameInputManager.eButtonType.JUMP, GameInputManager.eButtonType.JETPACK, GameInputManager.eButtonType.FIRE1, GameInputManager.eButtonType.FIRE2,
			GameInputManager.eButtonType.ACTION, GameInputManager.eButtonType.MAP, GameInputManager.eButtonType.PAUSE
		};
		// Each of the 11 buttons gets the other 10 as conflicts. For i = 0 the copy drops UP at
		// index 0, leaving DOWN through PAUSE.
		gim.buttonsConflicts = new GameInputManager.GameButtonConflictsData[buttons.Length];
		for (int i = 0; i < buttons.Length; i++) {
			// A fresh copy is made on every pass, so RemoveAt(i) never touches the shared array or
			// an earlier entry.
			List<GameInputManager.eButtonType> others = new List<GameInputManager.eButtonType>(buttons);
			others.RemoveAt(i);
			gim.buttonsConflicts[i] = new GameInputManager.GameButtonConflictsData { button = buttons[i], conflicts = others.ToArray() };
		}
	}

	// ---- The global fader: a black sprite in front of everything ----
	static void GlobalFader(GameObject go) {
		go.transform.position = new Vector3(-200f, -200f, 0f);   // away from the maps, as the HUD (its camera's view: Renderer.isVisible)
		go.AddComponent<tk2dCamera>();
		GlobalFader f = go.AddComponent<GlobalFader>();
		// The sprite starts fully transparent and inactive. GlobalFader reaches it only through
		// faderSpr, which is assigned below.
		tk2dSprite spr = Build.Sprite(go, "FaderSprite", "Fader_Black", 0f, 0f, 1f);
		spr.color = Color.clear;
		spr.gameObject.SetActive(false);
		f.faderSpr = spr;
		// Goes from 0 up to 1 at the halfway point and back to 0 at the end, so a full auto fade
		// ends where it started.
		f.autoFadeInOutCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
	}

	// ---- Players: PlayersManager, the player and its two characters (Willy and Bat-Willy, inactive) ----
	static void PlayersManager(GameObject go) {
		PlayersManager pm = go.AddComponent<PlayersManager>();
		GameObject playerGO = Build.Child(go, "Player1");
		Player player = playerGO.AddComponent<Player>();
		player.playerId = Global.ePlayerId.PLAYER1;
		player.combosTimeout = 2f;
		player.comboExpFactor = 1f;
		// Only one player exists. PLAYER1 must match the playerId that the HUD's PlayerDisplay is
		// given.
		pm.players = new Player[] { player };
		// Willy comes first and BatWilly second, each built by the Character method below.
		pm.charactersGO = new GameObject[] {
			Character(go, "Willy", global::Character.eCharacterSkin.WILLY),
			Character(go, "BatWilly", global::Character.eCharacterSkin.BAT_WILLY)
		};
	}

	/// <summary>
	/// Builds one character under the PlayersManager object and returns it inactive. Inside this
	/// class the bare name Character in an expression finds this method, so the enum is reached
	/// through global::. In type positions, such as the parameter type, the local c and the
	/// AddComponent type argument, the name resolves to the class.
	/// </summary>
	static GameObject Character(GameObject parent, string name, Character.eCharacterSkin skin) {
		GameObject go = Build.Child(parent, name, -10f, -10f, -0.1f);
		// ContactDamage, Dialog and MapTransitPoint know the character by a tag that starts with "Character";
		// enemies look for it on the layer "CharacterBody".
		go.tag = "CharacterBody";
		go.layer = LayerMask.NameToLayer("CharacterBody");

		// Mass, gravity and forces (guessed) such that the fluids' up forces of TileMapManager (150 water,
		// 180 acid, 300 lava) float the character to the surface, the jetpack lifts it and a jump clears ~2 m.
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.mass = 5f;
		// Kept equal to the gravityScale in movementBaseValues set further down.
		rb.gravityScale = 2.5f;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		BoxCollider2D stand = go.AddComponent<BoxCollider2D>();
		stand.size = new Vector2(0.3f, 0.7f);
		// Only the standing collider is enabled at first. Both are handed to Character as
		// standBodyCollider and crouchBodyCollider.
		BoxCollider2D crouch = go.AddComponent<BoxCollider2D>();
		crouch.size = new Vector2(0.3f, 0.45f);
		crouch.enabled = false;

		GameObject body = Build.Child(go, "Body");
		Build.SpriteOn(body, skin == global::Character.eCharacterSkin.WILLY ? "Willy_Idle" : "BatWilly_Idle");
		// The body's clips that Character.SetCurrentAnimation plays (looping), plain, with a weapon and carrying.
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
		// 8 actions times 3 variants gives 24 names. Stand_Back_Weapon is skipped, so 23 clips
		// such as "Walk_Carry" are made, all with the same 10f, 4, true arguments.
		foreach (string action in new[] { "Stand", "Walk", "Jump", "Fly", "Crouch", "Fall", "Stand_Front", "Stand_Back" })
			foreach (string variant in new[] { "", "_Weapon", "_Carry" })
				if (action != "Stand_Back" || variant != "_Weapon") clips.Add(Tk2dAssets.Clip(action + variant, 10f, 4, true));
		Tk2dAssets.AddAnimator(body, clips.ToArray());
		// HandAttach is a child of Body, not of the character root, so it follows the body's
		// transform.
		Build.Child(body, "HandAttach", 0.15f, -0.05f, -0.01f);

		GameObject jetGO = Build.Child(go, "Jetpack", -0.1f, 0f, 0.01f);
		JetpackController jet = jetGO.AddComponent<JetpackController>();
		jet.jetpackVolume = 0.6f;
		jet.jetpackForce = 160f;
		jet.jetpackStartExtraForce = 60f;
		jet.cooldownTime = 0.3f;
		jet.reloadSpeed = 1f;
		jet.myAudioSource = jetGO.AddComponent<AudioSource>();
		// fluidChecker is left empty here and set only after FluidCheckerPlayer has been added,
		// further down.
		Wire.Fields(jet);

		GameObject carrierGO = Build.Child(go, "ItemCarrier", 0f, 0.5f, -0.02f);
		ItemCarrier carrier = carrierGO.AddComponent<ItemCarrier>();

		GameObject iconGO = Build.Child(go, "SpecialActionIcon", 0f, 0.7f, -0.05f);
		tk2dSprite icon = Build.SpriteOn(iconGO, "SpecialAction_Icon");

		GameObject magnet = Build.Child(go, "GemsMagnet");
		magnet.tag = "Magnet";   // BaseItem.OnTriggerStay2D pulls loot toward a collider so tagged
		magnet.layer = go.layer; // with the body: the character's own shots pass through it
		magnet.AddComponent<CircleCollider2D>().isTrigger = true;
		// Starts inactive. GearsManager receives this object as magnetGO.
		magnet.SetActive(false);
		GameObject shieldGO = Build.Child(go, "Shield", 0f, 0f, -0.03f);
		CharacterShield shield = shieldGO.AddComponent<CharacterShield>();
		shield.mySpr = Build.SpriteOn(shieldGO, "Shield");
		// Read after SpriteOn, because the renderer has to exist before GetComponent can find it.
		// The same order applies to the icon and the radar arrows.
		shield.myRenderer = shieldGO.GetComponent<Renderer>();
		shield.myAudioSource = shieldGO.AddComponent<AudioSource>();
		Wire.Fields(shield);

		Character c = go.AddComponent<Character>();
		c.characterSkin = skin;
		// The NPC is built under the parent rather than under the character and is named after it,
		// for example "Willy_NPC". It uses the same idle sprite choice as the body.
		c.myNpc = MenuScenes.CharacterNpc(parent, name + "_NPC", skin == global::Character.eCharacterSkin.WILLY ? "Willy_Idle" : "BatWilly_Idle");
		c.movementBaseValues = new Character.CharMovementValues { speedXLimit = 3.5f, gravityScale = 2.5f, groundMoveForce = 200f, airMoveForce = 100f, jumpMoveForce = 80f };
		c.groundDrag = 8f;
		c.airDrag = 2f;
		c.standBodyCollider = stand;
		c.crouchBodyCollider = crouch;
		c.itemCarrier = carrier;
		c.myAudioSource = go.AddComponent<AudioSource>();
		c.footstepAudioSource = go.AddComponent<AudioSource>();
		c.soundHit = Build.Clip("Willy_Hit");
		c.soundDeath = Build.Clip("Willy_Death", 1f);
		c.soundJump = Build.Clip("Willy_Jump");
		c.soundSplashIn = Build.Clip("Splash_In");
		c.soundSplashOut = Build.Clip("Splash_Out");
		c.soundGroundStep = Build.Clip("Ground_Step", 0.2f);
		c.soundTeleport = Build.Clip("Teleport", 1f);
		// The body that flies off when the character dies (Character_Death: a jump, a spin, growing, gone once off
		// screen).
		c.deathObject = Build.Asset("Character_Death", d => {
			Build.SpriteOn(d, "Willy_Death");
			d.AddComponent<Rigidbody2D>().gravityScale = 2f;
			Character_Death death = d.AddComponent<Character_Death>();
			death.jumpForce = new Vector2(0f, 6f);
			death.scaleSpeed = 0.5f;
			death.maxTorque = 5f;
		});
		// No builder is passed, so this code adds nothing to CameraLocator.
		c.cameraLocator = Build.Asset("CameraLocator", null);

		JumpController jump = go.AddComponent<JumpController>();
		jump.jumpForce = 40f;
		jump.maxJumpTime = 0.25f;
		jump.maxReleaseTime = 0.1f;

		WeaponsManager wm = go.AddComponent<WeaponsManager>();
		wm.character = c;
		wm.characterRigidbody = rb;

		GearsManager gm = go.AddComponent<GearsManager>();
		gm.character = c;
		gm.magnetGO = magnet;
		gm.shieldObj = shield;

		GroundChecker ground = go.AddComponent<GroundChecker>();
		ground.isCharacter = true;
		// The standing box is 0.7 tall with no offset, so its bottom sits at -0.35. A checker
		// centred at -0.36 and 0.04 tall spans -0.38 to -0.34 and straddles the feet. The
		// properties point at -0.4 lies 0.05 below them.
		ground.checkerOffset = new Vector2(0f, -0.36f);
		ground.checkerSize = new Vector2(0.26f, 0.04f);
		ground.groundPropertiesDetectPoint = new Vector2(0f, -0.4f);

		FluidCheckerPlayer fluid = go.AddComponent<FluidCheckerPlayer>();
		// Sits 0.1 above the character's centre, inside the standing box, which reaches up to
		// +0.35.
		fluid.fluidDetectPoint = new Vector2(0f, 0.1f);
		fluid.damageRate = 0.5f;
		fluid.autoApplyDamage = true;
		// The jetpack and the character share this one fluid checker.
		jet.fluidChecker = fluid;

		SpecialActionsManager sam = go.AddComponent<SpecialActionsManager>();
		sam.specialActionIconSpr = icon;
		sam.iconRenderer = iconGO.GetComponent<Renderer>();
		sam.itemCarrier = carrier;

		// ALLOW is set on the HitInterface that Build.Hit returns for the character.
		Build.Hit(go).enemyDamageManagement = HitInterface.eDamageManagement.ALLOW;

		go.AddComponent<DraggablePlayer>();

		// Returned inactive. PlayersManager holds it in charactersGO.
		go.SetActive(false);
		return go;
	}

	// ---- The shop (hidden until a shop machine opens it) ----
	static void Shop(GameObject go) {
		ShopManager shop = go.AddComponent<ShopManager>();
		GameObject focusGO = Build.Child(go, "FocusManager");
		UIFocusManager focus = focusGO.AddComponent<UIFocusManager>();
		focus.autoScrollWeapons = Build.Child(go, "AutoScrollWeapons").AddComponent<UIAutoScroll>();
		// Both scrollers use ShopManager.SLOT_HEIGHT, so each scroll step lines up with one shop
		// slot.
		focus.autoScrollWeapons.slotHeight = ShopManager.SLOT_HEIGHT;
		focus.autoScrollGear = Build.Child(go, "AutoScrollGear").AddComponent<UIAutoScroll>();
		focus.autoScrollGear.slotHeight = ShopManager.SLOT_HEIGHT;
		shop.focusManager = focus;
		shop.shopStatesManager = go.AddComponent<ShopStatesManager>();
		shop.upgradeSound = Build.Clip("Shop_Upgrade");
		shop.failedSound = Build.Clip("Shop_Failed");

		GameObject title = Build.Child(go, "CrushNGoTitle", 0f, 3f);
		Build.SpriteOn(title, "CrushNGo/0");
		CrushNGoTitle crush = title.AddComponent<CrushNGoTitle>();
		crush.sprAnim = Build.Animator(title, ("CrushNGo_start", 8, 10f, false), ("CrushNGo_stay", 6, 10f, false));
		shop.crushNGoTitle = crush;

		shop.selectSlotMessage = Build.Text(go, "SelectSlotMessage", "SELECT WEAPON\nTO EQUIP").gameObject;
		// Hidden until the shop shows it; the GameObject is kept rather than the text mesh.
		shop.selectSlotMessage.SetActive(false);
		shop.txtCash = Build.Text(go, "TxtCash", "0", 2f, 3f);
		shop.txtTechInfo = Build.Text(go, "TxtTechInfo", "", 2f, -2f);
		// The help text is not stored on the shop. Only the translator below refers to it.
		tk2dTextMesh help = Build.Text(go, "TxtHelp", "USE 'BACK'\nBUTTON\nTO EXIT", -2f, -3f);
		GameObject popup = Build.Child(go, "NoCreditPopup", 0f, 0f, -1f);
		Build.Text(popup, "Text", "NO CREDIT");
		// The "NO CREDIT" text is a child of the popup, so hiding the popup hides the text too.
		shop.noCreditPopup = popup.AddComponent<PopUpMessage>();

		shop.weaponScrollArea = Build.Child(go, "WeaponScrollArea", -2f, 1f).AddComponent<tk2dUIScrollableArea>();
		shop.gearScrollArea = Build.Child(go, "GearScrollArea", 2f, 1f).AddComponent<tk2dUIScrollableArea>();
		// Called only after weaponScrollArea and gearScrollArea are both set on shop.
		World.ShopSlots(shop);   // the slots per weapon and gear type, the equipped slots, the tutorial (World.cs)
		// Each pair links a text mesh to its source string, which repeats the text it was created
		// with.
		shop.myTranslator = Build.Translator(go, (help, "USE 'BACK'\nBUTTON\nTO EXIT"), (shop.selectSlotMessage.GetComponent<tk2dTextMesh>(), "SELECT WEAPON\nTO EQUIP"));
	}

	// ---- The pause menu (the pause and game-over screens and the options screens) ----
	static void PauseMenu(GameObject go) {
		PauseMenuManager pm = go.AddComponent<PauseMenuManager>();
		pm.focusManager = Menus.FocusManager(go);
		const float gap = 20f;
		// The seven screens sit side by side at x = 0, 20, 40 … 120 and y = -50. Their order here
		// fixes each screen's index in menuScreens.
		pm.menuScreens = new MenuScreen[] {
			Menus.Pause(go, 0f, -50f),
			Menus.GameOver(go, gap, -50f),
			Menus.OptionsGame(go, 2 * gap, -50f),
			Menus.OptionsKeyboard(go, 3 * gap, -50f),
			Menus.OptionsGamepad(go, 4 * gap, -50f),
			Menus.OptionsVideo(go, 5 * gap, -50f),
			Menus.OptionsCalibration(go, 6 * gap, -50f)
		};
		pm.translators = new Translator[] { Menus.Translator(go) };
	}

	// ---- The HUD camera and its displays ----
	// It lies away from the maps (its camera would make the maps' objects there count as seen: Renderer.isVisible).
	public static readonly Vector3 HUDPosition = new Vector3(200f, -200f, 0f);

	static void HUD(GameObject go) {
		// (200, -200) keeps the HUD apart from the fader at (-200, -200), so the two cameras do
		// not overlap.
		go.transform.position = HUDPosition;
		go.AddComponent<tk2dCamera>();
		HUDManager hud = go.AddComponent<HUDManager>();

		GameObject pdGO = Build.Child(go, "PlayerDisplay", -5f, 3f, 1f);
		PlayerDisplay pd = pdGO.AddComponent<PlayerDisplay>();
		pd.playerId = Global.ePlayerId.PLAYER1;
		// Four bars share the HUD_Bar sprite and differ only in their y offset within
		// PlayerDisplay.
		pd.hpBar = Build.Sprite(pdGO, "HPBar", "HUD_Bar", 1f, 0f);
		pd.jetBar = Build.Sprite(pdGO, "JetBar", "HUD_Bar", 1f, -0.2f);
		pd.shieldBar = Build.Sprite(pdGO, "ShieldBar", "HUD_Bar", 1f, 0.1f);
		pd.expBar = Build.Sprite(pdGO, "ExpBar", "HUD_Bar", 1f, -0.4f);
		pd.lvlMaxTag = Build.Sprite(pdGO, "LvlMaxTag", "HUD_LvlMax", 0f, -0.4f);
		pd.txtCreditVal = Build.Text(pdGO, "TxtCreditVal", "0", 3f, 0f);
		pd.txtLevel = Build.Text(pdGO, "TxtLevel", "1", 0f, 0f);
		pd.txtHpValue = Build.Text(pdGO, "TxtHpValue", "", 2f, 0f);
		pd.newItemNotifier = Build.Sprite(pdGO, "NewItemNotifier", "HUD_NewItem", 4f, 0f).gameObject;
		pd.minesAmmoDisplay = Build.Child(pdGO, "MinesAmmoDisplay", 0f, -0.7f);
		pd.minesAmmoText = Build.Text(pd.minesAmmoDisplay, "Text", "0");
		Wire.Fields(pd);
		hud.playerDisplay = pd;

		GameObject comboGO = Build.Child(go, "ComboDisplay", 4f, 3f, 1f);
		ComboDisplay combo = comboGO.AddComponent<ComboDisplay>();
		combo.txtCombo = Build.Text(comboGO, "TxtCombo", "COMBO");
		combo.txtComboLevel = Build.Text(comboGO, "TxtComboLevel", "", 0f, -0.3f);
		combo.txtExpValue = Build.Text(comboGO, "TxtExpValue", "", 0f, -0.6f);
		// A new Gradient holds only its default keys.
		combo.txtGradient = new Gradient();
		combo.resultsSound = Build.Clip("Combo_Results");
		combo.myComboLevelAnim = Build.Animation(combo.txtComboLevel.gameObject, ("ComboLevel_Up", 0.3f));
		hud.comboDisplay = combo;

		GameObject dwGO = Build.Child(go, "DialogWindow", 0f, -2.5f, 1f);
		DialogWindow dw = dwGO.AddComponent<DialogWindow>();
		dw.textMesh = Build.Text(dwGO, "Text", "", -1f, 0.3f);
		dw.avatar = Build.Sprite(dwGO, "Avatar", "Avatar_Willy", -4f, 0f);
		GameObject bgGO = Build.Child(dwGO, "Background", 0f, 0f, 0.1f);
		// The sliced sprite has its MeshRenderer added explicitly. The same is done for the boss
		// HP bar.
		dw.background = bgGO.AddComponent<tk2dSlicedSprite>();
		bgGO.AddComponent<MeshRenderer>();
		GameObject cursorHolder = Build.Child(dwGO, "CursorHolder", 4f, -0.5f);
		dw.cursor = Build.Sprite(cursorHolder, "Cursor", "Dialog_Cursor").gameObject;
		dw.txtPressKey = Build.Text(cursorHolder, "TxtPressKey", "", -0.8f, 0f);
		hud.dialogWindow = dw;

		GameObject bossGO = Build.Child(go, "BossDisplay", 0f, -3.2f, 1f);
		BossDisplay boss = bossGO.AddComponent<BossDisplay>();
		GameObject hpGO = Build.Child(bossGO, "HPBar");
		boss.hpBar = hpGO.AddComponent<tk2dSlicedSprite>();
		hpGO.AddComponent<MeshRenderer>();
		// The boss label is created but not stored on BossDisplay.
		Build.Text(bossGO, "Text", "", 0f, 0.3f);

		GameObject msgGO = Build.Child(go, "MessageSlide", 0f, 2f, 1f);
		MessageSlide msg = msgGO.AddComponent<MessageSlide>();
		msg.textMesh = msgGO.AddComponent<tk2dTextMesh>();
		msg.myRenderer = msgGO.AddComponent<MeshRenderer>();
		// The slide starts with its renderer off.
		msg.myRenderer.enabled = false;

		GameObject achGO = Build.Child(go, "AchievementDisplay", 0f, -4f, 1f);
		AchievementDisplay ach = achGO.AddComponent<AchievementDisplay>();
		GameObject content = Build.Child(achGO, "Content");
		ach.contentTrf = content.transform;
		ach.achText = Build.Text(content, "TxtAchievement", "ACHIEVEMENT UNLOCKED!");
		ach.iconSpr = Build.Sprite(content, "Icon", "", -2f, 0f);
		ach.hidePos = Build.Child(achGO, "HidePos", 0f, -1f).transform;
		// HidePos is 1.5 units below VisiblePos. The content moves between them over animTime and
		// stays shown for holdTime.
		ach.visiblePos = Build.Child(achGO, "VisiblePos", 0f, 0.5f).transform;
		ach.animTime = 0.3f;
		ach.holdTime = 3f;

		GameObject chronoGO = Build.Child(go, "Chrono", 0f, 3.3f, 1f);
		Chrono chrono = chronoGO.AddComponent<Chrono>();
		chrono.txtTime = Build.Text(chronoGO, "TxtTime", "00:00");

		GameObject radarGO = Build.Child(go, "ScreenRadar", 0f, 0f, 1f);
		ScreenRadar radar = radarGO.AddComponent<ScreenRadar>();
		// The three templates come back from RadarArrow already inactive.
		radar.radarActive = true;
		radar.itemArrowTemplate = RadarArrow(radarGO, "ItemArrow");
		radar.recyclerArrowTemplate = RadarArrow(radarGO, "RecyclerArrow");
		radar.questAdvArrowTemplate = RadarArrow(radarGO, "QuestAdvisorArrow");
		Hud.ScreenLimits(go);

		// These HUDManager fields are set by reflection. A renamed field throws
		// MissingFieldException while the prefab is built, instead of leaving the field null.
		SetPrivate(hud, "bossDisplay", boss);
		SetPrivate(hud, "messageSlide", msg);
		SetPrivate(hud, "achievementDisplay", ach);
		SetPrivate(hud, "chrono", chrono);
		SetPrivate(hud, "screenRadar", radar);
		// An empty array, not null, so the HUD gets no translators of its own.
		SetPrivate(hud, "translators", new Translator[0]);
	}

	static GameObject RadarArrow(GameObject radar, string name) {
		GameObject go = Build.Child(radar, name);
		RadarArrow arrow = go.AddComponent<RadarArrow>();
		arrow.mySprite = Build.SpriteOn(go, "Radar_" + name);
		arrow.myRenderer = go.GetComponent<Renderer>();
		// Its entering (1 s): it fades in, grows to full length and slides from the carried item to the screen's edge.
		arrow.fadeGradient = new Gradient();
		// The colour stays white throughout. With the default blend mode, alpha rises linearly
		// from 0 to 1 over the first 0.3 (about 0.5 at 0.15) and holds at 1 after the last key.
		arrow.fadeGradient.SetKeys(new[] { new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } },
			new[] { new GradientAlphaKey { alpha = 0f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 0.3f } });
		// Length grows from 0.2 to full by 0.3, in step with the fade-in.
		arrow.scaleCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.3f, 1f));
		arrow.positionCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Looks up public or non-public instance fields on the runtime type. Private fields declared
	/// on a base class are not found and raise the exception.
	/// </summary>
	static void SetPrivate(object target, string field, object value) {
		System.Reflection.FieldInfo f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
		if (f == null) throw new MissingFieldException(target.GetType().Name, field);
		f.SetValue(target, value);
	}

	// ---- Backgrounds (BGManager keeps one of each, showing the level's) ----
	static void Background(GameObject go) {
		// The sprite has the same name as the asset, for example BG_RedSky, so each background
		// entry needs a sprite of that name.
		Build.SpriteOn(go, go.name);
		MapScripts.Sky(go);   // its blinking and falling stars (host/MapScripts.cs)
	}

	// ---- The controller glyphs: the keyboard keys and the stand-in's gamepad ----
	static void ControllerGlyphs(GameObject go) {
		ControllerGlyphs g = go.AddComponent<ControllerGlyphs>();
		string[] buttons = { "A", "B", "X", "Y", "LB", "RB", "Back", "Start", "LS", "RS", "DPad Up", "DPad Down", "DPad Left", "DPad Right" };
		ControllerGlyphs.GlyphInfo[] glyphs = new ControllerGlyphs.GlyphInfo[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
			glyphs[i] = new ControllerGlyphs.GlyphInfo { name = buttons[i], elementId = i + 6, spriteName = "Glyph_Pad_" + buttons[i].Replace(" ", "") };
		// A single controller entry holds all 14 glyphs.
		g.controllers = new ControllerGlyphs.ControllerEntry[] {
			new ControllerGlyphs.ControllerEntry { name = "Gamepad", guidStr = Rewired.DeviceInput.DefaultJoystickGuid, glyphs = glyphs }
		};
		List<ControllerGlyphs.KeyEntry> keys = new List<ControllerGlyphs.KeyEntry>();
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape,
				KeyCode.Space, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.E, KeyCode.M })
			keys.Add(new ControllerGlyphs.KeyEntry { name = k.ToString(), keyCode = k, spriteName = "Glyph_Key_" + k });
		g.keys = keys.ToArray();
	}

	// ---- FX: a particle burst that removes itself when it has played (the special ones with their script) ----
	static void Effect(GameObject go, string name) {
		// Five names get their own script. Every other FX name falls to a generic particle burst,
		// so a new entry in FX works without a case here.
		switch (name) {
			case "Text_Up": TextFX<TextUp>(go); break;
			case "Text_Up_Parab": TextFX<TextUpParab>(go); break;
			// Of the three text effects, only TextUp_HPIcon goes through Wire.Fields.
			case "Text_Up_HPIcon": Wire.Fields(TextFX<TextUp_HPIcon>(go)); break;
			case "Text_Rolling": {
				TextRolling c = TextFX<TextRolling>(go);
				Build.Animation(go, ("Anim_RollingText", 2f));   // the clip that TextRolling plays
				Wire.Fields(c);
				break;
			}
			case "LaserBeam":
				Build.SpriteOn(go, "LaserBeam");
				Build.Sprite(go, "ImpactSpr", "LaserBeam_Impact");
				Wire.Fields(go.AddComponent<LaserBeam>());
				break;
			default:
				ParticleSystem ps = Build.Particles(go, 1f);
				go.AddComponent<ParticleFX>().myParticles = ps;
				// The one-second lifetime matches the 1f passed to Build.Particles.
				go.AddComponent<FXLifetime>().seconds = 1f;
				break;
		}
	}

	// A text FX: its script with the text mesh (its field txtMesh) that it writes.
	static T TextFX<T>(GameObject go) where T : Component {
		tk2dTextMesh tm = go.AddComponent<tk2dTextMesh>();
		go.AddComponent<MeshRenderer>();
		T c = go.AddComponent<T>();
		// GetField finds only a public instance field named txtMesh. If T lacks one it returns
		// null, and SetValue then throws NullReferenceException.
		typeof(T).GetField("txtMesh").SetValue(c, tm);
		return c;
	}

	// ---- Loot that LootManager drops ----
	static void Loot<T>(GameObject go, BaseItem.eItemType itemType) where T : BaseItem {
		// The sprite uses the asset name, such as Loot_Gem. The collect clip is that name plus
		// "_Collect".
		Build.SpriteOn(go, go.name);
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// The solid circle on the root collides with the world. Pickup uses the separate trigger
		// on the PickTrigger child.
		go.AddComponent<CircleCollider2D>().radius = 0.15f;
		GameObject trigger = Build.Child(go, "PickTrigger");
		trigger.AddComponent<CircleCollider2D>().isTrigger = true;
		T item = go.AddComponent<T>();
		item.mySprite = go.GetComponent<tk2dSprite>();
		item.myRenderer = go.GetComponent<Renderer>();
		item.myRigidbody = rb;
		item.showDropAnimation = true;
		item.useMagnet = true;
		item.lifeTime = 10f;
		item.collectSound = Build.Clip(go.name + "_Collect");
		// MINE_AMMO carries 1. CREDIT_POINTS and HP_RESTORE both carry 10.
		item.itemInfo = new BaseItem.ItemInfo { itemType = itemType, intValue = itemType == BaseItem.eItemType.MINE_AMMO ? 1 : 10, floatValue = 0f };
		// Only HP_RESTORE has a message key; the other loot gets an empty string.
		item.collectTextMsg = itemType == BaseItem.eItemType.HP_RESTORE ? "ITEM_MSG_HP_RESTORE" : "";   // the text that rises when picked
		Wire.Fields(item);
	}
}
