// Stand-in for Rewired's CalibrationMap, AxisCalibration and AxisCalibrationData (input library not available here): per-axis calibration kept and applied to the axis values that drive actions.
using System;

namespace Rewired
{
	public struct AxisCalibrationData
	{
		public float min;
		public float max;
		public float zero;
		public float deadZone;

		public static AxisCalibrationData Default
		{
			get { return new AxisCalibrationData { min = -1f, max = 1f, zero = 0f, deadZone = 0f }; }
		}
	}

	public class AxisCalibration
	{
		internal AxisCalibrationData data = AxisCalibrationData.Default;

		public void Reset()
		{
			data = AxisCalibrationData.Default;
		}

		public void SetData(AxisCalibrationData data)
		{
			this.data = data;
		}

		// Calibrated value from a raw device value: centred on zero, scaled by min/max, dead zone cut out
		internal float Apply(float raw)
		{
			float d = raw - data.zero;
			float range = d >= 0f ? data.max - data.zero : data.zero - data.min;
			float v = range > 0.0001f ? d / range : d;
			if (v > 1f) v = 1f;
			if (v < -1f) v = -1f;
			if (Math.Abs(v) < data.deadZone)
				v = 0f;
			return v;
		}
	}

	public class CalibrationMap
	{
		internal AxisCalibration[] axes;

		internal CalibrationMap(int axisCount)
		{
			axes = new AxisCalibration[axisCount];
			for (int i = 0; i < axisCount; i++)
				axes[i] = new AxisCalibration();
		}

		// By axis index (= the axis element identifier id here)
		public AxisCalibration GetAxis(int index)
		{
			if (index < 0 || index >= axes.Length)
				return null;
			return axes[index];
		}
	}
}
