// The menu screens as the main menu scene and the PauseMenu prefab held them: each MenuScreen with its options
// (MenuUIItem on a tk2dUIItem, a "FocusGraphic" sprite and a "Text"), in the order and with the children, names
// and fields that the screens' scripts read; focus navigation between the options; the main menu's background.
// Each fixed label is kept with its Langs key for the Translator of the scene or prefab being built (Translator()).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares one static list of labels across every screen builder, so the order matters: build all
/// the screens of a scene or prefab first, then call Translator() once on it before building the
/// next one's screens.
/// </summary>
public static class Menus {
	/// <summary>
	/// Each option gets this colour as its noFocusColor: white at 35% alpha.
	/// </summary>
	public static readonly Color NoFocusColor = new Color(1f, 1f, 1f, 0.35f);
	/// <summary>
	/// The vertical step between stacked rows, used by ColumnOf and by the language check boxes (y
	/// 1.5, 1.0, 0.5, 0.0).
	/// </summary>
	const float Row = 0.5f;

	// The languages' names, each in its own language (the same in every dictionary: no key).
	static readonly string[] LanguageNames = { "ENGLISH", "ESPAÑOL", "FRANÇAIS", "DEUTSCH" };

	// ---- Fixed labels ----

	// The fixed labels built since the last Translator(), each with its Langs key: MENU_ and the label ("FIRE 1" ->
	// MENU_FIRE_1), save YES and NO, which the screens' code translates under their own keys.
	static readonly List<(tk2dTextMesh text, string key)> labels = new List<(tk2dTextMesh, string)>();

	/// <summary>
	/// Builds the text and records it for translation. Only spaces are replaced in the key, so
	/// "LOAD SAVED GAME" gives MENU_LOAD_SAVED_GAME and "YES" keeps the key YES.
	/// </summary>
	static tk2dTextMesh Label(GameObject parent, string name, string label, float x = 0f, float y = 0f) {
		tk2dTextMesh text = Build.Text(parent, name, label, x, y);
		labels.Add((text, label == "YES" || label == "NO" ? label : "MENU_" + label.Replace(' ', '_')));
		return text;
	}

	// The Translator of the scene or prefab (on `go`) over the fixed labels of the screens built for it.
	public static Translator Translator(GameObject go) {
		// Copies the recorded labels into the Translator, then empties the list so the next scene
		// or prefab starts with none; a second call with nothing built in between gets an empty
		// array.
		Translator t = Build.Translator(go, labels.ToArray());
		labels.Clear();
		return t;
	}

	// ---- Options ----

	public static T Option<T>(GameObject screen, string name, int index, string label, float x, float y,
			MenuUIItem.eMenuUIItemType type = MenuUIItem.eMenuUIItemType.MENU_OPTION) where T : MenuUIItem {
		// Builds the option as a child of the screen: a tk2dUIItem, a "FocusGraphic" sprite and a
		// "Text". The component of type T is added last and then wired to the first two.
		GameObject go = Build.Child(screen, name, x, y);
		tk2dUIItem ui = go.AddComponent<tk2dUIItem>();
		tk2dSprite focus = Build.Sprite(go, "FocusGraphic", "Menu_OptionFocus");
		// These labels are not added to `labels`, so the Translator never rewrites them. Empty and
		// "..." texts are filled at run time, and language names read the same in every language.
		if (label == "" || label == "..." || Array.IndexOf(LanguageNames, label) >= 0) Build.Text(go, "Text", label);   // written by the screen
		else Label(go, "Text", label);
		T item = go.AddComponent<T>();
		item.tkUIItem = ui;
		item.focusSpr = focus;
		item.noFocusColor = NoFocusColor;
		// Only TAB_CONTROL items get sendFocusMessage; every item starts enabled and keeps the
		// index it was given.
		item.menuUIItemInfo = new MenuUIItem.MenuUIItemInfo {
			type = type,
			index = index,
			isUIEnabled = true,
			sendFocusMessage = type == MenuUIItem.eMenuUIItemType.TAB_CONTROL
		};
		// The new NavigationInfo links to nothing in any direction; Column, Line, Tabs and
		// TabsAndColumn fill it in later.
		item.navigationInfo = new MenuUIItem.NavigationInfo();
		return item;
	}

