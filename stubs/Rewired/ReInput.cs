// Stand-in for Rewired's ReInput (input library not available here): players, actions, controller events and the user data store; state latched on EngineLoop.FrameStarting, cleared on EngineLoop.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		internal static Keyboard keyboard;
		internal static Joystick joystick;   // the one gamepad DeviceInput can connect
		internal static int nextJoystickId;
		internal static Player player0;
		internal static Player systemPlayer;
		internal static List<Player> allPlayers = new List<Player>();
		// Player 0's map and the calibration of each joystick (by hardware guid) while it is away, and as loaded from the file
		internal static Dictionary<Guid, List<ElementMapData>> joystickMaps = new Dictionary<Guid, List<ElementMapData>>();
		internal static Dictionary<Guid, AxisCalibrationData[]> joystickCalibrations = new Dictionary<Guid, AxisCalibrationData[]>();

		public static PlayerHelper players { get; private set; }
		public static MappingHelper mapping { get; private set; }
		public static UserDataStore userDataStore { get; private set; }

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		static ReInput()
		{
			players = new PlayerHelper();
			mapping = new MappingHelper();
			userDataStore = new UserDataStore();
			Clear();
			EngineLoop.FrameStarting += Latch;
			EngineLoop.Resetting += Clear;
		}

		// Everything back to the start: default maps, keyboard only, no listeners
		internal static void Clear()
		{
			ActionElementMap.ResetIds();
			keyboard = new Keyboard();
			joystick = null;
			nextJoystickId = 0;
			joystickMaps.Clear();
			joystickCalibrations.Clear();
			player0 = new Player(false);
			systemPlayer = new Player(true);
			allPlayers.Clear();
			allPlayers.Add(player0);
			allPlayers.Add(systemPlayer);
			player0.controllers.Add(keyboard);
			systemPlayer.controllers.Add(keyboard);
			ControllerConnectedEvent = null;
			ControllerDisconnectedEvent = null;
			InputMapper.ResetDefault();
		}

		static void Latch()
		{
			keyboard.Latch();
			if (joystick != null)
				joystick.Latch();
			foreach (Player p in allPlayers)
				p.Latch();
			InputMapper.Default.Poll();
		}

		// Calls game code: an exception is logged and the frame goes on, as for the engine's own messages
		internal static void Safe(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		internal static Controller FindController(ControllerType type, int id)
		{
			if (type == ControllerType.Keyboard)
				return keyboard;
			if (joystick != null && joystick.id == id)
				return joystick;
			return null;
		}

		internal static List<ElementMapData> DefaultEntries(Player player, ControllerType type)
		{
			return DefaultMaps.For(player.isSystem, type);
		}

		// The map a player starts with for a controller: player 0 gets back a joystick's remembered map
		internal static List<ElementMapData> StartingEntries(Player player, Controller c)
		{
			List<ElementMapData> kept;
			if (!player.isSystem && c is Joystick && joystickMaps.TryGetValue(c.hardwareTypeGuid, out kept))
				return kept;
			return DefaultEntries(player, c.type);
		}

		internal static void Connect(string name, Guid guid)
		{
			if (joystick != null)
				Disconnect();
			joystick = new Joystick(nextJoystickId++, name, guid);
			AxisCalibrationData[] calib;
			if (joystickCalibrations.TryGetValue(guid, out calib))
				for (int i = 0; i < calib.Length && i < joystick.calibrationMap.axes.Length; i++)
					joystick.calibrationMap.axes[i].SetData(calib[i]);
			player0.controllers.Add(joystick);
			Action<ControllerStatusChangedEventArgs> ev = ControllerConnectedEvent;
			if (ev != null)
				Safe(() => ev(new ControllerStatusChangedEventArgs()));
		}

		internal static void Disconnect()
		{
			if (joystick == null)
				return;
			Joystick j = joystick;
			Remember(j);
			foreach (Player p in allPlayers)
				p.controllers.Remove(j);
			joystick = null;
			Action<ControllerStatusChangedEventArgs> ev = ControllerDisconnectedEvent;
			if (ev != null)
				Safe(() => ev(new ControllerStatusChangedEventArgs()));
		}

		// Keep player 0's map and the calibration of this joystick by its hardware guid
		internal static void Remember(Joystick j)
		{
			ControllerMap m = player0.controllers.MapFor(j);
			if (m != null)
				joystickMaps[j.hardwareTypeGuid] = m.Entries();
			AxisCalibrationData[] calib = new AxisCalibrationData[j.calibrationMap.axes.Length];
			for (int i = 0; i < calib.Length; i++)
				calib[i] = j.calibrationMap.axes[i].data;
			joystickCalibrations[j.hardwareTypeGuid] = calib;
		}

		public class PlayerHelper
		{
			internal PlayerHelper() { }

			public Player GetPlayer(int playerId)
			{
				return playerId == 0 ? player0 : null;
			}

			public Player GetSystemPlayer()
			{
				return systemPlayer;
			}
		}

		public class MappingHelper
		{
			internal MappingHelper() { }

			public InputAction GetAction(int actionId)
			{
				return InputAction.Get(actionId);
			}
		}
	}
}
