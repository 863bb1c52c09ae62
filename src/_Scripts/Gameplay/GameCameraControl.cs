using UnityEngine;

// Cámara del juego: sigue a su objetivo dentro de los límites de la zona activa del mapa,
// se desplaza a posiciones fijas en las secuencias, tiembla y aplica los valores de los GameCameraTuner.
public class GameCameraControl : MonoBehaviour {

	public enum eCameraFixedMode {
		NONE,
		FIXED_X,
		FIXED_Y,
		FIXED_XY
	}

	// Resolución nativa del juego (en pixels) con la que se calcula el área visible.
	private const float NATIVE_WIDTH = 1280f;
	private const float NATIVE_HEIGHT = 720f;

	private const float FOLLOW_SPEED = 5f;		// Suavizado del seguimiento
	private const float TUNER_SPEED = 2f;		// Suavizado de offset y zoom
	private const float SHAKE_AMPLITUDE = 0.15f;

	public GameObject target;
	public GameFader myGameFader;

	public bool isReady { get; private set; }

	private tk2dCamera myCamera;

	// Límites del mundo (zona activa del mapa)
	private bool hasWorldLimits;
	private Vector2 worldStart;
	private Vector2 worldEnd;

	// Modos fijos
	private eCameraFixedMode fixedMode = eCameraFixedMode.NONE;
	private Vector2 fixedPosition;
	private bool fixedFree;

	// Desplazamiento a una posición (GoToPosition)
	private bool movingToPosition;
	private bool movingFree;
	private Vector2 moveFrom;
	private Vector2 moveTo;
	private float moveTime;
	private float moveTimer;

	// Valores del tuner
	private Vector2 tunerOffset = Vector2.zero;
	private float tunerZoom = 1f;
	private Vector2 currentOffset = Vector2.zero;
	private float currentZoom = 1f;

	// Temblor
	private float shakeTime;
	private float shakeTimer;
	private Vector3 shakeOffset = Vector3.zero;

	private static GameCameraControl _instance;

	public static GameCameraControl instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("GameCamera");
				go.transform.position = new Vector3(0f, 0f, -10f);
				go.AddComponent<tk2dCamera>();
				_instance = go.AddComponent<GameCameraControl>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake() {
		myCamera = GetComponent<tk2dCamera>();

		if (myGameFader == null) {
			CreateGameFader();
		}
	}

	void LateUpdate() {
		// Quitamos el temblor del frame anterior
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;

		float dt = Time.deltaTime;

		// Offset y zoom del tuner
		currentOffset.x = Mathf.Lerp(currentOffset.x, tunerOffset.x, dt * TUNER_SPEED);
		currentOffset.y = Mathf.Lerp(currentOffset.y, tunerOffset.y, dt * TUNER_SPEED);
		currentZoom = Mathf.Lerp(currentZoom, tunerZoom, dt * TUNER_SPEED);
		if (myCamera) {
			myCamera.ZoomFactor = currentZoom;
		}

		if (!isReady) {
			if (target != null) {
				InstantTargetLocation();
			} else {
				isReady = true;
			}
		}

		Vector3 pos = transform.position;

		if (movingToPosition) {
			moveTimer += dt;
			float t = (moveTime > 0f) ? moveTimer / moveTime : 1f;
			float s = Mathf.SmoothStep(0f, 1f, t);
			pos.x = Mathf.Lerp(moveFrom.x, moveTo.x, s);
			pos.y = Mathf.Lerp(moveFrom.y, moveTo.y, s);
			transform.position = pos;

			if (t >= 1f) {
				movingToPosition = false;
				fixedMode = eCameraFixedMode.FIXED_XY;
				fixedPosition = moveTo;
				fixedFree = movingFree;
				NotifySceneEvent("CAMERA_AT_POSITION");
			}

		} else if (target != null || fixedMode != eCameraFixedMode.NONE) {
			Vector2 dest = GetDestination();
			pos.x = Mathf.Lerp(pos.x, dest.x, dt * FOLLOW_SPEED);
			pos.y = Mathf.Lerp(pos.y, dest.y, dt * FOLLOW_SPEED);
			transform.position = pos;
		}

		// Temblor
		if (shakeTimer > 0f) {
			shakeTimer -= dt;
			float amplitude = SHAKE_AMPLITUDE * System.Math.Max(shakeTimer, 0f) / shakeTime;
			shakeOffset = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
			transform.position += shakeOffset;
		}
	}

