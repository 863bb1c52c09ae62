// Stand-in for UnityEngine's Behaviour and MonoBehaviour (engine not available here): the enabled switch
// (OnEnable/OnDisable), timers by method name (Invoke*) and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		internal bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				EngineLoop.RefreshComponent(this);
			}
		}

		internal override bool LifecycleEnabled { get { return _enabled; } }
	}

	public class MonoBehaviour : Behaviour {
		// ---- Invoke: timers on scaled time; they survive disabling, stop on destroy or CancelInvoke ----
		internal sealed class PendingInvoke {
			internal MonoBehaviour owner;
			internal MethodInfo method;
			internal double due;
			internal float repeat;   // < 0: once
			internal bool cancelled;
		}
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();

		public void Invoke(string methodName, float time) { AddInvoke(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate); }

		void AddInvoke(string methodName, float time, float repeat) {
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			invokes.Add(new PendingInvoke { owner = this, method = m, due = Time.now + time, repeat = repeat });
		}

		public void CancelInvoke() {
			foreach (PendingInvoke p in invokes) if (p.owner == (object)this) p.cancelled = true;
		}
		public void CancelInvoke(string methodName) {
			foreach (PendingInvoke p in invokes) if (p.owner == (object)this && p.method.Name == methodName) p.cancelled = true;
		}

		// Once per frame, after Update: calls what is due (each invoke at most once per frame).
		internal static void RunInvokes() {
			foreach (PendingInvoke p in invokes.ToArray()) {
				if (p.cancelled || p.owner.destroyed) { p.cancelled = true; continue; }
				if (!Time.Reached(p.due)) continue;
				if (p.repeat < 0f) p.cancelled = true;
				else p.due += p.repeat > 0f ? p.repeat : 0.0001f;
				EngineLoop.Call(p.owner, p.method, null);
			}
			invokes.RemoveAll(p => p.cancelled);
		}

		// ---- Coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator e = EngineLoop.Call(this, m, args) as IEnumerator;
			return e == null ? null : Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }
	}
}
