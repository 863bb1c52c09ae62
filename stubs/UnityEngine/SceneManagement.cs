// Stand-in for UnityEngine.SceneManagement (engine not available here): scenes are builders that the host
// registers by name (EngineLoop.RegisterScene); loads are applied at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	// One loaded scene (the Scene struct is a handle to it).
	internal sealed class SceneData {
		internal string name;
		internal int buildIndex;
		internal SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public struct Scene {
		internal SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data != null ? data.name : null; } }
		public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
	}

	public static class SceneManager {
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		sealed class Registration { internal int buildIndex; internal Action build; }
		static readonly Dictionary<string, Registration> registry = new Dictionary<string, Registration>();
		static readonly List<(string, LoadSceneMode)> pending = new List<(string, LoadSceneMode)>();
		static SceneData active = new SceneData("Untitled", -1);
		static SceneData dontDestroy;
		internal static SceneData building;                         // scene being built (objects made now are held back)
		internal static List<GameObject> builtObjects = new List<GameObject>();

		internal static SceneData ActiveData { get { return active; } }
		internal static SceneData DontDestroyScene {
			get { if (dontDestroy == null) dontDestroy = new SceneData("DontDestroyOnLoad", -1); return dontDestroy; }
		}

		internal static void Register(string name, int buildIndex, Action build) {
			registry[name] = new Registration { buildIndex = buildIndex, build = build };
		}

		public static Scene GetActiveScene() { return new Scene(active); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// Only names given to Register load here, with no lookup by scene path as Unity allows;
		/// the load is queued until ApplyPendingLoads runs at the end of the frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			if (sceneName == null || !registry.ContainsKey(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pending.Add((sceneName, mode));
		}

		// Moves the objects of source into destination; source is unloaded.
		public static void MergeScenes(Scene sourceScene, Scene destinationScene) {
			if (sourceScene.data == null || destinationScene.data == null || sourceScene.data == destinationScene.data) {
				Debug.LogError("MergeScenes: invalid scenes.");
				return;
			}
			foreach (GameObject go in EngineLoop.objects)
				if (go.sceneData == sourceScene.data) go.sceneData = destinationScene.data;
			if (active == sourceScene.data) active = destinationScene.data;
		}

		// End of frame: the loads asked for until now (loads asked for while applying wait for the next frame).
		internal static void ApplyPendingLoads() {
			if (pending.Count == 0) return;
			var list = pending.ToArray();
			pending.Clear();
			foreach (var (name, mode) in list) Load(name, registry[name], mode);
		}

		static void Load(string name, Registration reg, LoadSceneMode mode) {
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject go in EngineLoop.objects.ToArray())
					if (!go.destroyed && go.transform.parentT == null && go.sceneData != dontDestroy) EngineLoop.DestroyNow(go);
			}
			SceneData scene = new SceneData(name, reg.buildIndex);
			if (mode == LoadSceneMode.Single) active = scene;
			building = scene;
			builtObjects = new List<GameObject>();
			// A builder that throws is only logged: the objects it made so far stay in the new
			// scene and sceneLoaded is still raised for it.
			try {
				if (reg.build != null) reg.build();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			} finally {
				building = null;
			}
			List<GameObject> made = builtObjects;
			builtObjects = new List<GameObject>();
			foreach (GameObject go in made) go.held = false;
			foreach (GameObject go in made) if (!go.destroyed) go.RefreshSelf();
			if (sceneLoaded != null) {
				foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList()) {
					try { h(new Scene(scene), mode); } catch (Exception e) { Debug.LogError(e.ToString()); }
				}
			}
		}

		internal static void Reset() {
			pending.Clear();
			sceneLoaded = null;
			active = new SceneData("Untitled", -1);
			dontDestroy = null;
			building = null;
			builtObjects = new List<GameObject>();
		}
	}
}
