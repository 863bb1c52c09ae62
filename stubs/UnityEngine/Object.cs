// Stand-in for UnityEngine's Object (engine not available here): Unity's null for destroyed objects,
// Destroy at the end of the frame, Instantiate by deep clone (the serialization rule of the contract), finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal string objName = "";
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null && c.go != null ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.objName = value; else objName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Destroy ----
		public static void Destroy(Object obj) {
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
			if (!EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).go;
			if (go == null || go.isAsset) return;
			if (go.transform.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.SetSceneTree(SceneManagement.SceneManager.DontDestroyScene);
		}

		// ---- Finds ----
		// Components of the live scene objects that are active in the hierarchy (GameObject.LiveActive).
		internal static IEnumerable<T> LiveComponents<T>() {
			foreach (GameObject go in GameObject.LiveActive()) {
				List<Component> cs = go.components;
				for (int j = 0; j < cs.Count; j++) {
					Component c = cs[j];
					if (c is T && !c.destroyed) yield return (T)(object)c;
				}
			}
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object {
			Object[] found = FindObjectsOfType(typeof(T));
			T[] r = new T[found.Length];
			for (int i = 0; i < found.Length; i++) r[i] = (T)found[i];
			return r;
		}
		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> r = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type)) {
				r.AddRange(GameObject.LiveActive());
			} else {
				foreach (Component c in LiveComponents<Component>())
					if (type.IsInstanceOfType(c)) r.Add(c);
			}
			// An array of the type asked for, as Unity's (the game casts it: (Recycler[])FindObjectsOfType(typeof(Recycler))).
			if (!typeof(Object).IsAssignableFrom(type)) return r.ToArray();
			Object[] typed = (Object[])Array.CreateInstance(type, r.Count);
			r.CopyTo(typed);
			return typed;
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Clone(original, null, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

		// Instantiate of an asset that is neither a GameObject nor a component (a Material...): a shallow copy.
		internal virtual Object CloneAsset() {
			// MemberwiseClone copies field references, so a cloned Material shares its floats,
			// colors, textures and offsets dictionaries with the original, and a change to one
			// shows in both; Unity's Instantiate gives a material that holds its own values.
			Object o = (Object)MemberwiseClone();
			o.destroyed = false;
			o.objName = objName + "(Clone)";
			return o;
		}

		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
			// Unity throws an ArgumentException for a null original; this stub logs the error and
			// returns null.
			if (IsNull(original)) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component) srcRoot = ((Component)original).go;
			if (srcRoot == null) return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> srcComps = new List<Component>();
			GameObject root = CloneTree(srcRoot, map, srcComps);
			root.objName = srcRoot.objName + "(Clone)";
			foreach (Component src in srcComps) {
				Component dst = (Component)map[src];
				CopyFields(src.GetType(), src, dst, map, 0);
				if (src is Behaviour) ((Behaviour)dst)._enabled = ((Behaviour)src)._enabled;
			}

			Transform st = srcRoot.transform, t = root.transform;
			if (parent != null) {
				t.Attach(parent);
				if (!root.isAsset) root.SetSceneTree(parent.go.sceneData);
				if (placed) { t.position = position; t.rotation = rotation; }
			} else if (placed) {
				t.lp = position; t.lr = rotation;
			} else {
				t.lp = st.position; t.lr = st.rotation;
			}
			if (!root.isAsset && !root.held) root.RefreshTree();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> srcComps) {
			GameObject dst = new GameObject(src.objName);
			dst.tag = src.tag; dst.layer = src.layer; dst.activeSelf = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.lp = src.transform.lp; dst.transform.lr = src.transform.lr; dst.transform.ls = src.transform.ls;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = dst.CreateComponent(c.GetType());
				map[c] = n;
				srcComps.Add(c);
			}
			foreach (Transform child in src.transform.children) {
				GameObject cc = CloneTree(child.go, map, srcComps);
				cc.transform.Attach(dst.transform);
			}
			return dst;
		}

		// ---- Serialization rule: what Instantiate copies ----
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] SerializedFields(Type type) {
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType, 0)) continue;
					list.Add(f);
				}
			}
			r = list.ToArray();
			fieldCache[type] = r;
			return r;
		}

		static bool IsSerializable(Type t, int nest) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return nest == 0 && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return nest == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
			if (t.IsGenericType || t.IsPointer || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			if (t.IsSerializable) return true;
			// Engine types that Unity serializes natively (AnimationCurve, Gradient, modules...).
			return t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
		}

		static void CopyFields(Type type, object src, object dst, Dictionary<object, object> map, int depth) {
			foreach (FieldInfo f in SerializedFields(type)) {
				object v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
				f.SetValue(dst, v);
			}
		}

		static object CopyValue(object v, Type ft, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal)) return v;
			if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
			if (ft.IsArray) {
				Array a = (Array)v;
				Type et = ft.GetElementType();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
				return n;
			}
			if (v is IList && ft.IsGenericType) {
				Type et = ft.GetGenericArguments()[0];
				IList n = (IList)Activator.CreateInstance(ft);
				foreach (object e in (IList)v) n.Add(CopyValue(e, et, map, depth));
				return n;
			}
			if (depth >= 10) return ft.IsValueType ? v : null;
			Type rt = v.GetType();
			object copy = rt.IsValueType ? v : NewInstance(rt);
			CopyFields(rt, v, copy, map, depth + 1);
			return copy;
		}

		static object NewInstance(Type t) {
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
