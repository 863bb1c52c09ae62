/*
 * Options screen for screen mode, screen size and texture filtering, all stored in GameState's
 * game options. Left and right on a focused value row step that setting, play a sample sound and
 * reapply the video mode. Clicking the mode and size rows changes them too. ShowCurrentValues
 * rewrites the three labels from the stored options after each change.
 */
using UnityEngine;

public class ScreenOptions_Video : MenuScreen
{
	private tk2dTextMesh txtScreenMode;

	private tk2dTextMesh txtScreenSize;

	private tk2dTextMesh txtFilterMode;

	public AudioClip sampleTestFX;

protected override void Start()
	{
		base.Start();
		options[0].menuItemClickedDelegate = TabGame_Clicked;
		options[1].menuItemClickedDelegate = TabControls_Clicked;
		options[2].menuItemClickedDelegate = TabVideo_Clicked;
		options[3].menuItemClickedDelegate = TabLanguage_Clicked;
		options[4].menuItemClickedDelegate = ScreenModeClicked;
		options[5].menuItemClickedDelegate = ScreenSizeClicked;
		options[6].menuItemClickedDelegate = FilterModeClicked;
		options[7].menuItemClickedDelegate = BackClicked;
		// Each label is the Text child of its option object, found by name.
		txtScreenMode = base.transform.Find("OptScreenMode").Find("Text").GetComponent<tk2dTextMesh>();
		txtScreenSize = base.transform.Find("OptSize").Find("Text").GetComponent<tk2dTextMesh>();
		txtFilterMode = base.transform.Find("OptFilterMode").Find("Text").GetComponent<tk2dTextMesh>();
	}

	protected override bool ManageInput()
	{
		if (isControlClicking)
		{
			return false;
		}
		bool handled = base.ManageInput();
		// Settings change only when navigation did not move focus. GetButtonDown is used here, so
		// holding left or right changes a value only once, unlike the repeating navigation.
		if (!handled)
		{
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_LEFT))
			{
				// lastSelectedOptionIndex changes only on direction moves, so it picks the row: 4
				// is mode, 5 is size, 6 is filter.
				switch (lastSelectedOptionIndex)
				{
				case 4:
					// Screen mode has two values, so left and right both toggle it.
					ChangeScreenMode();
					PlaySampleTestFX();
					break;
				case 5:
					ChangeScreenSize(-1);
					PlaySampleTestFX();
					break;
				case 6:
					ChangeFilterMode(-1);
					PlaySampleTestFX();
					break;
				}
			}
			else if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_RIGHT))
			{
				switch (lastSelectedOptionIndex)
				{
				case 4:
					ChangeScreenMode();
					PlaySampleTestFX();
					break;
				case 5:
					ChangeScreenSize(1);
					PlaySampleTestFX();
					break;
				case 6:
					ChangeFilterMode(1);
					PlaySampleTestFX();
					break;
				}
			}
			else if (myFocusManager.cancelButtonDown)
			{
				BackClicked();
			}
		}
		return handled;
	}

	private void ChangeScreenMode()
	{
		if (GameState.instance.gameOptions.screenMode == Global.eScreenMode.FULLSCREEN)
		{
			GameState.instance.gameOptions.screenMode = Global.eScreenMode.WINDOW;
		}
		else
		{
			GameState.instance.gameOptions.screenMode = Global.eScreenMode.FULLSCREEN;
		}
		GameState.instance.SetupCurrentVideoMode();
		ShowCurrentValues();
	}

	private void ChangeScreenSize(int sense)
	{
		// Size is clamped between STRETCH and ZOOM_3X by comparing enum values, which relies on
		// their declared order. For example, ZOOM_1X with sense 1 becomes ZOOM_2X, and ZOOM_3X
		// with sense 1 stays the same. The video mode is reapplied even when nothing changed.
		if (sense == -1)
		{
			if (GameState.instance.gameOptions.screenSize > Global.eScreenSize.STRETCH)
			{
				ref Global.eScreenSize screenSize = ref GameState.instance.gameOptions.screenSize;
				screenSize = (Global.eScreenSize)((int)screenSize - 1);
			}
		}
		else if (sense == 1 && GameState.instance.gameOptions.screenSize < Global.eScreenSize.ZOOM_3X)
		{
			ref Global.eScreenSize screenSize = ref GameState.instance.gameOptions.screenSize;
			screenSize = (Global.eScreenSize)((int)screenSize + 1);
		}
		GameState.instance.SetupCurrentVideoMode();
		ShowCurrentValues();
	}

	private void ChangeFilterMode(int sense)
	{
		if (sense == -1)
		{
			// Steps through FilterMode's numeric values from Point to Trilinear. For example,
			// Bilinear with sense -1 becomes Point, and Point stays Point.
			if (GameState.instance.gameOptions.filterMode > FilterMode.Point)
			{
				ref FilterMode filterMode = ref GameState.instance.gameOptions.filterMode;
				filterMode = (FilterMode)((int)filterMode - 1);
			}
		}
		else if (sense == 1 && GameState.instance.gameOptions.filterMode < FilterMode.Trilinear)
		{
			ref FilterMode filterMode = ref GameState.instance.gameOptions.filterMode;
			filterMode = (FilterMode)((int)filterMode + 1);
		}
		GameState.instance.SetupCurrentVideoMode();
		ShowCurrentValues();
	}

	private void ShowCurrentValues()
	{
		// Mode, filter and stretch names are translated through Langs; the zoom labels are fixed
		// text.
		switch (GameState.instance.gameOptions.screenMode)
		{
		case Global.eScreenMode.FULLSCREEN:
			txtScreenMode.text = Langs._tr("FULLSCREEN");
			break;
		case Global.eScreenMode.WINDOW:
			txtScreenMode.text = Langs._tr("WINDOW");
			break;
		}
		switch (GameState.instance.gameOptions.screenSize)
		{
		case Global.eScreenSize.STRETCH:
			txtScreenSize.text = Langs._tr("STRETCH");
			break;
		case Global.eScreenSize.ZOOM_1X:
			txtScreenSize.text = "ZOOM X1";
			break;
		case Global.eScreenSize.ZOOM_2X:
			txtScreenSize.text = "ZOOM X2";
			break;
		case Global.eScreenSize.ZOOM_3X:
			txtScreenSize.text = "ZOOM X3";
			break;
		}
		switch (GameState.instance.gameOptions.filterMode)
		{
		case FilterMode.Point:
			txtFilterMode.text = Langs._tr("PIXEL");
			break;
		case FilterMode.Bilinear:
			txtFilterMode.text = Langs._tr("BILINEAR");
			break;
		case FilterMode.Trilinear:
			txtFilterMode.text = Langs._tr("TRILINEAR");
			break;
		}
	}

	private void PlaySampleTestFX()
	{
		Vector3 position = SoundManager.instance.transform.position;
		position.z = 0f;
		SoundManager.instance.PlaySoundAtPosition(sampleTestFX, position, -1, 1f, 1f);
	}

	protected override void OnScreenEnter()
	{
		base.OnScreenEnter();
		if (myFocusManager != null)
		{
			// Focus starts on the Video tab, option 2, without a focus message.
			myFocusManager.SetFocusedItem(options[2], false);
		}
		ShowCurrentValues();
	}

	private void ScreenModeClicked()
	{
		ChangeScreenMode();
	}

	private void ScreenSizeClicked()
	{
		// A click only steps the size up, so at ZOOM_3X it leaves the size unchanged.
		ChangeScreenSize(1);
	}

	private void FilterModeClicked()
	{
	}

	private void BackClicked()
	{
		myMenuManager.SaveAndGoToHome();
	}
}
