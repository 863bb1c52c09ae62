/*
 * Start opens the teleport once the teleport room has been found and removes the power-up dialog
 * object after the Gladys quest. A closed transit opens the global recycle dialog.
 */
using UnityEngine;

public class Map_02 : SceneControl
{
	public Teleport teleport;

	public GameObject dialogPowerUp;

	//-------------------------
	protected override void Start()
	{
		base.Start();

		if( QuestsManager.instance.IsEventCompleted( QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM ) )
			teleport.SetTransitState( Global.eItemState.OPEN );

		if( QuestsManager.instance.IsQuestCompleted( QuestsManager.eQuestID.MAP07_DESTROY_GLADYS ) )
			GameObject.Destroy( dialogPowerUp );
	}
	//------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "CLOSED_MAP_TRANSIT":
				GameState.instance.dialogsManager.createDialog( "Global_Dialogs/global_RecycleAllItems" );
				break;
			// These tags are handled on purpose as no-ops so they never reach the base handler.
			case "QUEST_ITEM_COLLECTED":
				break;
			case "QUEST_ITEM_DESTROYED":
				break;
			case "CAMERA_AT_POSITION":
				break;
			case "END_SEQUENCE":
				break;
			default:
				base.OnSceneEvent( eventTag );
				break;
		}
	}
	//-------------------------
	public override void OnQuestCompleted( QuestsManager.eQuestID questID )
	{
		base.OnQuestCompleted( questID );
	}
}