	//
	// PUBLIC
	//--------------------------------------------------------

	public void SetEnabled(bool state) {
		if (!state) {
			StopShake();
		}
		enabled = state;
		if (myCamera) {
			myCamera.enabled = state;
		}
	}

	public void SetTarget(GameObject newTarget) {
		target = newTarget;
	}

	// Lee los límites de la zona activa del tilemap del mapa
	public void RefreshWorldLimits() {
		hasWorldLimits = false;

		TileMapManager tilemapManager = GameState.instance.tilemapManager;
		if (tilemapManager != null) {
			worldStart = tilemapManager.currentZoneInfo.startWorldCoords;
			worldEnd = tilemapManager.currentZoneInfo.endWorldCoords;
			hasWorldLimits = worldEnd.x > worldStart.x && worldEnd.y > worldStart.y;
		}
	}

	// Coloca la cámara directamente en su objetivo
	public void InstantTargetLocation() {
		StopShake();

		if (target != null || fixedMode != eCameraFixedMode.NONE) {
			Vector2 dest = GetDestination();
			Vector3 pos = transform.position;
			pos.x = dest.x;
			pos.y = dest.y;
			transform.position = pos;
		}
		isReady = true;
	}

	public void SetupStartPosition(Vector3 position) {
		StopShake();
		movingToPosition = false;

		Vector2 pos = ClampToWorldLimits(position);
		position.x = pos.x;
		position.y = pos.y;
		transform.position = position;

		isReady = true;
	}

	// Desplaza la cámara a (x, y) en 'time' segundos y la deja fija allí (dentro de los límites del mundo)
	public void GoToPosition(float x, float y, float time) {
		StartMoveToPosition(ClampToWorldLimits(new Vector2(x, y)), time, false);
	}

	// Igual que GoToPosition, pero sin tener en cuenta los límites del mundo
	public void GoToPositionFree(float x, float y, float time) {
		StartMoveToPosition(new Vector2(x, y), time, true);
	}

	// Cámara fija en (x, y); con (0, 0) se queda donde está. Sin fijar vuelve a seguir al objetivo.
	public void SetFixedMode(bool isFixed, float x = 0f, float y = 0f) {
		movingToPosition = false;
		fixedFree = false;

		if (isFixed) {
			fixedMode = eCameraFixedMode.FIXED_XY;
			if (x == 0f && y == 0f) {
				fixedPosition = GetCurrentPosition();
			} else {
				fixedPosition = new Vector2(x, y);
			}
		} else {
			fixedMode = eCameraFixedMode.NONE;
		}
	}

	// Fija uno o los dos ejes en la posición actual
	public void SetFixedXYMode(eCameraFixedMode mode) {
		movingToPosition = false;
		fixedFree = false;
		fixedMode = mode;
		fixedPosition = GetCurrentPosition();
	}

	public void Shake(float time) {
		if (time <= 0f) {
			return;
		}
		shakeTime = time;
		shakeTimer = time;
	}

	public void SetCameraTunerValues(Vector2 offset, float zoomFactor) {
		tunerOffset = offset;
		tunerZoom = (zoomFactor > 0f) ? zoomFactor : 1f;
	}

	// Vuelve a seguir al objetivo: sin modos fijos ni temblor, con los valores del tuner aplicados ya
	public void ResetCameraValues() {
		movingToPosition = false;
		fixedMode = eCameraFixedMode.NONE;
		fixedFree = false;
		StopShake();

		currentOffset = tunerOffset;
		currentZoom = tunerZoom;
		if (myCamera) {
			myCamera.ZoomFactor = currentZoom;
		}
	}

