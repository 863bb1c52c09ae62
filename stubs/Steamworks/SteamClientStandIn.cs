// Stand-in for the running Steam client behind Steamworks.NET: the stand-in's own state and calls for the host
// and tests (achievements kept in memory, the cloud folder, raising the overlay callback).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks {
	public static class SteamClientStandIn {
		internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		internal static readonly Dictionary<string, uint[]> progress = new Dictionary<string, uint[]>();
		static readonly List<object> callbacks = new List<object>();

		static SteamClientStandIn() {
			EngineLoop.Resetting += Clear;
		}

		static void Clear() {
			achievements.Clear();
			progress.Clear();
			callbacks.Clear();
		}

		// Folder of the cloud files: <persistentDataPath>/SteamCloud
		internal static string CloudFolder {
			get { return Path.Combine(Application.persistentDataPath, "SteamCloud"); }
		}

		// Raises GameOverlayActivated_t to every created Callback<GameOverlayActivated_t>
		public static void RaiseOverlay(bool active) {
			GameOverlayActivated_t data = new GameOverlayActivated_t();
			data.m_bActive = (byte)(active ? 1 : 0);
			Raise(data);
		}

		// Last progress shown with SteamUserStats.IndicateAchievementProgress for this achievement
		public static bool TryGetProgress(string name, out uint current, out uint max) {
			uint[] p;
			if (name != null && progress.TryGetValue(name, out p)) {
				current = p[0];
				max = p[1];
				return true;
			}
			current = 0;
			max = 0;
			return false;
		}

		internal static void Register(object callback) {
			callbacks.Add(callback);
		}

		internal static void Raise<T>(T data) {
			foreach (object o in callbacks.ToArray()) {
				Callback<T> cb = o as Callback<T>;
				if (cb != null)
					cb.Dispatch(data);
			}
		}
	}
}
