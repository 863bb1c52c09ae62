// dotnet run --project host [-- SCENE [SECONDS] [INPUT]]
// Starts the game at SCENE (default FirstLogo), runs SECONDS of frames (default: until the main menu's title
// screen is up, then one more second) pressing the buttons of INPUT at their times (e.g. "2.5:ACCEPT,4:DOWN",
// seconds since the start), and prints the game's log, each scene change and the state at the end.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : GameHost.FirstScene;
		float seconds = 0f;
		if (args.Length > 1 && !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Console.Error.WriteLine("SECONDS must be a number: " + args[1]);
			return 2;
		}
		if (scene == "-h" || scene == "--help") {
			Console.WriteLine("dotnet run --project host [-- SCENE [SECONDS] [INPUT]]   e.g. -- FirstLogo 82 \"79:ACCEPT,80.5:RIGHT\"");
			Console.WriteLine("Buttons: " + string.Join(", ", GameHost.ButtonKeys.Keys) + " (or a KeyCode name)");
			return 0;
		}
		System.Collections.Generic.List<GameHost.TimedPress> presses;
		try {
			presses = GameHost.ParseInput(args.Length > 2 ? args[2] : null);
		} catch (Exception e) {
			Console.Error.WriteLine(e.Message);
			return 2;
		}
		if (Array.IndexOf(GameHost.SceneNames, scene) < 0) {
			Console.Error.WriteLine("Unknown scene '" + scene + "'. Scenes: " + string.Join(", ", GameHost.SceneNames));
			return 2;
		}

		EngineLoop.LogToConsole = false;
		EngineLoop.Logged += line => Console.WriteLine(Stamp() + line);
		GameHost.SceneChanged += name => Console.WriteLine(Stamp() + "=== Scene loaded: " + name + " ===");

		GameHost.UseDataFolder(null);
		Console.WriteLine("Data folder: " + GameHost.DataPath);
		GameHost.Boot(scene, GameHost.DataPath);

		// The game's quit (the title's EXIT: Application.Quit) ends the run.
		Func<bool> quit = () => EngineLoop.QuitRequested;
		if (seconds > 0f) {
			GameHost.Play(presses, seconds, quit, Watch);
		} else {
			// Until the title screen is up (at most 3 minutes of game time), then one more second.
			GameHost.Play(presses, 180f, () => GameHost.MenuScreen == MenuManager.eMenuScreenType.TITLE || quit(), Watch);
			GameHost.Play(presses, GameHost.Elapsed + 1f, quit, Watch);
		}

		Console.WriteLine(Stamp() + (EngineLoop.QuitRequested ? "--- Quit ---" : "--- End ---"));
		Console.WriteLine(GameHost.Report());
		Console.WriteLine("Errors logged: " + EngineLoop.ErrorCount);
		return 0;
	}

	// What the screen would show and the game does not log: each logo, the intro movie, the menu screen.
	static GameObject lastLogo;
	static bool moviePlaying;
	static MenuManager.eMenuScreenType lastScreen = MenuManager.eMenuScreenType.NONE;

	static void Watch() {
		FirstLogo fl = UnityEngine.Object.FindObjectOfType<FirstLogo>();
		if (fl != null && fl.logos != null) {
			foreach (GameObject logo in fl.logos) {
				if (logo != null && logo.activeSelf && logo != lastLogo) {
					lastLogo = logo;
					Console.WriteLine(Stamp() + "Logo shown: " + logo.name);
				}
			}
		}
		PlayMovie movie = UnityEngine.Object.FindObjectOfType<PlayMovie>();
		bool playing = movie != null && movie.videoPlayer != null && movie.videoPlayer.isPlaying;
		if (playing != moviePlaying) {
			moviePlaying = playing;
			if (playing) Console.WriteLine(Stamp() + "Movie playing: " + movie.videoClip.name);
			else Console.WriteLine(Stamp() + "Movie stopped");
		}
		MenuManager.eMenuScreenType screen = GameHost.MenuScreen;
		if (screen != lastScreen) {
			lastScreen = screen;
			Console.WriteLine(Stamp() + "Menu screen: " + screen);
		}
	}

	static string Stamp() {
		return "[" + GameHost.Elapsed.ToString("0.00", CultureInfo.InvariantCulture).PadLeft(7) + "] ";
	}
}
