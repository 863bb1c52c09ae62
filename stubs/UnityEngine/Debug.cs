// Stand-in for UnityEngine's Debug (engine not available here): the log goes to standard output
// (warnings and errors with a prefix) and to EngineLoop.Logged.
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("WARNING: ", message); }
		public static void LogError(object message) { Write("ERROR: ", message); }

		static void Write(string prefix, object message) {
			string line = prefix + (message == null ? "Null" : message.ToString());
			if (prefix == "ERROR: ") EngineLoop.ErrorCount++;
			if (EngineLoop.LogToConsole) Console.WriteLine(line);
			EngineLoop.RaiseLogged(line);
		}
	}
}
