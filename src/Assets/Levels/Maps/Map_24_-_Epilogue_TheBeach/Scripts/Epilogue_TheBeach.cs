/*
 * Runs the beach epilogue as a chain of dialogs, AI action lists and fades, tracked by
 * sequenceStep. StartScene hides the player, shows the Willy for the chosen skin and starts the
 * EPILOGUE sequence, which places the camera and opens the first dialog after 5 s. Finished
 * dialogs start each run, Update watches for both runners leaving the view at steps 1 and 3, and
 * OnSceneEvent answers with a stop, a fade, a second run or the closing dialog. After that dialog,
 * a final fade at step 4 leads to the end sign.
 */
using UnityEngine;

public class Epilogue_TheBeach : SceneControl 
{
	public GameObject[]	gravonites;

	public GameObject	willyGO;
	public GameObject	batWillyGO;
	public Saiyanmonkey	saiyanMonkey;

	private NPC_Willy	npcWilly;

	public AINode		AI_willyRun_1;
	public AINode		AI_willyRun_2;
	public AINode		AI_monkeyEnterStart;
	public AINode		AI_monkeyRun_1;
	public AINode		AI_monkeyRun_2;	

	private int		sequenceStep;

	//	========================================================================
	// Monobehaviour

	protected override void Update()
	{
		base.Update();	

		// Steps 1 and 3 poll visibility and each moves on once, to 2 or 4, so its event fires a
		// single time.
		switch (sequenceStep)
		{
			case 1		:	if (!npcWilly.myBodyRenderer.isVisible && 
								!saiyanMonkey.myBodyRenderer.isVisible)
							{
								OnSceneEvent("WILLY_CHASE_OUT"); 
								sequenceStep = 2;	
							}
							break;

			case 3		:	if (!npcWilly.myBodyRenderer.isVisible && 
								!saiyanMonkey.myBodyRenderer.isVisible)
							{
								OnSceneEvent("FINAL_EXIT_COMPLETED"); 
								sequenceStep = 4;	
							}
							break;
		}
	}

	
	//	========================================================================
	// SceneControl
	
	public override void StartScene()
	{
		SetCharacterAtDefaultPoint();

		if (GameState.instance.gameOptions.characterSkin == 0)
		{
			willyGO.SetActive(true);
			// npcWilly comes from whichever skin object is active, so every later call drives the
			// visible one.
			npcWilly = willyGO.GetComponent<NPC_Willy>();
		}
		else	
		{
			batWillyGO.SetActive(true);
			npcWilly = batWillyGO.GetComponent<NPC_Willy>();
		}

		GlobalFader.instance.StartFadeOut (3f);

		GameState.instance.levelManager.BroadcastZoneChangedMessage();
		HUDManager.instance.ShowSlidingMessage (Langs._tr(GameState.instance.levelManager.mapName), 4f);

		HUDManager.instance.SetPlayerDisplayVisible(false);
		if (character) character.gameObject.SetActive(false);

		SetupWillyStartPosition();
		StartSequence("EPILOGUE");
	}
	
	//------------------------------------------------------------------------
	public override void StartSequence(string sequenceTag)  
	{
		if (isSequenceActive)
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);

		if (sequenceTag == "EPILOGUE")
		{
			Vector3 cameraPos = GameCameraControl.instance.transform.position;
			// Only x and y are set; the camera keeps its z.
			cameraPos.x = 17.2f;
			cameraPos.y = 4f;
			GameCameraControl.instance.SetupStartPosition(cameraPos);
			Invoke("StartWillyDialog",5f);
		}
	}

	//------------------------------------------------------------------------
	void StartWillyDialog()
	{
		GameState.instance.dialogsManager.startDialog("01_WillyStory_End");
	}
	//------------------------------------------------------------------------
	private void  EndCurrentSequence() 
	{
		isSequenceActive = false;
		GameState.instance.levelManager.SetLevelInSequence(false);
	}
	//------------------------------------------------------------------------
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		// Tags without a case are ignored; there is no default call to the base handler.
		switch(eventTag)
		{
			case "STOP_MUSIC"					: 	SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE, 1f); 
													break;

			// Stops both runners 0.1 s later and starts a 3 s fade; at 2 s StartSecondRun moves
			// them and cancels that fade before it completes.
			case "WILLY_CHASE_OUT"				: 	Invoke("StopChase",0.1f);
													GlobalFader.instance.StartFadeIn(3f);
													Invoke("StartSecondRun",2f);
													break;

			// Step 3 arms the visibility check in Update for the last exit.
			case "ON_FINAL_EXIT"				: 	sequenceStep = 3;
													break;

			case "FINAL_EXIT_COMPLETED"			: 	Invoke("StopChase",0.1f);													
													GameState.instance.dialogsManager.startDialog("03_Gravonite_Final");
													break;

			case "FADE_IN_COMPLETED"			: 	
													switch (sequenceStep)
													{
														// Only the step-4 fade, started after the closing
														// dialog, leaves the scene; a fade completing at any
														// other step does nothing.
														case 4 	: 	EndCurrentSequence();
																	GameState.instance.GoToTheEndSign();
																	break;	
													}
													break;

			case "CAMERA_AT_POSITION"			: 	break;														

		}
	}

	private void SetupWillyStartPosition()
	{
		AINode.AIActionData action;
		action = new AINode.AIActionData();
		action.type 		= AINode.eActionType.STAND;
		action.direction	= Global.eDirection.LEFT;
		action.time			= 0.1f;
		npcWilly.SetCurrentAIAction(action);
	}

	//------------------------------------------------------------------------
	private void StopChase()
	{
		AINode.AIActionData action;
		action = new AINode.AIActionData();
		action.type 		= AINode.eActionType.STAND;
		action.direction	= Global.eDirection.LEFT;
		action.time			= 0.1f;
		npcWilly.SetCurrentAIAction(action);
		saiyanMonkey.SetCurrentAIAction(action);
	}

	//------------------------------------------------------------------------
	private void StartSecondRun()
	{
		Vector3 pos = new Vector3(9f, 2.5f, -0.1f);
		npcWilly.transform.position = pos;
		// Both restart at x 9, y 2.5 with slightly different z values, so they do not share one
		// depth.
		pos.z = -0.05f;
		saiyanMonkey.transform.position = pos;

		npcWilly.SetAIActionsList(AI_willyRun_2.aiActions);
		saiyanMonkey.SetAIActionsList(AI_monkeyRun_2.aiActions);

		GlobalFader.instance.CancelFadeIn (0.15f);
	}

	//------------------------------------------------------------------------
	private void StartFinalFade()
	{
		GlobalFader.instance.StartFadeIn(3f);
	}
	//------------------------------------------------------------------------
	public override void OnDialogFinished()
	{
		// Each case handles its dialog before the base handler runs; 02_Willy_WTF starts the first
		// run and sets sequenceStep to 1.
		switch (currentDialog.name)
		{
			case "01_WillyStory_End"		:	
				saiyanMonkey.SetAIActionsList(AI_monkeyEnterStart.aiActions);
				break;

			case "02_Willy_WTF"				: 	
				npcWilly.SetAIActionsList(AI_willyRun_1.aiActions);
				saiyanMonkey.SetAIActionsList(AI_monkeyRun_1.aiActions);
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.CLEAN_CLANK_FAST, 1f);
				sequenceStep = 1;
				break;

			case "03_Gravonite_Final"		: 	Invoke("StartFinalFade", 1f);
				break;
		}

		base.OnDialogFinished();
	}
}
