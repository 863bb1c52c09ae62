// The engine stand-in's own frame loop (not a Unity name): the host and the tests step frames with it.
// It also keeps the object registry, runs the lifecycle messages by reflection and applies destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class EngineLoop {
		public static float StepSeconds = 1f / 60f;
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }

		// The log (Debug.Log*): printed to standard output unless LogToConsole is false; each line is also raised
		// through Logged; errors (including exceptions caught in scripts) are counted.
		public static bool LogToConsole = true;
		public static int ErrorCount { get; internal set; }
		public static event Action<string> Logged;
		internal static void RaiseLogged(string line) { Logged?.Invoke(line); }

		internal static event Action FrameStarting;
		internal static event Action<float> FixedStepping;
		internal static event Action Resetting;

		internal enum Phase { Outside, Starting, FixedUpdate, AfterFixed, Update, LateUpdate, EndOfFrame }
		internal static Phase phase = Phase.Outside;

		internal static List<GameObject> objects = new List<GameObject>();   // live scene objects (assets are not here)
		internal static List<Object> pendingDestroy = new List<Object>();
		static List<Component> pendingStart = new List<Component>();
		internal static int prefabDepth;
		internal static GameObject constructingOwner;

		// ---- Frames ----
		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void RunFor(float seconds) {
			Step((int)Math.Ceiling(seconds / StepSeconds - 0.0001));
		}

		// Steps frames until done() is true (checked before each frame); false if maxSeconds of frames pass first.
		public static bool RunUntil(Func<bool> done, float maxSeconds) {
			int frames = (int)Math.Ceiling(maxSeconds / StepSeconds - 0.0001);
			for (int i = 0; i < frames; i++) {
				if (done()) return true;
				Frame();
			}
			return done();
		}

		static void Frame() {
			FrameCount++;
			float dt = Time.deltaTime;
			Time.now += dt;
			phase = Phase.Starting;
			FrameStarting?.Invoke();
			RunStarts();
			if (dt > 0f) {
				phase = Phase.FixedUpdate;
				Broadcast("FixedUpdate");
				FixedStepping?.Invoke(dt);
				phase = Phase.AfterFixed;
				Coroutines.Run(Coroutines.Wait.FixedUpdate);
			}
			phase = Phase.AfterFixed;
			RunStarts();
			phase = Phase.Update;
			Broadcast("Update");
			MonoBehaviour.RunInvokes();
			Coroutines.Run(Coroutines.Wait.Frame);
			phase = Phase.LateUpdate;
			Broadcast("LateUpdate");
			phase = Phase.EndOfFrame;
			Coroutines.Run(Coroutines.Wait.EndOfFrame);
			while (pendingDestroy.Count > 0) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			SceneManager.ApplyPendingLoads();
			objects.RemoveAll(g => g.destroyed);
			phase = Phase.Outside;
		}

		static void RunStarts() {
			for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++) {
				Component[] list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (Component c in list) {
					if (c.destroyed || c.started || !c.enableCalled) continue;
					c.started = true;
					Send(c, "Start");
				}
			}
		}

		// Calls a per-frame message on every started, enabled component of the active scene objects.
		static void Broadcast(string message) {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.Live || !go.activeInHierarchy) continue;
				List<Component> cs = go.components;
				for (int i = 0; i < cs.Count; i++) {
					Component c = cs[i];
					if (c.started && c.enableCalled && !c.destroyed) Send(c, message);
				}
			}
		}

		// ---- Lifecycle ----
		internal static void Register(GameObject go) {
			if (prefabDepth > 0) { go.isAsset = true; return; }
			objects.Add(go);
			SceneData building = SceneManager.building;
			if (building != null) {
				go.held = true;
				go.sceneData = building;
				SceneManager.builtObjects.Add(go);
			} else {
				go.sceneData = SceneManager.ActiveData;
			}
		}

		internal static Component NewComponent(Type type, GameObject owner) {
			GameObject before = constructingOwner;
			constructingOwner = owner;
			try {
				Component c = (Component)Activator.CreateInstance(type, true);
				c.go = owner;
				return c;
			} finally {
				constructingOwner = before;
			}
		}

		// Awake (once), then OnEnable/OnDisable to match "active in hierarchy and enabled".
		internal static void RefreshComponent(Component c) {
			if (c.destroyed || c.go == null) return;
			GameObject go = c.go;
			bool on = go.Live && !c.dying && go.activeInHierarchy;
			if (on && !c.awoken) {
				c.awoken = true;
				Send(c, "Awake");
				on = go.Live && !c.dying && !c.destroyed && go.activeInHierarchy;
			}
			bool want = on && c.LifecycleEnabled;
			if (want && !c.enableCalled) {
				c.enableCalled = true;
				Send(c, "OnEnable");
				if (!c.started) pendingStart.Add(c);
			} else if (!want && c.enableCalled) {
				c.enableCalled = false;
				Send(c, "OnDisable");
			}
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				if (g.dying) return;
				List<GameObject> tree = new List<GameObject>();
				Collect(g, tree);
				foreach (GameObject x in tree) x.dying = true;
				foreach (GameObject x in tree) x.RefreshSelf();
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray()) if (c.awoken) Send(c, "OnDestroy");
				foreach (GameObject x in tree) {
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
				}
				g.transform.Attach(null);
				return;
			}
			Component comp = o as Component;
			if (comp != null) {
				if (comp.dying) return;
				comp.dying = true;
				RefreshComponent(comp);
				if (comp is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)comp);
				if (comp.awoken) Send(comp, "OnDestroy");
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void Collect(GameObject g, List<GameObject> tree) {
			tree.Add(g);
			foreach (Transform t in g.transform.children) Collect(t.go, tree);
		}

		// ---- Messages by reflection (private and inherited methods; the most-derived declaration wins) ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<(Type, string), MethodInfo[]> overloadCache = new Dictionary<(Type, string), MethodInfo[]>();

		// The instance methods named `name` at the most-derived class that declares one (0 or 1 parameter).
		static MethodInfo[] Overloads(Type type, string name) {
			MethodInfo[] r;
			if (overloadCache.TryGetValue((type, name), out r)) return r;
			r = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				List<MethodInfo> found = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) found.Add(m);
				if (found.Count > 0) { r = found.ToArray(); break; }
			}
			overloadCache[(type, name)] = r;
			return r;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			MethodInfo r;
			if (methodCache.TryGetValue((type, name, parameters), out r)) return r;
			foreach (MethodInfo m in Overloads(type, name))
				if (m.GetParameters().Length == parameters) { r = m; break; }
			methodCache[(type, name, parameters)] = r;
			return r;
		}

		// A lifecycle message (no argument).
		internal static void Send(Component c, string message) {
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m != null) CallMessage(c, m, null);
		}

		// A SendMessage-style call: with a value, a matching 1-parameter method gets it; a method without
		// parameters is called without it. True if the component has a method of that name.
		internal static bool SendMessageTo(Component c, string message, object value) {
			MethodInfo[] ms = Overloads(c.GetType(), message);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) {
					if (value != null || pick == null) { pick = m; args = new object[] { value }; }
				} else if (ps.Length == 0 && (pick == null || value == null)) {
					pick = m; args = null;
				}
			}
			if (pick == null) {
				Debug.LogError("Failed to call function " + message + " of class " + c.GetType().Name
					+ ": no overload takes " + (value == null ? "no value" : "a " + value.GetType().Name) + ".");
				return true;
			}
			CallMessage(c, pick, args);
			return true;
		}

		// A message method returning IEnumerator on a MonoBehaviour runs as a coroutine, as in Unity.
		static void CallMessage(Component c, MethodInfo m, object[] args) {
			IEnumerator e = Call(c, m, args) as IEnumerator;
			if (e != null && c is MonoBehaviour) Coroutines.Start((MonoBehaviour)c, e, m.Name);
		}

		// Calls a script method; an exception is logged (text and stack) and the frame goes on.
		internal static object Call(Component c, MethodInfo m, object[] args) {
			object r;
			try {
				r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				return null;
			}
			return r;
		}

		// ---- Own calls for the host and tests ----
		public static void Reset() {
			foreach (GameObject go in objects) {
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			pendingDestroy.Clear();
			pendingStart.Clear();
			MonoBehaviour.invokes.Clear();
			Coroutines.all.Clear();
			SceneManager.Reset();
			Resources.ClearCache();
			Application.Reset();
			PlayerPrefs.Reset();
			Time.Reset();
			FrameCount = 0;
			QuitRequested = false;
			ErrorCount = 0;
			phase = Phase.Outside;
			prefabDepth = 0;
			constructingOwner = null;
			Resetting?.Invoke();
		}

		// An asset hierarchy (a prefab): every GameObject made while build runs is an asset.
		public static GameObject Prefab(string name, Action<GameObject> build = null) {
			prefabDepth++;
			try {
				GameObject root = new GameObject(name);
				if (build != null) build(root);
				return root;
			} finally {
				prefabDepth--;
			}
		}

		public static void RegisterResource(string path, Func<Object> factory) { Resources.Register(path, factory); }

		public static void RegisterScene(string name, int buildIndex, Action build) { SceneManager.Register(name, buildIndex, build); }
	}
}
