// Stand-in for UnityEngine's Physics2D queries and their types (engine not available here): raycasts, linecasts
// and overlap tests against the live colliders (Physics2DWorld shapes), layer masks from a fixed layer table,
// contact filters, hits, materials and the 2D physics enums.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Each query builds its hit or collider list through Physics2DWorld, then either takes the
	/// first entry or passes the list to Physics2DWorld.Fill with the caller's array.
	/// </summary>
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

	public enum RigidbodyConstraints2D { None, FreezeRotation }

	public class Physics2D {
		/// <summary>
		/// Gravity and queriesHitTriggers are fixed in this stub, while Unity lets code set both
		/// Physics2D.gravity and Physics2D.queriesHitTriggers (defaults (0, -9.81) and true).
		/// </summary>
		static readonly Vector2 s_Gravity = new Vector2(0f, -9.81f);
		// Queries hit trigger colliders unless a ContactFilter2D says otherwise.
		const bool queriesHitTriggers = true;

		static Physics2D() { Physics2DWorld.Touch(); }

		public static Vector2 gravity { get { return s_Gravity; } }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			List<RaycastHit2D> hits = Physics2DWorld.RaycastAll(origin, direction, distance, layerMask, queriesHitTriggers);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance) {
			int mask = contactFilter.useLayerMask ? contactFilter.layerMask.value : ~0;
			return Physics2DWorld.Fill(Physics2DWorld.RaycastAll(origin, direction, distance, mask, contactFilter.useTriggers), results);
		}

		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) {
			return Physics2DWorld.Fill(Physics2DWorld.RaycastAll(origin, direction, distance, layerMask, queriesHitTriggers), results);
		}

		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask) {
			Vector2 d = end - start;
			return Physics2DWorld.Fill(Physics2DWorld.RaycastAll(start, d, d.magnitude, layerMask, queriesHitTriggers), results);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
			List<Collider2D> found = Circle(point, radius, layerMask);
			return found.Count > 0 ? found[0] : null;
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask) {
			return Physics2DWorld.Fill(Circle(point, radius, layerMask), results);
		}

		// The area between two opposite corners.
		public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask) {
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			List<Collider2D> found = new List<Collider2D>();
			foreach (KeyValuePair<Collider2D, Shape2D> kv in Physics2DWorld.Candidates(layerMask, queriesHitTriggers))
				if (kv.Value.OverlapsBox(min, max, 0f, true)) found.Add(kv.Key);
			return Physics2DWorld.Fill(found, results);
		}

		static List<Collider2D> Circle(Vector2 point, float radius, int layerMask) {
			List<Collider2D> found = new List<Collider2D>();
			foreach (KeyValuePair<Collider2D, Shape2D> kv in Physics2DWorld.Candidates(layerMask, queriesHitTriggers))
				if (kv.Value.OverlapsCircle(point, radius, 0f, true)) found.Add(kv.Key);
			return found;
		}
	}

	/// <summary>
	/// Carries only the collider, point and distance, while Unity's RaycastHit2D also reports
	/// normal, fraction and more.
	/// </summary>
	public struct RaycastHit2D {
		Collider2D m_Collider;
		Vector2 m_Point;
		float m_Distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance) {
			m_Collider = collider; m_Point = point; m_Distance = distance;
		}

		public Vector2 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Collider2D collider { get { return m_Collider; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	[Serializable]
	public struct ContactFilter2D {
		// false (the default) leaves trigger colliders out of the results.
		public bool useTriggers;
		[SerializeField] internal bool useLayerMask;
		[SerializeField] internal LayerMask layerMask;

		public void SetLayerMask(LayerMask layerMask) {
			this.layerMask = layerMask;
			useLayerMask = true;
		}
	}

	// A set of layers (bit i = layer i), and the project's layer table.
	[Serializable]
	public struct LayerMask {
		[SerializeField] int m_Mask;

		// Unity's built-in layers, then the game's own from 8 on.
		internal static readonly string[] layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "MapObjects", "CharacterBody", "QuestItems", "Enemies", "Enemies2", "CharacterShot", "CommonShot",
			"InteractItems", "NPCs", "NPCsNoAI", "ScreenLimits", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(layerNames, layerName);
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			if (layerNames == null) return 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class PhysicsMaterial2D : Object {
		[SerializeField] float m_Friction = 0.4f;
		[SerializeField] float m_Bounciness = 0f;

		public PhysicsMaterial2D(string name) { this.name = name; }

		public float friction { get { return m_Friction; } set { m_Friction = value; } }
		public float bounciness { get { return m_Bounciness; } set { m_Bounciness = value; } }
	}
}
