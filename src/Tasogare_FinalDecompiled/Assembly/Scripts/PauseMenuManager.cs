/*
 * Runs the in-game pause and game-over menu as a singleton that switches between child MenuScreen
 * objects. The instance getter builds the menu from the PauseMenu resource, and Awake gives every
 * screen this manager and its focus manager. Start hides the object once the frame ends. StartMenu
 * shows the menu and opens the PAUSE or GAME_OVER screen, GoToScreen moves between screens and
 * pans the menu camera to each one, and CloseMenu hides the menu again.
 */
using UnityEngine;

public class PauseMenuManager : MenuManager {
	public MenuScreen[] menuScreens;

	public Translator[] translators;

	private static PauseMenuManager _instance;

	/// <summary>
	/// The first access instantiates the prefab and takes its PauseMenuManager component. Later
	/// accesses return that same object, which DontDestroyOnLoad keeps through scene changes.
	/// </summary>
	public static PauseMenuManager instance
	{
		get
		{
			if (PauseMenuManager._instance == null)
			{
				PauseMenuManager._instance = (UnityEngine.Object.Instantiate(Resources.Load("PauseMenu")) as GameObject).GetComponent<PauseMenuManager>();
				UnityEngine.Object.DontDestroyOnLoad(PauseMenuManager._instance.gameObject);
			}
			return PauseMenuManager._instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		MenuScreen[] screens = this.menuScreens;
		for (int i = 0; i < screens.Length; i++)
		{
			MenuScreen menuScreen = screens[i];
			menuScreen.myMenuManager = this;
			menuScreen.myFocusManager = this.focusManager;
		}
	}

	private void Start()
	{
		base.transform.Find("Options_Game").Find("TxtVersion").GetComponent<tk2dTextMesh>().text = "1.0.37";
		base.StartCoroutine("DeactivateNextFrame");
	}

	/// <summary>
	/// Deactivation waits for the end of the frame, so the menu object stays active for the whole
	/// frame in which Start ran.
	/// </summary>
	private System.Collections.IEnumerator DeactivateNextFrame()
	{
		yield return new WaitForEndOfFrame();
		base.gameObject.SetActive(false);
		yield break;
	}

	public override void StartMenu(bool isGameOver = false)
	{
		base.gameObject.SetActive(true);
		MenuCameraControl.instance.SetEnabled(true);
		MenuCameraControl.instance.SetBGFader(true);
		SoundManager.instance.StopDialogSound();
		this.isVisible = true;
		if (isGameOver)
		{
			this.GoToScreen(MenuManager.eMenuScreenType.GAME_OVER);
		}
		else
		{
			this.GoToScreen(MenuManager.eMenuScreenType.PAUSE);
		}
	}

	public override void CloseMenu()
	{
		SoundManager.instance.StopDialogSound();
		this.isVisible = false;
		base.gameObject.SetActive(false);
		// The menu camera and background fader stay enabled while player 1 is in the MAIN_MENU
		// state. They are turned off only in other states.
		if (PlayersManager.instance.player1.currentStatus.mainState != Player.ePlayerState.MAIN_MENU)
		{
			MenuCameraControl.instance.SetEnabled(false);
			MenuCameraControl.instance.SetBGFader(false);
		}
	}

	public override void GoToScreen(MenuManager.eMenuScreenType screenType)
	{
		// OPTIONS_LANGUAGE returns before anything changes, so the current screen stays active.
		if (screenType == MenuManager.eMenuScreenType.OPTIONS_LANGUAGE)
		{
			return;
		}
		if (this.currentScreen != null)
		{
			this.currentScreen.SetScreenActive(false);
		}
		// Each screen type maps to a fixed slot in menuScreens. The array order must therefore be
		// pause, game over, game options, keyboard, gamepad, video, calibration.
		switch (screenType)
		{
		case MenuManager.eMenuScreenType.PAUSE:
			this.currentScreen = this.menuScreens[0];
			break;
		case MenuManager.eMenuScreenType.GAME_OVER:
			this.currentScreen = this.menuScreens[1];
			break;
		case MenuManager.eMenuScreenType.OPTIONS_GAME:
			this.currentScreen = this.menuScreens[2];
			break;
		case MenuManager.eMenuScreenType.OPTIONS_KEYBOARD:
			this.currentScreen = this.menuScreens[3];
			break;
		case MenuManager.eMenuScreenType.OPTIONS_GAMEPAD:
			this.currentScreen = this.menuScreens[4];
			break;
		case MenuManager.eMenuScreenType.OPTIONS_VIDEO:
			this.currentScreen = this.menuScreens[5];
			break;
		case MenuManager.eMenuScreenType.OPTIONS_CALIBRATION:
			this.currentScreen = this.menuScreens[6];
			break;
		}
		this.currentScreen.SetScreenActive(true);
		MenuCameraControl.instance.GoToPosition(this.currentScreen.transform.position);
	}

	public override void SaveAndGoToHome()
	{
		GameDataSaver.instance.SaveGameConfig();
		GameState.instance.levelManager.BroadcastControllerChangedMessage();
		// The pause screen is reopened on the next frame rather than straight away.
		base.GoToScreenNextFrame(MenuManager.eMenuScreenType.PAUSE);
	}

	public void OnLanguageChanged()
	{
		Translator[] allTranslators = this.translators;
		for (int i = 0; i < allTranslators.Length; i++)
		{
			Translator translator = allTranslators[i];
			translator.Translate();
		}
	}
}
