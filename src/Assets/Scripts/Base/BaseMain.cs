using UnityEngine;
using UnityEngine.Video;
using System;
using System.IO;
using Rewired;

public class GameDataSaver : MonoBehaviour {

    // Constantes
    public const string fileAchievements = "AchLocalData.dat";
    public const string fileSavedGame = "SavedGame";

    // Estados
    private SaveSlotData currentData;               // Todos lo datos del juego
    public SaveSlotBriefData currentBriefData;      // Datos generales del juego

    // Fichero de datos de los logros (puro en array para facilitar el Serialize/Deserialize)
    private AchievementsManager.AchievementData[] tempAchievementsData = null;

    // Tipos que guardamos en los ficheros (y los de sus campos): al cargar no se crea ningún otro
    private static readonly SavedTypesBinder savedTypes = new SavedTypesBinder( typeof( SaveSlotBriefData ), typeof( SaveSlotData ), typeof( AchievementsManager.AchievementData[] ) );

    // Propiedades de gestión de los ficheros
    private string saveFilesPath;
    private bool initialized = false;
    private bool initOK = false;

    // Estado del thread al guardar la partida
    public bool savingGameAsync {
        get; private set;
    }

    // Estado del thread al guardar los logros
    public bool savingAchievementsAsync {
        get; private set;
    }

    // Singleton
    private static GameDataSaver _instance = null;

    public static GameDataSaver instance {
        get {
            if ( _instance == null ) {
                GameObject go = new GameObject( "GameDataSaver" );
                _instance = go.AddComponent<GameDataSaver>();
                DontDestroyOnLoad( _instance.gameObject );
            }
            return _instance;
        }
    }

    void Awake() {
        Initialize();
    }

    // Inicialización
    public void Initialize() {

        // Ya está inicializado
        if ( initialized ) {
            return;
        }
        initialized = true;

        // Obtenemos la ruta de los ficheros a guardar
        saveFilesPath = Path.GetFullPath(".") + "/Saved_Data/";

        // Comprobamos la existencia de nuestro directorio (si no está lo creamos)
        if ( !CheckSavedDataDirectory() ) {
            Debug.LogError( "* GameDataSaver : Error creando directorio de datos guardados." );
            initOK = false;
            return;
        }

        // Todo Ok
        initOK = true;
    }

    // Comprueba el Directorio donde dejaremos los ficheros
    private bool CheckSavedDataDirectory() {

        // Si no está el directorio de savegame lo creamos
        if ( !Directory.Exists( saveFilesPath ) ) {
            try {
                Directory.CreateDirectory( saveFilesPath );
            }
            catch ( Exception ) {
                return false;
            }
        }

        return true;
    }

    // Guardamos la configuración en las preferencias del juego
    public void SaveGameConfig() {
        PlayerPrefs.SetFloat( "BGM_VOLUME", SoundManager.instance.bgmMasterVolume );
        PlayerPrefs.SetFloat( "FX_VOLUME", SoundManager.instance.fxMasterVolume );
        PlayerPrefs.SetInt( "SHOW_DAMAGE", GameState.instance.gameOptions.showDamage ? 1 : 0 );
        PlayerPrefs.SetInt( "VIBRATION", GameState.instance.gameOptions.vibration ? 1 : 0 );
        PlayerPrefs.SetString( "LANGUAJE", Langs.instance.getCurrentLanguage().ToString() );
        PlayerPrefs.SetInt( "VIDEO_MODE", (int)GameState.instance.gameOptions.screenMode );
        PlayerPrefs.SetInt( "VIDEO_SIZE", (int)GameState.instance.gameOptions.screenSize );
        PlayerPrefs.SetInt( "FILTER_MODE", (int)GameState.instance.gameOptions.filterMode );

        SaveInputConfig();

        PlayerPrefs.SetInt( "CONTROLS_CFG_VERSION", 6 );
    }