	/// <summary>
	/// The common case: a plain MenuUIItem.
	/// </summary>
	public static MenuUIItem Option(GameObject screen, string name, int index, string label, float x, float y,
			MenuUIItem.eMenuUIItemType type = MenuUIItem.eMenuUIItemType.MENU_OPTION) {
		return Option<MenuUIItem>(screen, name, index, label, x, y, type);
	}

	// Up/down between consecutive items.
	public static void Column(params MenuUIItem[] items) {
		// There is no wrap-around: the first item has no up link and the last has no down link.
		// Existing up/down links are overwritten and left/right ones are kept; an array of zero or
		// one item gets no links.
		for (int i = 0; i < items.Length; i++) {
			if (i > 0) items[i].navigationInfo.upItem = items[i - 1];
			if (i < items.Length - 1) items[i].navigationInfo.downItem = items[i + 1];
		}
	}

	// Options (name, label) one under another from y 0, up/down between them.
	static MenuUIItem[] ColumnOf(GameObject screen, params (string name, string label)[] rows) {
		MenuUIItem[] items = new MenuUIItem[rows.Length];
		// Each row's index is its position. Rows sit at y 0, -0.5, -1.0 and so on, for example the
		// title's EXIT at y -2.
		for (int i = 0; i < rows.Length; i++) items[i] = Option(screen, rows[i].name, i, rows[i].label, 0f, -Row * i);
		Column(items);
		return items;
	}

	// Left/right between consecutive items.
	public static void Line(params MenuUIItem[] items) {
		// Works like Column on the horizontal axis; up/down links are kept.
		for (int i = 0; i < items.Length; i++) {
			if (i > 0) items[i].navigationInfo.leftItem = items[i - 1];
			if (i < items.Length - 1) items[i].navigationInfo.rightItem = items[i + 1];
		}
	}

	/// <summary>
	/// The screen is a child of `parent` that carries the MenuScreen component of type T.
	/// </summary>
	static T Screen<T>(GameObject parent, string name, float x, float y) where T : MenuScreen {
		GameObject go = Build.Child(parent, name, x, y);
		return go.AddComponent<T>();
	}

	// The options tabs (GAME, CONTROLS, VIDEO, LANGUAGE), then the keyboard/gamepad sub-tabs when `subTabs`.
	static List<MenuUIItem> Tabs(GameObject screen, bool subTabs) {
		// The four tabs get indexes 0-3 and sit at y 3, x -3, -1, 1 and 3; any sub-tabs get
		// indexes 4 and 5.
		List<MenuUIItem> options = new List<MenuUIItem>();
		string[] names = { "TabGame", "TabControls", "TabVideo", "TabLanguage" };
		string[] labels = { "GAME", "CONTROLS", "VIDEO", "LANGUAGE" };
		for (int i = 0; i < 4; i++)
			options.Add(Option(screen, names[i], i, labels[i], -3f + 2f * i, 3f, MenuUIItem.eMenuUIItemType.TAB_CONTROL));
		Line(options.ToArray());
		if (subTabs) {
			options.Add(Option(screen, "TabKeyboard", 4, "KEYBOARD", -1f, 2.4f, MenuUIItem.eMenuUIItemType.TAB_CONTROL));
			options.Add(Option(screen, "TabGamepad", 5, "GAMEPAD", 1f, 2.4f, MenuUIItem.eMenuUIItemType.TAB_CONTROL));
			Line(options[4], options[5]);
			// With sub-tabs, down from any main tab goes to KEYBOARD, and up from either sub-tab
			// returns to CONTROLS (index 1). Without sub-tabs the tabs have no down link until
			// TabsAndColumn sets one.
			for (int i = 0; i < 4; i++) options[i].navigationInfo.downItem = options[4];
			options[4].navigationInfo.upItem = options[1];
			options[5].navigationInfo.upItem = options[1];
		}
		return options;
	}

