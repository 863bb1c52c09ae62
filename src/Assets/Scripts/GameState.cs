/*
 * Keeps one persistent GameState object that owns game-wide progress and drives every scene
 * change. Initialize runs once from Awake and sets up managers, cameras, per-scene map properties
 * and the scene-load hook. Start then loads the config and achievements and applies the video
 * mode. Each load goes through LoadScene, which records the target index and name. OnSceneLoaded
 * then merges additive loads into the active scene, and SetupLoadedLevel configures cameras, HUD
 * and players by scene kind. allMapProps is the progress that SaveGame writes and LoadSavedGame
 * replaces, with currentSaveSlot choosing the file slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Rewired;

public class GameState : MonoBehaviour 
{
	
	public StatsScreenManager statsManager;

	public LevelManager levelManager;	//Gestor de parámetros de cada mapa
	public GeneratorsManager generatorsManager;	//Gestor de enemigos,power-ups y contenedores.
	public TileMapManager tilemapManager;		//Gestor de las tilemaps
	public DialogsManager dialogsManager;	//Gestor global de diálogos

	[HideInInspector]
	public SavegamePoint.SavegamePointData currentSGPointData;
	[HideInInspector]
	public MapTransit.MapTransitData currentMapTransitData;

	[HideInInspector]
	public SceneControl.eMapEnterMode mapEnterMode;

	/// <summary>
	/// -1 means no slot has been chosen yet. In that state SaveGame writes to slot 0, and
	/// ReloadLastSavedGame only reloads the current scene.
	/// </summary>
	private int currentSaveSlot;

	public bool showCharacterUnlockedMsg;
	
	public GameOptions gameOptions;


	// Variables and default values [[para guardar]]:

	public MapProperties currentMapProps;	//This map props.

	/// <summary>
	/// One entry per name in sceneNames, at the same positions. It is built in Initialize and
	/// swapped out whole when a save is loaded.
	/// </summary>
	private MapProperties[] allMapProps;	//All game map props.



	/// <summary>
	/// LoadScene accepts only names in this list. The positions are the indices used by
	/// allMapProps, LoadMapByIndex (+8), IsMapDiscovered (+7) and the scene kinds in
	/// SetupLoadedLevel.
	/// </summary>
	private string[] sceneNames = {	"FirstLogo",			//0
									"MainMenu",				//1
									"Astromonkey_Cutscene",				//2
									"WillyTravel_Cutscene",				//3
									"End_Credits",				//4
									"Epilogue_TheBeach",		//5
									"TheEnd_Sign",			//6
									"Map 00",				//7
									"Map 01",				//8
									"Map 02",				//9
									"Map 03",				//10
									"Map 04",				//11
									"Map 05",				//12
									"Map 06",				//13
									"Map 07",				//14
									"Map 08",				//15
									"Map 09",				//16
									"Map 10",				//17
									"Map 11",				//18								
									"Map 12",				//19
									"Map 13",				//20
									"Map 14",				//21
									"Map 15",				//22
									"Map 16",				//23
									"Map 17",				//24
									"Map 18",				//25
									"Map 19",				//26
									"Map 20",				//27
									"Map 08 Demo_End",		//28
									"TestRoom_1",			//29
									"TestRoom_2"			//30
								};

	public const string APP_VERSION = "1.0.37";
	/// <summary>
	/// LoadSavedGame compares this with the slot's brief data. On a mismatch the slot is not
	/// loaded, and a new game or Map 00 starts instead.
	/// </summary>
	public const int SAVEGAME_FILE_VERSION = 18;		//Este número identifica el formato de savegame para que no se carguen archivos con otro formato.
	public const int GAME_CONTROLS_CONFIG_VERSION = 6;

	private Scene sourceSceneToMerge;

	private static GameState _instance;

	/// <summary>
	/// Creates a persistent GameState on first access if none is held, so callers never get null.
	/// Only the object created here is ever stored in _instance.
	/// </summary>
	public static GameState instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("GameState");
				_instance = go.AddComponent<GameState>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public bool reloadPlaytime { get; set; }

	public int loadedSceneIndex { get; private set; }

	public string loadedSceneName { get; private set; }

	private bool initialized = false;

	/// <summary>
	/// Guarded so that every call after the first does nothing. CreateAllMapPropsArray must finish
	/// before any scene's SetupLoadedLevel reads allMapProps.
	/// </summary>
	public void Initialize () {
		if (initialized) {
			return;
		}
		initialized = true;

		//Subscribe APP events.
		Application.wantsToQuit += OnApplicationWantsToQuit;

		GameInputManager.instance.Initialize();

		StartAllCameras();

		// StartCoroutine runs InitializeAsync only up to its first yield. The shop, sound and
		// static-data setup therefore happen a frame later, after the rest of this method.
		initAsyncCoroutine = InitializeAsync();
		StartCoroutine(initAsyncCoroutine);

		CreateAllMapPropsArray();

		QuestsManager.instance.Initialize();

		Langs.instance.Initialize();
		GameDataSaver.instance.LoadLanguageConfig();
		Langs.instance.loadCurrentLanguage();

		currentSaveSlot = -1;

		InitializeCloud();

		// Subscribed last. From here on, OnSceneLoaded runs for every scene load.
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private IEnumerator initAsyncCoroutine;
	private IEnumerator InitializeAsync () {
		yield return null;

		ShopManager.instance.Initialize();
		SoundManager.instance.Initialize();

		BaseShot.InitializeStaticData();
		BaseItem.InitializeStaticData();
		FXManager.InitializeStaticData();
		ExplosionCaster.InitializeStaticData();
		LootManager.InitializeStaticData();
		GroundChecker.InitializeStaticData();
		ObstacleChecker.InitializeStaticData();
		BossDisplay.InitializeStaticData();

		PlaygameTimer.ResetTimer();
		reloadPlaytime = true;

	}

	
	void Awake () {
		Initialize();
	}

	/// <summary>
	/// Runs after Awake. Achievements must be loaded before CheckGameOptionsIntegrity reads them,
	/// and CreateResolutionOverrides must run before SetupCurrentVideoMode indexes resolOverride.
	/// </summary>
	void Start() {
		GameDataSaver.instance.LoadGameConfig();

		GameDataSaver.instance.LoadAchievements();

		PauseMenuManager.instance.OnLanguageChanged();

		CreateResolutionOverrides();
		SetupCurrentVideoMode();

		CheckGameOptionsIntegrity();
		
		Cursor.visible = false;
	}
	
	

	/// <summary>
	/// The overlay handler is attached only when the service reports that it initialized.
	/// </summary>
	private void InitializeCloud() {
		Steam.instance.Initialize();

		if (Steam.instance.Initialized)
		{
			Steam.instance.OnGameOverlayActivated += OnGameOverlayActivated;
		}
	}

	private void CreateAllMapPropsArray() {
		int mapsCount = sceneNames.Length;
		allMapProps = new MapProperties[mapsCount];
		for (int i=0; i<mapsCount; i++) {
			allMapProps[i] = new MapProperties();
		}
	}
	
	/// <summary>
	/// Saving on Map 01 also reports the tutorial quest action. Without a chosen slot the save goes
	/// to slot 0, and that slot stays selected for later saves and reloads. Game data and
	/// achievements are written asynchronously, and OnApplicationWantsToQuit holds back quitting
	/// while either is still running.
	/// </summary>
	public void SaveGame(SavegamePoint.SavegamePointData pointData) {
		currentSGPointData = pointData;

		if (loadedSceneName == "Map 01") {
			QuestsManager.instance.NotifyQuestItemAction(QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "GAME_SAVED", Global.eItemState.NONE);
		}

		if (currentSaveSlot == -1) {
			currentSaveSlot = 0;
		}
		GameDataSaver.instance.SaveGameDataAsync(currentSaveSlot, allMapProps, currentSGPointData);
		GameDataSaver.instance.SaveAchievementsAsync();
	}

	/// <summary>
	/// The slot loads only if its brief data reads and carries the current file version. On success
	/// the player's weapon and gear properties are refreshed, and the scene is replaced
	/// non-additively: the save point's map when pointID &gt; 0, otherwise the scene at
	/// loadedSceneIndex. On failure, skipIntro chooses between a new game on Map 01 and Map 00.
	/// </summary>
	public void LoadSavedGame(int saveSlot, bool skipIntro) {

		currentSaveSlot = saveSlot;

		bool gameLoaded = false;

		if (GameDataSaver.instance.LoadGameBriefData(saveSlot) && GameDataSaver.instance.currentBriefData.savegameFileVersion == SAVEGAME_FILE_VERSION) {
			gameLoaded = GameDataSaver.instance.LoadGameData(saveSlot);
		}

		if (gameLoaded) {

			PlayersManager.instance.player1.playerEventsData.Reset();
			
			mapEnterMode = SceneControl.eMapEnterMode.LOADED_GAME;
			// allMapProps is replaced by the loaded array. currentMapProps still points to the
			// previous entry until SetupLoadedLevel reassigns it after the scene loads.
			GameDataSaver.instance.GetCurrentLoadedData(out allMapProps, ref currentSGPointData);

			PlayersManager.instance.player1.currentStatus.allWeaponsStatus.RefreshAllWeaponsProperties();
			PlayersManager.instance.player1.currentStatus.allGearsStatus.RefreshAllGearsProperties();
			
			if (currentSGPointData.pointID > 0) {
				LoadScene (currentSGPointData.mapName, false);
			} else {
				LoadScene (sceneNames[loadedSceneIndex], false);
			}

		} else if (skipIntro) {
			StartNewGame();
		
		} else {
			GoToMap_00();
		}

	}

	/// <summary>
	/// From Map 00 a failed load lands back on Map 00; from any other scene it starts a new game.
	/// With no slot chosen, only the current map's properties are reset and the current scene is
	/// loaded again as a single scene.
	/// </summary>
	public void ReloadLastSavedGame() {
		if (currentSaveSlot > -1) {
			if (loadedSceneName == "Map 00"){
				LoadSavedGame(currentSaveSlot, false);
			} else {
				LoadSavedGame(currentSaveSlot, true);
			}	
		} else {
			currentMapProps.Reset();
			LoadScene (sceneNames[loadedSceneIndex], false);
		}

	}

	/// <summary>
	/// Additive load: LoadScene first destroys the current map's manager objects, and OnSceneLoaded
	/// later merges the new scene into the active one.
	/// </summary>
	public void LoadTransitDestinationMap() {
		mapEnterMode = SceneControl.eMapEnterMode.MAP_TRANSIT;
		LoadScene (currentMapTransitData.mapName, true);
	}

	/// <summary>
	/// The default -1 uses the level manager's map, so mapID 2 gives sceneNames[10], Map 03. An
	/// index at or beyond sceneNames.Length is ignored without a message. Both paths load
	/// additively.
	/// </summary>
	public void LoadMapByIndex(int index = -1) {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		if (index < 0) {
			LoadScene (sceneNames[levelManager.mapID + 8], true);	//+8 por ser "Map 01"(Índice 8) la zona 0 de los mapas seleccionables.
		} else if (index < sceneNames.Length) {
			LoadScene (sceneNames[index], true);
		}

	}

	/// <summary>
	/// Clears every map's properties, the save point, quests and the player's status, events,
	/// weapons and gears, then opens Map 01 as a single scene. currentSaveSlot is kept, so a later
	/// SaveGame overwrites the same slot.
	/// </summary>
	public void StartNewGame() {
		ResetAllMapStates();
		currentSGPointData.Reset();

		QuestsManager.instance.Initialize();

		PlayersManager.instance.player1.currentStatus.Reset();
		PlayersManager.instance.player1.playerEventsData.Reset();
		PlayersManager.instance.player1.currentStatus.allWeaponsStatus.Reset();
		PlayersManager.instance.player1.currentStatus.allGearsStatus.Reset();

		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("Map 01", false);
	}
	
	/// <summary>
	/// timeScale is reset, and the HUD, dialog sound and game and background cameras are switched
	/// off. A single-scene load completes on a later frame, so the calls after LoadScene still run
	/// before the menu scene arrives.
	/// </summary>
	public void GotoMainMenu() {

		GameDataSaver.instance.SaveAchievementsAsync();

		showCharacterUnlockedMsg = false;

		Time.timeScale = 1f;
		LoadScene ("MainMenu",false);
		PlayersManager.instance.player1.ResetStatus();
		PlaygameTimer.ResetTimer();
		reloadPlaytime = true;
		HUDManager.instance.SetEnabled(false);
		SoundManager.instance.StopDialogSound();
		BGCameraControl.instance.SetEnabled(false);
		GameCameraControl.instance.SetEnabled(false);
	}

	private void GoToMap_00() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("Map 00",false);
	}

	public void GoToWillyTravelCutscene() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("WillyTravel_Cutscene",false);	
	}

	public void GoToAstromonkeyCutscene() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("Astromonkey_Cutscene",false);
	}

	public void GoToEpilogue_TheBeach() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("Epilogue_TheBeach",false);	
	}

	public void GoToEndCredits() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("End_Credits",false);	
	}

	public void GoToTheEndSign() {
		mapEnterMode = SceneControl.eMapEnterMode.NONE;
		LoadScene ("TheEnd_Sign",false);	
	}
	
	/// <summary>
	/// A name not found in sceneNames is logged and nothing changes. Otherwise loadedSceneIndex and
	/// loadedSceneName are set at once, before the load completes, and OnSceneLoaded later
	/// overwrites them with the loaded scene's build index and name.
	/// </summary>
	private void LoadScene(string sceneName, bool additive) {

		int sceneIndex = GetSceneIndexByName(sceneName);
		if (sceneIndex >= 0) {
			loadedSceneIndex = sceneIndex;
			loadedSceneName = sceneName;
			if (additive) {
				// Runs before the additive load so the previous map's managers are destroyed
				// instead of coexisting with the new scene's. Destroy takes effect at the end of
				// the frame.
				ClearScene();
				SceneManager.LoadScene (sceneName, LoadSceneMode.Additive);
			} else {
				SceneManager.LoadScene(sceneName);
			}
		} else {
			Debug.LogError ("*** GAMESTATE : EL MAPA '" + sceneName + "' NO EXISTE!");
		}

	}

	/// <summary>
	/// Linear search for the first exact, case-sensitive match; returns -1 when the name is absent.
	/// </summary>
	private int GetSceneIndexByName(string name) {
		for (int i=0; i<sceneNames.Length; i++) {
			if (sceneNames[i] == name) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// GameObject.Find only sees active objects with the exact name. A missing one only produces a
	/// warning.
	/// </summary>
	private void ClearScene() {
		string[] gameObjectsNames = {"DialogsManager", "GeneratorsManager", "Info", "LevelManager", "SceneContainer", "TileMap", "TileMap Render Data"} ;

		for (int i=0; i<gameObjectsNames.Length; i++) {
			GameObject go = GameObject.Find(gameObjectsNames[i]);
			if (go != null) {
				Destroy(go);
			} else {
				Debug.LogWarning ("** ClearScene(): El objeto '" + gameObjectsNames[i] + "' no se encuentra!");
			}
		}


	}


	private void ResetAllMapStates() {
		foreach(MapProperties map in allMapProps) {
			map.Reset();
		}
	}
	
	public void ShowShop(bool state) {
		ShopCameraControl.instance.EnterShop();
	}
	
	public void ShowStatsScreen(bool state) {
		ShopCameraControl.instance.EnterStats();
	}

	public void ShowPauseMenu(bool state) {
		if (state) {
			PlayersManager.instance.player1.SetPlayerState(Player.ePlayerState.PAUSE_MENU);

			levelManager.SetLevelPaused(true);

			PauseMenuManager.instance.StartMenu(false);
		} else {
			levelManager.SetLevelPaused(false);
			
			PauseMenuManager.instance.CloseMenu();
		}

	}

	public void ShowGameOverScreen () {
		PauseMenuManager.instance.StartMenu(true);
	}

	//Se llama al cargar cada escena
	private void OnSceneLoaded (Scene scene, LoadSceneMode mode) {

		// Only the GameState stored in _instance reacts to scene loads; any other copy returns
		// here.
		if (_instance != this) {
			return;
		}

		// This is the build index, and SetupLoadedLevel indexes allMapProps with it.
		loadedSceneIndex = scene.buildIndex;
		loadedSceneName = scene.name;

		if (mode == LoadSceneMode.Additive) {
			sourceSceneToMerge = scene;
			// The merge waits 0.01 seconds through Invoke, and sourceSceneToMerge holds the scene
			// until MergeLoadedScene runs.
			Invoke ("MergeLoadedScene", 0.01f);
		}

		SetupLoadedLevel();
	}

	private void MergeLoadedScene() {
		Scene destScene = SceneManager.GetActiveScene();
		// Moves the additive scene's objects into the active scene, and the source scene is
		// removed.
		SceneManager.MergeScenes(sourceSceneToMerge, destScene);
	}

	//Configurar nueva escena cargada, camaras, etc dependiendo del tipo de escena
	private void SetupLoadedLevel () {
		// Indices above 6 are Map 00 to Map 20, the demo end and the test rooms. Index 1 is the
		// main menu. The logo and cutscene scenes (0 and 2 to 6) take the last branch. Any pause
		// menu still open is closed afterwards.
		currentMapProps = allMapProps[loadedSceneIndex];

		if (loadedSceneIndex > 6) {
			//Level 01 - 20 || Map_00

			PlayersManager.instance.SetupPlayersToStartLevel();

			GameCameraControl.instance.SetupForNewMap();
			MenuCameraControl.instance.SetupForPauseMenu();
			HUDManager.instance.SetupForNewMap();
			ShopCameraControl.instance.SetupForNewMap();
			BGCameraControl.instance.SetupForNewMap();

			if (statsManager) {
				// The stats screen receives this map's fog-of-war array.
				statsManager.initialize(currentMapProps.fogOfWar);
			}
				
		} else if (loadedSceneIndex == 1) {
			//Main Menu
			ShopManager.instance.Hide();
			
			if (statsManager) {
				statsManager.Hide();
			}

			GameCameraControl.instance.SetEnabled(false);
			MenuCameraControl.instance.SetupForMainMenu();
			HUDManager.instance.SetEnabled(false);
			SoundManager.instance.StopDialogSound();
			ShopCameraControl.instance.SetEnabled(false);
			BGCameraControl.instance.SetEnabled(false);

		} else {
			//Intro,Cutscenes,Ending

			PlayersManager.instance.SetupPlayersForCutscene();

			ShopManager.instance.Hide();
			if (statsManager) {
				statsManager.Hide();
			}
			
			GameCameraControl.instance.SetupForCutscene();
			BGCameraControl.instance.SetupForCutscene();
			HUDManager.instance.SetupForCutscene();

			MenuCameraControl.instance.SetEnabled(false);
			ShopCameraControl.instance.SetEnabled(false);

		}

		if ( PauseMenuManager.instance.isVisible) {
			PauseMenuManager.instance.CloseMenu();
		}

		Debug.Log ("> GAME STATE -> SetupLoadedLevel(): Configurada escena " + loadedSceneIndex + " '" + loadedSceneName + "'");
	}

	/// <summary>
	/// Takes a map number from 0 to 20 and offsets it by 7, the position of Map 00, so mapIndex 3
	/// reads allMapProps[10], Map 03. Numbers outside that range return false.
	/// </summary>
	public bool IsMapDiscovered(int mapIndex) {
		if (mapIndex < 0 || mapIndex > 20) {
			return false;
		} else {
			return allMapProps[mapIndex + 7].discovered;
		}
	}

	/// <summary>
	/// Forces skin 0 unless character change is unlocked.
	/// </summary>
	private void CheckGameOptionsIntegrity() {
		if (!IsCharacterChangeEnabled()) {
			gameOptions.characterSkin = 0;
		}
	}

	/// <summary>
	/// Unlocked only when both the BAT_WILLY and GRAVOS_HERO achievements are completed.
	/// </summary>
	public bool IsCharacterChangeEnabled() {
		if (AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.BAT_WILLY) && AchievementsManager.instance.IsAchievementCompleted(AchievementsManager.eAchievementID.GRAVOS_HERO)) {
			return true;
		} else {
			return false;
		}
	}





/// SCREEN MODE MANAGING ///////////////////////////////////////////////////////////////

	private void StartAllCameras() {
		// Initial camera state: main and game cameras on; HUD, background, menu and shop off.
		// SetupLoadedLevel reconfigures them for each scene.
		MainCameraControl.instance.SetEnabled(true);
		GameCameraControl.instance.SetEnabled(true);
		HUDManager.instance.SetEnabled(false);
		BGCameraControl.instance.SetEnabled(false);

		GlobalFader.instance.Initialize();
		MenuCameraControl.instance.SetEnabled(false);
		ShopCameraControl.instance.SetEnabled(false);
	}
	
	private tk2dCameraResolutionOverride[] resolOverride;
	public Resolution desktopResolution;
	
	private int zoomFactor;
	
	/// <summary>
	/// Index 0 gives pixel-perfect scaling for the zoom sizes, and index 1 fits the visible area
	/// for STRETCH. Both match any resolution and center the view.
	/// </summary>
	private void CreateResolutionOverrides() {
		resolOverride = new tk2dCameraResolutionOverride[2];
		resolOverride[0] = new tk2dCameraResolutionOverride();
		resolOverride[0].name = "PIXEL PERFECT";
		resolOverride[0].matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard;
		resolOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.PixelPerfect;
		resolOverride[0].fitMode = tk2dCameraResolutionOverride.FitMode.Center;
		
		resolOverride[1] = new tk2dCameraResolutionOverride();
		resolOverride[1].name = "FIT VISIBLE";
		resolOverride[1].matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard;
		resolOverride[1].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible;
		resolOverride[1].fitMode = tk2dCameraResolutionOverride.FitMode.Center;
	}
	
	/// <summary>
	/// zoomFactor sets both the window size and the camera zoom: ZOOM_2X gives a 2560x1440 window
	/// and zoom 2, while STRETCH and ZOOM_1X both use 1. Fullscreen takes desktopResolution
	/// instead. resolOverride must already exist.
	/// </summary>
	public void SetupCurrentVideoMode() {
		switch(gameOptions.screenSize) {
		case Global.eScreenSize.STRETCH:
		case Global.eScreenSize.ZOOM_1X:
			zoomFactor = 1;
			break;
		case Global.eScreenSize.ZOOM_2X:
			zoomFactor = 2;
			break;
		case Global.eScreenSize.ZOOM_3X:
			zoomFactor = 3;
			break;
		}
		
		switch (gameOptions.screenMode) {
		case Global.eScreenMode.FULLSCREEN:
			Screen.SetResolution(desktopResolution.width, desktopResolution.height, true);
			break;
		case Global.eScreenMode.WINDOW:
			Screen.SetResolution(1280*zoomFactor, 720*zoomFactor, false);
			break;
		}
		
		switch (gameOptions.screenSize) {
		case Global.eScreenSize.STRETCH:
			UpdateMainCamera(resolOverride[1]);
			break;
		case Global.eScreenSize.ZOOM_1X:
		case Global.eScreenSize.ZOOM_2X:
		case Global.eScreenSize.ZOOM_3X:
			UpdateMainCamera(resolOverride[0]);
			break;
		}
		
		MainCameraControl.instance.SetFilterMode(gameOptions.filterMode);
	}
	
	private void UpdateMainCamera(tk2dCameraResolutionOverride resol) {
		// Replaces the camera's first resolution override.
		MainCameraControl.instance.myCamera.resolutionOverride[0] = resol;
		MainCameraControl.instance.myCamera.ZoomFactor = zoomFactor;
	}


	/// <summary>
	/// Pauses only when the overlay opens while the player is in game with an active character.
	/// Closing the overlay does not unpause.
	/// </summary>
	private void OnGameOverlayActivated (bool actived) {
		if (actived && PlayersManager.instance.player1.currentStatus.mainState == Player.ePlayerState.INGAME && PlayersManager.instance.player1.character.currentState == Character.eCharacterState.ACTIVE) {
			ShowPauseMenu(true);
		}
	}

	/// <summary>
	/// Returning false cancels the quit while an asynchronous game or achievements save is in
	/// progress.
	/// </summary>
	private bool OnApplicationWantsToQuit() {
		if (GameDataSaver.instance.savingAchievementsAsync || GameDataSaver.instance.savingGameAsync) {
			return false;
		} else {
			return true;
		}
	}
	

	[System.Serializable]
	public class MapProperties {

		public bool discovered;

		public bool travelEnabled;

		//Configurable para cada item de cada mapa al ser cogido o destruido
		public Global.eItemState[] persistentStates;
		
		//Configurable para cada tile de cada mapa explorado (descubierto)
		public bool[] fogOfWar;

		public MapProperties() {
			Reset();
		}

		/// <summary>
		/// Allocates new 2048-entry arrays (4096/2) instead of clearing the old ones, so holders of
		/// the old arrays keep the old values. New entries start as false and NONE.
		/// </summary>
		public void Reset() {
			discovered = false;
			travelEnabled = false;
			persistentStates = new Global.eItemState[4096/2];
			fogOfWar = new bool[4096/2];
		}

	}

	/// <summary>
	/// Value type: a copy taken from gameOptions does not change the field, which is why
	/// CheckGameOptionsIntegrity writes through the field directly.
	/// </summary>
	public struct GameOptions {
		public int controlsConfigVersion;
		
		public Global.eScreenMode screenMode;
		public Global.eScreenSize screenSize;
		public FilterMode filterMode;
		public bool watchRadarActive;
		public bool showDamage;
		public bool vibration;
		public int characterSkin;
	}

}
