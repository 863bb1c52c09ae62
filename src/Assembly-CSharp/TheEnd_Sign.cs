/*
 * Plays the ending as a chain of states: a thanks sign, a the-end sign, an optional
 * character-unlocked message, then a return to the main menu. Each enter state starts a fade. The
 * FADE_OUT_COMPLETED and FADE_IN_COMPLETED scene events move on to the matching hold or next
 * state. Hold states count down holdTime in Update, and ACCEPT or CANCEL cuts the two sign holds
 * short. currSeqState begins as THANKS_ENTER, the enum's first value, so the first
 * FADE_OUT_COMPLETED moves it to THANKS_HOLD.
 */
using UnityEngine;

public class TheEnd_Sign : SceneControl
{
    public GameObject thanksSign;
	public GameObject theendSign;

	public float holdTime;
	public float postFadeTime;

	private eSequenceState currSeqState;
	private float currStepTimer;	

    protected override void Update() 
    {
        // The base update still fast-forwards with FIRE1 while the sequence flag is set.
        base.Update();

        switch (currSeqState) {
            case eSequenceState.THANKS_HOLD:
                currStepTimer -= Time.deltaTime;
                if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT) || 
                    GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL) || 
                    currStepTimer <= 0) {
                    SetSequenceState(eSequenceState.THANKS_EXIT);
                }
                break;

            case eSequenceState.THEEND_HOLD:
                currStepTimer -= Time.deltaTime;
                if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT) ||
                    GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL) ||
                    currStepTimer <= 0)
                {
                    SetSequenceState(eSequenceState.THEEND_EXIT);
                }
                break;

            // Input cannot skip the unlock message hold.
            case eSequenceState.CHAR_UNLOCKED_HOLD:
                currStepTimer -= Time.deltaTime;
                if (currStepTimer <= 0)
                {
                    SetSequenceState(eSequenceState.POST_HOLD);
                }
                break;
        }

    }

    public override void StartScene() 
    {
        base.StartScene();

        GlobalFader.instance.StartFadeOut(2);
		// The HUD stays hidden for the whole ending.
		HUDManager.instance.gameObject.SetActive(false);

		StartSequence("THE_END");
    }

	public override void StartSequence(string sequenceTag) 
    {
        // A second call while a sequence runs is ignored, and this class never clears the flag.
        if (isSequenceActive)
            return;

        isSequenceActive = true;
        GameState.instance.levelManager.SetLevelInSequence(true);

		if (sequenceTag == "THE_END") 
        {
			Vector3 startPoint = GameCameraControl.instance.transform.position;
			// Only x and y are overridden, so the camera keeps its depth.
			startPoint.x = 6.6f;
			startPoint.y = 3.8f;

			GameCameraControl.instance.SetupStartPosition(startPoint);
		}
    }

	/// <summary>
	/// Entering a state runs its one-time setup: a fade, a sign swap or a timer reset.
	/// </summary>
	private void SetSequenceState(eSequenceState state)
	{
		currSeqState = state;

		switch (currSeqState) {
            case eSequenceState.THANKS_ENTER:
                GlobalFader.instance.StartFadeIn(2);
                break;

            case eSequenceState.THANKS_HOLD:
                currStepTimer = holdTime;
                break;

            case eSequenceState.THANKS_EXIT:
                GlobalFader.instance.StartFadeIn(2);
                break;

            case eSequenceState.THEEND_ENTER:
                GlobalFader.instance.StartFadeOut(2);
                thanksSign.SetActive(false);
				theendSign.SetActive(true);
                break;

            case eSequenceState.THEEND_HOLD:
                currStepTimer = holdTime;
                break;

            case eSequenceState.THEEND_EXIT:
                GlobalFader.instance.StartFadeIn(3);
                break;

            case eSequenceState.CHAR_UNLOCKED_ENTER:
                GlobalFader.instance.StartFadeOut(0.5f);
                thanksSign.SetActive(false);
                theendSign.SetActive(false);
                break;

            case eSequenceState.CHAR_UNLOCKED_HOLD:

                currStepTimer = holdTime;
                DisplayCharacterUnlockedMsg();
                break;

            case eSequenceState.POST_HOLD:
                // Invoke by name switches to the main menu postFadeTime seconds later.
                Invoke("GotoMainMenu", postFadeTime);
                break;
		}
	}

	private void GotoMainMenu()
	{
		GameState.instance.GotoMainMenu();
	}

    public override void OnSceneEvent(string eventTag, string objectName = "") 
    {
        // Fade events that don't match the current state are ignored, so an unrelated fade cannot
        // advance the chain.
        if (eventTag == "FADE_OUT_COMPLETED")
        {
            switch (currSeqState)
            {
                case eSequenceState.THANKS_ENTER:
                    SetSequenceState(eSequenceState.THANKS_HOLD);
                    break;
                case eSequenceState.THEEND_ENTER:
                    SetSequenceState(eSequenceState.THEEND_HOLD);
                    break;
                case eSequenceState.CHAR_UNLOCKED_ENTER:
                    SetSequenceState(eSequenceState.CHAR_UNLOCKED_HOLD);
                    break;
            }
        }
        else if (eventTag == "FADE_IN_COMPLETED")
        {
            switch (currSeqState)
            {
                case eSequenceState.THANKS_EXIT:
                    SetSequenceState(eSequenceState.THEEND_ENTER);
                    break;
                case eSequenceState.THEEND_EXIT:

                    // The unlock message is shown only when the game flagged it. Otherwise the
                    // chain goes straight to the main-menu wait.
                    if (GameState.instance.showCharacterUnlockedMsg)
                        SetSequenceState(eSequenceState.CHAR_UNLOCKED_ENTER);
                    else
                        SetSequenceState(eSequenceState.POST_HOLD);
                    break;
            }
        }
    }

    private enum eSequenceState
    {
        THANKS_ENTER,
        THANKS_HOLD,
        THANKS_EXIT,

        THEEND_ENTER,
        THEEND_HOLD,
        THEEND_EXIT,

        CHAR_UNLOCKED_ENTER,
        CHAR_UNLOCKED_HOLD,

        POST_HOLD
    }


}
