using UnityEngine;

//
// SavegamePoint: punto de guardado (tag "SavegamePoint", capa "InteractItems"). El personaje guarda con la acción
// (Character.SaveGame) y al cargar partida aparece en él (SceneControl.SetCharacterAtSavegamePoint).
//
public class SavegamePoint : MonoBehaviour
{
	[System.Serializable]
	public struct SavegamePointData
	{
		public int pointID;							// > 0 en los puntos válidos
		public string mapName;						// Nombre de la escena donde está el punto
		public string mapLongName;					// Clave del nombre del mapa que se muestra en los slots
		[HideInInspector]public int mapZoneID;		// Zona del mapa donde está el punto
		public SoundManager.MusicData musicData;	// Música que suena al reaparecer en el punto

		public void Reset()
		{
			pointID = 0;
			mapName = "";
			mapLongName = "";
			mapZoneID = 0;
			musicData = new SoundManager.MusicData();
		}
	}

	private enum eSavegamePointState {IDLE = 0, SAVING, RESPAWNING};

	public SavegamePointData savegamePointData;
	public AudioClip savedSound;

	private eSavegamePointState currentState;
	private float currentStepTimer;
	private Animation myAnimation;

	private const float SAVED_ANIM_TIME = 1.5f;
	private const float RESPAWN_ANIM_TIME = 1.0f;

	// Se puede guardar si no se está reproduciendo ninguna animación (recién guardado o reapareciendo)
	public bool isReadyToSave
	{
		get { return currentState == eSavegamePointState.IDLE; }
	}


	public static SavegamePoint GetSavegamePoint(int pointID)
	{
		SavegamePoint[] points = FindObjectsOfType<SavegamePoint>();

		for(int i = 0; i < points.Length; i++)
		{
			if(points[i].savegamePointData.pointID == pointID)
			{
				return points[i];
			}
		}

		return null;
	}


	void Awake()
	{
		myAnimation = GetComponent<Animation>();
		currentState = eSavegamePointState.IDLE;
	}


	void Start()
	{
		// Por defecto, el mapa donde está el punto
		if(string.IsNullOrEmpty(savegamePointData.mapName))
		{
			savegamePointData.mapName = GameState.instance.loadedSceneName;
		}

		if(string.IsNullOrEmpty(savegamePointData.mapLongName) && GameState.instance.levelManager != null)
		{
			savegamePointData.mapLongName = GameState.instance.levelManager.mapName;
		}
	}


	void Update()
	{
		if(currentState == eSavegamePointState.IDLE) return;

		currentStepTimer -= Time.deltaTime;
		if(currentStepTimer <= 0f)
		{
			currentState = eSavegamePointState.IDLE;
		}
	}


	public void StartSavedAnim()
	{
		currentState = eSavegamePointState.SAVING;
		currentStepTimer = SAVED_ANIM_TIME;

		if(myAnimation != null) myAnimation.Play("SavegamePoint_saved");

		Vector3 fxPos = transform.position;
		fxPos.z -= 0.1f;
		FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_YELLOW_BIG, fxPos);

		if(savedSound != null)
		{
			SoundManager.instance.PlaySoundAtPosition(savedSound, transform.position);
		}
	}


	public void StartRespawnAnim()
	{
		currentState = eSavegamePointState.RESPAWNING;
		currentStepTimer = RESPAWN_ANIM_TIME;

		if(myAnimation != null) myAnimation.Play("SavegamePoint_respawn");

		Vector3 fxPos = transform.position;
		fxPos.z -= 0.1f;
		FXManager.SpawnFX(FXManager.eFXType.SPAWN_STARS_BLUE, fxPos);
	}
}
