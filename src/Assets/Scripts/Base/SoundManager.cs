using UnityEngine;

// Gestor global de sonido: música de fondo, efectos (con un grupo de AudioSources) y voces de diálogo.
public class SoundManager : MonoBehaviour {

	// Músicas del juego. DEFAULT es la música principal del mapa (LevelManager.mainMusic).
	public enum eMusicID {
		DEFAULT = 0,
		SILENCE,
		ANGRY_BOSS_ANTESALA,
		ANGRY_BOSS_FIGHT,
		COSMIC_SAMBA,
		CLEAN_CLANK,
		CLEAN_CLANK_FAST
	}

	// Música que ponen puertas, tránsitos y puntos de guardado al entrar el personaje.
	// Por defecto (DEFAULT) suena la música principal del mapa; si ya suena, no se reinicia.
	[System.Serializable]
	public struct MusicData {
		public eMusicID musicID;
	}

	private const int FX_SOURCES_COUNT = 8;

	// Clips de música, indexados por eMusicID (los huecos a null no suenan).
	public AudioClip[] musicClips;

	public float fxMasterVolume { get; private set; }
	public float bgmMasterVolume { get; private set; }

	private AudioSource musicSource;
	private AudioSource dialogSource;
	private AudioSource[] fxSources;
	private int nextFxSource;

	private eMusicID currentMusic = eMusicID.SILENCE;
	private float currentMusicVolume = 1f;

	private bool initialized;

	private static SoundManager _instance;

	public static SoundManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("SoundManager");
				_instance = go.AddComponent<SoundManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake() {
		// Valores por defecto (los mismos que usa GameDataSaver.LoadGameConfig)
		bgmMasterVolume = 0.8f;
		fxMasterVolume = 1f;

		musicSource = CreateSource("Music");
		dialogSource = CreateSource("Dialog");

		fxSources = new AudioSource[FX_SOURCES_COUNT];
		for (int i = 0; i < FX_SOURCES_COUNT; i++) {
			fxSources[i] = CreateSource("FX_" + i);
		}
	}

	public void Initialize() {
		if (initialized) {
			return;
		}
		initialized = true;

		SetBGMVolume(PlayerPrefs.GetFloat("BGM_VOLUME", 0.8f));
		SetFXVolume(PlayerPrefs.GetFloat("FX_VOLUME", 1f));
	}

	void Update() {
		// La música se repite mientras no se cambie
		if (currentMusic != eMusicID.SILENCE && musicSource.clip != null && !musicSource.isPlaying) {
			musicSource.Play();
		}
	}

	//
	// VOLUMENES
	//--------------------------------------------------------

	public void SetBGMVolume(float volume) {
		bgmMasterVolume = System.Math.Clamp(volume, 0f, 1f);
		musicSource.volume = bgmMasterVolume * currentMusicVolume;
	}

	public void SetFXVolume(float volume) {
		fxMasterVolume = System.Math.Clamp(volume, 0f, 1f);
	}

	//
	// MUSICA
	//--------------------------------------------------------

	public void PlayMusic(MusicData data) {
		PlayMusic(data.musicID, 1f);
	}

	public void PlayMusic(eMusicID musicID, float volume = 1f) {
		if (musicID == eMusicID.DEFAULT) {
			musicID = GetMapMainMusic();
		}

		if (musicID == eMusicID.SILENCE) {
			currentMusic = eMusicID.SILENCE;
			musicSource.Stop();
			musicSource.clip = null;
			return;
		}

		currentMusicVolume = volume;
		musicSource.volume = bgmMasterVolume * currentMusicVolume;

		// La misma música no se reinicia
		if (musicID == currentMusic) {
			return;
		}
		currentMusic = musicID;

		musicSource.Stop();
		musicSource.clip = GetMusicClip(musicID);
		if (musicSource.clip != null) {
			musicSource.Play();
		}
	}

	// Música principal del mapa cargado; sin mapa o sin música asignada, silencio.
	private eMusicID GetMapMainMusic() {
		LevelManager levelManager = GameState.instance.levelManager;
		if (levelManager != null && levelManager.mainMusic != eMusicID.DEFAULT) {
			return levelManager.mainMusic;
		}
		return eMusicID.SILENCE;
	}

	private AudioClip GetMusicClip(eMusicID musicID) {
		int index = (int)musicID;
		if (musicClips == null || index < 0 || index >= musicClips.Length) {
			return null;
		}
		return musicClips[index];
	}

	//
	// EFECTOS
	//--------------------------------------------------------

	public void PlaySound(AudioClip clip, float volume = 1f) {
		PlayFX(clip, transform.position, volume, 1f);
	}

	// mapZoneID: zona del mapa donde suena (-1 = en cualquier zona). Fuera de la zona activa no se oye.
	public void PlaySoundAtPosition(AudioClip clip, Vector3 pos, int mapZoneID = -1, float volumeScale = 1f, float pitch = 1f) {
		if (clip == null) {
			return;
		}

		if (mapZoneID >= 0) {
			TileMapManager tilemapManager = GameState.instance.tilemapManager;
			if (tilemapManager != null && tilemapManager.currentZoneInfo.index != mapZoneID) {
				return;
			}
		}

		PlayFX(clip, pos, volumeScale, pitch);
	}

	private void PlayFX(AudioClip clip, Vector3 pos, float volumeScale, float pitch) {
		if (clip == null) {
			return;
		}

		AudioSource source = GetFreeFXSource();
		source.Stop();
		source.transform.position = pos;
		source.clip = clip;
		source.volume = volumeScale * fxMasterVolume;
		source.pitch = pitch;
		source.Play();
	}

	// Primer AudioSource libre; si todos suenan, el más antiguo.
	private AudioSource GetFreeFXSource() {
		for (int i = 0; i < FX_SOURCES_COUNT; i++) {
			int index = (nextFxSource + i) % FX_SOURCES_COUNT;
			if (!fxSources[index].isPlaying) {
				nextFxSource = (index + 1) % FX_SOURCES_COUNT;
				return fxSources[index];
			}
		}

		AudioSource oldest = fxSources[nextFxSource];
		nextFxSource = (nextFxSource + 1) % FX_SOURCES_COUNT;
		return oldest;
	}

	//
	// DIALOGOS
	//--------------------------------------------------------

	public void PlayDialogSound(AudioClip clip, float volume) {
		if (clip == null) {
			return;
		}

		dialogSource.Stop();
		dialogSource.clip = clip;
		dialogSource.volume = volume * fxMasterVolume;
		dialogSource.Play();
	}

	public void StopDialogSound() {
		dialogSource.Stop();
	}

	//
	// PRIVADOS
	//--------------------------------------------------------

	private AudioSource CreateSource(string sourceName) {
		GameObject go = new GameObject(sourceName);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		return go.AddComponent<AudioSource>();
	}
}