    // Cargamos la configuración de las preferencias del juego
    public void LoadGameConfig() {
        SoundManager.instance.SetBGMVolume( PlayerPrefs.GetFloat( "BGM_VOLUME", 0.8f ) );
        SoundManager.instance.SetFXVolume( PlayerPrefs.GetFloat( "FX_VOLUME", 1f ) );
        GameState.instance.gameOptions.showDamage = PlayerPrefs.GetInt( "SHOW_DAMAGE", 1 ) == 1 ? true : false;
        GameState.instance.gameOptions.vibration = PlayerPrefs.GetInt( "VIBRATION", 1 ) == 1 ? true : false;
        GameState.instance.gameOptions.screenMode = (Global.eScreenMode)PlayerPrefs.GetInt( "VIDEO_MODE" );
        GameState.instance.gameOptions.screenSize = (Global.eScreenSize)PlayerPrefs.GetInt( "VIDEO_SIZE" );
        GameState.instance.gameOptions.filterMode = (FilterMode)PlayerPrefs.GetInt( "FILTER_MODE" );

        GameState.instance.gameOptions.controlsConfigVersion = PlayerPrefs.GetInt( "CONTROLS_CFG_VERSION", 0 );

        LoadInputConfig();
    }

    // Cargamos el lenguaje
    public void LoadLanguageConfig() {
        string languajeStr = PlayerPrefs.GetString( "LANGUAJE", "" );
        SystemLanguage languaje = SystemLanguage.English;

        if ( languajeStr == "" ) {
            languaje = Application.systemLanguage;
        }
        else {
            try {
                languaje = (SystemLanguage)System.Enum.Parse( typeof( SystemLanguage ), languajeStr );
            }
            catch ( Exception e ) {
                Debug.LogError( "Problemas en el Parse del lenguaje almacenado. (" + e.Message + ")" );
                languaje = Application.systemLanguage;
            }
        }

        Langs.instance.setCurrentLanguage( languaje );
    }

    // Configuración de controles
    private void SaveInputConfig() {
        ReInput.userDataStore.Save();
    }

    // Configuración de controles
    private void LoadInputConfig () {

        // Comprobamos si la versión de configuración guardado es la que estamos usando

        if ( GameState.instance.gameOptions.controlsConfigVersion == 6 ) {

            ReInput.userDataStore.Load();

        }
    }

    // Guardamos la partida
    public void SaveGameDataAsync( int slot, GameState.MapProperties[] allMapProps, SavegamePoint.SavegamePointData sgPointData ) {

        // Ya se está guardando
        if ( savingGameAsync ) {
            return;
        }
        savingGameAsync = true;

        System.Threading.Thread saveThread = new System.Threading.Thread( new System.Threading.ParameterizedThreadStart( delegate {
            bool res = SaveCloudGameData( slot, allMapProps, sgPointData );
            if ( !res ) {
                res = SaveLocalGameData( slot, allMapProps, sgPointData );
                if ( res ) {
                    Debug.Log( "Saved local game file" );
                }
            }
            else {
                Debug.Log( "Saved cloud game file" );
            }
            if ( !res ) {
                Debug.LogError( "** ERROR SAVING GAME **" );
            }
            savingGameAsync = false;
        } ) );
        saveThread.Start();
    }

    // Guardamos la partida en la nube (si está habilitada)
    private bool SaveCloudGameData( int slot, GameState.MapProperties[] allMapProps, SavegamePoint.SavegamePointData sgPointData ) {

        if ( !initOK ) {
            return false;
        }

        try {

            if ( Steam.instance.Initialized ) {

                currentData = new SaveSlotData();
                currentData.allMapProps = allMapProps;
                currentData.sgPointData = sgPointData;
                CreatePlayerSavedData( currentData );
                currentData.questsData = QuestsManager.instance.quests;
                currentData.eventsData = QuestsManager.instance.events;

                // Datos a guardar (genéricos de la partida)
                currentBriefData = new SaveSlotBriefData();
                CreateSavedGameBriefData( currentBriefData );

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                using ( MemoryStream ms = new MemoryStream() ) {

                    // Serializamos los datos del juego
                    bf.Serialize( ms, currentBriefData );
                    bf.Serialize( ms, currentData );

                    // Guardamos los datos en steamCloud
                    byte[] buffer = ms.ToArray();
                    return Steam.instance.SaveInRemoteStorage( fileSavedGame + slot + ".dat", ref buffer, buffer.Length );
                }   // Using
            }
        }
        catch {
            Debug.LogError( "* ERROR SAVING CLOUD FILE: SavedGame" + slot + ".dat" );
            return false;
        }

        return false;
    }   // SaveCloudGameData

