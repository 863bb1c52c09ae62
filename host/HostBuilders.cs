// The builders of the other host files, found by their attribute, so each part of the host adds its own scenes
// and prefabs in its own file: a static method `void X()` marked [SceneBuilder("Map 01")] builds that scene's
// roots, and a static method `void X(GameObject go)` marked [PrefabBuilder("Name")] fills the prefab that
// Resources.Load("Name") returns.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneBuilderAttribute : Attribute {
	public readonly string scene;
	public SceneBuilderAttribute(string scene) { this.scene = scene; }
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class PrefabBuilderAttribute : Attribute {
	public readonly string path;
	public PrefabBuilderAttribute(string path) { this.path = path; }
}

public static class HostBuilders {
	// The host's static methods marked with T, each with its mark.
	public static IEnumerable<(MethodInfo method, T attr)> Marked<T>() where T : Attribute {
		foreach (Type t in typeof(HostBuilders).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				foreach (T a in m.GetCustomAttributes<T>())
					yield return (m, a);
	}

	// The builder marked for `scene`, or null (the scene loads empty).
	public static Action Scene(string scene) {
		Action found = null;
		foreach (var (m, a) in Marked<SceneBuilderAttribute>())
			if (a.scene == scene) {
				if (found != null) throw new InvalidOperationException("Two builders for the scene " + scene);
				found = (Action)Delegate.CreateDelegate(typeof(Action), m);
			}
		return found;
	}

	public static void RegisterPrefabs() {
		foreach (var (m, a) in Marked<PrefabBuilderAttribute>())
			Prefabs.Register(a.path, (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), m));
	}
}
