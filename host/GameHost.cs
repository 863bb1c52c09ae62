// The start (the engine's part): registers the prefabs and scene roots built in code, boots the first scene,
// steps frames, presses buttons on the input stand-ins and reports the state. Program.cs and the tests call it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost {
	public const string FirstScene = "FirstLogo";

	// How long a press holds its key down.
	public const float PressSeconds = 0.1f;

	// The scenes of the build, by build index (the same list as GameState's sceneNames).
	public static readonly string[] SceneNames = {
		"FirstLogo", "MainMenu", "Astromonkey_Cutscene", "WillyTravel_Cutscene", "End_Credits", "Epilogue_TheBeach",
		"TheEnd_Sign", "Map 00", "Map 01", "Map 02", "Map 03", "Map 04", "Map 05", "Map 06", "Map 07", "Map 08",
		"Map 09", "Map 10", "Map 11", "Map 12", "Map 13", "Map 14", "Map 15", "Map 16", "Map 17", "Map 18", "Map 19",
		"Map 20", "Map 08 Demo_End", "TestRoom_1", "TestRoom_2"
	};

	// The button names of INPUT and of Press(), and the key of the default keyboard map that each one is.
	public static readonly Dictionary<string, KeyCode> ButtonKeys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase) {
		{ "ACCEPT", KeyCode.Return }, { "CANCEL", KeyCode.Escape }, { "PAUSE", KeyCode.Escape },
		{ "UP", KeyCode.UpArrow }, { "DOWN", KeyCode.DownArrow }, { "LEFT", KeyCode.LeftArrow }, { "RIGHT", KeyCode.RightArrow },
		{ "JUMP", KeyCode.Z }, { "JETPACK", KeyCode.X }, { "FIRE1", KeyCode.C }, { "FIRE2", KeyCode.V },
		{ "ACTION", KeyCode.E }, { "MAP", KeyCode.M }
	};

	// A scene finished loading (its name); raised after the game's own sceneLoaded handlers.
	public static event Action<string> SceneChanged;

	public static string DataPath { get; private set; }

	static bool registered;

	// Seconds of frames stepped since the boot (frames x step; not scaled by Time.timeScale).
	public static float Elapsed { get { return EngineLoop.FrameCount * EngineLoop.StepSeconds; } }

	// ---- Start ----

	// Registers every prefab that the scripts load by name and every scene of the build (once).
	static void RegisterAll() {
		if (registered) return;
		registered = true;
		Prefabs.RegisterAll();
		Scenes.RegisterAll();
	}

	// Starts the game as the player build starts it: a fresh engine and fresh static state (Unity reloads the
	// scripts' domain), the data folder (dataPath, else GAME_DATA_PATH, else ./PersistentData) as the persistent
	// data path and the current directory, then the scene (FirstLogo by default) loaded.
	public static void Boot(string scene = FirstScene, string dataPath = null) {
		GameStatics.Snapshot();
		EngineLoop.Reset();
		GameStatics.Restore();
		UseDataFolder(dataPath);
		RegisterAll();
		Music();
		Maps.StartGameStateBefore(scene);
		SceneManager.sceneLoaded += OnSceneLoaded;
		SceneManager.LoadScene(scene);
		EngineLoop.Step(1);
	}

	// The music that SoundManager's inspector holds, by eMusicID (DEFAULT and SILENCE have none): placeholder
	// clips of a minute.
	static void Music() {
		string[] names = Enum.GetNames(typeof(SoundManager.eMusicID));
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = (int)SoundManager.eMusicID.SILENCE + 1; i < names.Length; i++)
			clips[i] = MediaAssets.Clip("Music_" + names[i], 60f);
		SoundManager.instance.musicClips = clips;
	}

	// GameDataSaver keeps its files under the current directory ("./Saved_Data/"); the persistent data path is
	// where the game's files live, so the current directory is made that folder.
	public static void UseDataFolder(string dataPath) {
		if (string.IsNullOrEmpty(dataPath)) dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
		dataPath = Path.GetFullPath(dataPath);
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Environment.CurrentDirectory = dataPath;
		DataPath = dataPath;
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		if (SceneChanged != null) SceneChanged(scene.name);
	}

	// ---- Frames and input ----

	public static void Run(float seconds) { EngineLoop.RunFor(seconds); }

	public static bool RunUntil(Func<bool> done, float maxSeconds) { return EngineLoop.RunUntil(done, maxSeconds); }

	// Holds a button (a name of ButtonKeys, or a KeyCode name) down until Release.
	public static void Hold(string button) {
		KeyCode key = KeyOf(button);
		DeviceInput.SetKey(key, true);
		InputDevice.Press(key.ToString());
	}

	public static void Release(string button) {
		KeyCode key = KeyOf(button);
		DeviceInput.SetKey(key, false);
		InputDevice.Release(key.ToString());
	}

	// A press: the key down for holdSeconds of frames, then up (and one frame for the game to see it go up).
	public static void Press(string button, float holdSeconds = PressSeconds) {
		Hold(button);
		EngineLoop.RunFor(holdSeconds);
		Release(button);
		EngineLoop.Step(1);
	}

	public static KeyCode KeyOf(string button) {
		KeyCode key;
		if (ButtonKeys.TryGetValue(button.Trim(), out key)) return key;
		if (Enum.TryParse(button.Trim(), true, out key)) return key;
		throw new ArgumentException("Unknown button '" + button + "' (buttons: " + string.Join(", ", ButtonKeys.Keys) + ", or a KeyCode name)");
	}

	public struct TimedPress {
		public float time;
		public string button;
		public TimedPress(float time, string button) { this.time = time; this.button = button; }
	}

	// "2.5:ACCEPT,4:DOWN" -> presses at those seconds.
	public static List<TimedPress> ParseInput(string input) {
		List<TimedPress> list = new List<TimedPress>();
		if (string.IsNullOrWhiteSpace(input)) return list;
		foreach (string part in input.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			int colon = part.IndexOf(':');
			if (colon <= 0) throw new ArgumentException("INPUT entry '" + part + "' is not SECONDS:BUTTON");
			float t = float.Parse(part.Substring(0, colon), CultureInfo.InvariantCulture);
			string button = part.Substring(colon + 1);
			KeyOf(button);
			list.Add(new TimedPress(t, button));
		}
		list.Sort((a, b) => a.time.CompareTo(b.time));
		return list;
	}

	// Steps frames until `seconds` have passed since the boot (or until until() holds), pressing each button of
	// `presses` at its time (seconds since the boot); each press holds its key PressSeconds.
	// onFrame (if given) runs after each frame.
	public static void Play(List<TimedPress> presses, float seconds, Func<bool> until = null, Action onFrame = null) {
		int next = 0;
		List<(string button, int releaseFrame)> held = new List<(string, int)>();
		int holdFrames = Math.Max(1, (int)Math.Ceiling(PressSeconds / EngineLoop.StepSeconds - 0.0001));
		while (Elapsed < seconds - 0.0001f) {
			if (until != null && until()) break;
			while (next < presses.Count && presses[next].time <= Elapsed + 0.0001f) {
				Hold(presses[next].button);
				held.Add((presses[next].button, EngineLoop.FrameCount + holdFrames));
				next++;
			}
			for (int i = held.Count - 1; i >= 0; i--) {
				if (EngineLoop.FrameCount >= held[i].releaseFrame) {
					Release(held[i].button);
					held.RemoveAt(i);
				}
			}
			EngineLoop.Step(1);
			if (onFrame != null) onFrame();
		}
		foreach (var h in held) Release(h.button);
	}

	// ---- State ----

	public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	// The menu on show: the pause menu while it is visible, else the main menu's; null without one.
	public static MenuManager CurrentMenu {
		get {
			PauseMenuManager pause = (PauseMenuManager)StaticField(typeof(PauseMenuManager), "_instance");
			if (pause != null && pause.isVisible) return pause;
			return UnityEngine.Object.FindObjectOfType<MainMenuManager>();
		}
	}

	// The pause menu's screens in the order of PauseMenuManager.GoToScreen (it keeps no lastScreenType).
	static readonly MenuManager.eMenuScreenType[] PauseScreens = {
		MenuManager.eMenuScreenType.PAUSE, MenuManager.eMenuScreenType.GAME_OVER, MenuManager.eMenuScreenType.OPTIONS_GAME,
		MenuManager.eMenuScreenType.OPTIONS_KEYBOARD, MenuManager.eMenuScreenType.OPTIONS_GAMEPAD, MenuManager.eMenuScreenType.OPTIONS_VIDEO,
		MenuManager.eMenuScreenType.OPTIONS_CALIBRATION
	};

	// The menu screen on show (MenuManager.lastScreenType; for the pause menu, its current screen), NONE without a menu.
	public static MenuManager.eMenuScreenType MenuScreen {
		get {
			MenuManager m = CurrentMenu;
			if (m == null) return MenuManager.eMenuScreenType.NONE;
			PauseMenuManager pause = m as PauseMenuManager;
			if (pause != null) {
				int i = Array.IndexOf(pause.menuScreens, CurrentScreen);
				return i >= 0 && i < PauseScreens.Length ? PauseScreens[i] : MenuManager.eMenuScreenType.NONE;
			}
			object v = typeof(MenuManager).GetField("lastScreenType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
			return (MenuManager.eMenuScreenType)v;
		}
	}

	// The MenuScreen component on show (MenuManager.currentScreen), null without a menu.
	public static global::MenuScreen CurrentScreen {
		get {
			MenuManager m = CurrentMenu;
			if (m == null) return null;
			return (global::MenuScreen)typeof(MenuManager).GetField("currentScreen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
		}
	}

	// The player, if the PlayersManager exists yet (it is not created here).
	public static Player Player {
		get {
			PlayersManager pm = (PlayersManager)StaticField(typeof(PlayersManager), "_instance");
			if (pm == null || pm.players == null || pm.players.Length == 0) return null;
			return pm.players[0];
		}
	}

	// The state at the end of a run: scene, menu screen, player.
	public static string Report() {
		StringBuilder sb = new StringBuilder();
		// GameState loads each map after the first additively, so the active scene stays the first: name the one it loaded.
		GameState state = (GameState)StaticField(typeof(GameState), "_instance");
		sb.AppendLine("Active scene: " + (state != null && !string.IsNullOrEmpty(state.loadedSceneName) ? state.loadedSceneName : ActiveScene));
		MenuManager menu = CurrentMenu;
		if (menu != null) {
			global::MenuScreen screen = CurrentScreen;
			sb.AppendLine("Menu screen: " + MenuScreen + (screen != null ? " (" + screen.name + ")" : ""));
			MenuUIFocusManager focus = menu.focusManager;
			Transform label = focus != null && focus.currentMenuItem != null ? focus.currentMenuItem.transform.Find("Text") : null;
			if (label != null) sb.AppendLine("Menu focus: " + focus.currentMenuItem.name + " \"" + label.GetComponent<tk2dTextMesh>().text + "\"");
		} else {
			sb.AppendLine("Menu screen: none");
		}
		Player p = Player;
		if (p != null && p.currentStatus != null) {
			Player.StatusData s = p.currentStatus;
			sb.Append("Player: " + s.mainState + ", level " + s.currentLevel + ", exp " + s.exp.ToString("0", CultureInfo.InvariantCulture) + ", HP " + s.hp + "/" + s.hpMax + ", credit " + s.credit);
			if (p.character != null) {
				Vector3 pos = p.character.transform.position;
				sb.Append(", character " + p.character.name + " " + p.character.currentState
					+ (p.character.gameObject.activeInHierarchy ? "" : " (inactive)")
					+ " at (" + pos.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + pos.y.ToString("0.00", CultureInfo.InvariantCulture) + ")");
			}
			sb.AppendLine();
		} else {
			sb.AppendLine("Player: none");
		}
		sb.Append("Language: " + (StaticField(typeof(Langs), "_instance") != null ? Langs.instance.getCurrentLanguageName() : "not loaded"));
		return sb.ToString();
	}

	static object StaticField(Type type, string name) {
		FieldInfo f = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		object v = f != null ? f.GetValue(null) : null;
		UnityEngine.Object o = v as UnityEngine.Object;
		if (v is UnityEngine.Object && o == null) return null;   // destroyed (Unity's null)
		return v;
	}
}
