/*
 * Runs the main menu. It links every menu screen to this manager and its focus manager and sets up
 * the menu camera. It opens the title screen on the next frame. GoToScreen turns off the current
 * screen and turns on the screen that matches the requested type. It then moves the camera there.
 */
using UnityEngine;

public class MainMenuManager : MenuManager
{
	public MenuScreen[] menuScreens;

	protected override void Awake ()
	{
		base.Awake ();

		foreach (MenuScreen s in menuScreens)
		{
			s.myMenuManager = this;
			s.myFocusManager = focusManager;
		}

		MenuCameraControl.instance.SetupForMainMenu ();
	}

	void Start()
	{
		isVisible = true;
		GoToScreenNextFrame (MenuManager.eMenuScreenType.TITLE);

		GameState.instance.levelManager.sceneControl.OnLanguageChanged ();

        Transform t = transform.Find("Options_Game");
        tk2dTextMesh txt = t.Find("TxtVersion").GetComponent<tk2dTextMesh>();
        txt.text = "1.0.37";

		// Closes any pause menu still open when the main menu scene starts.
		if (PauseMenuManager.instance.isVisible)
			PauseMenuManager.instance.CloseMenu ();
	}

	public override void GoToScreen (eMenuScreenType screenType)
	{
		// Asking for the screen already shown does nothing.
		if (screenType == lastScreenType)
			return;

		lastScreenType = screenType;
		if (currentScreen != null)
			currentScreen.SetScreenActive (false);

		// Each type maps to a fixed index, so menuScreens must be ordered to match. A type not
		// listed leaves currentScreen unchanged, and that screen is turned back on.
		switch (screenType) {
		case eMenuScreenType.TITLE:
			currentScreen = menuScreens [0];
			break;

		case eMenuScreenType.GAME_SLOTS:
			currentScreen = menuScreens [1];
			break;

		case eMenuScreenType.OPTIONS_GAME:
			currentScreen = menuScreens [2];
			break;

		case eMenuScreenType.OPTIONS_KEYBOARD:
			currentScreen = menuScreens [3];
			break;

		case eMenuScreenType.OPTIONS_GAMEPAD:
			currentScreen = menuScreens [4];
			break;

		case eMenuScreenType.OPTIONS_VIDEO:
			currentScreen = menuScreens [5];
			break;

		case eMenuScreenType.OPTIONS_LANGUAGE:
			currentScreen = menuScreens [6];
			break;

		case eMenuScreenType.CREDITS:
			currentScreen = menuScreens [7];
			break;

		case eMenuScreenType.ACHIEVEMENTS:
			currentScreen = menuScreens [8];
			break;

		case eMenuScreenType.OPTIONS_CALIBRATION:
			currentScreen = menuScreens [9];
			break;
		}

		currentScreen.SetScreenActive (true);
		MenuCameraControl.instance.GoToPosition(currentScreen.transform.position);
	}

	public override void SaveAndGoToHome ()
	{
		// Saves the config before broadcasting the controller change. The title screen opens a
		// frame later.
		GameDataSaver.instance.SaveGameConfig ();

		GameState.instance.levelManager.BroadcastControllerChangedMessage ();
		GoToScreenNextFrame (MenuManager.eMenuScreenType.TITLE);
	}
}
