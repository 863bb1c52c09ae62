/*
 * Options screen that switches the game's language among four choices on options 4 to 7. Each
 * option maps by position to the languages array. The active language is marked by sending
 * SetSelected to the option items.
 */
using UnityEngine;

public class ScreenOptions_Language : MenuScreen
{
	private SystemLanguage[] languages = new SystemLanguage[4]
	{
		SystemLanguage.English,
		SystemLanguage.Spanish,
		SystemLanguage.French,
		SystemLanguage.German
	};

	public AudioClip sampleTestFX;

protected override void Start()
	{
		base.Start();
		options[0].menuItemClickedDelegate = TabGame_Clicked;
		options[1].menuItemClickedDelegate = TabControls_Clicked;
		options[2].menuItemClickedDelegate = TabVideo_Clicked;
		options[3].menuItemClickedDelegate = TabLanguage_Clicked;
		for (int i = 4; i < 8; i++)
		{
			options[i].menuItemClickedDelegate = ChangeLanguage;
		}
		options[8].menuItemClickedDelegate = BackClicked;
	}

	protected override bool ManageInput()
	{
		if (isControlClicking)
		{
			return false;
		}
		bool handled = base.ManageInput();
		if (!handled && myFocusManager.cancelButtonDown)
		{
			BackClicked();
		}
		return handled;
	}

	private void ChangeLanguage()
	{
		// Uses the last option reached by direction navigation; for example, index 6 selects
		// French. The language is set and loaded, and the scene is notified, before the check
		// marks are redrawn.
		if (lastSelectedOptionIndex >= 4 && lastSelectedOptionIndex <= 7)
		{
			SystemLanguage systemLanguage = languages[lastSelectedOptionIndex - 4];
			Langs.instance.setCurrentLanguage(systemLanguage);
			Langs.instance.loadCurrentLanguage();
			GameState.instance.levelManager.sceneControl.OnLanguageChanged();
			ShowCurrentValues();
		}
	}

	private void ShowCurrentValues()
	{
		// All four marks are cleared first, so only the current language's option stays selected.
		ResetAllCheckBoxes();
		SystemLanguage currentLanguage = Langs.instance.getCurrentLanguage();
		int languageIndex = GetLanguageIndex(currentLanguage);
		options[4 + languageIndex].SendMessage("SetSelected", true, SendMessageOptions.DontRequireReceiver);
	}

	private int GetLanguageIndex(SystemLanguage lang)
	{
		for (int i = 0; i < languages.Length; i++)
		{
			if (languages[i] == lang)
			{
				return i;
			}
		}
		// A language not in the list falls back to index 0, so English's option is marked.
		return 0;
	}

	private void ResetAllCheckBoxes()
	{
		for (int i = 4; i < 8; i++)
		{
			options[i].SendMessage("SetSelected", false, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void PlaySampleTestFX()
	{
		Vector3 position = SoundManager.instance.transform.position;
		position.z = 0f;
		SoundManager.instance.PlaySoundAtPosition(sampleTestFX, position, -1, 1f, 1f);
	}

	protected override void OnScreenEnter()
	{
		base.OnScreenEnter();
		// Focus starts on the Language tab, option 3, without a focus message.
		myFocusManager.SetFocusedItem(options[3], false);
		ShowCurrentValues();
	}

	private void BackClicked()
	{
		myMenuManager.SaveAndGoToHome();
	}
}
