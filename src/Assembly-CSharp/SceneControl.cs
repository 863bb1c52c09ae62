/*
 * Base controller for a game scene. Subclasses override StartScene, StartSequence and the event
 * hooks. This class places the character on entry, tracks whether a scripted sequence or a dialog
 * is running, and passes language changes on to the menus and HUD. During a sequence with no
 * dialog open, holding FIRE1 while the player is in game or in a cutscene triples the time scale.
 * Ending the sequence, opening a dialog or the pause message sets it back to 1. Placement uses the
 * player and character cached in Start.
 */
using UnityEngine;

public class SceneControl : MonoBehaviour 
{
    public enum eMapEnterMode
    {
        NONE,
        LOADED_GAME,
        MAP_TRANSIT
    }

    public Translator[] translators;

    private bool _isSequenceActive;
    /// <summary>
    /// Clearing the flag also resets the time scale, so a held fast-forward cannot outlast the
    /// sequence.
    /// </summary>
    public bool isSequenceActive 
    {
        get { return _isSequenceActive; }

        protected set
        {
            _isSequenceActive = value;

            if (!_isSequenceActive)
                Time.timeScale = 1;
        }
    }

    public bool isDialogActive
    {
        get;
        protected set;
    }

    public bool sceneReady
    {
        get
        {
            return !isSequenceActive && !isDialogActive;
        }
    }

	protected Player player;
	protected Character character;
    public AudioClip soundBatSignal;

	protected Dialog currentDialog;
	private MapTransit enterTransitObject;

	//
	// MonoBehaviours
	//--------------------------------------------------------

    protected virtual void Start()
    {
		player = PlayersManager.instance.player1;
		character = PlayersManager.instance.character1;
    }