	// Options (name, label, x, y) added to `options`, each with the next index.
	static void Add(List<MenuUIItem> options, GameObject screen, params (string name, string label, float x, float y)[] rows) {
		// Using options.Count as the index keeps indexes running on after the tabs, so in
		// Options_Game MUSIC VOLUME gets 4 and BACK gets 8.
		foreach (var r in rows) options.Add(Option(screen, r.name, options.Count, r.label, r.x, r.y));
	}

	// The screen's options: the tabs above, the rest in one column (the first option goes up to the tab `upTab`).
	static void TabsAndColumn(MenuScreen s, List<MenuUIItem> options, int upTab) {
		// The column starts just after the last tab: at 4 with the main tabs only, at 6 with the
		// sub-tabs. The list needs at least one option after the tabs, or column[0] fails.
		int firstOption = options.FindLastIndex(o => o.menuUIItemInfo.type == MenuUIItem.eMenuUIItemType.TAB_CONTROL) + 1;
		MenuUIItem[] column = options.GetRange(firstOption, options.Count - firstOption).ToArray();
		// Links follow list order, not position, so options placed on one row (DEFAULT, CALIBRATE,
		// BACK at y -2) are still chained up/down.
		Column(column);
		// upTab picks the tab that up leads to from the first option: 0 GAME, 2 VIDEO, 3 LANGUAGE,
		// 4 KEYBOARD or 5 GAMEPAD.
		column[0].navigationInfo.upItem = options[upTab];
		for (int i = 0; i < firstOption; i++)
			if (options[i].navigationInfo.downItem == null || i >= 4) options[i].navigationInfo.downItem = column[0];
		// The array order matches each option's menuUIItemInfo.index.
		s.options = options.ToArray();
	}

	// A text, hidden until the screen shows it.
	static GameObject Hidden(GameObject screen, string name, string text) {
		// The text goes through Label, so it is translated like the other fixed labels, even while
		// inactive.
		GameObject go = Label(screen, name, text).gameObject;
		go.SetActive(false);
		return go;
	}

	// ---- Screens ----

	public static ScreenTitle Title(GameObject menu, float x, float y) {
		ScreenTitle s = Screen<ScreenTitle>(menu, "Title", x, y);
		s.cutsceneTimeout = 30f;
		Build.Sprite(s.gameObject, "Logo", "Title_Logo", 0f, 2f);
		// Five options with indexes 0-4, from START GAME at y 0 down to EXIT at y -2.
		s.options = ColumnOf(s.gameObject, ("OptStartGame", "START GAME"), ("OptOptions", "OPTIONS"), ("OptAchievements", "ACHIEVEMENTS"),
			("OptCredits", "CREDITS"), ("OptExit", "EXIT"));
		return s;
	}

