/*
 * Picks which TextAsset conversation to load into myDialog on each interaction: always index 0,
 * the next one with wraparound, or a random one.
 */
using UnityEngine;

// Inicia un dialogo cuando se interactua e el item asociado
public class InteractDialogLauncher : MonoBehaviour {
	
	public enum eDialogLauncherMode {
		SINGLE,
		SEQUENTIAL,
		RANDOM
	};

	public eDialogLauncherMode launchMode;

	public TextAsset[] dialogs;

	private int dlgIndex = 0;

	public Dialog myDialog;

	void Start () {
		switch (launchMode) {
		case eDialogLauncherMode.SINGLE:
		case eDialogLauncherMode.SEQUENTIAL:
			dlgIndex = 0;
			break;
		case eDialogLauncherMode.RANDOM:
			dlgIndex = Random.Range(0,dialogs.Length);
			break;
		}
	}


	private void SetNextDlgIndex () {
		switch (launchMode) {
		case eDialogLauncherMode.SINGLE:
			dlgIndex = 0;
			break;

		case eDialogLauncherMode.SEQUENTIAL:
			dlgIndex++;
			if (dlgIndex >= dialogs.Length) {
				dlgIndex = 0;
			}
			break;

		case eDialogLauncherMode.RANDOM:
			int newIndex = Random.Range(0,dialogs.Length);

			// Rerolls so the same dialog does not repeat twice in a row, unless there is only one.
			while (newIndex == dlgIndex && dialogs.Length > 1) {
				newIndex = Random.Range(0,dialogs.Length);
			}
			dlgIndex = newIndex;

			break;
		}
	}

	void OnInteractTriggerEvent () {
		myDialog.reLoadXMLConversation(dialogs[dlgIndex]);
		// The index advances before launching, so the next interaction gets the following dialog.
		SetNextDlgIndex();
		myDialog.launchConversation();
	}
}
