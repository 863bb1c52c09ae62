/*
 * Drives the stats and map screen. It registers itself with GameState in Awake; initialize hands
 * the saved fog-of-war flags to MapManager and loads the level's map texture; Show fills the text
 * from player 1's status and refreshes marks and fog. Exit takes two steps: ContinueClicked only
 * sets exitRequested, and Hide clears both flags and turns the screen off. After a zone change,
 * Update re-centres the fog on the camera about every 0.25 s while not paused.
 */
using UnityEngine;

public class StatsScreenManager : MonoBehaviour
{
    [HideInInspector]
    public Player.StatusData playerStatus;
		
	public tk2dTextMesh txtMapName;
	public tk2dTextMesh txtLevel;
	public tk2dTextMesh txtHP;
	public tk2dTextMesh txtJet;
	public tk2dTextMesh txtExp;
	public tk2dTextMesh txtExtraDamage;
	public tk2dTextMesh txtExtraFireRate;
	public tk2dTextMesh txtGoldenIdols;
	
	public MeshRenderer mapRenderer;
    public MapManager mapManager;
    public GameObject statsScreen;

    public Translator[] translators;

    /// <summary>
    /// Show sets stayingStats and Hide clears both flags; other code reads them to track the
    /// screen's state.
    /// </summary>
    public bool stayingStats { get; private set; }
    public bool exitRequested { get; private set; }

	const float FIND_PLAYER_TIME = 0.25f;
	private float refreshTimer = 0f;
	private bool activeRefreshTimer = false;
	/// <summary>
	/// Set by OnPauseGame and cleared by OnResumeGame; while set, Update does nothing.
	/// </summary>
	protected bool isPaused = false;

    void Awake()
    {
        GameState.instance.statsManager = this;
		activeRefreshTimer = false;
    }

    public void initialize(bool[] fogofwar)
    {
        if (mapManager)
        {
            mapManager.initializeDataMap(fogofwar);
        }
        // An empty scene name skips loading a map texture.
        if (GameState.instance.loadedSceneName != "")
        {
            loadMapAndAssign(GameState.instance.loadedSceneName);
        }
    }

	void Update()
	{
		if(isPaused) { return; }
		// Timer time to find player..
		if (activeRefreshTimer && GameCameraControl.instance.isReady)
		{
			refreshTimer += Time.deltaTime;

			if (refreshTimer > FIND_PLAYER_TIME)
			{
				refreshTimer = 0f;
				if(mapManager)
					mapManager.setFogWithPlayer();
			}
		}
	}

	void OnActiveZoneChanged()
	{
		activeRefreshTimer = true;
	}

    #region Presentation

    public void ContinueClicked()
    {
        RequestExit();
    }

    public void Show()
    {
        playerStatus = PlayersManager.instance.player1.currentStatus; // Always player 1

        // Returns before the screen is shown, leaving stayingStats and exitRequested as they were.
        if (playerStatus == null)
        {
            Debug.LogError("StatsScreenManager ERROR : playerStatus es NULL!");
            return;
        }

        UpdateStatsInfo();
        statsScreen.gameObject.SetActive(true);

        exitRequested = false;
        stayingStats = true;

		if (mapManager != null)
		{
        	mapManager.updateMarks();
			// force=true bypasses the INGAME status test so the fog is placed while the screen is
			// open.
			mapManager.setFogWithPlayer(true);
   			mapManager.updateEraserTiled();
		}
    }
	private void UpdateStatsInfo()
	{
		txtMapName.text = Langs._tr(GameState.instance.levelManager.mapName);
		txtLevel.text = Langs._tr("LEVEL:") + " " + playerStatus.currentLevel;
		txtHP.text = Langs._tr("HP MAX:")+" "+playerStatus.hpMax.ToString("0");
		txtJet.text = Langs._tr("JETPACK:")+" "+playerStatus.jetpackMax.ToString("0.0") + " s";
		// From maxLevel upward, EXP shows MAX instead of current / needed.
		if(playerStatus.currentLevel >= playerStatus.maxLevel)
		{
			txtExp.text = Langs._tr("EXP:")+ " MAX";
		}
		else
		{
			txtExp.text = Langs._tr("EXP:")+" "+playerStatus.exp.ToString("0")+" / "+playerStatus.expMax.ToString("0");
		}
		txtExtraDamage.text = Langs._tr("DAMAGE:") + " +" + (playerStatus.levelBonusValues.extraDamagePercent*100f).ToString("0.0") + " %";
		// Example: fireRateMultiplier 0.85 gives (1-0.85)*100 = "+15.0 %"; extraDamagePercent
		// 0.125 gives "+12.5 %".
		txtExtraFireRate.text = Langs._tr("FIRE RATE:") + " +" + ((1 - playerStatus.levelBonusValues.fireRateMultiplier)*100).ToString("0.0") + " %";
		txtGoldenIdols.text = "x " + QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.MAP08_FIND_GOLDEN_IDOLS, "GET_GOLDEN_IDOL");
	}

    private void RequestExit()
    {
        exitRequested = true;
    }

    public void Hide()
    {
        stayingStats = false;
        exitRequested = false;

        statsScreen.gameObject.SetActive(false);
    }

    #endregion
    public void loadMapAndAssign(string mapName){
         
         if(mapRenderer!=null){
            Texture mapTexture = Resources.Load(mapName) as Texture;
            // When no resource has this name, the material keeps its previous texture and only a
            // log entry is written.
            if (mapTexture)
            {
                mapRenderer.material.mainTexture = mapTexture;
            }
            else
            {
                Debug.Log("*** StatsScreenManager ERROR!: No existe un mapa de nivel con el nombre " + mapName);
            }

         }           
            
    }

	void OnPauseGame()
	{
		isPaused = true;
	}
	void OnResumeGame()
	{
		isPaused = false;
	}

    public void OnLanguageChanged()
    {
        // Only the Translator components are re-run; the values written by UpdateStatsInfo are not
        // refreshed here.
        if (translators == null) { return; }

        foreach (Translator translator in translators)
        {
            if (translator)
            {
                translator.Translate();
            }
        }
    }
}