	public static ScreenGameSlots GameSlots(GameObject menu, float x, float y) {
		ScreenGameSlots s = Screen<ScreenGameSlots>(menu, "GameSlots", x, y);
		GameObject go = s.gameObject;
		s.myAnimation = Build.Animation(go, ("SlotsScreen_Cartridge1", 1f), ("SlotsScreen_Cartridge2", 1f), ("SlotsScreen_Cartridge3", 1f));
		// Slots hold indexes 0-2, BACK holds 3, and the confirm window's YES and NO hold 4 and 5.
		s.options = new MenuUIItem[6];
		s.slotRedRenderer = new Renderer[3];
		s.charSelectors = new CharacterSelector[3];
		s.miniAvatars = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) {
			// The slots sit at x -3, 0 and 3. Their empty label is filled from the save and is
			// never translated.
			MenuUIItem slot = Option(go, "Slot" + (i + 1), i, "", -3f + 3f * i, 0f);
			// The slot's info texts are children of the focus graphic, which Option created under
			// this name.
			GameObject graph = slot.transform.Find("FocusGraphic").gameObject;
			Build.Sprite(graph, "Icons", "SlotIcons").gameObject.SetActive(false);
			Build.Text(graph, "TxtLevel", "", 0f, 0.6f);
			Build.Text(graph, "TxtSector", "", 0f, 0.3f);
			Build.Text(graph, "TxtSaveTime", "", 0f, 0f);
			Build.Text(graph, "TxtPlayedTime", "", 0f, -0.3f);
			Label(graph, "TxtNewGame", "NEW GAME");
			// Both the slot icons and BAD FORMAT start hidden; only NEW GAME and the empty texts
			// are active at first.
			Label(graph, "TxtBadFormat", "BAD FORMAT").gameObject.SetActive(false);
			s.slotRedRenderer[i] = Build.Sprite(slot.gameObject, "SlotRed", "Slot_Red", 0f, 1f).GetComponent<Renderer>();
			s.miniAvatars[i] = Build.Sprite(slot.gameObject, "MiniAvatar", "Avatar_Willy", 0f, -1f);
			GameObject selGO = Build.Child(slot.gameObject, "CharacterSelector", 0f, -0.7f);
			CharacterSelector sel = selGO.AddComponent<CharacterSelector>();
			sel.avatarSpr = Build.Sprite(selGO, "Avatar", "Avatar_Willy");
			// The character selector starts inactive, with Willy's avatar as its sprite.
			selGO.SetActive(false);
			s.charSelectors[i] = sel;
			s.options[i] = slot;
		}
		s.options[3] = Option(go, "OptBack", 3, "BACK", 0f, -2.5f);

		GameObject confirm = Build.Child(go, "ConfirmWindow", 0f, 0f, -1f);
		Build.Text(confirm, "TxtConfirm", "");
		// YES and NO are recorded under their own keys, YES and NO, without the MENU_ prefix.
		s.options[4] = Option(confirm, "OptYES", 4, "YES", -1f, -1f);
		s.options[5] = Option(confirm, "OptNO", 5, "NO", 1f, -1f);
		// The window and its two options stay hidden until the screen shows them.
		confirm.SetActive(false);
		s.confirmWindow = confirm;