    // Guardamos la partida local
    private bool SaveLocalGameData( int slot, GameState.MapProperties[] allMapProps, SavegamePoint.SavegamePointData sgPointData ) {

        if ( !initOK ) {
            return false;
        }

        try {
            // Datos a guardar (específicos de la partida)
            currentData = new SaveSlotData();
            currentData.allMapProps = allMapProps;
            currentData.sgPointData = sgPointData;
            CreatePlayerSavedData( currentData );
            currentData.questsData = QuestsManager.instance.quests;
            currentData.eventsData = QuestsManager.instance.events;

            // Datos a guardar (genéricos de la partida)
            currentBriefData = new SaveSlotBriefData();
            CreateSavedGameBriefData( currentBriefData );

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            FileStream file = File.Create( saveFilesPath + fileSavedGame + slot + ".dat" );

            // Serializamos los datos del juego
            bf.Serialize( file, currentBriefData );
            bf.Serialize( file, currentData );

            file.Close();
        }
        catch {
            Debug.LogError( "* ERROR SAVING FILE: " + saveFilesPath + fileSavedGame + slot + ".dat" );
            return false;
        }

        return true;
    }   // SaveLocalGameData

    // Cargamos los datos genéricos guardados (info del .dat, para la Title extraemos los datos: carátula, ciudad y jugador del que se ha grabado la partida)
    public bool LoadGameBriefData( int slot ) {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        bool res = LoadCloudGameBriefData( slot );
        if ( !res ) {
            res = LoadLocalGameBriefData( slot );
            if ( res ) {
                Debug.Log( "Loaded local game brief data " + slot );
            }
        }
        else {
            Debug.Log( "Loaded cloud game brief data " + slot );
        }

        return res;
    }

