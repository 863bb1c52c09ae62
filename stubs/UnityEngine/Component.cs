// Stand-in for UnityEngine's Component (engine not available here): a part of a GameObject; lookups and
// messages go through its GameObject.
namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		// Lifecycle state, kept by EngineLoop.
		internal bool awoken;        // Awake has run
		internal bool enableCalled;  // OnEnable has run and OnDisable has not since: the component is "on"
		internal bool started;       // Start has run
		internal bool dying;         // being destroyed

		// The owner is known while the constructor runs (stand-in constructors may use gameObject).
		public Component() { go = EngineLoop.constructingOwner; }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.tr : null; } }
		public string tag { get { return go.tag; } }

		// Whether the component takes part in OnEnable/updates (a disabled Behaviour does not).
		internal virtual bool LifecycleEnabled { get { return true; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
	}
}
