// Part of the tk2d stand-in (not a 2D Toolkit type): what its sprites and text meshes share, a colour and a scale
// kept as set, and the mesh renderer they draw through (added if the host gave none; scripts read GetComponent<Renderer>()).
using UnityEngine;

public abstract class tk2dDrawable : MonoBehaviour {
	[SerializeField] Color _color = Color.white;
	[SerializeField] internal Vector3 _scale = Vector3.one;

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale {
		get { return _scale; }
		set { _scale = value; }
	}

	void Awake() {
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}
}
