/*
 * Drives the gravonite rescue and the huebot fight. START_GRAVONITES_RESCUE_QUEST moves the camera
 * and silences the music, and the camera's arrival enables Manuel's rescue node.
 * HUEBOT_FIGHT_START moves the camera and starts boss music, and the camera's arrival activates
 * the huebot and ends the sequence. Completing the rescue quest starts GRAVONITES_FREE, which
 * fixes the camera while Update turns the character toward the big gravonite. Three
 * FREE_GRAVONITES_COUNT events then swap the locked group for the free group and release
 * everything. On a revisit after the rescue, Start removes both groups.
 */
using UnityEngine;

public class Map_06 : SceneControl
{
	private enum eSequenceID
	{
		NONE = 0,
		START_GRAVONITES_RESCUE_QUEST,
		GRAVONITES_FREE,
		HUEBOT_FIGHT_START
	};

	eSequenceID currentSequence;
	/// <summary>
	/// Counts freed gravonites. The third event, and any after it, runs the release.
	/// </summary>
	int freeGravonitesCount;

	public AINode manuelRescueStart_AINode;

	public Lever dungeonDoorLever;
	public Transform gravoniteBigTrf;

	public GameObject lockedGroup;
	public GameObject freeGroup;

	//-------------------------------
	protected override void Start()
	{
		base.Start();

		if( QuestsManager.instance.IsQuestCompleted( QuestsManager.eQuestID.MAP06_RESCUE_GRAVONITES ) )
		{
			GameObject.Destroy( lockedGroup );
			GameObject.Destroy( freeGroup );
		}
	}
	//-----------------------------------------
	protected override void Update()
	{
		base.Update();

		if( currentSequence == eSequenceID.GRAVONITES_FREE )
		{
			// For example, with the character at x = 50 and the big gravonite at x = 55, the
			// character faces right.
			if( character.transform.position.x < gravoniteBigTrf.position.x )
				character.SendAIAction( Character.eActionType.STANDING, Global.eDirection.RIGHT );
			else
				character.SendAIAction( Character.eActionType.STANDING, Global.eDirection.LEFT );
		}
	}
	//-------------------------------------
	public override void StartSequence( string sequenceTag )
	{
		if( isSequenceActive )
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence( true );

		switch( sequenceTag )
		{
			case "START_GRAVONITES_RESCUE_QUEST":
				currentSequence = eSequenceID.START_GRAVONITES_RESCUE_QUEST;
				GameCameraControl.instance.GoToPosition( 44.2f, 12.8f, 0.5f );
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.SILENCE );
				break;
			case "HUEBOT_FIGHT_START":
				currentSequence = eSequenceID.HUEBOT_FIGHT_START;
				GameCameraControl.instance.GoToPosition( 81f, 12.6f, 3f );
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.ANGRY_BOSS_FIGHT );
				break;
			case "GRAVONITES_FREE":
				currentSequence = eSequenceID.GRAVONITES_FREE;
				GameCameraControl.instance.SetFixedMode( true );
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
			case "OPEN_GRAVONITES_RESCUE_DUNGEON":
				dungeonDoorLever.SwitchOnLever();
				break;
			case "FREE_GRAVONITES_COUNT":
				freeGravonitesCount++;
				if( freeGravonitesCount >= 3 )
				{
					// The locked group is destroyed and the free group shown. The sequence is then
					// ended before the camera is released.
					GameObject.Destroy( lockedGroup );
					freeGroup.SetActive( true );
					EndCurrentSequence();
					FreeCamera();
				}
				break;
			case "HUEBOT_DEFEATED":
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.SILENCE );
				FreeCameraDelayed( 1 );
				break;
			case "CAMERA_AT_POSITION":
				// What a camera arrival means depends on the running sequence. During
				// GRAVONITES_FREE or with no sequence running, it does nothing.
				switch( currentSequence )
				{
					case eSequenceID.START_GRAVONITES_RESCUE_QUEST:
						manuelRescueStart_AINode.SetEnabled( true );
						break;
					case eSequenceID.HUEBOT_FIGHT_START:
						// Sends the activator event to the first HueBot found in the scene.
						FindObjectOfType<HueBot>().SendMessage( "OnActivatorEvent", Global.eItemState.NONE );
						EndCurrentSequence();
						break;
				}
				break;
			case "CLOSED_MAP_TRANSIT":
				GameState.instance.dialogsManager.createDialog( "Global_Dialogs/global_RecycleAllItems" );
				break;
			case "END_SEQUENCE":
				EndCurrentSequence();
				FreeCamera();
				break;
			case "QUEST_ITEM_COLLECTED":
				break;
			case "QUEST_ITEM_DESTROYED":
				break;
			default:
				base.OnSceneEvent( eventTag );
				break;
		}
	}
	//-------------------------
	public override void OnQuestCompleted( QuestsManager.eQuestID questID )
	{
		// The rescue quest starting GRAVONITES_FREE is subject to the guard in StartSequence, so
		// it has no effect while another sequence is active.
		if( questID == QuestsManager.eQuestID.MAP06_RESCUE_GRAVONITES )
			StartSequence( "GRAVONITES_FREE" );
		else
			base.OnQuestCompleted( questID );
	}
}
