using UnityEngine;

// Contenedor de la escena: padre de todo lo que se crea durante el juego (disparos, FX, enemigos...).
// Es un objeto de cada escena (se destruye al cambiar de escena o en GameState.ClearScene());
// si la escena no tiene uno, se crea al usarlo.
public class SceneContainer : MonoBehaviour {

	private static SceneContainer _instance;

	public static SceneContainer instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<SceneContainer>();
				if (_instance == null) {
					GameObject go = new GameObject("SceneContainer");
					go.AddComponent<Animation>();
					_instance = go.AddComponent<SceneContainer>();
				}
			}
			return _instance;
		}
	}
}
