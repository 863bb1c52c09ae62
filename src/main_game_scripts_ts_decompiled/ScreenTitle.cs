/*
 * Title screen that connects its five options to the main menu destinations and to quitting. While
 * it is active, it counts time on screen and raises a cutscene event once cutsceneTimeout seconds
 * pass.
 */
using UnityEngine;

public class ScreenTitle : MenuScreen
{
	public float cutsceneTimeout;

	private float cutsceneTimer;

	private bool goingToCutscene;

	protected override void Start()
	{
		base.Start();
		// Option 0 gets focus here. OnScreenEnter later restores focus to lastSelectedOptionIndex,
		// which direction moves keep up to date.
		lastSelectedOptionIndex = 0;
		options[0].menuItemClickedDelegate = StartGameClicked;
		options[1].menuItemClickedDelegate = OptionsClicked;
		options[2].menuItemClickedDelegate = AchievementsClicked;
		options[3].menuItemClickedDelegate = CreditsClicked;
		options[4].menuItemClickedDelegate = ExitClicked;
		myFocusManager.SetFocusedItem(options[0]);
	}

	protected override void Update()
	{
		if (screenActive && controlsActive)
		{
			// The cutscene timer runs before input each frame, and only while the screen and its
			// controls are active.
			ManageAstromonkeyCutscene();
			ManageInput();
		}
	}

	protected override bool ManageInput()
	{
		if (isControlClicking)
		{
			return false;
		}
		return base.ManageInput();
	}

	protected override void OnScreenEnter()
	{
		base.OnScreenEnter();
		if (myFocusManager != null)
		{
			myFocusManager.SetFocusedItem(options[lastSelectedOptionIndex]);
		}
		// The timer restarts on each entry, so the event needs a full timeout after the latest
		// entry.
		cutsceneTimer = 0f;
		goingToCutscene = false;
	}

	private void StartGameClicked()
	{
		myMenuManager.GoToScreen(MenuManager.eMenuScreenType.GAME_SLOTS);
	}

	private void OptionsClicked()
	{
		myMenuManager.GoToScreen(MenuManager.eMenuScreenType.OPTIONS_GAME);
	}

	private void AchievementsClicked()
	{
		myMenuManager.GoToScreen(MenuManager.eMenuScreenType.ACHIEVEMENTS);
	}

	private void CreditsClicked()
	{
		myMenuManager.GoToScreen(MenuManager.eMenuScreenType.CREDITS);
	}

	private void ExitClicked()
	{
		Application.Quit();
	}

	private void ManageAstromonkeyCutscene()
	{
		if (!goingToCutscene)
		{
			cutsceneTimer += Time.deltaTime;
			if (cutsceneTimer > cutsceneTimeout)
			{
				// The flag makes the event fire only once per entry.
				goingToCutscene = true;
				GameState.instance.levelManager.sceneControl.OnSceneEvent("ASTROMONKEY_CUTSCENE_TIMEOUT", "");
			}
		}
	}
}
