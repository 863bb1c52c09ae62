/*
 * Intro cutscene. It places the character at the default point, fades, shows the map name and
 * starts WILLY_TRAVEL, which positions the camera and opens a dialog 2 seconds later. When a
 * dialog named Intro_WillyTravel finishes, the ship gets OnDialogEnded. A 1 second fade starts 2.5
 * seconds after that, and a new game begins 1.5 seconds later.
 */
using UnityEngine;

public class WillyTravel_Cutscene : SceneControl
{
    public GameObject shipGO;

    public override void StartScene() 
    {
        SetCharacterAtDefaultPoint();
        GlobalFader.instance.StartFadeOut(2);
        GameState.instance.levelManager.BroadcastZoneChangedMessage();
        HUDManager.instance.ShowSlidingMessage(Langs._tr(GameState.instance.levelManager.mapName), 2f);

        StartSequence("WILLY_TRAVEL");
    }

	public override void StartSequence(string sequenceTag) 
    {
        if (isSequenceActive)
            return;

        isSequenceActive = true;
        GameState.instance.levelManager.SetLevelInSequence(true);

		if (sequenceTag == "WILLY_TRAVEL") 
        {
            Vector3 startPoint = GameCameraControl.instance.transform.position;
            startPoint.x = 9.0f;
            startPoint.y = 8.0f;
            GameCameraControl.instance.SetupStartPosition(startPoint);

            Invoke("StartWillyDialog", 2);
        }
    }

    private void EndCurrentSequence()
    {
        isSequenceActive = false;
        GameState.instance.levelManager.SetLevelInSequence(false);
    }

	public override void OnDialogFinished()
	{
		// The name is read before the base call because that call sets currentDialog to null.
		string dialogName = currentDialog.XMLConversation.name;
		base.OnDialogFinished();

		if (dialogName == "Intro_WillyTravel") {

            shipGO.SendMessage("OnDialogEnded");
            Invoke("StartFadeOut", 2.5f);
		}
	}

	private void StartWillyDialog()
	{
        GameState.instance.dialogsManager.startDialog("WillyTravel_dialog");
	}

    private void StartFadeOut()
    {
        GlobalFader.instance.StartFadeIn(1.0f);
        Invoke("GoToMap01", 1.5f);
    }

    private void GoToMap01()
    {
        GameState.instance.StartNewGame();
    }
}
