/*
 * Base menu screen. Each frame, while the screen and its controls are both active, it reads menu
 * direction input and moves focus through the focus manager, following the current item's up,
 * down, left and right links. SetScreenActive changes both flags together and runs the enter or
 * exit hook, which enables or disables the shared focus manager. Subclasses assign click delegates
 * to their options array and use the Tab handlers to switch options screens on the next frame.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
	public MenuUIItem[] options;

	protected int lastSelectedOptionIndex;

	protected bool screenActive;

	protected bool controlsActive;

	/// <summary>
	/// While this is set, ManageInput ignores navigation. It is changed from outside through
	/// SetControlClicking.
	/// </summary>
	protected bool isControlClicking;

	protected bool cancelBtnEventActive;

	[HideInInspector]
	public MenuManager myMenuManager;

	[HideInInspector]
	public MenuUIFocusManager myFocusManager;

	protected virtual void Awake()
	{
		screenActive = false;
		controlsActive = false;
		isControlClicking = false;
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		if (screenActive && controlsActive)
		{
			ManageInput();
		}
	}

	/// <summary>
	/// Handles at most one direction per frame, checked in the order up, down, left, right. Returns
	/// true only when the pressed direction has a linked item; a missing link leaves focus
	/// unchanged.
	/// </summary>
	protected virtual bool ManageInput()
	{
		if (isControlClicking)
		{
			return false;
		}
		bool result = false;
		MenuUIItem menuUIItem = null;
		if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_UP))
		{
			menuUIItem = myFocusManager.currentMenuItem.navigationInfo.upItem;
		}
		else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_DOWN))
		{
			menuUIItem = myFocusManager.currentMenuItem.navigationInfo.downItem;
		}
		else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_LEFT))
		{
			menuUIItem = myFocusManager.currentMenuItem.navigationInfo.leftItem;
		}
		else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_RIGHT))
		{
			menuUIItem = myFocusManager.currentMenuItem.navigationInfo.rightItem;
		}
		if (menuUIItem != null)
		{
			myFocusManager.SetFocusedItem(menuUIItem);
			// The new item's index is kept so subclasses know which option has focus. For example,
			// the video screen applies left and right to index 5.
			lastSelectedOptionIndex = menuUIItem.menuUIItemInfo.index;
			result = true;
		}
		return result;
	}

	protected virtual void OnScreenEnter()
	{
		if (myFocusManager != null)
		{
			myFocusManager.SetEnabled(true);
		}
	}

	protected virtual void OnScreenExit()
	{
		if (myFocusManager != null)
		{
			myFocusManager.SetEnabled(false);
		}
	}

	protected virtual void SetControlsActive(bool state)
	{
		controlsActive = state;
	}

	public void SetControlClicking(bool state)
	{
		isControlClicking = state;
	}

	public void MoveFocus(MenuUIItem menuItem)
	{
		if (controlsActive && myFocusManager != null)
		{
			myFocusManager.SetFocusedItem(menuItem);
		}
	}

	public void SetScreenActive(bool state)
	{
		// Calls with the current state do nothing, so the enter and exit hooks run once per
		// change.
		if (screenActive != state)
		{
			screenActive = state;
			controlsActive = state;
			if (state)
			{
				OnScreenEnter();
			}
			else
			{
				OnScreenExit();
			}
		}
	}

	protected void TabGame_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_GAME);
	}

	protected void TabControls_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_KEYBOARD);
	}

	protected void TabVideo_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_VIDEO);
	}

	protected void TabLanguage_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_LANGUAGE);
	}

	protected void TabKeyboard_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_KEYBOARD);
	}

	protected void TabGamepad_Clicked()
	{
		myMenuManager.GoToScreenNextFrame(MenuManager.eMenuScreenType.OPTIONS_GAMEPAD);
	}

	private void OnUIItemFocused(MenuUIItem uiItem)
	{
		// Only TAB_CONTROL items react. Their index 0 to 5 chooses the tab, and indexes 1 and 4
		// both lead to the keyboard screen.
		if (uiItem.menuUIItemInfo.type != MenuUIItem.eMenuUIItemType.TAB_CONTROL)
		{
			return;
		}
		switch (uiItem.menuUIItemInfo.index)
		{
		case 0:
			TabGame_Clicked();
			break;
		case 1:
			TabControls_Clicked();
			break;
		case 2:
			TabVideo_Clicked();
			break;
		case 3:
			TabLanguage_Clicked();
			break;
		case 4:
			TabKeyboard_Clicked();
			break;
		case 5:
			TabGamepad_Clicked();
			break;
		}
	}
}
