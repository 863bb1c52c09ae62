// Stand-in for UnityEngine's Application (engine not available here): a player build (not the editor), its data
// folder from the GAME_DATA_PATH environment variable, and Quit() that EngineLoop.QuitRequested reports.
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static event Func<bool> wantsToQuit;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		// GAME_DATA_PATH (read on each access), else <current directory>/PersistentData; created if missing.
		internal static string persistentDataPath {
			get {
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				p = Path.GetFullPath(p);
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// Asks the wantsToQuit handlers; any of them answering false cancels the quit.
		public static void Quit() {
			if (wantsToQuit != null) {
				foreach (Func<bool> h in wantsToQuit.GetInvocationList()) {
					bool ok = true;
					try { ok = h(); } catch (Exception e) { Debug.LogError(e.ToString()); }
					if (!ok) return;
				}
			}
			EngineLoop.QuitRequested = true;
		}

		internal static void Reset() { wantsToQuit = null; }
	}
}
