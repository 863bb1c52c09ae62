// Stand-in for UnityEngine's PlayerPrefs (engine not available here): typed key/values saved to
// <Application.persistentDataPath>/PlayerPrefs.txt on every change, reloaded when that folder changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Keeps each value as a type letter plus invariant-culture text in one dictionary. Every Get
	/// and Set calls Sync first. Set rewrites the whole file as tab-separated lines with escaped
	/// key and value, which Sync splits and unescapes when it reads them back.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, KeyValuePair<char, string>> values = new Dictionary<string, KeyValuePair<char, string>>();
		static string loadedFrom;

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue) {
			string v = Get(key, 'f');
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key, string defaultValue) {
			string v = Get(key, 's');
			return v ?? defaultValue;
		}

		internal static void Reset() { loadedFrom = null; values.Clear(); }

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static string Get(string key, char type) {
			Sync();
			KeyValuePair<char, string> e;
			return values.TryGetValue(key, out e) && e.Key == type ? e.Value : null;
		}

		static void Set(string key, char type, string value) {
			Sync();
			values[key] = new KeyValuePair<char, string>(type, value);
			StringBuilder sb = new StringBuilder();
			foreach (var kv in values) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			File.WriteAllText(loadedFrom, sb.ToString());
		}

		// (Re)reads the file when the data folder is not the one last read.
		static void Sync() {
			string path = FilePath;
			if (path == loadedFrom) return;
			loadedFrom = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1) continue;
				values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
