/*
 * Runs the opening scene as a chain of scene events. StartScene hides the player display, turns
 * off achievements, sets the second gravonite standing to the left, points the camera at the first
 * gravonite and starts DRAGON_ATTACK. The dragon attacks six seconds later. Its cry sends the
 * gravonites running, and six escape events end the sequence and start the tutorial.
 * GRAVONITE_SAVED swaps the player for a Willy NPC that walks to a stand node. Update then detects
 * Willy's arrival, which brings the gravonites back. After six standing events the story dialog
 * starts, and its end fades into the travel cutscene. currentSequence and the two counters carry
 * the state between these steps.
 */
using UnityEngine;

public class Map_00 : SceneControl
{
	private enum eSequenceID
	{
		NONE = 0,
		DRAGON_ATTACK,
		GRAVONITE_SAVED
	};

	public GameObject[] gravonites;
	public EnemyDragon_MAP00 dragon;
	private NPC_Willy npcWilly;
	public GameObject AI_gravonitesRun;
	public GameObject AI_gravonitesBack;
	public AINode AI_willyWalkLeft;
	public AINode AI_willyWalkRignt;
	public AINode AI_willyStand;
	public GameObject AI_GravoniteStandPoints;
	public TutorialManager tutorialManager;

	public AudioClip soundGravonitesScream;

	/// <summary>
	/// Gates the polling in Update. StartSequence sets it and EndCurrentSequence puts it back to
	/// NONE.
	/// </summary>
	eSequenceID currentSequence;
	/// <summary>
	/// Counts GRAVONITE_ESCAPED events. Because the test uses &gt;= 6, the escaped setup runs on
	/// the sixth event and on any event after it. Nothing shown here resets the counter.
	/// </summary>
	int gravoniteEscapedCount;
	/// <summary>
	/// Counts GRAVONITE_STANDING events. The fourth turns Willy left, and the sixth and any later
	/// one start the story dialog.
	/// </summary>
	int gravonitesStandingCount;

	//------------------------------------------
	protected override void Update()
	{
		base.Update();

		// Willy's walk only matters while the saved sequence is running.
		if( currentSequence == eSequenceID.GRAVONITE_SAVED )
		{
			if( npcWilly.currentAction == AINode.eActionType.RUN )
			{
				// Willy has arrived once he passes the stand node in the direction he faces. For
				// example, if he looks right with x = 19 and the node is at x = 18, he has passed
				// it. Looking left needs his x to be below the node's x.
				if( ( npcWilly.lookDirection == Global.eDirection.RIGHT && npcWilly.transform.position.x > AI_willyStand.transform.position.x ) ||
					( npcWilly.lookDirection == Global.eDirection.LEFT && npcWilly.transform.position.x < AI_willyStand.transform.position.x ) )
				{
					// Replacing the RUN action is what stops this branch from matching on later
					// frames, so WILLY_STANDING is raised once for each arrival, provided
					// currentAction now reports STAND.
					var idleAction = new AINode.AIActionData( AINode.eActionType.STAND, Global.eDirection.RIGHT, Npc.eNPCBehaviour.IDLE_WALK, 0, "" );
					npcWilly.SetCurrentAIAction( idleAction );
					OnSceneEvent( "WILLY_STANDING" );
				}
			}
		}
	}
	public override void StartScene()
	{
		SetCharacterAtDefaultPoint();

		// Achievements stay off for the whole intro and are turned back on only when 01_WillyStory
		// finishes.
		AchievementsManager.instance.SetAchievementsEnabled( false );

		GlobalFader.instance.StartFadeOut( 2 );

		GameState.instance.levelManager.BroadcastZoneChangedMessage();

		TranslateSceneTexts();

		HUDManager.instance.ShowSlidingMessage( Langs._tr( GameState.instance.levelManager.mapName ), 3f );
		// The player display stays hidden until the escaped scene shows it again.
		HUDManager.instance.SetPlayerDisplayVisible( false );

		character.SetupForMap00( true );

		AINode.AIActionData actionStand = new AINode.AIActionData
		{
			type = AINode.eActionType.STAND,
			direction = Global.eDirection.LEFT
		};
		// Needs at least two entries in gravonites. Index 1 starts out standing and facing left.
		gravonites[1].GetComponent<NPC_Gravonite>().SetCurrentAIAction( actionStand );

		// The camera follows the fleeing gravonite during the attack. SetupGravonitesEscapedScene
		// hands it back to the player.
		GameCameraControl.instance.target = gravonites[0];

		StartSequence( "DRAGON_ATTACK" );
	}
	public override void StartSequence( string sequenceTag )
	{
		// A start request is ignored while a sequence is active. The delayed GRAVONITE_SAVED start
		// therefore only takes effect after the dragon sequence has been ended.
		if( isSequenceActive )
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence( true );

		switch( sequenceTag )
		{
			case "DRAGON_ATTACK":
				currentSequence = eSequenceID.DRAGON_ATTACK;
				// Invoke finds the method by its string name, so renaming StartDragonAttackDelayed
				// would silently stop the attack from starting.
				Invoke( "StartDragonAttackDelayed", 6f );
				break;
			case "GRAVONITE_SAVED":
				currentSequence = eSequenceID.GRAVONITE_SAVED;
				// Moves the camera freely to fixed coordinates and then places Willy.
				GameCameraControl.instance.GoToPositionFree( 18.6f, 4f, 1.5f );
				SetupGravoniteSavedScene();
				break;
		}
	}
	void EndCurrentSequence()
	{
		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
		GameState.instance.levelManager.SetLevelInSequence( false );
	}
	//------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "DRAGON_CRY":
				AI_gravonitesRun.SetActive( true );
				SoundManager.instance.PlaySoundAtPosition( soundGravonitesScream, gravonites[0].transform.position, -1, 0.5f, 1.0f );

