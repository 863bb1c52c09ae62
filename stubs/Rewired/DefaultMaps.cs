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
			return new List<ElementMapData> {
				ElementMapData.Key(0, KeyCode.UpArrow, Pos),
				ElementMapData.Key(0, KeyCode.DownArrow, Neg),
				ElementMapData.Key(1, KeyCode.LeftArrow, Neg),
				ElementMapData.Key(1, KeyCode.RightArrow, Pos),
				ElementMapData.Key(0, KeyCode.W, Pos),
				ElementMapData.Key(0, KeyCode.S, Neg),
				ElementMapData.Key(1, KeyCode.A, Neg),
				ElementMapData.Key(1, KeyCode.D, Pos),
				ElementMapData.Key(12, KeyCode.Z),
				ElementMapData.Key(12, KeyCode.Space),
				ElementMapData.Key(2, KeyCode.X),
				ElementMapData.Key(3, KeyCode.C),
				ElementMapData.Key(4, KeyCode.V),
				ElementMapData.Key(5, KeyCode.E),
				ElementMapData.Key(6, KeyCode.M),
				ElementMapData.Key(7, KeyCode.Escape),
			};
		}

		static List<ElementMapData> SystemKeyboard()
		{
			return new List<ElementMapData> {
				ElementMapData.Key(9, KeyCode.UpArrow, Pos),
				ElementMapData.Key(9, KeyCode.DownArrow, Neg),
				ElementMapData.Key(8, KeyCode.LeftArrow, Neg),
				ElementMapData.Key(8, KeyCode.RightArrow, Pos),
				ElementMapData.Key(9, KeyCode.W, Pos),
				ElementMapData.Key(9, KeyCode.S, Neg),
				ElementMapData.Key(8, KeyCode.A, Neg),
				ElementMapData.Key(8, KeyCode.D, Pos),
				ElementMapData.Key(10, KeyCode.Return),
				ElementMapData.Key(10, KeyCode.Space),
				ElementMapData.Key(11, KeyCode.Escape),
				ElementMapData.Key(11, KeyCode.Backspace),
			};
		}

		static List<ElementMapData> PlayerJoystick()
		{
			return new List<ElementMapData> {
				ElementMapData.Axis(0, LeftStickY, Pos, Pos),
				ElementMapData.Axis(0, LeftStickY, Neg, Neg),
				ElementMapData.Axis(1, LeftStickX, Neg, Neg),
				ElementMapData.Axis(1, LeftStickX, Pos, Pos),
				ElementMapData.Button(0, DPadUp, Pos),
				ElementMapData.Button(0, DPadDown, Neg),
				ElementMapData.Button(1, DPadLeft, Neg),
				ElementMapData.Button(1, DPadRight, Pos),
				ElementMapData.Button(12, BtnA),
				ElementMapData.Button(2, RightShoulder),
				ElementMapData.Button(3, BtnX),
				ElementMapData.Button(4, BtnY),
				ElementMapData.Button(5, BtnB),
				ElementMapData.Button(6, Back),
				ElementMapData.Button(7, Start),
			};
		}

		static List<ElementMapData> SystemJoystick()
		{
			return new List<ElementMapData> {
				ElementMapData.Axis(9, LeftStickY, Pos, Pos),
				ElementMapData.Axis(9, LeftStickY, Neg, Neg),
				ElementMapData.Axis(8, LeftStickX, Neg, Neg),
				ElementMapData.Axis(8, LeftStickX, Pos, Pos),
				ElementMapData.Button(9, DPadUp, Pos),
				ElementMapData.Button(9, DPadDown, Neg),
				ElementMapData.Button(8, DPadLeft, Neg),
				ElementMapData.Button(8, DPadRight, Pos),
				ElementMapData.Button(10, BtnA),
				ElementMapData.Button(11, BtnB),
				ElementMapData.Button(7, Start),
			};
		}
	}
}
