/*
 * A HUD singleton created on first access from the "HUD" prefab in Resources and kept across scene
 * loads. Awake hides the boss display, achievement display and chrono; SetupForNewMap and
 * SetupForCutscene then switch which displays show for the two modes, and the remaining methods
 * forward calls to the child displays.
 */
using UnityEngine;

// HUD del juego: cámara del HUD con sus displays como hijos (prefab "HUD" en Resources)
public class HUDManager : MonoBehaviour
{
	#region ATTRIBUTES

	public PlayerDisplay playerDisplay;
	public ComboDisplay comboDisplay;
	public DialogWindow dialogWindow;

	[SerializeField] private BossDisplay bossDisplay;
	[SerializeField] private MessageSlide messageSlide;
	[SerializeField] private AchievementDisplay achievementDisplay;
	[SerializeField] private Chrono chrono;
	[SerializeField] private ScreenRadar screenRadar;
	[SerializeField] private Translator[] translators;

	private static HUDManager _instance;

	public static HUDManager instance
	{
		get
		{
			// _instance is only assigned here, so a HUDManager not created through this getter is
			// never returned by it.
			if (_instance == null)
			{
				_instance = (Instantiate(Resources.Load("HUD")) as GameObject).GetComponent<HUDManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	#endregion

	#region METHODS

	private void Awake()
	{
		// The serialized references must be assigned in the prefab; Awake dereferences them
		// without checks.
		bossDisplay.gameObject.SetActive(false);
		achievementDisplay.gameObject.SetActive(false);
		chrono.gameObject.SetActive(false);
	}

	public void SetEnabled(bool state)
	{
		gameObject.SetActive(state);
	}

	public void SetupForNewMap()
	{
		SetEnabled(true);
		SetPlayerDisplayVisible(true);
		HideBossDisplay();
		HideChrono();

		// Needs PlayersManager's player1 to exist already, since the combo display is bound to its
		// status.
		comboDisplay.plStatus = PlayersManager.instance.player1.currentStatus;
		screenRadar.SetupForNewMap();
	}

	public void SetupForCutscene()
	{
		SetEnabled(true);
		SetPlayerDisplayVisible(false);
		HideBossDisplay();
		HideChrono();

		screenRadar.SetupForCutscene();
	}

	public void SetPlayerDisplayVisible(bool state)
	{
		playerDisplay.gameObject.SetActive(state);
	}

	public void StartBossDisplay(Enemy.StatusData status, string displayName)
	{
		bossDisplay.gameObject.SetActive(true);
		bossDisplay.StartDisplay(status, displayName);
	}

	public void HideBossDisplay()
	{
		bossDisplay.gameObject.SetActive(false);
	}

	public void ShowSlidingMessage(string text, float time)
	{
		messageSlide.ShowMessage(text, time);
	}

	public void ShowAchievement(AchievementsManager.eAchievementID id)
	{
		achievementDisplay.ShowAchievement(id);
	}

	public void HideChrono()
	{
		chrono.gameObject.SetActive(false);
	}

	public void OnLanguageChanged()
	{
		if (translators != null)
		{
			// Null or destroyed entries are skipped through Unity's bool conversion.
			foreach (Translator t in translators)
			{
				if (t)
					t.Translate();
			}
		}
	}

	#endregion
}