				break;
			case "GRAVONITE_ESCAPED":
				gravoniteEscapedCount++;
				if( gravoniteEscapedCount >= 6 )
				{
					SetupGravonitesEscapedScene();
				}
				break;

			case "BOSS_MUSIC":
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f );
				break;

			case "GRAVONITE_SAVED":
				// GRAVONITE_SAVED waits two seconds before starting, and it silences the music and
				// stops the tutorial straight away.
				Invoke( "StartFinalSequenceDelayed", 2f );
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.SILENCE, 1f );
				tutorialManager.StopTutorial();
				break;

			case "WILLY_STANDING":
				SetupGravonitesBack();
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.DEFAULT );
				break;

			case "GRAVONITE_STANDING":
				gravonitesStandingCount++;
				if( gravonitesStandingCount == 4 )
					SetWillyLookLeft();
				if( gravonitesStandingCount >= 6 )
					GameState.instance.dialogsManager.startDialog( "01_WillyStory" );

				break;

			// Comes after the three-second fade-in that the end of 01_WillyStory starts.
			case "FADE_IN_COMPLETED":
				PlayersManager.instance.character1.HideMyNPC( false );
				GameState.instance.GoToWillyTravelCutscene();
				break;
		}
	}
	void StartDragonAttackDelayed()
	{
		dragon.StartAttack();
	}
	void StartFinalSequenceDelayed()
	{
		StartSequence( "GRAVONITE_SAVED" );
	}
	void SetupGravonitesEscapedScene()
	{
		GameCameraControl.instance.target = PlayersManager.instance.character1.gameObject;
		GameCameraControl.instance.ResetCameraValues();

		// Ending DRAGON_ATTACK here frees isSequenceActive, which a later StartSequence call
		// requires.
		EndCurrentSequence();
		AI_gravonitesRun.SetActive( false );

		HUDManager.instance.SetPlayerDisplayVisible( true );

		tutorialManager.StartTutorial();
	}
	void SetupGravoniteSavedScene()
	{
		// SPAWN NPC WILLY
		npcWilly = PlayersManager.instance.character1.SpawnMyNPC( false );

		character.SetupForMap00( false );
		character.gameObject.SetActive( false );

		HUDManager.instance.SetPlayerDisplayVisible( false );

		// Willy gets the walk list that heads toward the stand node. For example, spawning at x =
		// 25 with the node at x = 18 picks the walk-left list.
		if( npcWilly.transform.position.x > AI_willyStand.transform.position.x )
			npcWilly.SetAIActionsList( AI_willyWalkLeft.aiActions );
		else
			npcWilly.SetAIActionsList( AI_willyWalkRignt.aiActions );

		AI_willyStand.gameObject.SetActive( true );
	}
	void SetupGravonitesBack()
	{
		Vector3 nodePos;
		// Each gravonite goes to the back node's position, shifted by a random offset between -1.5
		// and 1.5 on x. Each keeps its own z.
		for( int i = 0; i < gravonites.Length; i++ )
		{
			nodePos = AI_gravonitesBack.transform.position;
			nodePos.x += Random.Range( -1.5f, 1.5f );
			nodePos.z = gravonites[i].transform.position.z;
			gravonites[i].transform.position = nodePos;
		}

		// The first gravonite is then given a fixed x, 1.2 to the right of the node, instead of
		// the random one.
		nodePos = gravonites[0].transform.position;
		nodePos.x = AI_gravonitesBack.transform.position.x + 1.2f;
		gravonites[0].transform.position = nodePos;

		AI_gravonitesBack.SetActive( true );

		AI_GravoniteStandPoints.SetActive( true );
	}
	void SetWillyLookLeft()
	{
		// A short stand facing left, with a time of 0.1.
		AINode.AIActionData idleAction = new AINode.AIActionData
		{
			type = AINode.eActionType.STAND,
			direction = Global.eDirection.LEFT,
			time = 0.1f
		};

		npcWilly.SetCurrentAIAction( idleAction );
	}
	//-----------------------------------------
	public override void OnDialogFinished()
	{
		// Only the story dialog starts the fade-in. The base handler still runs for every dialog.
		if( currentDialog.name == "01_WillyStory" )
		{
			GlobalFader.instance.StartFadeIn( 3 );
			AchievementsManager.instance.SetAchievementsEnabled( true );
		}

		base.OnDialogFinished();
	}
}
