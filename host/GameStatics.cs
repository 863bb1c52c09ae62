// The start's part of Unity's domain reload: each play session begins with the scripts' static fields as they
// were at load (singletons null, "initialized" flags false, static events empty). The static fields of the
// game's assembly are recorded once, before any script runs, and put back at each boot.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

public static class GameStatics {
	static List<(FieldInfo field, object value)> snapshot;

	// Records the static fields of every game type (their static initializers run first).
	public static void Snapshot() {
		if (snapshot != null) return;
		snapshot = new List<(FieldInfo, object)>();
		foreach (Type t in Types()) {
			try {
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			} catch (Exception e) {
				Console.WriteLine("GameStatics: static initializer of " + t.FullName + " failed: " + e.Message);
				continue;
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsLiteral || f.IsInitOnly) continue;
				snapshot.Add((f, Copy(f.GetValue(null))));
			}
		}
	}

	// Puts the recorded values back (arrays copied again, so a session never sees the last one's changes).
	public static void Restore() {
		if (snapshot == null) return;
		foreach (var (f, value) in snapshot) f.SetValue(null, Copy(value));
	}

	static object Copy(object value) {
		Array a = value as Array;
		return a != null ? a.Clone() : value;
	}

	static IEnumerable<Type> Types() {
		Type[] all;
		try {
			all = typeof(GameState).Assembly.GetTypes();
		} catch (ReflectionTypeLoadException e) {
			all = e.Types;
		}
		foreach (Type t in all) {
			if (t == null || t.ContainsGenericParameters) continue;
			if (t.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
			yield return t;
		}
	}
}
