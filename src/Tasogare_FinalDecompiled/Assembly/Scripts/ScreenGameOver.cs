/*
 * Game-over screen with two options: the first reloads the last saved game and the second returns
 * to the main menu. Focus goes to the first option on start and on every entry.
 */
using UnityEngine;
public class ScreenGameOver : MenuScreen
{
	protected override void Start()
	{
		base.Start();
		this.options[0].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(this.LoadSavedClicked);
		this.options[1].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(this.MainMenuClicked);
		this.myFocusManager.SetFocusedItem(this.options[0], true);
	}

	protected override bool ManageInput()
	{
		bool result;
		// While isControlClicking is set, input is skipped and false is returned.
		if (this.isControlClicking)
		{
			result = false;
		}
		else
		{
			result = base.ManageInput();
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

	private void LoadSavedClicked()
	{
		GameState.instance.ReloadLastSavedGame();
	}

	private void MainMenuClicked()
	{
		GameState.instance.GotoMainMenu();
	}
}
