using UnityEngine;

// Cámara de los menús (menú principal y menú de pausa): va a la pantalla de menú activa y,
// en pausa, oscurece el juego con su fundido de fondo.
public class MenuCameraControl : MonoBehaviour {

	private GameObject bgFader;

	private static MenuCameraControl _instance;

	public static MenuCameraControl instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("MenuCamera");
				go.transform.position = new Vector3(0f, 0f, -10f);
				_instance = go.AddComponent<MenuCameraControl>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake() {
		Transform faderTrf = transform.Find("BGFader");
		if (faderTrf != null) {
			bgFader = faderTrf.gameObject;
		} else {
			bgFader = new GameObject("BGFader");
			bgFader.transform.parent = transform;
			bgFader.transform.localPosition = new Vector3(0f, 0f, 1f);
			tk2dSprite faderSpr = bgFader.AddComponent<tk2dSprite>();
			faderSpr.color = new Color(0f, 0f, 0f, 0.5f);
		}
		bgFader.SetActive(false);
	}

	public void SetEnabled(bool state) {
		gameObject.SetActive(state);
	}

	public void SetBGFader(bool state) {
		bgFader.SetActive(state);
	}

	// Centra la cámara en la pantalla de menú (conserva su z)
	public void GoToPosition(Vector3 position) {
		Vector3 pos = transform.position;
		pos.x = position.x;
		pos.y = position.y;
		transform.position = pos;
	}

	public void SetupForMainMenu() {
		SetEnabled(true);
		SetBGFader(false);
	}

	public void SetupForPauseMenu() {
		SetEnabled(false);
		SetBGFader(false);
	}

	// Los objetos colgados de la cámara (textos, leyendas) actualizan su idioma
	public void OnLanguageChanged() {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.BroadcastMessage("OnLanguageChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
}
