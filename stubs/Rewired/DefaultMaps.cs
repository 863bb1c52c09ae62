// Part of the Rewired stand-in (input library not available here): the default keyboard and joystick maps of player 0 and of the system player.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	internal static class DefaultMaps
	{
		const AxisRange Pos = AxisRange.Positive;
		const AxisRange Neg = AxisRange.Negative;

		// Joystick element ids
		const int LeftStickX = 0, LeftStickY = 1;
		const int BtnA = 6, BtnB = 7, BtnX = 8, BtnY = 9, RightShoulder = 11, Back = 12, Start = 13;
		const int DPadUp = 16, DPadDown = 17, DPadLeft = 18, DPadRight = 19;

		internal static List<ElementMapData> For(bool systemPlayer, ControllerType type)
		{
			if (type == ControllerType.Keyboard)
				return systemPlayer ? SystemKeyboard() : PlayerKeyboard();
			return systemPlayer ? SystemJoystick() : PlayerJoystick();
		}

		static List<ElementMapData> PlayerKeyboard()
		{
			return With(KeyboardAxes(0, 1),
				ElementMapData.Key(12, KeyCode.Z),
				ElementMapData.Key(12, KeyCode.Space),
				ElementMapData.Key(2, KeyCode.X),
				ElementMapData.Key(3, KeyCode.C),
				ElementMapData.Key(4, KeyCode.V),
				ElementMapData.Key(5, KeyCode.E),
				ElementMapData.Key(6, KeyCode.M),
				ElementMapData.Key(7, KeyCode.Escape));
		}

		static List<ElementMapData> SystemKeyboard()
		{
			return With(KeyboardAxes(9, 8),
				ElementMapData.Key(10, KeyCode.Return),
				ElementMapData.Key(10, KeyCode.Space),
				ElementMapData.Key(11, KeyCode.Escape),
				ElementMapData.Key(11, KeyCode.Backspace));
		}

		static List<ElementMapData> PlayerJoystick()
		{
			return With(JoystickAxes(0, 1),
				ElementMapData.Button(12, BtnA),
				ElementMapData.Button(2, RightShoulder),
				ElementMapData.Button(3, BtnX),
				ElementMapData.Button(4, BtnY),
				ElementMapData.Button(5, BtnB),
				ElementMapData.Button(6, Back),
				ElementMapData.Button(7, Start));
		}

		static List<ElementMapData> SystemJoystick()
		{
			return With(JoystickAxes(9, 8),
				ElementMapData.Button(10, BtnA),
				ElementMapData.Button(11, BtnB),
				ElementMapData.Button(7, Start));
		}

		static List<ElementMapData> With(List<ElementMapData> map, params ElementMapData[] more)
		{
			map.AddRange(more);
			return map;
		}

		// The arrows and W/A/S/D drive the vertical and the horizontal axis actions.
		static List<ElementMapData> KeyboardAxes(int vertical, int horizontal)
		{
			return new List<ElementMapData> {
				ElementMapData.Key(vertical, KeyCode.UpArrow, Pos),
				ElementMapData.Key(vertical, KeyCode.DownArrow, Neg),
				ElementMapData.Key(horizontal, KeyCode.LeftArrow, Neg),
				ElementMapData.Key(horizontal, KeyCode.RightArrow, Pos),
				ElementMapData.Key(vertical, KeyCode.W, Pos),
				ElementMapData.Key(vertical, KeyCode.S, Neg),
				ElementMapData.Key(horizontal, KeyCode.A, Neg),
				ElementMapData.Key(horizontal, KeyCode.D, Pos),
			};
		}

		// The left stick and the D-pad drive the vertical and the horizontal axis actions.
		static List<ElementMapData> JoystickAxes(int vertical, int horizontal)
		{
			return new List<ElementMapData> {
				ElementMapData.Axis(vertical, LeftStickY, Pos, Pos),
				ElementMapData.Axis(vertical, LeftStickY, Neg, Neg),
				ElementMapData.Axis(horizontal, LeftStickX, Neg, Neg),
				ElementMapData.Axis(horizontal, LeftStickX, Pos, Pos),
				ElementMapData.Button(vertical, DPadUp, Pos),
				ElementMapData.Button(vertical, DPadDown, Neg),
				ElementMapData.Button(horizontal, DPadLeft, Neg),
				ElementMapData.Button(horizontal, DPadRight, Pos),
			};
		}
	}
}
