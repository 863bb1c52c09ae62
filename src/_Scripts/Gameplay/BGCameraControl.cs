using UnityEngine;

// Cámara del fondo (BGManager): activa en los mapas y en las escenas de cinemática.
public class BGCameraControl : MonoBehaviour {

	private static BGCameraControl _instance;

	public static BGCameraControl instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("BGCamera");
				_instance = go.AddComponent<BGCameraControl>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public void SetEnabled(bool state) {
		gameObject.SetActive(state);
	}

	public void SetupForNewMap() {
		SetEnabled(true);
	}

	public void SetupForCutscene() {
		SetEnabled(true);
	}
}
