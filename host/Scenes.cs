// The scenes that the start can open, as their roots stood in the Unity scenes: FirstLogo (the logos),
// Astromonkey_Cutscene (the intro movie) and MainMenu (the menu screens). Every scene of the build is registered
// with its build index (GameState's list); the others load empty.
using UnityEngine;
using UnityEngine.Video;

public static class Scenes {
	// Length of the intro movie (Astromonkey_Cutscene fades out at 69.5 s of it).
	public const float IntroMovieSeconds = 71.5f;
	// The movie's times of the fast-forward sign (from the start) and of the caption (6 s of fading, then hidden).
	public const float IntroSkipSignSeconds = 10f, IntroCaptionStart = 2f;

	public static void RegisterAll() {
		for (int i = 0; i < GameHost.SceneNames.Length; i++) {
			string name = GameHost.SceneNames[i];
			EngineLoop.RegisterScene(name, i, HostBuilders.Scene(name));
		}
	}

	// ---- FirstLogo (build index 0): the logos shown one after another, then GameState goes on to the intro ----
	[SceneBuilder("FirstLogo")]
	static void FirstLogo() {
		GameObject root = Build.Root("FirstLogo");
		FirstLogo fl = root.AddComponent<FirstLogo>();
		fl.fadingTime = 0.5f;
		fl.waitTime = 2f;
		string[] logos = { "Logo_Developer", "Logo_Publisher" };
		fl.logos = new GameObject[logos.Length];
		for (int i = 0; i < logos.Length; i++) {
			GameObject logo = Build.Child(root, logos[i]);
			Build.SpriteOn(logo, logos[i]);
			logo.SetActive(false);
			fl.logos[i] = logo;
		}
	}

	// ---- Astromonkey_Cutscene (build index 2): the intro movie, then GameState.GotoMainMenu ----
	[SceneBuilder("Astromonkey_Cutscene")]
	static void AstromonkeyCutscene() {
		Astromonkey_Cutscene sc = Build.LevelManager<Astromonkey_Cutscene>(21, "MAP_NAME_ASTROMONKEY", SoundManager.eMusicID.SILENCE);

		GameObject movie = Build.Root("MoviePlayer");
		PlayMovie pm = movie.AddComponent<PlayMovie>();
		pm.videoClip = MediaAssets.Video("Astromonkey_Intro", IntroMovieSeconds);
		pm.videoPlayer = movie.AddComponent<VideoPlayer>();
		pm.audioSource = movie.AddComponent<AudioSource>();
		GameObject screen = Build.Child(movie, "Screen", 0f, 0f, 1f);
		pm.render = screen.AddComponent<MeshRenderer>();
		pm.dialogsForMovie = new PlayMovie.DialogForMovie[0];
		// Over the movie at their times (PlayMovie shows and hides them): the fast-forward sign that blinks while
		// ACCEPT or CANCEL may skip the movie's start, and a caption that fades in, holds and fades out.
		GameObject skip = Build.Child(movie, "FF_Button", 5f, -2.5f, -0.1f);
		skip.AddComponent<FF_Button>().contentObjects = new[] { Build.Sprite(skip, "Icon", "FF_Icon").gameObject };
		skip.SetActive(false);
		tk2dTextMesh caption = Build.Text(movie, "Caption", "ASTROMONKEY", 0f, 2.5f, -0.1f);
		TextFader fader = caption.gameObject.AddComponent<TextFader>();
		fader.textMesh = caption;
		fader.fadeInTime = 1f;
		fader.holdTime = 4f;
		fader.fadeOutIime = 1f;
		fader.fadeGradient = Build.Fade((0f, 0f), (1f, 1f));
		caption.gameObject.SetActive(false);
		pm.effectsForMovie = new PlayMovie.EffectsForMovie[] {
			new PlayMovie.EffectsForMovie { gameObject = skip, timeToStart = 0f, timeToEnd = IntroSkipSignSeconds },
			new PlayMovie.EffectsForMovie { gameObject = caption.gameObject, timeToStart = IntroCaptionStart, timeToEnd = IntroCaptionStart + 6.5f }
		};
		pm.playOnStart = true;
		sc.moviePlayer = pm;
	}

	// ---- MainMenu (build index 1): the menu screens, the title first ----
	[SceneBuilder("MainMenu")]
	static void MainMenu() {
		MainMenu sc = Build.LevelManager<MainMenu>(0, "", SoundManager.eMusicID.COSMIC_SAMBA);

		GameObject root = Build.Root("MainMenu");
		MainMenuManager mm = root.AddComponent<MainMenuManager>();
		mm.focusManager = Menus.FocusManager(root);
		const float gap = 20f;
		mm.menuScreens = new MenuScreen[] {
			Menus.Title(root, 0f, 0f),
			Menus.GameSlots(root, gap, 0f),
			Menus.OptionsGame(root, 2 * gap, 0f),
			Menus.OptionsKeyboard(root, 3 * gap, 0f),
			Menus.OptionsGamepad(root, 4 * gap, 0f),
			Menus.OptionsVideo(root, 5 * gap, 0f),
			Menus.OptionsLanguage(root, 6 * gap, 0f),
			Menus.Credits(root, 7 * gap, 0f),
			Menus.Achievements(root, 8 * gap, 0f),
			Menus.OptionsCalibration(root, 9 * gap, 0f)
		};
		Menus.Background(0f, 0f);

		// The scene's fixed texts, each with its Langs key.
		sc.translators = new Translator[] { Menus.Translator(sc.gameObject) };
	}
}
