/*
 * Handles the huebot boss fight and the astromonkey rescue. START_HUEBOT_FIGHT moves the camera,
 * and the camera's arrival ends the sequence, activates the huebot and starts boss music.
 * Completing the astromonkey quest starts FREE_ASTROMONKEY. During it Update turns the character
 * toward the monkey until END_FREE_MONKEY ends the sequence and starts a dialog.
 */
using UnityEngine;

public class Map_03 : SceneControl
{
	private enum eSequenceID
	{
		NONE = 0,
		HUEBOT_FIGHT_START,
		FREE_ASTROMONKEY
	};

	eSequenceID currentSequence;

	public Astromonkey astromonkey;
	public GameObject huebot;

	protected override void Update()
	{
		base.Update();

		if( currentSequence == eSequenceID.FREE_ASTROMONKEY )
		{
			// Runs every frame of the rescue. For example, with the character at x = 10 and the
			// monkey at x = 14, the character stands facing right.
			if( character.transform.position.x < astromonkey.transform.position.x )
				character.SendAIAction( Character.eActionType.STANDING, Global.eDirection.RIGHT );
			else
				character.SendAIAction( Character.eActionType.STANDING, Global.eDirection.LEFT );
		}
	}
	public override void StartSequence( string sequenceTag )
	{
		if( isSequenceActive )
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence( true );

		switch( sequenceTag )
		{
			case "START_HUEBOT_FIGHT":
				currentSequence = eSequenceID.HUEBOT_FIGHT_START;
				GameCameraControl.instance.GoToPosition( 61f, 12.6f, 2f );
				break;
			case "FREE_ASTROMONKEY":
				currentSequence = eSequenceID.FREE_ASTROMONKEY;
				break;
		}
	}
	void EndCurrentSequence()
	{
		GameState.instance.levelManager.SetLevelInSequence( false );

		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
	}
	//------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "HUEBOT_DEFEATED":
				// The camera is released after a delay and the music goes silent once the boss is
				// down.
				FreeCameraDelayed( 1 );
				SoundManager.instance.PlayMusic( SoundManager.eMusicID.SILENCE );
				break;
			case "END_FREE_MONKEY":
				EndCurrentSequence();
				GameState.instance.dialogsManager.startDialog( "07_WTF" );
				break;
			case "MINE_LAUNCHER_COLLECTED":
				GameState.instance.dialogsManager.startDialog( "01_Get Mine Launcher" );
				break;
			case "QUEST_ITEM_COLLECTED":
				// Only the item named WC starts the delivery dialog. Other collected items do
				// nothing.
				if( objectName == "WC" )
					GameState.instance.dialogsManager.startDialog( "05_WC_Delivery" );
				break;
			case "CLOSED_MAP_TRANSIT":
				GameState.instance.dialogsManager.createDialog( "Global_Dialogs/global_RecycleAllItems" );
				break;
			case "CAMERA_AT_POSITION":
				// A camera arrival matters only during the fight start. Arrivals at any other time
				// are ignored.
				if( currentSequence == eSequenceID.HUEBOT_FIGHT_START )
				{
					EndCurrentSequence();
					// DontRequireReceiver means a huebot with no OnActivatorEvent handler raises
					// no error.
					huebot.SendMessage( "OnActivatorEvent", Global.eItemState.ACTIVATED, SendMessageOptions.DontRequireReceiver );
					SoundManager.instance.PlayMusic( SoundManager.eMusicID.ANGRY_BOSS_FIGHT );
				}
				break;
			case "END_SEQUENCE":
				EndCurrentSequence();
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
		if( questID == QuestsManager.eQuestID.MAP03_FREE_ASTROMONKEY )
			StartSequence( "FREE_ASTROMONKEY" );
		else
			base.OnQuestCompleted( questID );
	}
}
