/*
 * Handles only map transit: a closed transit opens the global recycle dialog, the two quest item
 * tags are swallowed and everything else goes to the base handler.
 */
using UnityEngine;

public class Map_04 : SceneControl
{
	//------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "QUEST_ITEM_COLLECTED":
				break;
			case "QUEST_ITEM_DESTROYED":
				break;
			case "CLOSED_MAP_TRANSIT":
				GameState.instance.dialogsManager.createDialog( "Global_Dialogs/global_RecycleAllItems" );
				break;
			default:
				base.OnSceneEvent( eventTag );
				break;
		}
	}
}