		// Slots left/right (up/down changes the character skin), BACK to the right of the last slot.
		Line(s.options[0], s.options[1], s.options[2], s.options[3]);
		// YES and NO link only to each other. No option on this screen gets an up or down link.
		Line(s.options[4], s.options[5]);
		s.closeCartridge = Build.Clip("Slots_CloseCartridge");
		s.insertCartridge = Build.Clip("Slots_InsertCartridge");
		s.charChangeSound = Build.Clip("Slots_CharChange");
		return s;
	}

	public static ScreenOptions_Game OptionsGame(GameObject menu, float x, float y) {
		ScreenOptions_Game s = Screen<ScreenOptions_Game>(menu, "Options_Game", x, y);
		GameObject go = s.gameObject;
		// The options come out in this order: 0-3 tabs, 4 music, 5 FX, 6 show damage, 7 vibration,
		// 8 back. The o[4] to o[7] lookups below depend on this.
		List<MenuUIItem> o = Tabs(go, false);
		Add(o, go, ("OptBGMVolume", "MUSIC VOLUME", 0f, 1.5f), ("OptFXVolume", "FX VOLUME", 0f, 1f), ("OptShowDamage", "SHOW DAMAGE", 0f, 0.5f),
			("OptVibration", "VIBRATION", 0f, 0f), ("OptBack", "BACK", 0f, -1f));
		TabsAndColumn(s, o, 0);
		s.bgmVolSprite = ClippedBar(o[4].gameObject, "BGMVolBar");
		s.fxVolSprite = ClippedBar(o[5].gameObject, "FXVolBar");
		// Value texts sit 2 to the right of their option's label and are written by the screen.
		s.txtShowDamageValue = Build.Text(o[6].gameObject, "TxtValue", "", 2f, 0f);
		s.txtVibrationValue = Build.Text(o[7].gameObject, "TxtValue", "", 2f, 0f);
		s.sampleTestFX = Build.Clip("Options_SampleFX");
		Build.Text(go, "TxtVersion", "", 3f, -3f);
		return s;
	}

	/// <summary>
	/// Builds a volume bar as a child 2 to the right of its option: a tk2dClippedSprite of
	/// Options_VolumeBar with its own MeshRenderer.
	/// </summary>
	static tk2dClippedSprite ClippedBar(GameObject parent, string name) {
		GameObject go = Build.Child(parent, name, 2f, 0f);
		tk2dClippedSprite spr = go.AddComponent<tk2dClippedSprite>();
		spr.SetSprite("Options_VolumeBar");
		go.AddComponent<MeshRenderer>();
		return spr;
	}

	public static ScreenOptions_Video OptionsVideo(GameObject menu, float x, float y) {
		ScreenOptions_Video s = Screen<ScreenOptions_Video>(menu, "Options_Video", x, y);
		GameObject go = s.gameObject;
		List<MenuUIItem> o = Tabs(go, false);
		// Screen mode, size and filter mode take indexes 4-6 and have empty labels filled at run
		// time; BACK is 7.
		Add(o, go, ("OptScreenMode", "", 0f, 1.5f), ("OptSize", "", 0f, 1f), ("OptFilterMode", "", 0f, 0.5f), ("OptBack", "BACK", 0f, -1f));
		TabsAndColumn(s, o, 2);
		s.sampleTestFX = Build.Clip("Options_SampleFX");
		return s;
	}

	public static ScreenOptions_Language OptionsLanguage(GameObject menu, float x, float y) {
		ScreenOptions_Language s = Screen<ScreenOptions_Language>(menu, "Options_Language", x, y);
		GameObject go = s.gameObject;
		List<MenuUIItem> o = Tabs(go, false);
		for (int i = 0; i < 4; i++) {
			// Check boxes get indexes 4-7, one Row apart from y 1.5. Their labels are language
			// names, so they are not translated. BACK follows with index 8.
			CheckBoxOption c = Option<CheckBoxOption>(go, "OptLanguage" + (i + 1), o.Count, LanguageNames[i], 0f, 1.5f - Row * i);
			c.checkSpr = Build.Sprite(c.gameObject, "CheckBox", "CheckBox_OFF", -1.5f, 0f);
			o.Add(c);
		}
		Add(o, go, ("OptBack", "BACK", 0f, -1f));
		TabsAndColumn(s, o, 3);
		s.sampleTestFX = Build.Clip("Options_SampleFX");
		return s;
	}

	// Keyboard (gamepad = false) or gamepad remapping: tabs, sub-tabs, the 11 actions, default, [calibrate,] back.
	static void RemapOptions(MenuScreen s, bool gamepad) {
		GameObject go = s.gameObject;
		// The tabs and the KEYBOARD/GAMEPAD sub-tabs take indexes 0-5, so the eleven actions get
		// 6-16. They sit at y 1.8 down to -1.2, in steps of 0.3.
		List<MenuUIItem> o = Tabs(go, true);
		string[] actions = { "UP", "DOWN", "LEFT", "RIGHT", "JUMP", "JETPACK", "FIRE 1", "FIRE 2", "ACTION", "MAP", "PAUSE" };
		for (int i = 0; i < actions.Length; i++) {
			MenuUIItem opt = Option(go, "OptAction" + (i + 1), o.Count, "...", 0f, 1.8f - 0.3f * i);
			// The "..." text is left to the screen, while the action's name is a separate child
			// that is translated, for example FIRE 1 under MENU_FIRE_1.
			Label(opt.gameObject, "Label", actions[i], -2f, 0f);
			o.Add(opt);
		}
		Add(o, go, ("OptDefault", "DEFAULT", -1f, -2f));
		// DEFAULT is 17. On the gamepad screen CALIBRATE is 18 and BACK is 19; on the keyboard
		// screen BACK is 18.
		if (gamepad) Add(o, go, ("OptCalibrate", "CALIBRATE", 0f, -2f));
		Add(o, go, ("OptBack", "BACK", 1f, -2f));
		// Up from the first action leads to the sub-tab of this screen: KEYBOARD (4) or GAMEPAD
		// (5).
		TabsAndColumn(s, o, gamepad ? 5 : 4);
	}

	public static ScreenOptions_Keyboard OptionsKeyboard(GameObject menu, float x, float y) {
		ScreenOptions_Keyboard s = Screen<ScreenOptions_Keyboard>(menu, "Options_Keyboard", x, y);
		RemapOptions(s, false);
		// Both messages are translated labels that start hidden.
		s.pressKeyMsg = Hidden(s.gameObject, "PressKeyMsg", "PRESS A KEY");
		s.alreadyUsedMsg = Hidden(s.gameObject, "AlreadyUsedMsg", "ALREADY USED");
		s.warningSignal = WarningSignal();
		return s;
	}

	public static ScreenOptions_Gamepad OptionsGamepad(GameObject menu, float x, float y) {
		ScreenOptions_Gamepad s = Screen<ScreenOptions_Gamepad>(menu, "Options_Gamepad", x, y);
		RemapOptions(s, true);
		s.pressButtonMsg = Hidden(s.gameObject, "PressButtonMsg", "PRESS A BUTTON");
		s.alreadyUsedMsg = Hidden(s.gameObject, "AlreadyUsedMsg", "ALREADY USED");
		s.warningSignal = WarningSignal();
		return s;
	}

	// The "!" sign that the remapping screens put beside an action without a key (a prefab): it flashes in and
	// out in a second and removes itself (ButtonWarningSignal).
	static GameObject WarningSignal() {
		// Build.Asset is given a setup callback that adds the ButtonWarningSignal and sets its
		// sprite, colour gradient and speed on the object it creates.
		return Build.Asset("WarningSignal", go => {
			ButtonWarningSignal w = go.AddComponent<ButtonWarningSignal>();
			w.mySprite = Build.SpriteOn(go, "Options_Warning");
			w.colorGradient = Build.Fade((0f, 0f), (0.2f, 1f), (0.8f, 1f), (1f, 0f));
			w.speed = 1f;
		});
	}

	public static ScreenOptions_Calibration OptionsCalibration(GameObject menu, float x, float y) {
		ScreenOptions_Calibration s = Screen<ScreenOptions_Calibration>(menu, "Options_Calibration", x, y);
		GameObject go = s.gameObject;
		List<MenuUIItem> o = Tabs(go, true);
		// Each call to Add reads options.Count afresh, so the six axes get indexes 6-11 at x -2, y
		// 1.5 down to -0.5. DEFAULT and BACK get 12 and 13.
		for (int i = 0; i < 6; i++) Add(o, go, ("OptAxis" + (i + 1), "...", -2f, 1.5f - 0.4f * i));
		Add(o, go, ("OptDefault", "DEFAULT", -1f, -2f), ("OptBack", "BACK", 1f, -2f));
		TabsAndColumn(s, o, 5);
		s.txtGamepadName = Build.Text(go, "TxtGamepadName", "", 1f, 1.8f);
		// MIN, MAX and "<->" use Build.Text rather than Label, so they are not recorded for
		// translation.
		s.txtMin = Build.Text(go, "TxtMin", "MIN", 1f, 1f);
		s.txtMax = Build.Text(go, "TxtMax", "MAX", 2f, 1f);
		s.txtZero = Build.Text(go, "TxtZero", "<->", 3f, 1f);
		s.txtInfo = Build.Text(go, "TxtInfo", "", 1f, 0f);
		s.txtTimer = Build.Text(go, "TxtTimer", "", 1f, -0.5f);
		GameObject joy = Build.Child(go, "Joystick", 2f, -1f);
		s.joystickAnim = Build.Animator(joy, ("Joystick_Idle", 1, 10f, true), ("Joystick_Move", 4, 10f, true));
		return s;
	}

	public static ScreenCredits Credits(GameObject menu, float x, float y) {
		ScreenCredits s = Screen<ScreenCredits>(menu, "Credits", x, y);
		GameObject go = s.gameObject;
		// The only option has index 0 and no navigation links.
		s.options = new MenuUIItem[] { Option(go, "OptBack", 0, "BACK", 0f, -3f) };
		// The hidden content starts at the same y (-4) as StartPoint; EndPoint is 16 above it.
		s.content = Build.Child(go, "Content", 0f, -4f);
		Label(s.content, "TxtCredits", "CREDITS");
		s.content.SetActive(false);
		s.startPoint = Build.Child(go, "StartPoint", 0f, -4f).transform;
		s.endPoint = Build.Child(go, "EndPoint", 0f, 12f).transform;
		s.speed = 0.5f;
		return s;
	}

	public static ScreenAchievements Achievements(GameObject menu, float x, float y) {
		ScreenAchievements s = Screen<ScreenAchievements>(menu, "Achievements", x, y);
		GameObject go = s.gameObject;
		// With 22 achievements 0.5 apart, the scroll content is 22 * 0.5 = 11 long, and the rows
		// run from y 0 to -10.5 under Content.
		const int count = 22;
		s.scrollItemHeight = 0.5f;
		GameObject area = Build.Child(go, "ScrollArea", 0f, 2f);
		s.scrollArea = area.AddComponent<tk2dUIScrollableArea>();
		s.scrollArea.ContentLength = count * s.scrollItemHeight;
		GameObject content = Build.Child(area, "Content");
		s.autoScroll = go.AddComponent<UIAutoScroll>();
		s.autoScroll.slotHeight = s.scrollItemHeight;
		// One slot more than the achievements, for BACK at index 22.
		s.options = new MenuUIItem[count + 1];
		for (int i = 0; i < count; i++) {
			AchievementProgress a = Option<AchievementProgress>(content, "Achievement" + (i + 1), i, "", 0f, -s.scrollItemHeight * i,
				MenuUIItem.eMenuUIItemType.ACHIEVEMENT_PROGRESS);
			a.checkSpr = Build.Sprite(a.gameObject, "Check", "Dot", -2f, 0f);
			a.iconSpr = Build.Sprite(a.gameObject, "Icon", "", -1.5f, 0f);
			a.progressSpr = Build.Sprite(a.gameObject, "Progress", "Achievement_Progress", 1f, -0.15f);
			// The name text is the "Text" child that Option built from the empty label, so it is
			// never translated.
			a.txtName = a.transform.Find("Text").GetComponent<tk2dTextMesh>();
			s.options[i] = a;
		}
		s.options[count] = Option(go, "OptBack", count, "BACK", 0f, -3f);
		// The column runs through every achievement and then BACK, so down from the last
		// achievement reaches BACK.
		Column(s.options);
		s.txtDescription = Build.Text(go, "TxtDescription", "", 0f, -2.5f);
		s.sampleTestFX = Build.Clip("Options_SampleFX");
		return s;
	}

	public static ScreenPause Pause(GameObject menu, float x, float y) {
		ScreenPause s = Screen<ScreenPause>(menu, "Pause", x, y);
		s.options = ColumnOf(s.gameObject, ("OptContinue", "CONTINUE"), ("OptOptions", "OPTIONS"), ("OptQuit", "QUIT"));
		return s;
	}

	public static ScreenGameOver GameOver(GameObject menu, float x, float y) {
		ScreenGameOver s = Screen<ScreenGameOver>(menu, "GameOver", x, y);
		// GAME OVER is a translated text, not an option; the options below it start from y 0.
		Label(s.gameObject, "TxtGameOver", "GAME OVER", 0f, 1f);
		s.options = ColumnOf(s.gameObject, ("OptLoadSaved", "LOAD SAVED GAME"), ("OptMainMenu", "MAIN MENU"));
		return s;
	}

	// The focus manager of a menu, on its own child.
	public static MenuUIFocusManager FocusManager(GameObject menu) {
		// Sits on its own "FocusManager" child of the menu.
		return Build.Child(menu, "FocusManager").AddComponent<MenuUIFocusManager>();
	}

	// ---- The main menu's background (behind the title): the sky image (MenuBGManager gives its bounds), clouds
	// drifting left, a falling star, and the mini jetman flying to and fro through the clouds ----
	public static MenuBGManager Background(float x, float y) {
		// The background is a root object, not a child of the menu, at z 5. The clouds (-1), star
		// (-0.5) and jetman (-2) are its children at their own depths.
		GameObject go = Build.Root("MenuBG", x, y, 5f);
		Build.SpriteOn(go, "MainMenu_BG");
		MenuBGManager bg = go.AddComponent<MenuBGManager>();

		// The cloud sprite is defined at 3 x 1, the same size as each cloud's trigger box below.
		Tk2dAssets.DefineSprite("MainMenu_Cloud", 3f, 1f);
		// These are parallel arrays; the loop runs over cloudX's length, so the other two need at
		// least as many entries.
		float[] cloudX = { -4f, 0.5f, 4.5f }, cloudY = { 1.5f, -0.5f, 2.5f }, speed = { 0.4f, 0.25f, 0.6f };
		for (int i = 0; i < cloudX.Length; i++) {
			GameObject c = Build.Child(go, "Cloud" + (i + 1), cloudX[i], cloudY[i], -1f);
			Build.SpriteOn(c, "MainMenu_Cloud");
			MainMenuBGCloud cloud = c.AddComponent<MainMenuBGCloud>();
			cloud.speed = speed[i];
			cloud.maxYOffset = 0.5f;
			BoxCollider2D box = c.AddComponent<BoxCollider2D>();   // the jetman's trigger: puffs as he goes in and out
			box.isTrigger = true;
			box.size = new Vector2(3f, 1f);
		}

		GameObject star = Build.Child(go, "FallingStar", 0f, 3f, -0.5f);
		Build.Particles(star, 1f, true, false);
		Rigidbody2D starBody = star.AddComponent<Rigidbody2D>();
		// Zero gravity on the star's body, so gravity does not pull it down.
		starBody.gravityScale = 0f;
		star.AddComponent<MainMenuBGFallingStar>();

		GameObject man = Build.Child(go, "MiniJetman", -2f, 0f, -2f);
		Build.SpriteOn(man, "MiniJetman");
		// The jetman is scaled to 0.6, and his circle collider of radius 0.3 sits on that scaled
		// object.
		man.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		Rigidbody2D body = man.AddComponent<Rigidbody2D>();
		body.mass = 10f;
		body.drag = 2f;
		body.gravityScale = 0.3f;
		man.AddComponent<CircleCollider2D>().radius = 0.3f;
		// The jetpack child carries the looping-sound AudioSource, the smoke and spark particles
		// and the MiniJetpackController with its volume and forces.
		GameObject jet = Build.Child(man, "Jetpack", -0.2f, -0.1f);
		jet.AddComponent<AudioSource>().clip = Build.Clip("MiniJetman_Jetpack", 1f);
		Build.Particles(Build.Child(jet, "Particle_smoke"), 1f, true, false);
		Build.Particles(Build.Child(jet, "Particle_sparks"), 1f, true, false);
		MiniJetpackController jc = jet.AddComponent<MiniJetpackController>();
		jc.jetpackVolume = 0.5f;
		jc.jetpackForce = 60f;
		jc.jetpackStartExtraForce = 30f;
		man.AddComponent<MiniJetman>();
		return bg;
	}
}
