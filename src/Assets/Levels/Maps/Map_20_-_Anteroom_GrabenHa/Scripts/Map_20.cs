/*
 * Scripts the anteroom map's boss encounters and the chase that ends the game. Scene events and
 * finished dialogs arrive through OnSceneEvent and OnDialogFinished and move the level along: a
 * HueBot fight, a timed fusion effect into the FusionBot, its defeat, the arrival of Astromonkey
 * and Saiyanmonkey, and a final chase that fades to the end credits. StartSequence and
 * EndCurrentSequence bracket the scripted parts by toggling isSequenceActive and the level
 * manager's in-sequence flag. currentSequence decides what CAMERA_AT_POSITION means and whether
 * Update drives ManageFusionSequence, and Update also polls CheckFinalChase once SetupFinalChase
 * has raised finalChaseActive.
 */
using UnityEngine;

public class Map_20 : SceneControl 
{
	private enum eSequenceID
	{
		NONE		=0,
		HUEBOT_FIGHT_START,
		FUSIONBOT_FUSION_EFFECT,
		FUSIONBOT_FUSION,
		FUSIONBOT_FIGHT_FINALIZED
	};

	/// <summary>
	/// Chosen by StartSequence or by the FUSIONBOT_FUSION_EFFECT event; EndCurrentSequence resets
	/// it to NONE.
	/// </summary>
	private eSequenceID		currentSequence;
	private NPC_Willy		npcWilly;

	public Astromonkey		astromonkey;
	public Saiyanmonkey		saiyanmonkey;
	public GameObject		astromonkeyObjects;
	public GameObject		willyObjects;
	public AINode			AI_willyWalkLeft;
	public AINode			AI_willyWalkRignt;
	public AINode			AI_WillyStand;
	public AINode			AI_WillyPreChase;
	public AINode			AI_WillyChase;
	public AINode			AI_SaiyanChase;

	public Transform		fusionPivotTrf;
	public FusionBot		fusionBot;

	public AudioClip		soundFusion;
	public AudioClip		soundRipple;
	public GameObject		prefabLightEffect;
	public GameObject		prefabRippleEffect;

	private GameObject		circleLightEffect;
	/// <summary>
	/// currentTimer counts down to the next fusion step; currStepID picks that step (0, 1 or 2) and
	/// is set to 0 in Start.
	/// </summary>
	private float			currentTimer;
	private int				currStepID;

	/// <summary>
	/// Set by SetupFinalChase and cleared by CheckFinalChase once both runners are off screen.
	/// </summary>
	private bool			finalChaseActive = false;
	/// <summary>
	/// Set by StartFinalFade so that the next FADE_IN_COMPLETED loads the end credits.
	/// </summary>
	private bool			gotoEndCredits = false;

	

//	========================================================================
// Monobehaviour

	protected override void Start () 
	{
		base.Start ();
		currStepID = 0;
	}

	protected override void Update()
	{
		base.Update();

		if (currentSequence == eSequenceID.FUSIONBOT_FUSION_EFFECT)
			ManageFusionSequence();

		if (finalChaseActive) CheckFinalChase();
	}

	//	========================================================================
	// SceneControl

	public override void StartSequence(string sequenceTag)  
	{
		// A request made while a sequence runs is ignored, including the one raised from the
		// FUSIONBOT_FIGHT_FINALIZED event; an unknown tag still marks the sequence active but
		// moves no camera.
		if (isSequenceActive)
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);

