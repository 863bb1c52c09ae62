/*
 * Plays the ship landing on the first visit to the map. When the map is not yet discovered,
 * StartScene starts LANDING_SEQUENCE. That fixes the camera, starts the engine and plays the scene
 * container's landing animation. While the animation plays, Update pins the character to
 * WillyStartPoint. Once it stops, the sequence ends, the ship's body is made kinematic, the camera
 * is restored and the first dialog is scheduled. Animation events drive the mist, the sounds and
 * the character's jump, and the remaining events steer the tutorial dialogs.
 */
using UnityEngine;

public class Map_01 : SceneControl
{
	private enum eSequenceID
	{
		NONE = 0,
		LANDING_SEQUENCE
	};

	eSequenceID currentSequence;
	public SpaceshipControl shipControl;

	/// <summary>
	/// Start fills these three fields from the scene. SceneContainer and WillyStartPoint must both
	/// exist, or those lookups fail.
	/// </summary>
	Animation sceneAnimation;
	Transform willyStartPoint;
	/// <summary>
	/// Only x and y are overwritten each frame, so the character keeps the z it had at Start.
	/// </summary>
	Vector3 willyPos;

	public ParticleSystem landingMist;

	public AudioClip soundWillyJump;

	//-------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		sceneAnimation = FindObjectOfType<SceneContainer>().GetComponent<Animation>();
		willyStartPoint = GameObject.Find( "WillyStartPoint" ).transform;
		willyPos = character.transform.position;
	}
	//-----------------------------------------
	protected override void Update()
	{
		base.Update();

		if( currentSequence == eSequenceID.LANDING_SEQUENCE )
		{
			// The end of the landing is detected by the animation no longer playing.
			// EndCurrentSequence resets currentSequence, so the else branch runs on one frame
			// only.
			if( sceneAnimation.isPlaying )
			{
				willyPos.x = willyStartPoint.position.x;
				willyPos.y = willyStartPoint.position.y;
				character.transform.position = willyPos;
			}
			else
			{
				EndCurrentSequence();

				shipControl.GetComponent<Rigidbody2D>().isKinematic = true;
				GameCameraControl.instance.SetCameraTunerValues( new Vector2( 0f, 1.6f ), 1f );
				GameCameraControl.instance.ResetCameraValues();
				GameCameraControl.instance.SetFixedMode( false );

				// A short delay before 01_Start. The call is by string name through Invoke.
				Invoke( "StartFirstDialogDelayed", 0.05f );
			}
		}
	}
	//--------------------------------------------
	public override void StartScene()
	{
		base.StartScene();

		// The discovered flag separates the first landing from later visits. On later visits the
		// ship is removed once the Gladys quest is done.
		if( !GameState.instance.currentMapProps.discovered )
		{
			StartSequence( "LANDING_SEQUENCE" );
		}
		else
		{
			if( QuestsManager.instance.IsQuestCompleted( QuestsManager.eQuestID.MAP07_DESTROY_GLADYS ) )
				GameObject.Destroy( shipControl.gameObject );
		}
	}
	public override void StartSequence( string sequenceTag )
	{
		if( isSequenceActive )
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence( true );

		if( sequenceTag == "LANDING_SEQUENCE" )
		{
			currentSequence = eSequenceID.LANDING_SEQUENCE;

			GameCameraControl.instance.SetFixedMode( true, 6.6f, 12f );
			shipControl.StartEngine();
			sceneAnimation.Play( "Map_01-ShipLanding" );
		}
	}
	void EndCurrentSequence()
	{
		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
		GameState.instance.levelManager.SetLevelInSequence( false );
	}
	void StartFirstDialogDelayed()
	{
		GameState.instance.dialogsManager.startDialog( "01_Start" );
	}
	//----------------------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "SHIP_CLOSE_TO_GROUND":
				landingMist.Play();
				break;

			case "SHIP_LANDING_SYSTEM":
				shipControl.PlaySound( "LANDING_SYSTEM" );
				break;

			case "SHIP_LANDED":
				shipControl.StopEngine();
				landingMist.Stop();
				// The character jumps right as soon as the ship reports it has landed.
				character.SendAIAction( Character.eActionType.JUMPING, Global.eDirection.RIGHT );
				break;

			case "SHIP_OPEN_DOOR":
				shipControl.PlaySound( "OPEN_DOOR" );
				break;

			case "WILLY_JUMP":
				SoundManager.instance.PlaySoundAtPosition( soundWillyJump, character.transform.position, -1, 0.3f, 1.0f );
				break;

			case "WILLY_ON_GROUND":
				character.SendAIAction( Character.eActionType.STANDING );
				break;

			case "QUEST_ITEM_COLLECTED":
				// The first collected item and later ones get different dialogs, depending on
				// whether the TRASH_ITEM objective is already complete.
				if( QuestsManager.instance.IsQuestObjectiveCompleted( QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "TRASH_ITEM" ) )
					GameState.instance.dialogsManager.startDialog( "05_Recogido_Item_2" );
				else
					GameState.instance.dialogsManager.startDialog( "05_Recogido_Item_1" );
				break;
			case "CLOSED_MAP_TRANSIT":
				CheckPendingTutorialActions();
				break;
			default:
				// Any tag not handled here goes to the base handler with the default object name.
				base.OnSceneEvent( eventTag );
				break;
		}
	}
	//-------------------------
	public override void OnQuestCompleted( QuestsManager.eQuestID questID )
	{
		if( questID == QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL )
		{
			// Opens the first MapTransitPoint found in the scene.
			FindObjectOfType<MapTransitPoint>().SetTransitState( Global.eItemState.OPEN );
		}
		else
			base.OnQuestCompleted( questID );
	}
	public override void OnDialogFinished()
	{
		if( currentDialog.name == "01_Start" )
			GameCameraControl.instance.ResetCameraValues();

		base.OnDialogFinished();
	}
	/// <summary>
	/// Only the first unfinished tutorial objective gets a dialog, checked in the order trash,
	/// weapon, save. For example, with trash done and the weapon not yet equipped, only
	/// 07_Tutorial_Weapon starts. With all three done, nothing starts.
	/// </summary>
	void CheckPendingTutorialActions()
	{
		if( !QuestsManager.instance.IsQuestObjectiveCompleted( QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "TRASH_ITEM" ) )
		{
			GameState.instance.dialogsManager.startDialog( "08_Tutorial_Items" );
		}
		else if( !QuestsManager.instance.IsQuestObjectiveCompleted( QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "EQUIP_WEAPON" ) )
		{
			GameState.instance.dialogsManager.startDialog( "07_Tutorial_Weapon" );
		}
		else if( !QuestsManager.instance.IsQuestObjectiveCompleted( QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "GAME_SAVED" ) )
		{
			GameState.instance.dialogsManager.startDialog( "09_Tutorial_Savegame" );
		}
	}
}
