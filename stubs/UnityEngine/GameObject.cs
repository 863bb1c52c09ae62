// Stand-in for UnityEngine's GameObject (engine not available here): components, tags, layers, active state
// with the Awake/OnEnable/OnDisable lifecycle, messages by name and the scene-wide finds.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// Keeps each object's components, tag, layer and active flag. SetActive runs RefreshTree over
	/// the subtree, which has EngineLoop refresh every component and stops coroutines wherever the
	/// object is not live and active in the hierarchy. Messages and finds skip destroyed, asset and
	/// inactive objects.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeSelfFlag = true;
		internal bool isAsset;     // built by EngineLoop.Prefab: no scene, no lifecycle, never found
		internal bool held;        // made while a scene is being built: lifecycle waits until the build ends
		internal bool dying;       // inside its own destruction (OnDisable/OnDestroy are running)
		internal SceneData sceneData;
		string tagValue = "Untagged";

		public GameObject(string name) {
			objName = name ?? "";
			tr = (Transform)CreateComponent(typeof(Transform));
			EngineLoop.Register(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here; Unity rejects a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		/// <summary>
		/// Any int is accepted here; Unity accepts only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfFlag; } internal set { activeSelfFlag = value; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = tr; t != null; t = t.parentT) if (!t.go.activeSelfFlag) return false;
				return true;
			}
		}

		// Lifecycle may run for this object (a live scene object, not being built or destroyed).
		internal bool Live { get { return !isAsset && !held && !dying && !destroyed; } }

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			RefreshTree();
		}

		// Brings every component of this object and its children in line with the active/enabled state.
		internal void RefreshTree() {
			RefreshSelf();
			foreach (Transform child in tr.children.ToArray()) if (!child.go.destroyed) child.go.RefreshTree();
		}

		internal void RefreshSelf() {
			foreach (Component c in components.ToArray()) EngineLoop.RefreshComponent(c);
			if (!(Live && activeInHierarchy)) {
				foreach (Component c in components) if (c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
			}
		}

		internal void SetSceneTree(SceneData s) {
			sceneData = s;
			foreach (Transform child in tr.children) child.go.SetSceneTree(s);
		}

		internal Component CreateComponent(Type type) {
			Component c = EngineLoop.NewComponent(type, this);
			components.Add(c);
			return c;
		}

		// ---- Components ----
		public T AddComponent<T>() where T : Component {
			Component c = CreateComponent(typeof(T));
			EngineLoop.RefreshComponent(c);
			return (T)(object)c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		internal T[] GetComponents<T>() {
			List<T> r = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) r.Add((T)(object)c);
			return r.ToArray();
		}

		internal T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> r = new List<T>();
			CollectInChildren(this, r);
			return r.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, List<T> r) {
			if (!go.activeInHierarchy || go.destroyed) return;
			foreach (Component c in go.components) if (c is T && !c.destroyed) r.Add((T)(object)c);
			foreach (Transform child in go.tr.children) CollectInChildren(child.go, r);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = tr; t != null; t = t.parentT) {
				if (!t.go.activeInHierarchy) continue;
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// ---- Messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool found = SendToObject(this, methodName, value);
			MissingReceiver(found, methodName, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		internal void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			List<GameObject> all = new List<GameObject>();
			CollectTree(this, all);
			bool found = false;
			foreach (GameObject go in all) found |= SendToObject(go, methodName, value);
			MissingReceiver(found, methodName, options);
		}

		internal void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			List<GameObject> all = new List<GameObject>();
			for (Transform t = tr; t != null; t = t.parentT) all.Add(t.go);
			bool found = false;
			foreach (GameObject go in all) found |= SendToObject(go, methodName, value);
			MissingReceiver(found, methodName, options);
		}

		static void CollectTree(GameObject go, List<GameObject> all) {
			all.Add(go);
			foreach (Transform child in go.tr.children) CollectTree(child.go, all);
		}

		static bool SendToObject(GameObject go, string methodName, object value) {
			if (go.destroyed || go.isAsset || !go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed) found |= EngineLoop.SendMessageTo(c, methodName, value);
			return found;
		}

		static void MissingReceiver(bool found, string methodName, SendMessageOptions options) {
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Finds (live, active scene objects only) ----
		public static GameObject Find(string name) {
			// Only exact name matches count here; Unity's Find also takes a path such as
			// "Parent/Child" and walks the hierarchy.
			foreach (GameObject go in LiveActive())
				if (go.objName == name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// An undefined tag simply finds nothing here; Unity throws a UnityException for it.
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in LiveActive())
				if (go.tagValue == tag) r.Add(go);
			return r.ToArray();
		}

		// Live scene objects (not assets, not destroyed, not held back by a loading scene) that are active in the
		// hierarchy. Objects created while the caller goes through them are included.
		internal static IEnumerable<GameObject> LiveActive() {
			List<GameObject> list = EngineLoop.objects;
			for (int i = 0; i < list.Count; i++) {
				GameObject go = list[i];
				if (go.Live && go.activeInHierarchy) yield return go;
			}
		}
	}
}
