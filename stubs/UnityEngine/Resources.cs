// Stand-in for UnityEngine's Resources and TextAsset (engine not available here): objects the host registers
// by path (EngineLoop.RegisterResource), else text files under <binaries>/Resources/ as TextAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		string content;
		internal TextAsset(string name, string text) { objName = name; content = text; }
		public string text { get { return content; } }
	}

	public static class Resources {
		static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		internal static void Register(string path, Func<Object> factory) {
			factories[path] = factory;
			cache.Remove(path);
		}

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			Object o;
			if (!cache.TryGetValue(path, out o) || o == null) {
				o = null;
				Func<Object> f;
				if (factories.TryGetValue(path, out f)) o = f();
				else o = LoadText(path);
				if (o != null) cache[path] = o;
			}
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		static TextAsset LoadText(string path) {
			// Only text files in a Resources folder beside the program's binaries are found here,
			// or objects registered through Register; other asset types that Unity would load from
			// a Resources folder give null in this stub.
			string file = FindFile(Path.Combine(AppContext.BaseDirectory, "Resources"), path.Replace('\\', '/').Split('/'));
			if (file == null) return null;
			return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
		}

		// Walks the path a part at a time; names match exactly first, then ignoring case.
		static string FindFile(string dir, string[] parts) {
			for (int i = 0; i < parts.Length - 1; i++) {
				if (!Directory.Exists(dir)) return null;
				string next = Path.Combine(dir, parts[i]);
				if (!Directory.Exists(next)) {
					next = null;
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
					if (next == null) return null;
				}
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string ext in textExtensions) {
				string f = Path.Combine(dir, last + ext);
				if (File.Exists(f)) return f;
			}
			foreach (string f in Directory.GetFiles(dir)) {
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (Array.IndexOf(textExtensions, ext) >= 0 && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) return f;
			}
			return null;
		}
	}
}
