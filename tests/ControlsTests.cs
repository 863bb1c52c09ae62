// The controls screens of the main menu: a key remapped on the keyboard screen, a gamepad button remapped
// on the gamepad screen, an axis calibrated on the calibration screen; saved when leaving (the user data store)
// and read back on the next boot in the same data folder.
using Rewired;
using UnityEngine;
using Xunit;

public abstract class ControlsTest : MenuTest {
	// Holds a key (or a pad button, by DeviceInput's index) for a few frames: did the game see `button` held?
	protected static bool Drives(string key, GameInputManager.eButtonType button) {
		// Release and run afterwards, so the next check starts from a released key.
		GameHost.Hold(key);
		GameHost.Run(0.05f);
		bool held = GameInputManager.instance.GetButton(button);
		GameHost.Release(key);
		GameHost.Run(0.05f);
		return held;
	}

	protected static bool PadDrives(int padButton, GameInputManager.eButtonType button) {
		// Joystick buttons are indexed as in DeviceInput.
		DeviceInput.SetJoystickButton(padButton, true);
		GameHost.Run(0.05f);
		bool held = GameInputManager.instance.GetButton(button);
		DeviceInput.SetJoystickButton(padButton, false);
		GameHost.Run(0.05f);
		return held;
	}

	// Title -> options -> CONTROLS tab -> KEYBOARD tab -> the JUMP row.
	protected void ToKeyboardJump() {
		BootMenu();
		Go("DOWN", "ACCEPT", "RIGHT", "DOWN", "DOWN", "DOWN", "DOWN", "DOWN", "DOWN");
		// The focused row after this route is the JUMP row.
		Assert.Equal("OptAction5", Focus);
	}
}

public class ControlsTests : ControlsTest {
	[Fact]
	public void KeyAndPadButtonRemappedAxisCalibratedAndReloadedOnTheNextBoot() {
		ToKeyboardJump();
		// The pad is connected before the gamepad screen, so its buttons are shown there.
		DeviceInput.ConnectJoystick();
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_KEYBOARD, GameHost.MenuScreen);
		Assert.Equal("Z", Text("Options_Keyboard/OptAction5/Text"));
		Go("ACCEPT");
		// The message shows while the row listens for a key.
		Assert.True(GameObject.Find("PressKeyMsg") != null);
		Go("J");
		Assert.Equal("J", Text("Options_Keyboard/OptAction5/Text"));

		Go("UP", "UP", "UP", "UP", "UP", "RIGHT", "DOWN", "DOWN", "DOWN", "DOWN", "DOWN");   // GAMEPAD, JUMP
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_GAMEPAD, GameHost.MenuScreen);
		Assert.Equal("A", Text("Options_Gamepad/OptAction5/Text"));
		Go("ACCEPT");
		// This only presses button 4 for the listening row. Its result, checked against NONE, is
		// ignored.
		PadDrives(4, GameInputManager.eButtonType.NONE);   // the left shoulder pressed
		// Gives the mapper time to take the button.
		GameHost.Run(0.2f);
		Assert.Equal("Left Shoulder", Text("Options_Gamepad/OptAction5/Text"));

		Go(Times(8, "DOWN"));
		Go("ACCEPT");   // CALIBRATE
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_CALIBRATION, GameHost.MenuScreen);
		Assert.Equal("Left Stick X", Text("Options_Calibration/OptAxis1/Text"));
		Go("ACCEPT");   // the stick moved to both ends, then let go a little off the centre
		DeviceInput.SetJoystickAxis(0, -0.9f);
		GameHost.Run(1f);
		DeviceInput.SetJoystickAxis(0, 0.95f);
		GameHost.Run(1f);
		// The calibration shows min and max to two decimals.
		Assert.Equal(("-0.90", "0.95"), (Text("Options_Calibration/TxtMin"), Text("Options_Calibration/TxtMax")));
		DeviceInput.SetJoystickAxis(0, 0.05f);
		// The stick rests just off centre for the rest of the calibration, and that rest is taken
		// as its zero.
		GameHost.Run(7f);
		Assert.Equal("0.05", Text("Options_Calibration/TxtZero"));
		DeviceInput.SetJoystickAxis(0, 0f);
		// Leaving the options saves the controls. The second boot below reads them back.
		Go("CANCEL");
		Assert.Equal(MenuManager.eMenuScreenType.TITLE, GameHost.MenuScreen);
		Assert.Equal(0, EngineLoop.ErrorCount);

		BootMenu();
		DeviceInput.ConnectJoystick();
		GameHost.Run(0.1f);
		Assert.True(Drives("J", GameInputManager.eButtonType.JUMP));
		// The remap replaced Z. Z does not also stay on JUMP.
		Assert.False(Drives("Z", GameInputManager.eButtonType.JUMP));
		Assert.True(PadDrives(4, GameInputManager.eButtonType.JUMP));
		Assert.False(PadDrives(0, GameInputManager.eButtonType.JUMP));
		// With the zero at 0.05 and the dead zone set by this calibration, 0.2 still reads as 0.
		DeviceInput.SetJoystickAxis(0, 0.2f);   // inside the calibrated dead zone
		GameHost.Run(0.05f);
		Assert.Equal(0f, GameInputManager.instance.hAxisValue);
		DeviceInput.SetJoystickAxis(0, 0.95f);
		GameHost.Run(0.05f);
		// 0.95 was the calibrated maximum, so it reads as full travel: 1 to three decimals.
		Assert.Equal(1f, GameInputManager.instance.hAxisValue, 3);
	}
}

