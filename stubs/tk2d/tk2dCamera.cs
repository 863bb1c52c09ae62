// Stand-in for 2D Toolkit's tk2dCamera: pixels-per-meter settings, resolution overrides and zoom kept as set; while
// enabled it makes Renderer.isVisible mean "inside the view rectangle of an enabled tk2dCamera".
using System.Collections.Generic;
using UnityEngine;

public class tk2dCamera : MonoBehaviour {
	// The game's native resolution in pixels: what a camera shows, at orthographicPixelsPerMeter.
	internal const float NativeWidth = 1280f;
	internal const float NativeHeight = 720f;
	// World units added around the view rectangle.
	internal const float ViewMargin = 0.5f;

	static readonly List<tk2dCamera> enabledCameras = new List<tk2dCamera>();

	static tk2dCamera() {
		EngineLoop.Resetting += () => {
			enabledCameras.Clear();
			Instance = null;
			Renderer.ViewTest = null;
		};
	}

	public static tk2dCamera Instance { get; private set; }

	[SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[] { new tk2dCameraResolutionOverride() };
	public float ZoomFactor = 1f;

	public tk2dCameraSettings CameraSettings {
		get {
			if (cameraSettings == null) cameraSettings = new tk2dCameraSettings();
			if (cameraSettings.orthographicPixelsPerMeter <= 0) cameraSettings.orthographicPixelsPerMeter = 100f;
			return cameraSettings;
		}
	}

	void Awake() {
		Instance = this;
	}

	void OnEnable() {
		if (!enabledCameras.Contains(this)) enabledCameras.Add(this);
		Instance = this;
		Renderer.ViewTest = InAnyView;
	}

	void OnDisable() {
		enabledCameras.Remove(this);
		if (Instance == this)
			Instance = enabledCameras.Count > 0 ? enabledCameras[enabledCameras.Count - 1] : null;
	}

	// Half size of the view rectangle in world units. The zoom is not applied: the game sets ZoomFactor together
	// with a window of that many times the native size, so the world area seen stays the native one.
	internal Vector2 HalfViewSize() {
		float ppm = CameraSettings.orthographicPixelsPerMeter;
		return new Vector2(NativeWidth / ppm * 0.5f + ViewMargin, NativeHeight / ppm * 0.5f + ViewMargin);
	}

	internal bool InView(Vector3 p) {
		Vector3 c = transform.position;
		Vector2 h = HalfViewSize();
		return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
	}

	// Renderer.ViewTest: visible to any live, enabled camera (no camera at all: visible).
	static bool InAnyView(Vector3 p) {
		bool any = false;
		for (int i = enabledCameras.Count - 1; i >= 0; i--) {
			tk2dCamera cam = enabledCameras[i];
			if (cam == null) { enabledCameras.RemoveAt(i); continue; }
			if (!cam.enabled || !cam.gameObject.activeInHierarchy) continue;
			any = true;
			if (cam.InView(p)) return true;
		}
		// With no enabled camera every point counts as visible, whereas Unity reports isVisible
		// false when no camera renders the object.
		return !any;
	}
}
