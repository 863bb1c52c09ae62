/*
 * Pause screen whose three options resume play, open the game options through the menu manager, or
 * quit to the main menu. Focus returns to the resume option on each entry.
 */
using UnityEngine;
public class ScreenPause : MenuScreen
{
	protected override void Start()
	{
		base.Start();
		this.options[0].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(this.ContinueClicked);
		this.options[1].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(this.OptionsClicked);
		this.options[2].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(this.QuitClicked);
	}

	protected override bool ManageInput()
	{
		bool result;
		if (this.isControlClicking)
		{
			result = false;
		}
		else
		{
			bool handled = base.ManageInput();
			// A cancel press that the base input left unhandled acts like resume. The returned
			// value still reports the press as unhandled.
			if (!handled && this.myFocusManager.cancelButtonDown)
			{
				this.ContinueClicked();
			}
			result = handled;
		}
		return result;
	}

	protected override void OnScreenEnter()
	{
		base.OnScreenEnter();
		if (this.myFocusManager != null)
		{
			this.myFocusManager.SetFocusedItem(this.options[0], true);
		}
	}

	private void ContinueClicked()
	{
		GameState.instance.ShowPauseMenu(false);
	}

	private void OptionsClicked()
	{
		this.myMenuManager.GoToScreen(MenuManager.eMenuScreenType.OPTIONS_GAME);
	}

	private void QuitClicked()
	{
		GameState.instance.GotoMainMenu();
	}
}