	public void SetupForNewMap() {
		SetEnabled(true);
		ResetAllValues();

		Character character = PlayersManager.instance.character1;
		target = (character != null) ? character.gameObject : null;

		RefreshWorldLimits();
		isReady = false;
	}

	public void SetupForCutscene() {
		SetEnabled(true);
		ResetAllValues();

		target = null;
		hasWorldLimits = false;
		isReady = true;
	}

	//
	// PRIVATE
	//--------------------------------------------------------

	private void ResetAllValues() {
		tunerOffset = Vector2.zero;
		tunerZoom = 1f;
		ResetCameraValues();
	}

	private void StartMoveToPosition(Vector2 position, float time, bool free) {
		StopShake();
		moveFrom = GetCurrentPosition();
		moveTo = position;
		moveTime = time;
		moveTimer = 0f;
		movingFree = free;
		movingToPosition = true;
	}

	// Posición a la que va la cámara: el objetivo (más el offset) con los ejes fijos aplicados
	private Vector2 GetDestination() {
		Vector2 dest = GetCurrentPosition();

		if (target != null) {
			dest.x = target.transform.position.x + currentOffset.x;
			dest.y = target.transform.position.y + currentOffset.y;
		}

		if (fixedMode == eCameraFixedMode.FIXED_X || fixedMode == eCameraFixedMode.FIXED_XY) {
			dest.x = fixedPosition.x;
		}
		if (fixedMode == eCameraFixedMode.FIXED_Y || fixedMode == eCameraFixedMode.FIXED_XY) {
			dest.y = fixedPosition.y;
		}

		if (fixedMode == eCameraFixedMode.FIXED_XY && fixedFree) {
			return dest;
		}
		return ClampToWorldLimits(dest);
	}

	// Mantiene el área visible dentro de los límites del mundo (centrada si la zona es más pequeña)
	private Vector2 ClampToWorldLimits(Vector2 pos) {
		if (!hasWorldLimits) {
			return pos;
		}

		float ppm = myCamera ? myCamera.CameraSettings.orthographicPixelsPerMeter : 100f;
		float halfWidth = NATIVE_WIDTH / ppm * 0.5f / currentZoom;
		float halfHeight = NATIVE_HEIGHT / ppm * 0.5f / currentZoom;

		pos.x = ClampAxis(pos.x, worldStart.x + halfWidth, worldEnd.x - halfWidth);
		pos.y = ClampAxis(pos.y, worldStart.y + halfHeight, worldEnd.y - halfHeight);
		return pos;
	}

	private float ClampAxis(float value, float min, float max) {
		if (min > max) {
			return (min + max) * 0.5f;
		}
		return System.Math.Clamp(value, min, max);
	}

	private Vector2 GetCurrentPosition() {
		Vector3 pos = transform.position - shakeOffset;
		return new Vector2(pos.x, pos.y);
	}

	private void StopShake() {
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
		shakeTimer = 0f;
	}

	private void NotifySceneEvent(string eventTag) {
		LevelManager levelManager = GameState.instance.levelManager;
		if (levelManager != null && levelManager.sceneControl != null) {
			levelManager.sceneControl.OnSceneEvent(eventTag);
		}
	}

	// Fundido propio de la cámara (zonas oscuras): un sprite negro delante de la cámara
	private void CreateGameFader() {
		GameObject faderGO = new GameObject("GameFader");
		faderGO.transform.parent = transform;
		faderGO.transform.localPosition = new Vector3(0f, 0f, 1f);

		GameObject spriteGO = new GameObject("FaderSprite");
		spriteGO.transform.parent = faderGO.transform;
		spriteGO.transform.localPosition = Vector3.zero;
		tk2dSprite faderSpr = spriteGO.AddComponent<tk2dSprite>();
		faderSpr.color = Color.clear;
		spriteGO.SetActive(false);

		myGameFader = faderGO.AddComponent<GameFader>();
		myGameFader.faderSpr = faderSpr;
		myGameFader.autoFadeInOutCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
	}
}