		if (sequenceTag == "HUEBOT_FIGHT_START")
		{
			currentSequence = eSequenceID.HUEBOT_FIGHT_START;
			// OnSceneEvent acts on CAMERA_AT_POSITION according to currentSequence; for this
			// sequence it activates every HueBot.
			GameCameraControl.instance.GoToPosition(98.2f, 71f, 3f);
			SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f);
		}
		else if (sequenceTag == "FUSIONBOT_FIGHT_FINALIZED")
		{
			currentSequence = eSequenceID.FUSIONBOT_FIGHT_FINALIZED;
			GameCameraControl.instance.GoToPositionFree(98.2f, 70f, 1.5f);
			SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_ANTESALA, 1f);
		}
	}
	//------------------------------------------------------------------------
	private void  EndCurrentSequence() 
	{
		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
		GameState.instance.levelManager.SetLevelInSequence(false);
	}
	//------------------------------------------------------------------------
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		switch(eventTag)
		{
			case "FUSIONBOT_FIGHT_FINALIZED"			:
				// The achievements are notified before StartSequence, so they are sent even when
				// another sequence blocks the camera move.
				AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.GRAVOS_HERO, 0);
				CheckHurryUpAchievement();
				StartSequence("FUSIONBOT_FIGHT_FINALIZED");
				break;	

			case "START_SMASH"							: 	
				astromonkey.SendMessage("StartSmashAnim");
				break;	

			case "FUSIONBOT_BLOWUP_START"				:
				GameObject fusionBotGO = GameObject.Find("FusionBotDestroyed");
				fusionBotGO.SendMessage("StartBlowUpFX");
				break;	

			case "FUSIONBOT_BLOWUP_END"					:
				astromonkey.SendMessage("StartTransformSequence");
				break;	

			case "SHOW_SAIYANMONKEY"					:
				SetupSaiyanMonkeyEntry();
				break;		

			case "FADE_IN_COMPLETED"					: 
			{
				// Only the fade started by StartFinalFade leads anywhere; other completed fades
				// are ignored here.
				if (gotoEndCredits)
					GameState.instance.GoToEndCredits();
				break;
			}
				
			case "SAIYANMONKEY_READY"					: 
				GameState.instance.dialogsManager.startDialog("04_Saiyanmonkey_Appears_1");
				break;		

			case "CAMERA_AT_POSITION"					:
			{
				switch (currentSequence)
				{
					case eSequenceID.FUSIONBOT_FIGHT_FINALIZED	: 	SetupFusionbotDefeatedSequence();	
																	break;
					// Every HueBot in the scene gets its activation message with a NONE item
					// state.
					case eSequenceID.HUEBOT_FIGHT_START			: 	HueBot[] bots = FindObjectsOfType<HueBot>();
																	for (int i = 0; i < bots.Length; i++)
																	{
																		bots[i].SendMessage ("OnActivatorEvent", Global.eItemState.NONE);
																	}
																	break;
				}
				break;
			}			

			// Starts the fusion timeline: the light effect appears now, and Update then calls
			// ManageFusionSequence each frame because currentSequence is FUSIONBOT_FUSION_EFFECT.
			// Without a light prefab nothing here happens and the timeline never starts.
			case "FUSIONBOT_FUSION_EFFECT"				:
				if (prefabLightEffect)
				{
					circleLightEffect = (GameObject) Instantiate(prefabLightEffect, fusionPivotTrf.position, Quaternion.identity);			
					currentSequence  = eSequenceID.FUSIONBOT_FUSION_EFFECT;
					currentTimer = 1.5f;

					SoundManager.instance.PlaySound(soundFusion, 1f);
					GameInputManager.instance.SetJoystickVibration(0.7f,1f);
				}
				break;	

			case "FUSIONBOT_FUSION"						:
				if (fusionBot)
					fusionBot.SendMessage("OnActivatorEvent",Global.eItemState.NONE);
				// After the fusion the camera is fixed on X and the fade colour goes back to black
				// from the white used in step 0.
				GameCameraControl.instance.SetFixedXYMode(GameCameraControl.eCameraFixedMode.FIXED_X); 
				GlobalFader.instance.SetFadeColor(Color.black);
				break;	

			case "END_SEQUENCE"							: 
				EndCurrentSequence();
				FreeCamera(); 
				break;	

			case "FADE_OUT_COMPLETED"					:
				break;

			default : 
				base.OnSceneEvent(eventTag);
				break;
		}
	}

	//------------------------------------------------------------------------
	private void ManageFusionSequence()
	{
		// Runs one step each time the countdown expires, and each step sets the delay to the next
		// one: counted from the event, step 0 fires at 1.5 s, step 1 at 2.2 s (0.7 later) and step
		// 2 at 2.7 s (0.5 later). A new delay replaces the timer instead of adding to it, so any
		// frame overshoot is dropped.
		currentTimer -= Time.deltaTime;
		if (currentTimer > 0)
			return;

		switch (currStepID)
		{
			// Swaps the HueBots for the FusionBot behind a white fade-out.
			case 0		:	Destroy(circleLightEffect);
							
							HueBot[] hueBots = FindObjectsOfType<HueBot>();
							for (int i = 0; i < hueBots.Length; i++)
								hueBots[i].gameObject.SetActive(false);

							fusionBot.gameObject.SetActive(true); 
							GlobalFader.instance.SetFadeColor(Color.white);
							GlobalFader.instance.StartFadeOut(1.5f);
							currentTimer = 0.7f;
							break;

			case 1		:	currentTimer = 0.5f;
							if (prefabRippleEffect)
							{
								GameObject rippleEffect = (GameObject) Instantiate(prefabRippleEffect, fusionPivotTrf.position, Quaternion.identity);			
								SoundManager.instance.PlaySoundAtPosition(soundRipple, fusionPivotTrf.position);

								GameInputManager.instance.SetJoystickVibration(0.6f,0.8f);
							}
							break;

			// Step 2 raises FUSIONBOT_FUSION directly and sets no new delay; currentSequence stays
			// FUSIONBOT_FUSION_EFFECT until EndCurrentSequence runs.
			case 2		:	OnSceneEvent("FUSIONBOT_FUSION",""); break;
			}

		currStepID ++;
	}
	//------------------------------------------------------------------------
	public override void OnQuestCompleted(QuestsManager.eQuestID questID)
	{
		base.OnQuestCompleted(questID);
	}
	
	//------------------------------------------------------------------------
	public override void OnAchievementCompleted(AchievementsManager.eAchievementID id) 
	{
		// GRAVOS_HERO is shown here and raises the character-unlocked flag; it is not passed to
		// the base handler, unlike every other achievement.
		if (id == AchievementsManager.eAchievementID.GRAVOS_HERO)
		{
			GameState.instance.showCharacterUnlockedMsg = true;
			HUDManager.instance.ShowAchievement(id);
		}
		else
			base.OnAchievementCompleted(id);
	}	
	//------------------------------------------------------------------------
	public override void OnDialogFinished()
	{
		// Captured before the base call, so the checks below compare against the dialog that just
		// ended whatever the base does with currentDialog.
		string dialogName = currentDialog.XMLConversation.name;
		
		base.OnDialogFinished();
		
		// Each named dialog advances the story one step: the first ends the current sequence, the
		// second brings in Astromonkey, and the last two set up the pre-chase and then the final
		// chase.
		if (dialogName == "map020_02_ApareceFusionbot")
			EndCurrentSequence();
		else if (dialogName == "map020_03_FusionbotDerrotado")
			SetupAstromonkeyEntry();
		else if (dialogName == "map020_05_ApareceSaiyanmonkey_1")
			SetupPreFinalChase();
		else if (dialogName == "map020_06_ApareceSaiyanmonkey_2")
			SetupFinalChase();
	}

