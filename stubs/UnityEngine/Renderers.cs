// Stand-in for UnityEngine's renderers (engine not available here): nothing is drawn; they keep their state
// (enabled, material, sorting, colour, line points). isVisible asks Renderer.ViewTest, which the tk2d camera
// stand-in sets to its view rectangle (null = everything is in view).
using System;

namespace UnityEngine {

	public class Renderer : Component {
		// Set by the camera stand-in: is this world point inside the camera's view? null = always.
		internal static Func<Vector3, bool> ViewTest;

		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private string m_SortingLayerName = "Default";
		[SerializeField] private int m_SortingOrder;
		// The size of the bounds (MediaAssets.SetBounds sets it).
		[SerializeField] internal Vector3 m_BoundsSize = new Vector3(1f, 1f, 0f);

		private Material m_Material;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// This renderer's own material, made on first use.
		public Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material(Shader.Find("Sprites/Default"));
				}
				return m_Material;
			}
		}

		public string sortingLayerName {
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}

		public int sortingOrder {
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		// World-space box of the size the host gave.
		public Bounds bounds {
			get { return new Bounds(m_BoundsSize); }
		}

		public bool isVisible {
			get {
				return m_Enabled && gameObject.activeInHierarchy && (ViewTest == null || ViewTest(transform.position));
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		[SerializeField] private Color m_Color = Color.white;

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class LineRenderer : Renderer {
		[SerializeField] private Vector3[] m_Positions = new Vector3[0];

		public int positionCount {
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position) {
			if (index >= 0 && index < m_Positions.Length) {
				m_Positions[index] = position;
			}
		}

		// Copies as many points as fit in positionCount.
		public void SetPositions(Vector3[] positions) {
			int n = Math.Min(positions.Length, m_Positions.Length);
			Array.Copy(positions, m_Positions, n);
		}
	}

	public class TrailRenderer : Renderer {
		// Removes the trail's points: there are none here.
		public void Clear() {
		}
	}
}
