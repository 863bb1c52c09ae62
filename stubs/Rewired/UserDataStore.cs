// Stand-in for Rewired's user data store (input library not available here): player 0's keyboard and joystick maps and the joystick calibration, kept in a plain text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// Unlike Rewired, where UserDataStore is an abstract base whose subclasses (such as the
	/// PlayerPrefs one) decide where data goes, this class is concrete and does its own file
	/// reading and writing.
	/// </summary>
	public class UserDataStore
	{
		internal const string FileName = "rewired_maps.txt";

		internal UserDataStore() { }

		internal static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		// File lines:
		//   keyboard
		//   <actionId> key <KeyCode name> <contribution>
		//   joystick <hardware guid>
		//   <actionId> button|axis <element id> <axis range> <contribution>
		//   calibration <hardware guid> <axis> <min> <max> <zero> <deadZone>
		public void Save()
		{
			if (ReInput.joystick != null)
				ReInput.Remember(ReInput.joystick);

			CultureInfo ci = CultureInfo.InvariantCulture;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("keyboard");
			foreach (ElementMapData d in ReInput.player0.controllers.MapFor(ReInput.keyboard).Entries())
				sb.AppendLine(d.actionId + " key " + d.keyCode + " " + d.contribution);
			foreach (KeyValuePair<Guid, List<ElementMapData>> kv in ReInput.joystickMaps)
			{
				sb.AppendLine("joystick " + kv.Key);
				foreach (ElementMapData d in kv.Value)
					sb.AppendLine(d.actionId + (d.elementType == ElementType.Axis ? " axis " : " button ") + d.elementId + " " + d.axisRange + " " + d.contribution);
			}
			foreach (KeyValuePair<Guid, AxisCalibrationData[]> kv in ReInput.joystickCalibrations)
			{
				for (int i = 0; i < kv.Value.Length; i++)
				{
					AxisCalibrationData c = kv.Value[i];
					sb.AppendLine(string.Format(ci, "calibration {0} {1} {2} {3} {4} {5}", kv.Key, i, c.min, c.max, c.zero, c.deadZone));
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		// Replaces player 0's maps (and the joystick calibration) with what the file holds
		public void Load()
		{
			if (!File.Exists(FilePath))
				return;

			CultureInfo ci = CultureInfo.InvariantCulture;
			List<ElementMapData> keyboardEntries = null;
			Dictionary<Guid, List<ElementMapData>> maps = new Dictionary<Guid, List<ElementMapData>>();
			List<ElementMapData> current = null;
			bool currentIsKeyboard = false;

			try
			{
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] t = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (t.Length == 0)
						continue;
					if (t[0] == "keyboard")
					{
						current = keyboardEntries = new List<ElementMapData>();
						currentIsKeyboard = true;
					}
					else if (t[0] == "joystick" && t.Length >= 2)
					{
						current = new List<ElementMapData>();
						maps[new Guid(t[1])] = current;
						currentIsKeyboard = false;
					}
					else if (t[0] == "calibration" && t.Length >= 7)
					{
						Guid g = new Guid(t[1]);
						int axis = int.Parse(t[2], ci);
						AxisCalibrationData[] calib;
						if (!ReInput.joystickCalibrations.TryGetValue(g, out calib))
						{
							calib = new AxisCalibrationData[Joystick.axisNames.Length];
							for (int i = 0; i < calib.Length; i++)
								calib[i] = AxisCalibrationData.Default;
							ReInput.joystickCalibrations[g] = calib;
						}
						if (axis >= 0 && axis < calib.Length)
							calib[axis] = new AxisCalibrationData { min = float.Parse(t[3], ci), max = float.Parse(t[4], ci), zero = float.Parse(t[5], ci), deadZone = float.Parse(t[6], ci) };
					}
					else if (current != null && currentIsKeyboard && t.Length >= 4 && t[1] == "key")
					{
						KeyCode key;
						if (Enum.TryParse(t[2], out key))
							current.Add(ElementMapData.Key(int.Parse(t[0], ci), key, (AxisRange)Enum.Parse(typeof(AxisRange), t[3])));
					}
					else if (current != null && !currentIsKeyboard && t.Length >= 5)
					{
						int actionId = int.Parse(t[0], ci);
						int elementId = int.Parse(t[2], ci);
						AxisRange range = (AxisRange)Enum.Parse(typeof(AxisRange), t[3]);
						AxisRange contribution = (AxisRange)Enum.Parse(typeof(AxisRange), t[4]);
						current.Add(t[1] == "axis" ? ElementMapData.Axis(actionId, elementId, range, contribution) : ElementMapData.Button(actionId, elementId, contribution));
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Rewired: could not read " + FilePath + " (" + e.Message + ")");
				return;
			}

			if (keyboardEntries != null)
				ReInput.player0.controllers.MapFor(ReInput.keyboard).SetEntries(keyboardEntries);
			foreach (KeyValuePair<Guid, List<ElementMapData>> kv in maps)
				ReInput.joystickMaps[kv.Key] = kv.Value;

			Joystick j = ReInput.joystick;
			if (j != null)
			{
				List<ElementMapData> kept;
				ControllerMap m = ReInput.player0.controllers.MapFor(j);
				if (m != null && ReInput.joystickMaps.TryGetValue(j.hardwareTypeGuid, out kept))
					m.SetEntries(kept);
				AxisCalibrationData[] calib;
				if (ReInput.joystickCalibrations.TryGetValue(j.hardwareTypeGuid, out calib))
					for (int i = 0; i < calib.Length && i < j.calibrationMap.axes.Length; i++)
						j.calibrationMap.axes[i].SetData(calib[i]);
			}
		}
	}
}