    // Cargamos los datos genéricos guardados en la nube (datos del infoS)
    public bool LoadCloudGameBriefData( int slot ) {

        // Primero comprobamos si Steam está funcionando
        if ( !initOK ) {
            return false;
        }

        if ( Steam.instance.Initialized ) {

            // Buffer donde recogeremos los datos
            byte[] bytes = new byte[1];
            int size = 0;

            // Cargamos los datos desde la nube de Steam
            if ( Steam.instance.LoadInRemoteStorage( fileSavedGame + slot + ".dat", ref bytes, ref size ) ) {

                try {
                    using ( MemoryStream ms = new MemoryStream() ) {

                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = savedTypes;

                        ms.Write( bytes, 0, bytes.Length );
                        ms.Seek( 0, SeekOrigin.Begin );

                        // Extraemos el primer fichero (el info)
                        currentBriefData = (SaveSlotBriefData)bf.Deserialize( ms );
                    }
                }
                catch {
                    Debug.LogError( "ERROR LOADING CLOUD BRIEF FILE: SavedGame" + slot + ".dat" );
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    // Carga los Datos Generales de una partida local
    public bool LoadLocalGameBriefData( int slot ) {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        if ( File.Exists( saveFilesPath + fileSavedGame + slot + ".dat" ) ) {
            try {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = savedTypes;
                FileStream file = File.Open( saveFilesPath + fileSavedGame + slot + ".dat", FileMode.Open );
                currentBriefData = (SaveSlotBriefData)bf.Deserialize( file );
                file.Close();
            }
            catch {
                Debug.LogError( "ERROR LOADING LOCAL BRIEF FILE: " + saveFilesPath + fileSavedGame + slot + ".dat" );
                return false;
            }
            return true;
        }

        return false;
    }

    // Cargamos los datos guardados (primero comprueba si hay datos en la nube)
    public bool LoadGameData( int slot ) {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        bool res = LoadCloudGameData( slot );
        if ( !res ) {
            res = LoadLocalGameData( slot );
            if ( res ) {
                Debug.Log( "Loaded local game data " + slot );
            }
        }
        else {
            Debug.Log( "Loaded cloud game data " + slot );
        }

        return res;
    }

    // Cargamos la partida que tenemos guardada en la nube(si Steam está Habilitado)
    public bool LoadCloudGameData( int slot ) {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        // Primero comprobamos si Steam está funcionando
        if ( Steam.instance.Initialized ) {

            // Buffer donde recogeremos los datos
            byte[] bytes = new byte[1];
            int size = 0;

            // Cargamos los datos desde la nube de Steam
            if ( Steam.instance.LoadInRemoteStorage( fileSavedGame + slot + ".dat", ref bytes, ref size ) ) {

                try {
                    using ( MemoryStream ms = new MemoryStream() ) {

                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = savedTypes;

                        ms.Write( bytes, 0, bytes.Length );
                        ms.Seek( 0, SeekOrigin.Begin );

                        // Extraemos el primer fichero (el info)
                        currentBriefData = (SaveSlotBriefData)bf.Deserialize( ms );

                        // Extraemos los datos del juego
                        currentData = (SaveSlotData)bf.Deserialize( ms );
                    }
                }
                catch {
                    Debug.LogError( "ERROR LOADING CLOUD GAME FILE: SavedGame" + slot + ".dat" );
                    return false;
                }

                return true;
            }

        }   // Steam init

        return false;
    }

    // Cargamos la partida que tenemos guardada en local (en principio, sólo si Steam no está habilitado)
    public bool LoadLocalGameData( int slot ) {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        if ( File.Exists( saveFilesPath + fileSavedGame + slot + ".dat" ) ) {
            try {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = savedTypes;
                FileStream file = File.Open( saveFilesPath + fileSavedGame + slot + ".dat", FileMode.Open );
                currentBriefData = (SaveSlotBriefData)bf.Deserialize( file );
                currentData = (SaveSlotData)bf.Deserialize( file );
                file.Close();
            }
            catch {
                Debug.LogError( "ERROR LOADING GAME FILE: " + saveFilesPath + fileSavedGame + slot + ".dat" );
                return false;
            }
            return true;
        }

        return false;
    }

    // Devolvemos todos los datos que hemos cargado de 'golpe'
    public void GetCurrentLoadedData( out GameState.MapProperties[] allMapProps, ref SavegamePoint.SavegamePointData sgPointData ) {
        allMapProps = currentData.allMapProps;
        sgPointData = currentData.sgPointData;
        ReadPlayerSavedData( currentData );
        QuestsManager.instance.quests = currentData.questsData;
        QuestsManager.instance.events = currentData.eventsData;
    }

    // Creaciones de los Datos Generales del juego que se han de guardar
    void CreateSavedGameBriefData( SaveSlotBriefData data ) {
        data.savegameFileVersion = 18;                                                       // Versión del fichero de savegame
        data.appVersion = "1.0.37";                                                          // Versión del juego
        data.dateSaved = System.DateTime.Now.ToShortDateString();                            // La fecha en que se ha salvado
        data.timeSaved = System.DateTime.Now.ToShortTimeString();                            // La hora en que se ha salvado
        data.sectorName = currentData.sgPointData.mapLongName;                               // El nombre del sector donde se ha salvado

        int secPlaytime = (int)PlaygameTimer.playtime;
        data.playtime = ( ( secPlaytime / 3600 ) + ":" + ( ( secPlaytime % 3600 ) / 60 ).ToString( "00" ) + ":" + ( ( secPlaytime % 3600 ) % 60 ).ToString( "00" ) );

        Player.StatusData ps = PlayersManager.instance.player1.currentStatus;         // ID del personaje principal
        data.characterID = ps.currentCharacterID;
        data.currentLevel = ps.currentLevel;                                          // El nivel del caracter principal
    }

    // Creaciones de los Datos del juego (todos los estados del caracter principal que se han de guardar)
    void CreatePlayerSavedData( SaveSlotData data ) {

        Player.StatusData ps = PlayersManager.instance.player1.currentStatus;

        data.currentCharacterID = ps.currentCharacterID;
        data.currentLevel = ps.currentLevel;

        data.credit = ps.credit;
        data.hp = ps.hp;
        data.hpMax = ps.hpMax;
        data.hpBonus = ps.hpBonus;
        data.jetpackMax = ps.jetpackMax;
        data.exp = ps.exp;
        data.expMax = ps.expMax;
        data.globalExp = ps.globalExp;
        data.shieldValue = ps.shieldValue;
        data.mineLauncherAmmo = ps.mineLauncherAmmo;
        data.maxMineLauncherAmmo = ps.maxMineLauncherAmmo;

        data.playtime = PlaygameTimer.playtime;

        // Estados de las armas
        data.weaponsStates = new ShopItemSavedState[ (int)BaseWeapon.eWeaponType.NONE ];
        for ( BaseWeapon.eWeaponType wt = BaseWeapon.eWeaponType.MGUN; wt != BaseWeapon.eWeaponType.NONE; wt++ ) {
            data.weaponsStates[ (int)wt ].level = ps.allWeaponsStatus.weaponsData[ (int)wt ].baseWeapon.currentLevel;
            data.weaponsStates[ (int)wt ].shopState = ps.allWeaponsStatus.weaponsData[ (int)wt ].shopState;
        }

        // Armas equipadas
        data.weaponEquippedSlots = ps.allWeaponsStatus.equippedSlots;

        // Estados de los extras
        data.gearStates = new ShopItemSavedState[ 7 ];
        for ( BaseGear.eGearType wt = BaseGear.eGearType.MINES_AMMO; wt != BaseGear.eGearType.NONE; wt++ ) {
            data.gearStates[ (int)wt ].level = ps.allGearsStatus.gearsData[ (int)wt ].baseGear.currentLevel;
            data.gearStates[ (int)wt ].shopState = ps.allGearsStatus.gearsData[ (int)wt ].shopState;
        }

        // Extras equipados
        data.gearEquippedSlots = ps.allGearsStatus.equippedSlots;
        
    }   // CreatePlayerSavedData

    // Lee los datos del juego cargados
    void ReadPlayerSavedData( SaveSlotData data ) {

        Player.StatusData ps = PlayersManager.instance.player1.currentStatus;

        // Limpiamos
        ps.Reset();

        // Estados que no son modificados
        ps.currentCharacterID = data.currentCharacterID;
        ps.currentLevel = data.currentLevel;

        // Estados que skó son restaurados
        ps.credit = data.credit;
        ps.hp = data.hp;
        ps.hpMax = data.hpMax;
        ps.hpBonus = data.hpBonus;
        ps.jetpackMax = data.jetpackMax;
        ps.exp = data.exp;
        ps.expMax = data.expMax;
        ps.globalExp = data.globalExp;
        ps.shieldValue = data.shieldValue;
        ps.mineLauncherAmmo = data.mineLauncherAmmo;
        ps.maxMineLauncherAmmo = data.maxMineLauncherAmmo;

        // Cuando se llega a la última pantalla, prohibimos la carga del Playtime, para que vuelva a coger el último valor en memoria
        if ( GameState.instance.reloadPlaytime ) {
            PlaygameTimer.SetTime( data.playtime );
            GameState.instance.reloadPlaytime = false;
        }

        // Nos aseguramos que el máximo de energía es lo que toca según el nivel actual
        ps.SetupMaxValuesForCurrentLevel();

        ps.RestoreFullJetpack();

        // Recuperamos los estados de las armas
        for ( BaseWeapon.eWeaponType wt = BaseWeapon.eWeaponType.MGUN; wt != BaseWeapon.eWeaponType.NONE; wt++ ) {
            ps.allWeaponsStatus.weaponsData[ (int)wt ].baseWeapon.currentLevel = data.weaponsStates[ (int)wt ].level;
            ps.allWeaponsStatus.weaponsData[ (int)wt ].shopState = data.weaponsStates[ (int)wt ].shopState;
        }

        // Recuperamos las armas equipadas
        ps.allWeaponsStatus.equippedSlots = data.weaponEquippedSlots;

        // Recuperamos los estados de los extras
        for ( BaseGear.eGearType wt = BaseGear.eGearType.MINES_AMMO; wt != BaseGear.eGearType.NONE; wt++ ) {
            ps.allGearsStatus.gearsData[ (int)wt ].baseGear.currentLevel = data.gearStates[ (int)wt ].level;
            ps.allGearsStatus.gearsData[ (int)wt ].shopState = data.gearStates[ (int)wt ].shopState;
        }

        // Recuperamos los extras equipados
        ps.allGearsStatus.equippedSlots = data.gearEquippedSlots;

    }   // ReadPlayerSavedData

    // Borra la partida guardada (si Steam está activo, en la nube y Local)
    public bool DeleteGameData( int slot ) {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        // Borrar en la nube
        if ( DeleteCloudGameData( slot ) ) {
            Debug.Log( "Deleted cloud game data " + slot );
        }
        if ( DeleteLocalGameData( slot ) ) {
            Debug.Log( "Deleted local game data " + slot );
        }

        return true;
    }   // DeleteGameData

    // Borramos la partida grabada en la Nube (si Steam está habilitado)
    public bool DeleteCloudGameData( int slot ) {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        return Steam.instance.DeleteInRemoteStorage( fileSavedGame + slot + ".dat" );
    }

    // Borramos la partida grabada en Local
    public bool DeleteLocalGameData( int slot ) {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        // Borramos el fichero en disco
        if ( File.Exists( saveFilesPath + fileSavedGame + slot + ".dat" ) ) {
            try {
                File.Delete( saveFilesPath + fileSavedGame + slot + ".dat" );
            }
            catch {
                return false;
            }
            return true;
        }
        return false;
    }

    // Guardamos los logros (se llama siempre después de asignarlo y se guardará en la nube o durante el nivel)
    public void SaveAchievementsAsync() {

        // Ya se está guardando
        if ( savingAchievementsAsync ) {
            return;
        }
        savingAchievementsAsync = true;

        System.Threading.Thread saveThread = new System.Threading.Thread( new System.Threading.ParameterizedThreadStart( delegate {
            bool res = SaveCloudAchievementsData();
            if ( !res ) {
                res = SaveLocalAchievementsData();
                if ( res ) {
                    Debug.Log( "Saved local achievements" );
                }
            }
            else {
                Debug.Log( "Saved cloud achievements" );
            }
            if ( !res ) {
                Debug.LogError( "** ERROR SAVING ACHIEVEMENTS **" );
            }
            savingAchievementsAsync = false;
        } ) );
        saveThread.Start();
    }   // SaveAchievementsAsync

    // Guardamos el fichero de logros en la nube de Steam (si está activado)
    private bool SaveCloudAchievementsData() {

        if ( !initOK ) {
            return false;
        }

        try {
            if ( Steam.instance.Initialized ) {

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                using ( MemoryStream ms = new MemoryStream() ) {

                    bf.Serialize( ms, AchievementsManager.instance.achievements );

                    // Guardamos los datos en steamCloud
                    byte[] buffer = ms.ToArray();
                    return Steam.instance.SaveInRemoteStorage( fileAchievements, ref buffer, buffer.Length );
                }   // Using
            }
        }
        catch {
            Debug.LogError( "ERROR SAVING CLOUD FILE: AchLocalData.dat" );
            return false;
        }

        return false;
    }   // SaveCloudAchievementsData

    // Guardamos el fichero local
    private bool SaveLocalAchievementsData() {

        if ( !initOK ) {
            return false;
        }

        try {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            FileStream file = File.Create( saveFilesPath + fileAchievements );
            bf.Serialize( file, AchievementsManager.instance.achievements );
            file.Close();
        }
        catch {
            Debug.LogError( "ERROR SAVING FILE: " + saveFilesPath + fileAchievements );
            return false;
        }

        return true;
    }   // SaveLocalAchievementsData

    // Cargamos los logros (primero comprueba si hay datos en la nube y en local)
    public bool LoadAchievements() {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        bool res = LoadCloudAchievementsData();
        if ( !res ) {
            res = LoadLocalAchievementsData();
            if ( res ) {
                Debug.Log( "Loaded local achievements" );
            }
        }
        else {
            Debug.Log( "Loaded cloud achievements" );
        }

        return res;
    }

    // Cargamos el fichero de logros de la nube (si Steam está activado)
    public bool LoadCloudAchievementsData() {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        // Primero comprobamos si Steam está funcionando
        if ( Steam.instance.Initialized ) {

            // Buffer donde recogeremos los datos
            byte[] bytes = new byte[1];
            int size = 0;

            // Cargamos los datos desde la nube de Steam
            if ( Steam.instance.LoadInRemoteStorage( fileAchievements, ref bytes, ref size ) ) {

                tempAchievementsData = new AchievementsManager.AchievementData[ 22 ];

                try {
                    using ( MemoryStream ms = new MemoryStream() ) {

                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = savedTypes;

                        ms.Write( bytes, 0, bytes.Length );
                        ms.Seek( 0, SeekOrigin.Begin );

                        // Extraemos el fichero
                        tempAchievementsData = (AchievementsManager.AchievementData[])bf.Deserialize( ms );
                    }
                }
                catch {
                    Debug.LogError( "ERROR LOADING CLOUD FILE: AchLocalData.dat" );
                    return false;
                }

                // Pasamos los datos cargados a la tabla de logros
                CopyAchievementsFileDataToGame();

                return true;
            }
        }

        return false;
    }   // LoadCloudAchievementsData

    // Cargamos el fichero de logros local
    public bool LoadLocalAchievementsData() {

        // Ha fallado la inicialización
        if ( !initOK ) {
            return false;
        }

        if ( File.Exists( saveFilesPath + fileAchievements ) ) {

            tempAchievementsData = new AchievementsManager.AchievementData[ 22 ];

            try {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = savedTypes;
                FileStream file = File.Open( saveFilesPath + fileAchievements, FileMode.Open );
                tempAchievementsData = (AchievementsManager.AchievementData[])bf.Deserialize( file );
                file.Close();
            }
            catch {
                Debug.LogError( "ERROR LOADING FILE: " + saveFilesPath + fileAchievements );
                return false;
            }

            // Pasamos los datos cargados a la tabla de logros
            CopyAchievementsFileDataToGame();

            return true;
        }

        return false;
    }   // LoadLocalAchievementsData

    // Una vez se han cargado los datos del fichero, los pasamos a la tabla del juego
    void CopyAchievementsFileDataToGame() {

        foreach ( var achievement in AchievementsManager.instance.achievements ) {

            var ad = GetAchievementTempData( achievement.id );
            if ( ad != null ) {
                ad.CopyTo( achievement );
            }
            else {
                achievement.Reset();
            }
        }
    }   // CopyAchievementsFileDataToGame

    // Devuelve el registro leído del ID buscado del fichero de datos
    AchievementsManager.AchievementData GetAchievementTempData( AchievementsManager.eAchievementID id ) {

        foreach ( var ad in tempAchievementsData ) {
            if ( ad.id == id ) {
                return ad;
            }
        }

        return null;
    }

    // Borra los datos de los logros (si Steam está activo, en la nube y Local)
    public bool DeleteAchievementsData() {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        // Borrar en la nube
        if ( DeleteCloudAchievementsData() ) {
            Debug.Log( "Deleted cloud achievements" );
        }
        if ( DeleteLocalAchievementsData() ) {
            Debug.Log( "Deleted local achievements" );
        }

        return true;
    }

    // Borramos los logros de la nube (si Steam está habilitado)
    public bool DeleteCloudAchievementsData() {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        return Steam.instance.DeleteInRemoteStorage( fileAchievements );
    }

    // Borramos los logros en Local
    public bool DeleteLocalAchievementsData() {

        // Primero comprobamos si la inicialización ha ido Ok
        if ( !initOK ) {
            return false;
        }

        // Borramos el fichero en disco
        if ( File.Exists( saveFilesPath + fileAchievements ) ) {
            try {
                File.Delete( saveFilesPath + fileAchievements );
            }
            catch {
                Debug.LogError( "ERROR DELETING FILE: " + saveFilesPath + fileAchievements );
                return false;
            }
            return true;
        }
        return false;
    }

    // Conectamos con la Nube de Steam (sólo si está habilitada) para desbloquear el logro indicado
    public void UnlockCloudAchievement( string ID ) {
        Steam.instance.UnlockSteamAchievement( ID );
    }

    // Conectamos con la Nube de Steam (sólo si está habilitada) para actualizar el estado la barra de progresión de un logro
    public void IndicateAchievementProgress( string ID, uint currentProgress, uint maxProgress ) {
        Steam.instance.IndicateAchievementProgress( ID, currentProgress, maxProgress );
    }

    // Clases propias o Estructuras ==================================================

    [Serializable]
    // Datos (específicos de una sesión de juego) para guardar en un slot de la savegame
    private class SaveSlotData {

        // localidades
        public GameState.MapProperties[] allMapProps;
        public SavegamePoint.SavegamePointData sgPointData;

        // Status
        public int currentCharacterID;
        public int currentLevel;
        public int credit;      // Es la moneda que te dan al exterminar enemigos y encontrar cofres, así como al irte a cobrar
        public float hp;
        public float hpMax;
        public float hpBonus;
        public float jetpackMax;
        public float exp;
        public float expMax;
        public float globalExp;
        public float shieldValue;
        public float playtime;          // Tiempo de juego que se ha transcurrido en la partida
        public int mineLauncherAmmo;
        public int maxMineLauncherAmmo;

        // Armas Guardamos el nivel y el estado de compra de cada una
        public ShopItemSavedState[] weaponsStates;

        // Ranuras de las armas equipadas
        public BaseWeapon.eWeaponType[] weaponEquippedSlots;

        // Extras Guardamos el nivel y el estado de compra de cada uno
        public ShopItemSavedState[] gearStates;

        // Ranura de los extras equipados
        public BaseGear.eGearType[] gearEquippedSlots;

        // Misiones activas
        public QuestsManager.QuestData[] questsData;

        // Eventos disparados
        public bool[] eventsData;
    }

    // Datos genéricos de una partida, los que se mostrarán en la selección de ficheros
    [Serializable]
    public class SaveSlotBriefData {
        // Control del datgame
        public int savegameFileVersion;
        public string appVersion;

        // Espacio para posibles migraciones
        public int[] reserved;

        // Datos externos al Savegame
        public int characterID;         // ID del personaje principal
        public int currentLevel;        // Nivel del personaje principal
        public string dateSaved;        // Fecha en que la guardó
        public string timeSaved;        // Hora en que la guardó
        public string playtime;         // Tiempo total de la partida
        public string sectorName;       // El nombre del sector en el que se guardó

        public SaveSlotBriefData() {
            reserved = new int[ 10 ];
        }
    }

    // Estado de las armas / extras
    [Serializable]
    private struct ShopItemSavedState {
        public int level;       // Doble uso, Arma/Extra
        public ShopManager.eItemShopState shopState;        // Doble uso, Arma/Extra
    }

    // Sólo deja cargar de un fichero los tipos dados y los de sus campos (un fichero cambiado no puede crear otros)
    private class SavedTypesBinder : System.Runtime.Serialization.SerializationBinder {
        private System.Collections.Generic.Dictionary<string, Type> types = new System.Collections.Generic.Dictionary<string, Type>();

        public SavedTypesBinder( params Type[] savedTypes ) {
            foreach ( Type type in savedTypes ) {
                AddType( type );
            }
        }

        private void AddType( Type type ) {
            if ( types.ContainsKey( type.FullName ) ) {
                return;
            }
            types[ type.FullName ] = type;
            if ( type.HasElementType ) {
                AddType( type.GetElementType() );
            }
            foreach ( System.Reflection.FieldInfo field in type.GetFields( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic ) ) {
                AddType( field.FieldType );
            }
        }

        public override Type BindToType( string assemblyName, string typeName ) {
            Type type;
            if ( !types.TryGetValue( typeName, out type ) ) {
                throw new System.Runtime.Serialization.SerializationException( "Tipo no guardado por el juego: " + typeName );
            }
            return type;
        }
    }

}   // GameDataSaver
