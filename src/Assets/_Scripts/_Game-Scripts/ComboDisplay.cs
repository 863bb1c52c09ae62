/*
 * Shows the player's combo multiplier and a short XP bonus readout. Update polls
 * plStatus.comboLevel. When the level changes, it shows "X<level>" from level 3 up with a fade-in
 * and animation restart, and it hides the display at level 0. ShowComboBonus replaces the level
 * display with an "XP +n" text. That text is coloured along txtGradient over one second, then
 * hidden.
 */
using UnityEngine;

public class ComboDisplay : MonoBehaviour
{
	#region ATTRIBUTES

	public tk2dTextMesh txtCombo;
	public tk2dTextMesh txtComboLevel;
	public tk2dTextMesh txtExpValue;

	public Gradient txtGradient;
	public AudioClip resultsSound;
	public Animation myComboLevelAnim;

	public Player.StatusData plStatus;

	private int lastComboLevel;
	private bool isShowingLevel;

	private float cmbLevelAlpha;
	private Color cmbLevelColor = Color.white;

	private bool bonusResultAnimActive;
	private float xpValueTimer;

	#endregion

	#region METHODS

	private void Start()
	{
		lastComboLevel = 0;
		HideLevelDisplay();
		HideBonusResultsDisplay();
	}

	private void Update()
	{
		if (plStatus == null)
		{
			return;
		}

		// Only changes trigger work. Levels 1 and 2 reach UpdateComboLevel but do nothing there.
		if (lastComboLevel != plStatus.comboLevel)
		{
			lastComboLevel = plStatus.comboLevel;

			if (lastComboLevel == 0)
			{
				HideLevelDisplay();
			}
			else
			{
				UpdateComboLevel();
			}
		}

		if (isShowingLevel)
		{
			ManageComboLevelUpAnim();
		}

		ManageBonusResultsAnim();
	}

	private void UpdateComboLevel()
	{
		// Levels below 3 are not shown and leave any existing display as it was.
		if (plStatus.comboLevel < 3)
		{
			return;
		}

		txtComboLevel.text = "X" + plStatus.comboLevel;

		if (!isShowingLevel)
		{
			ShowLevelDisplay();
		}

		if (myComboLevelAnim.isPlaying)
		{
			myComboLevelAnim.Rewind();
		}
		myComboLevelAnim.Play();

		// Each new level restarts the text at half opacity. ManageComboLevelUpAnim then raises it
		// to full over 0.5 seconds.
		cmbLevelAlpha = 0.5f;
		cmbLevelColor.a = cmbLevelAlpha;
		txtComboLevel.color = cmbLevelColor;
	}

	private void ShowLevelDisplay()
	{
		isShowingLevel = true;
		txtCombo.gameObject.SetActive(true);
		txtComboLevel.gameObject.SetActive(true);
	}

	private void HideLevelDisplay()
	{
		isShowingLevel = false;
		txtCombo.gameObject.SetActive(false);
		txtComboLevel.gameObject.SetActive(false);
	}

	private void ManageComboLevelUpAnim()
	{
		// Alpha climbs by one per second and is capped at 1.
		cmbLevelAlpha += Time.deltaTime;

		if (cmbLevelAlpha >= 1)
		{
			cmbLevelAlpha = 1;
		}

		cmbLevelColor.a = cmbLevelAlpha;
		txtComboLevel.color = cmbLevelColor;
	}

	public void ShowComboBonus(float exp)
	{
		HideLevelDisplay();

		txtExpValue.text = "XP +" + exp.ToString("0");
		ShowBonusResultsDisplay();

		SoundManager.instance.PlaySound(resultsSound, 0.5f);
	}

	private void ShowBonusResultsDisplay()
	{
		bonusResultAnimActive = true;
		txtExpValue.gameObject.SetActive(true);
		xpValueTimer = 0;
	}

	private void HideBonusResultsDisplay()
	{
		bonusResultAnimActive = false;
		txtExpValue.gameObject.SetActive(false);
	}

	private void ManageBonusResultsAnim()
	{
		if (bonusResultAnimActive)
		{
			xpValueTimer += Time.deltaTime;
			// The timer runs from 0 to 1, so the gradient is swept once across its full range
			// before the text is hidden.
			txtExpValue.color = txtGradient.Evaluate(xpValueTimer);

			if (xpValueTimer >= 1)
			{
				HideBonusResultsDisplay();
			}
		}
	}

	#endregion
}
