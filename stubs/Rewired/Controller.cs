// Stand-in for Rewired's Controller, ControllerWithAxes, ControllerType and ControllerElementIdentifier (input library not available here).
using System;
using System.Collections.Generic;

namespace Rewired
{
	/// <summary>
	/// Rewired also has Mouse and Custom controller types; this stub knows only these two.
	/// </summary>
	public enum ControllerType { Keyboard, Joystick }

	public class ControllerElementIdentifier
	{
		public int id { get; private set; }
		public string name { get; private set; }

		internal ControllerElementIdentifier(int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}

	public abstract class Controller
	{
		public int id { get; internal set; }
		public string name { get; internal set; }
		public ControllerType type { get; private set; }
		public Guid hardwareTypeGuid { get; internal set; }

		internal Controller(ControllerType type, int id, string name, Guid guid)
		{
			this.type = type;
			this.id = id;
			this.name = name;
			hardwareTypeGuid = guid;
		}

		// Latched state (EngineLoop.FrameStarting)
		internal abstract void Latch();
		internal abstract bool ButtonHeld(ElementMapData d);
		internal virtual float AxisValue(int elementId) { return 0f; }
		// Elements that went down this frame (the input mapper's candidates; also "this controller is active")
		internal abstract List<ControllerPollingInfo> NewElements();
	}

	public abstract class ControllerWithAxes : Controller
	{
		public CalibrationMap calibrationMap { get; private set; }

		internal float[] axisDevice;   // as set by DeviceInput
		internal float[] axisCur;      // latched this frame
		internal float[] axisPrev;

		internal ControllerWithAxes(ControllerType type, int id, string name, Guid guid, int axisCount) : base(type, id, name, guid)
		{
			axisDevice = new float[axisCount];
			axisCur = new float[axisCount];
			axisPrev = new float[axisCount];
			calibrationMap = new CalibrationMap(axisCount);
		}

		// Raw device value of the axis with that element identifier id (no calibration)
		public float GetAxisRawById(int elementId)
		{
			if (elementId < 0 || elementId >= axisCur.Length)
				return 0f;
			return axisCur[elementId];
		}

		internal override float AxisValue(int elementId)
		{
			if (elementId < 0 || elementId >= axisCur.Length)
				return 0f;
			return calibrationMap.GetAxis(elementId).Apply(axisCur[elementId]);
		}

		internal override void Latch()
		{
			for (int i = 0; i < axisCur.Length; i++)
			{
				axisPrev[i] = axisCur[i];
				axisCur[i] = axisDevice[i];
			}
		}
	}

	// The game's handlers take it but read nothing from it.
	public class ControllerStatusChangedEventArgs : EventArgs
	{
		internal ControllerStatusChangedEventArgs()
		{
		}
	}
}
