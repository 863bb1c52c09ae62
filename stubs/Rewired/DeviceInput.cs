// The Rewired stand-in's own device (not a Rewired type): the keyboard and the one gamepad behind ReInput, set by the host or a test; read as latched at the start of the next frame.
using System;
using UnityEngine;

namespace Rewired
{
	public static class DeviceInput
	{
		// Hardware guid of the gamepad (ControllerGlyphs matches glyphs on it)
		public const string DefaultJoystickGuid = "5c1c0a2e-7e3b-4b8e-9d55-2d8a6f0c0001";

		// A key held down (true) or released (false). A press and release between two frames still counts as down for one frame.
		public static void SetKey(KeyCode key, bool down)
		{
			ReInput.keyboard.SetKey(key, down);
		}

		// Gamepad button by index: 0 A, 1 B, 2 X, 3 Y, 4 Left Shoulder, 5 Right Shoulder, 6 Back, 7 Start,
		// 8 Left Stick Button, 9 Right Stick Button, 10 D-Pad Up, 11 D-Pad Down, 12 D-Pad Left, 13 D-Pad Right
		// (element identifier id = index + 6). Ignored without a gamepad.
		public static void SetJoystickButton(int button, bool down)
		{
			if (ReInput.joystick != null)
				ReInput.joystick.SetButton(button, down);
		}

		// Gamepad axis by index (= element identifier id), -1..1: 0 Left Stick X (right +), 1 Left Stick Y (up +),
		// 2 Right Stick X, 3 Right Stick Y, 4 Left Trigger, 5 Right Trigger. Ignored without a gamepad.
		public static void SetJoystickAxis(int axis, float value)
		{
			if (ReInput.joystick != null)
				ReInput.joystick.SetAxis(axis, value);
		}

		// Plugs in the gamepad (replacing one already in): given to player 0, raises ReInput.ControllerConnectedEvent. Returns its id.
		public static int ConnectJoystick(string name = "Gamepad")
		{
			ReInput.Connect(name, new Guid(DefaultJoystickGuid));
			return ReInput.joystick.id;
		}

		// Unplugs the gamepad: raises ReInput.ControllerDisconnectedEvent. Its maps and calibration are kept for when it comes back.
		public static void DisconnectJoystick()
		{
			ReInput.Disconnect();
		}
	}
}
