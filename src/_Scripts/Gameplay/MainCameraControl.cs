using UnityEngine;

// Cámara principal: muestra en pantalla la imagen de las demás cámaras, con el modo de resolución,
// el zoom de ventana y el filtrado que configura GameState.
public class MainCameraControl : MonoBehaviour {

	public tk2dCamera myCamera;

	private FilterMode filterMode = FilterMode.Point;

	private static MainCameraControl _instance;

	public static MainCameraControl instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("MainCamera");
				// Lejos del mundo: esta cámara no ve los objetos del juego, solo la imagen final.
				go.transform.position = new Vector3(-1000f, -1000f, -10f);
				tk2dCamera cam = go.AddComponent<tk2dCamera>();
				cam.resolutionOverride = new tk2dCameraResolutionOverride[1];
				cam.resolutionOverride[0] = new tk2dCameraResolutionOverride();
				_instance = go.AddComponent<MainCameraControl>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake() {
		if (myCamera == null) {
			myCamera = GetComponent<tk2dCamera>();
		}
	}

	public void SetEnabled(bool state) {
		if (myCamera) {
			myCamera.enabled = state;
		}
	}

	public void SetFilterMode(FilterMode mode) {
		filterMode = mode;
	}
}
