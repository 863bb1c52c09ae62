/*
 * Scrollable list of 22 achievements, with a Back item at option 22. On entry each row is filled
 * from AchievementsManager data and the auto-scroller is sized. Each frame while the screen and
 * controls are active, the focused row is scrolled into view and its translated description is
 * shown, but only when focus has moved to a different row. Cancel or Back returns to the title
 * screen.
 */
using UnityEngine;

public class ScreenAchievements : MenuScreen
{
	// Constantes privadas
	const int NUM_ACHIEVEMENTS	= 22;

	// Variables

	private int lastScrollItemIndex		= -1;


	public tk2dUIScrollableArea scrollArea;
	public UIAutoScroll autoScroll;
	public float scrollItemHeight;
	public tk2dTextMesh txtDescription;
	public AudioClip sampleTestFX;


	// ----------------------------------
	// Start
	// ----------------------------------
	protected override void Start()
	{
		base.Start();

		options [22].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate ( BackClicked );

		// The scroller gets its area and row height once here; its slot count is set on each
		// screen entry.
		autoScroll.scrollArea = scrollArea;
		autoScroll.slotHeight = scrollItemHeight;

	}
	
	// ----------------------------------
	// Update
	// ----------------------------------
	protected override void Update ()
	{
		base.Update ();

		if (screenActive && controlsActive) {
			EnsureFocusVisible ();
		}
	}

	// ----------------------------------
	// ManageInput
	// ----------------------------------
	protected override bool ManageInput ()
	{
		if (isControlClicking) {
			return false;
		}

		bool inputProcessed = base.ManageInput ();

		// Cancel
		if (!inputProcessed && myFocusManager.cancelButtonDown) {
			// Cancel is used only when the base handling consumed nothing.
			BackClicked ();
			inputProcessed = true;
		}

		return inputProcessed;
	}

	// ----------------------------------
	// ShowCurrentValues
	// ----------------------------------
	private void ShowCurrentValues()
	{
		AchievementsManager.AchievementData[] achievements = AchievementsManager.instance.achievements;
		// Rows are filled by incrementing the enum from SELECTIVE_FISHING, so row i shows
		// achievements[(int)SELECTIVE_FISHING + i], and the 22 achievements must be consecutive
		// from that value.
		AchievementsManager.eAchievementID achievementID = AchievementsManager.eAchievementID.SELECTIVE_FISHING;
		for (int i = 0; i < NUM_ACHIEVEMENTS; i++)
		{
			options[i].GetComponent<AchievementProgress>().ShowAchievementInfo(achievements[(int)achievementID]);
			achievementID++;
		}
	}

	// ----------------------------------
	// PlaySampleTestFX
	// ----------------------------------
	private void PlaySampleTestFX()
	{
        // The sound plays at the sound manager's position with z flattened to 0.
        Vector3 pos = SoundManager.instance.transform.position;
        pos.z = 0;
		SoundManager.instance.PlaySoundAtPosition(sampleTestFX, pos);
	}

	// ----------------------------------
	// OnScreenEnter
	// ----------------------------------
	protected override void OnScreenEnter ()
	{
		base.OnScreenEnter ();

		myFocusManager.SetFocusedItem (options[0], false);

		ShowCurrentValues ();
		// The slot count comes from the manager's array length, not from NUM_ACHIEVEMENTS.
		autoScroll.SetSlotsCount(AchievementsManager.instance.achievements.Length);
	}

	// ----------------------------------
	// BackClicked
	// ----------------------------------
	private void BackClicked()
	{
		myMenuManager.GoToScreenNextFrame ( MenuManager.eMenuScreenType.TITLE );
	}

	// ----------------------------------
	// EnsureFocusVisible
	// ----------------------------------
	private void EnsureFocusVisible ()
	{
		int focusIndex = myFocusManager.currentMenuItem.menuUIItemInfo.index;
		// Skips Back (22), any index outside 0–21 and a repeat of the last row, so scrolling and
		// text change only when focus moves to a different row.
		if (focusIndex == lastScrollItemIndex || focusIndex < 0 || focusIndex > 21) {
			return;
		}
		lastScrollItemIndex = focusIndex;
		autoScroll.SetSlotVisible (focusIndex);
		UpdateDescriptionText ();
	}

	// ----------------------------------
	// UpdateDescriptionText
	// ----------------------------------
	private void UpdateDescriptionText()
	{
		int focusIndex = myFocusManager.currentMenuItem.menuUIItemInfo.index;
		// The focused row index is used directly as the index into the achievements array.
		txtDescription.text = Langs._tr(AchievementsManager.instance.achievements[focusIndex].description);
	}

}
