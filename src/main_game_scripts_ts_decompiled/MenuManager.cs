/*
 * Base menu controller. Subclasses override the empty virtual hooks to start, close and switch
 * screens. GoToScreenNextFrame delays a switch until the end of the current frame.
 */
using System.Collections;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	public enum eMenuScreenType
	{
		NONE = 0,
		TITLE = 1,
		GAME_SLOTS = 2,
		OPTIONS_GAME = 3,
		OPTIONS_KEYBOARD = 4,
		OPTIONS_GAMEPAD = 5,
		OPTIONS_VIDEO = 6,
		OPTIONS_LANGUAGE = 7,
		CREDITS = 8,
		PAUSE = 9,
		GAME_OVER = 10,
		ACHIEVEMENTS = 11,
		OPTIONS_CALIBRATION = 12
	}

	protected eMenuScreenType lastScreenType;

	public MenuUIFocusManager focusManager;

	protected MenuScreen currentScreen;

	public bool isVisible { get; protected set; }

	protected virtual void Awake()
	{
	}

	public virtual void StartMenu(bool isGameOver = false)
	{
	}

	public virtual void CloseMenu()
	{
	}

	public virtual void GoToScreen(eMenuScreenType screenType)
	{
	}

	public void GoToScreenNextFrame(eMenuScreenType screenType)
	{
		// The coroutine waits for end of frame, so a screen that calls this from its own click
		// handler finishes that frame before it is replaced.
		StartCoroutine("GoToScreenNextFrameCoroutine", screenType);
	}

	private IEnumerator GoToScreenNextFrameCoroutine(eMenuScreenType screenType)
	{
		yield return new WaitForEndOfFrame();
		GoToScreen(screenType);
	}

	public virtual void SaveAndGoToHome()
	{
	}
}