    /// <summary>
    /// Outside a sequence, Update leaves the time scale alone.
    /// </summary>
    protected virtual void Update()
    {
        if (isSequenceActive)
        {
            if (!isDialogActive)
            {
                if (player.currentStatus.mainState == Player.ePlayerState.INGAME || player.currentStatus.mainState == Player.ePlayerState.IN_CUTSCENE)
                {
                    if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.FIRE1))
                        Time.timeScale = 3;
                    else
                        Time.timeScale = 1;
                }
                else
                    Time.timeScale = 1;
            }
            else
                Time.timeScale = 1;
        }
    }

	/// <summary>
	/// Chooses the entry point from how the map was entered. It then starts a 0.25 second fade out,
	/// announces the zone change, translates the scene texts and slides in the translated map name.
	/// </summary>
	public virtual void StartScene() 
    {
		switch (GameState.instance.mapEnterMode) {

			case eMapEnterMode.LOADED_GAME:
				SetCharacterAtSavegamePoint();
				break;
			
			case eMapEnterMode.MAP_TRANSIT:
				SetCharacterAtEnterTransitPoint();
				break;

			default:
				SetCharacterAtDefaultPoint();
				break;
		}

        GlobalFader.instance.StartFadeOut(0.25f);
        GameState.instance.levelManager.BroadcastZoneChangedMessage();

		TranslateSceneTexts();

        HUDManager.instance.ShowSlidingMessage(Langs._tr(GameState.instance.levelManager.mapName), 1);
    }

	/// <summary>
	/// If the transit ID is 0 or less, or no transit object has that ID, the character stays where
	/// it was.
	/// </summary>
	private void SetCharacterAtEnterTransitPoint()
	{
		MapTransit.MapTransitData td = GameState.instance.currentMapTransitData;

		if (td.transitID > 0) {

			enterTransitObject = MapTransit.GetMapTransitObject(td.transitID);
			if (enterTransitObject != null) {

				Vector3 pos = enterTransitObject.enterPoint.transform.position;
				// A vertical transit shifts the spawn only along x, a horizontal one only along y.
				// For example, charOffset (1, 0.5) on a horizontal transit puts the character 0.5
				// above the enter point.
				if (td.isVerticalTransit)
					pos.x += td.charOffset.x;
				else
					pos.y += td.charOffset.y;

				pos.z = character.transform.position.z;
				character.transform.position = pos;

                // The transit object's own facing wins, and NONE falls back to the direction
                // stored in the transit data.
                if (enterTransitObject.localInfo.lookDirection == Global.eDirection.NONE)
                    character.SendAIAction(Character.eActionType.STANDING, GameState.instance.currentMapTransitData.lookDirection);
                else
                    character.SendAIAction(Character.eActionType.STANDING, enterTransitObject.localInfo.lookDirection);

                GameState.instance.tilemapManager.SetActiveZone(enterTransitObject.localInfo.mapZoneID);
                character.currentMapZoneID = enterTransitObject.localInfo.mapZoneID;
                character.SetupForNewMap();

                // World limits are refreshed after the active zone changes and before the start
                // position is set.
                GameCameraControl camControl = GameCameraControl.instance;
				camControl.RefreshWorldLimits();

				// The camera starts at the enter point plus both camera offsets and keeps its own
				// depth.
				pos = enterTransitObject.enterPoint.transform.position;
				pos.x += td.cameraOffset.x;
				pos.y += td.cameraOffset.y;
                pos.z = camControl.transform.position.z;
                camControl.SetupStartPosition(pos);

				SoundManager.instance.PlayMusic(enterTransitObject.musicData);
			}
		}
	}

	/// <summary>
	/// A missing save point leaves the character, zone and music untouched.
	/// </summary>
	private void SetCharacterAtSavegamePoint()
	{
		SavegamePoint savegamePoint = SavegamePoint.GetSavegamePoint(GameState.instance.currentSGPointData.pointID);

		if (savegamePoint != null) {

			Vector3 pos =  savegamePoint.transform.position;
			pos.z = character.transform.position.z;
			character.transform.position = pos;

			character.SendAIAction(Character.eActionType.STANDING, Global.eDirection.FRONT);

            character.currentMapZoneID = savegamePoint.savegamePointData.mapZoneID;
            character.SetupForNewMap();

			GameState.instance.tilemapManager.SetActiveZone(savegamePoint.savegamePointData.mapZoneID);
			GameCameraControl.instance.RefreshWorldLimits();
			savegamePoint.StartRespawnAnim();
			SoundManager.instance.PlayMusic(savegamePoint.savegamePointData.musicData);
		}
	}

	/// <summary>
	/// Uses the object named WillyStartPoint if one exists, keeping the character's current zone
	/// ID. The level's main music plays whether or not the point was found.
	/// </summary>
	protected void SetCharacterAtDefaultPoint()
	{
		GameObject startPointGO = GameObject.Find("WillyStartPoint");
		if (startPointGO != null) {

			Vector3 pos =  startPointGO.transform.position;
			pos.z = character.transform.position.z;
			character.transform.position = pos;

			character.SendAIAction(Character.eActionType.STANDING, Global.eDirection.FRONT);

			character.SetupForNewMap();
			GameState.instance.tilemapManager.SetActiveZone(character.currentMapZoneID);
			GameCameraControl.instance.RefreshWorldLimits();
		}

        SoundManager.instance.PlayMusic(GameState.instance.levelManager.mainMusic, 1);
	}

    public virtual void StartSequence(string sequenceTag) { }

    /// <summary>
    /// The base handler reacts only to CHARACTER_SKIN_CHANGED. Subclasses such as TheEnd_Sign
    /// override it for their own tags.
    /// </summary>
    public virtual void OnSceneEvent(string eventTag, string objectName = "")
    {
        if (eventTag == "CHARACTER_SKIN_CHANGED")
        {
            SpawnCharacterChangeFX();
        }
    }

    /// <summary>
    /// COLLECT_TRASH does nothing, and any quest ID without a case only logs a warning.
    /// </summary>
    public virtual void OnQuestCompleted(QuestsManager.eQuestID questID)
    {
        switch (questID)
        {
            case QuestsManager.eQuestID.COLLECT_TRASH:
                break;

            case QuestsManager.eQuestID.COLLECT_SHIP:
                GameState.instance.dialogsManager.createDialog("Global_Dialogs/global_Gladys_parts_completed");
                break;

            default:
                Debug.LogWarning("*** SceneControl: ID de Quest completada sin acción definida! (" + questID.ToString() + ") ***");
                break;
        }
    }

    public virtual void OnEventCompleted(QuestsManager.eEventID eventID)
    {
        switch (eventID)
        {
            case QuestsManager.eEventID.GET_2000_CREDITS:
                GameState.instance.dialogsManager.createDialog("Global_Dialogs/global_primeros 2000 creditos");
                break;

            case QuestsManager.eEventID.FIRST_LEVELUP:
                GameState.instance.dialogsManager.createDialog("Global_Dialogs/global_levelup_2");
                break;

            default:
                break;
        }
    }

    public virtual void OnAchievementCompleted(AchievementsManager.eAchievementID id)
    {
        HUDManager.instance.ShowAchievement(id);
    }

    /// <summary>
    /// A dialog cancels any fast-forward and pauses the level until OnDialogFinished clears the
    /// flag and unpauses it.
    /// </summary>
    public virtual void NotifyDialogStart(Dialog dialog)
    {
        isDialogActive = true;
        Time.timeScale = 1;
        currentDialog = dialog;
        GameState.instance.levelManager.SetLevelPaused(true);
    }

    public virtual void OnDialogFinished()
    {
        isDialogActive = false;
        currentDialog = null;
        GameState.instance.levelManager.SetLevelPaused(false);
    }

    /// <summary>
    /// Points the camera back at the first character if it has no target, then turns fixed mode
    /// off.
    /// </summary>
    protected void FreeCamera()
    {
        if (GameCameraControl.instance.target == null)
            GameCameraControl.instance.target = PlayersManager.instance.character1.gameObject;

        GameCameraControl.instance.SetFixedMode(false, 0, 0);
    }

    /// <summary>
    /// Invoke calls by method name, so renaming FreeCamera breaks the delayed call without a
    /// compile error.
    /// </summary>
    protected void FreeCameraDelayed(float time = 1)
    {
        Invoke("FreeCamera", time);
    }

    //
    // Messages
    //-----------------------------------------------

	private void OnPauseGame()
	{
		// The pause message resets any sequence fast-forward.
		Time.timeScale = 1;
	}

    /// <summary>
    /// Retranslates this scene's texts first, then tells the pause menu, HUD, shop and menu camera
    /// to refresh theirs.
    /// </summary>
    public void OnLanguageChanged()
    {
        TranslateSceneTexts();

        PauseMenuManager.instance.OnLanguageChanged();
        HUDManager.instance.OnLanguageChanged();
        ShopManager.instance.OnLanguageChanged();
        MenuCameraControl.instance.OnLanguageChanged();
    }

    //
    // Privates
    //-----------------------------------------------

    protected void TranslateSceneTexts()
    {
        // Null entries in translators are skipped, and the stats manager is refreshed only if it
        // exists.
        if (translators != null)
        {
            foreach (Translator t in translators)
            {
                if (t)
                    t.Translate();
            }
        }

        if (GameState.instance.statsManager != null)
            GameState.instance.statsManager.OnLanguageChanged();
    }

    protected void SpawnCharacterChangeFX()
    {
        Vector3 pos = PlayersManager.instance.player1.character.transform.position;
        pos.z -= 0.1f;
        FXManager.SpawnFX(FXManager.eFXType.CLOUD_BURST, pos);
    }

    protected void DisplayCharacterUnlockedMsg()
    {
        // Does nothing unless character change is enabled. Otherwise it clears
        // showCharacterUnlockedMsg, rolls the unlock text at the camera for 5 seconds with the
        // camera as its parent, and plays the signal sound.
        if (GameState.instance.IsCharacterChangeEnabled())
        {
            GameState.instance.showCharacterUnlockedMsg = false;

            Vector3 pos = GameCameraControl.instance.transform.position;
            pos.z = -1.0f;
            FXManager.SpawnTextRolling(Langs._tr("BAT-WILLY\nUNLOCKED!"), pos, Color.white, 5.0f,
                GameCameraControl.instance.transform);

            SoundManager.instance.PlaySound(soundBatSignal, 1.0f);
        }
    }
}