public class ControlsRuleTests : ControlsTest {
	// ScreenOptions_Keyboard.OnInputMapperConflict with the input manager's conflict table: a key that another
	// gameplay action uses is taken from it (that action shows "..." and a warning sign, which flashes and goes once
	// the action has a key again).
	[Fact]
	public void KeyOfAnotherActionIsTakenFromIt() {
		ToKeyboardJump();
		// C belongs to FIRE 1, whose row is OptAction7.
		Go("ACCEPT", "C");   // FIRE 1's key
		Assert.Equal("C", Text("Options_Keyboard/OptAction5/Text"));
		Assert.Equal("...", Text("Options_Keyboard/OptAction7/Text"));
		Assert.NotNull(GameObject.Find("WarningSignal(Clone)"));
		Assert.True(Drives("C", GameInputManager.eButtonType.JUMP));
		// C now drives JUMP only. FIRE 1 has no key.
		Assert.False(Drives("C", GameInputManager.eButtonType.FIRE1));
		// This moves down to FIRE 1's row and gives it K.
		Go("DOWN", "DOWN", "ACCEPT", "K");
		Assert.Equal("K", Text("Options_Keyboard/OptAction7/Text"));
		// The warning sign flashes, then goes within a second of the action having a key.
		GameHost.Run(1f);
		Assert.Null(GameObject.Find("WarningSignal(Clone)"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// ScreenOptions_Keyboard.OnIsElementAllowed: ENTER, ESC and F-keys are not taken, the listening times out after
	// 3 s and the menu answers again; DEFAULT undoes a remap.
	[Fact]
	public void ReservedKeysAreIgnoredListeningTimesOutAndDefaultUndoesARemap() {
		ToKeyboardJump();
		// F5 is ignored while listening. CANCEL and ACCEPT follow, and the row listens again.
		Go("ACCEPT", "F5", "CANCEL", "ACCEPT");
		Assert.Equal("Z", Text("Options_Keyboard/OptAction5/Text"));
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_KEYBOARD, GameHost.MenuScreen);
		// The 3 s timeout ends the listening with no key taken.
		GameHost.Run(3f);
		Assert.Null(GameObject.Find("PressKeyMsg"));
		// The menu answers again after the timeout.
		Go("ACCEPT", "J");
		Assert.Equal("J", Text("Options_Keyboard/OptAction5/Text"));
		Go(Times(7, "DOWN"));
		Assert.Equal("OptDefault", Focus);
		Go("ACCEPT");
		Assert.Equal("Z", Text("Options_Keyboard/OptAction5/Text"));
		Assert.True(Drives("Z", GameInputManager.eButtonType.JUMP));
	}

	// GameDataSaver.LoadInputConfig: controls saved under another CONTROLS_CFG_VERSION are not loaded.
	[Fact]
	public void ControlsOfAnotherConfigVersionAreNotLoaded() {
		ToKeyboardJump();
		Go("ACCEPT", "J", "CANCEL");
		// Changing the stored version after the save makes the next boot skip the saved controls.
		PlayerPrefs.SetInt("CONTROLS_CFG_VERSION", GameState.GAME_CONTROLS_CONFIG_VERSION - 1);
		BootMenu();
		Assert.False(Drives("J", GameInputManager.eButtonType.JUMP));
		Assert.True(Drives("Z", GameInputManager.eButtonType.JUMP));
	}

	// The gamepad screens without a pad: no buttons to show ("..."), no listening, no calibration ("???"); the
	// pad plugged in while a screen shows fills it in, and unplugged while an axis is calibrated stops it. UP
	// from the first action goes to the screen's own sub-tab.
	[Fact]
	public void PadScreensShowNothingWithoutAPadAndFillInWhenItIsPlugged() {
		BootMenu();
		// With no pad, ACCEPT on JUMP starts no listening.
		Go("DOWN", "ACCEPT", "RIGHT", "DOWN", "RIGHT", "DOWN", "DOWN", "DOWN", "DOWN", "DOWN", "ACCEPT");   // GAMEPAD, JUMP
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_GAMEPAD, GameHost.MenuScreen);
		Assert.Equal("...", Text("Options_Gamepad/OptAction5/Text"));
		Assert.Null(GameObject.Find("PressButtonMsg"));
		// UP from the first action lands on the screen's own sub-tab, not on the options tabs.
		Go(Times(5, "UP"));
		Assert.Equal("TabGamepad", Focus);
		Go(Times(5, "DOWN"));
		DeviceInput.ConnectJoystick();
		GameHost.Run(0.1f);
		Assert.Equal("A", Text("Options_Gamepad/OptAction5/Text"));
		// The pad is unplugged again, so the calibration screen opens without one.
		DeviceInput.DisconnectJoystick();

		Go(Times(8, "DOWN"));
		Go("ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.OPTIONS_CALIBRATION, GameHost.MenuScreen);
		Assert.Equal("???", Text("Options_Calibration/TxtGamepadName"));
		// With no pad, ACCEPT starts no calibration, so no timer shows.
		Go("ACCEPT");
		Assert.Null(GameObject.Find("TxtTimer"));
		DeviceInput.ConnectJoystick("Pad X");
		GameHost.Run(0.1f);
		Assert.Equal("Pad X", Text("Options_Calibration/TxtGamepadName"));
		Assert.Equal("Left Stick Y", Text("Options_Calibration/OptAxis2/Text"));
		// Calibration starts once the pad is plugged in.
		Go("ACCEPT");
		Assert.NotNull(GameObject.Find("TxtTimer"));
		DeviceInput.DisconnectJoystick();
		// Unplugging mid-calibration stops it and hides the timer.
		GameHost.Run(0.5f);
		Assert.Null(GameObject.Find("TxtTimer"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