//	========================================================================
// Local funcs

	void CheckHurryUpAchievement()
	{
		// 3600f*3f is 10800, so HURRY_UP is notified only when playtime is at most 10800; the
		// fight-finalized event is its only caller here.
		if (PlaygameTimer.playtime <= 3600f*3f)
			AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.HURRY_UP, 0);
	}
	//------------------------------------------------------------------------
	private void SetupFusionbotDefeatedSequence()
	{
		//Restart character console
		character.gearsManager.ResetManager();
		character.weaponsManager.ResetManager();

		//Spawn Willy
		npcWilly = character.SpawnMyNPC(true);
		willyObjects.SetActive(true);
		// Willy walks toward the stand node: at x 90 with the node at x 95 he is left of it and
		// gets the walk-right list; at x 95 or beyond he gets the walk-left list.
		if (npcWilly.transform.position.x < AI_WillyStand.transform.position.x)
			npcWilly.SetAIActionsList(AI_willyWalkRignt.aiActions);
		else
			npcWilly.SetAIActionsList(AI_willyWalkLeft.aiActions);

		//Destruct fusion bot secret room
		GameObject fusionRoomGO = GameObject.Find("FusionBot Room Platforms");
		fusionRoomGO.SetActive(false);

		GameObject roomActivator = GameObject.Find("Fusionbot Doors Activator");
		roomActivator.SendMessage("ActivateObjects");
		
		// Every large and small screen in the scene switches to its broken animation.
		ScreenAnimator[] screens = FindObjectsOfType<ScreenAnimator>();
		for (int i = 0; i < screens.Length; i++)
			screens[i].SetCurrentAnim (ScreenAnimator.eScreenAnimType.BROKEN);

		ScreenAnimator_small[] screens_small = FindObjectsOfType<ScreenAnimator_small>();
		for (int i = 0; i < screens_small.Length; i++)
			screens_small[i].SetCurrentAnim (ScreenAnimator_small.eScreenAnimType.BROKEN);
	}
	//------------------------------------------------------------------------
	private void SetupAstromonkeyEntry()
	{
		astromonkeyObjects.SetActive(true);
		SoundManager.instance.PlayMusic(SoundManager.eMusicID.COSMIC_SAMBA, 1f);
	}
	//------------------------------------------------------------------------
	private void SetupSaiyanMonkeyEntry()
	{
		// Saiyanmonkey appears where Astromonkey stands, with the position copied before
		// astromonkeyObjects is hidden, and starts with a long forward jump.
		saiyanmonkey.transform.position = astromonkey.transform.position;
		saiyanmonkey.gameObject.SetActive(true);
		AINode.AIActionData action = new AINode.AIActionData(AINode.eActionType.JUMP_LONG, Global.eDirection.FRONT, Npc.eNPCBehaviour.IDLE_WALK, 0, "");
		saiyanmonkey.SetCurrentAIAction(action);
		saiyanmonkey.SendMessage("SetupForFirstShow");

		astromonkeyObjects.SetActive(false);
	}
	//------------------------------------------------------------------------
	private void SetupPreFinalChase()
	{
		SoundManager.instance.PlayMusic(SoundManager.eMusicID.CLEAN_CLANK, 1f);
		npcWilly.SetAIActionsList(AI_WillyPreChase.aiActions);
	}
	//------------------------------------------------------------------------
	private void SetupFinalChase()
	{
		npcWilly.SetAIActionsList(AI_WillyChase.aiActions);
		saiyanmonkey.SetAIActionsList(AI_SaiyanChase.aiActions);
		finalChaseActive = true;
	}
	//------------------------------------------------------------------------
	private void CheckFinalChase()
	{
		// isVisible is false once no camera renders the body, so this fires when both runners have
		// left the view; clearing finalChaseActive makes it run once, and StartFinalFade follows 2
		// s later.
		if (!npcWilly.myBodyRenderer.isVisible && !saiyanmonkey.myBodyRenderer.isVisible)
		{
			npcWilly.gameObject.SetActive(false);
			saiyanmonkey.gameObject.SetActive(false);
			finalChaseActive = false;

			Invoke("StartFinalFade", 2f);
		}
	}
	//------------------------------------------------------------------------
	private void StartFinalFade()
	{
		GlobalFader.instance.SetFadeColor(Color.black);
		GlobalFader.instance.StartFadeIn(3f);

		// Read by the FADE_IN_COMPLETED case, which then opens the end credits.
		gotoEndCredits = true;
	}
}
