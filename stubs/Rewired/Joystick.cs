// Stand-in for Rewired's Joystick (input library not available here): a gamepad with 6 axes and 14 buttons whose values DeviceInput sets; two vibration motors that nothing reads back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Joystick : ControllerWithAxes
	{
		// Element identifier ids: axes 0-5, buttons 6-19 (button index + ButtonIdBase)
		internal static readonly string[] axisNames = {
			"Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Trigger", "Right Trigger" };
		internal static readonly string[] buttonNames = {
			"A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start",
			"Left Stick Button", "Right Stick Button", "D-Pad Up", "D-Pad Down", "D-Pad Left", "D-Pad Right" };
		internal const int ButtonIdBase = 6;
		internal const float PressThreshold = 0.5f;

		internal bool[] buttonsDown = new bool[buttonNames.Length];
		internal bool[] buttonsTapped = new bool[buttonNames.Length];
		internal bool[] buttonsCur = new bool[buttonNames.Length];
		internal bool[] buttonsPrev = new bool[buttonNames.Length];

		List<ControllerElementIdentifier> axisIdentifiers = new List<ControllerElementIdentifier>();

		/// <summary>
		/// These are fixed values in this stub, so every gamepad claims two motors. In Rewired,
		/// they come from the connected device.
		/// </summary>
		public bool supportsVibration { get { return true; } }
		public int vibrationMotorCount { get { return 2; } }
		public IList<ControllerElementIdentifier> AxisElementIdentifiers { get { return axisIdentifiers.AsReadOnly(); } }

		internal Joystick(int id, string name, Guid guid) : base(ControllerType.Joystick, id, name, guid, axisNames.Length)
		{
			for (int i = 0; i < axisNames.Length; i++)
				axisIdentifiers.Add(new ControllerElementIdentifier(i, axisNames[i]));
		}

		// No motors to drive here.
		public void SetVibration(int motor, float level, float duration)
		{
		}

		internal string ElementName(int elementId)
		{
			if (elementId >= 0 && elementId < axisNames.Length)
				return axisNames[elementId];
			int b = elementId - ButtonIdBase;
			if (b >= 0 && b < buttonNames.Length)
				return buttonNames[b];
			return "";
		}

		internal void SetButton(int button, bool down)
		{
			if (button < 0 || button >= buttonsDown.Length)
				return;
			buttonsDown[button] = down;
			if (down)
				buttonsTapped[button] = true;
		}

		internal void SetAxis(int axis, float value)
		{
			if (axis < 0 || axis >= axisDevice.Length)
				return;
			axisDevice[axis] = value;
		}

		internal override void Latch()
		{
			base.Latch();
			for (int i = 0; i < buttonsCur.Length; i++)
			{
				buttonsPrev[i] = buttonsCur[i];
				buttonsCur[i] = buttonsDown[i] || buttonsTapped[i];
				buttonsTapped[i] = false;
			}
		}

		internal override bool ButtonHeld(ElementMapData d)
		{
			int b = d.elementId - ButtonIdBase;
			return b >= 0 && b < buttonsCur.Length && buttonsCur[b];
		}

		internal override List<ControllerPollingInfo> NewElements()
		{
			List<ControllerPollingInfo> ret = new List<ControllerPollingInfo>();
			for (int i = 0; i < buttonsCur.Length; i++)
				if (buttonsCur[i] && !buttonsPrev[i])
					ret.Add(new ControllerPollingInfo(this, ElementType.Button, i + ButtonIdBase, default(KeyCode), AxisRange.Full));
			for (int i = 0; i < axisCur.Length; i++)
			{
				float c = axisCur[i], p = axisPrev[i];
				if (c >= PressThreshold && p < PressThreshold)
					ret.Add(new ControllerPollingInfo(this, ElementType.Axis, i, default(KeyCode), AxisRange.Positive));
				else if (c <= -PressThreshold && p > -PressThreshold)
					ret.Add(new ControllerPollingInfo(this, ElementType.Axis, i, default(KeyCode), AxisRange.Negative));
			}
			return ret;
		}
	}
}
