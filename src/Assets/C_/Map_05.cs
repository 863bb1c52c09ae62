/*
 * Runs Manuel's escape the first time the gravonites are met. Start removes the escape node group
 * and the scared NPC once GRAVONITE_FIRST_ENCOUNTER is recorded, so the escape cannot replay. It
 * also opens the teleport after the teleport room has been found. MANUEL_ESCAPE enables the
 * escape's start AI node, and END_SEQUENCE ends it and records the encounter.
 */
using UnityEngine;

public class Map_05 : SceneControl
{
	private enum eSequenceID
	{
		NONE = 0,
		MANUEL_ESCAPE
	};

	private eSequenceID currentSequence;
	public Teleport teleport;

	public AINode manuelEscapeStartAINode;

	public GameObject escapeSeqNodesObj;
	public GameObject npcManuelScared;

	//---------------------------------
	protected override void Start()
	{
		base.Start();

		if( QuestsManager.instance.IsEventCompleted( QuestsManager.eEventID.GRAVONITE_FIRST_ENCOUNTER ) )
		{
			GameObject.Destroy( escapeSeqNodesObj );
			GameObject.Destroy( npcManuelScared );
		}

		if( QuestsManager.instance.IsEventCompleted( QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM ) )
			teleport.SetTransitState( Global.eItemState.OPEN );
	}
	//-----------------------------------------------------------
	public override void StartSequence( string sequenceTag )
	{
		if( isSequenceActive )
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence( true );

		if( sequenceTag == "MANUEL_ESCAPE" )
		{
			currentSequence = eSequenceID.MANUEL_ESCAPE;
			// Enabling this node is what starts Manuel's escape.
			manuelEscapeStartAINode.SetEnabled( true );
		}
	}
	void EndCurrentSequence()
	{
		// This check has to come before currentSequence is reset below. Otherwise the encounter
		// event would never be recorded. An END_SEQUENCE with no escape running only clears the
		// flags.
		if( currentSequence == eSequenceID.MANUEL_ESCAPE )
		{
			QuestsManager.instance.NotifyEvent( QuestsManager.eEventID.GRAVONITE_FIRST_ENCOUNTER );
		}

		isSequenceActive = false;
		GameState.instance.levelManager.SetLevelInSequence( false );
		currentSequence = eSequenceID.NONE;
	}
	//---------------------------------------------
	public override void OnSceneEvent( string eventTag, string objectName = "" )
	{
		switch( eventTag )
		{
			case "CLOSED_MAP_TRANSIT":
				GameState.instance.dialogsManager.createDialog( "Global_Dialogs/global_RecycleAllItems" );
				break;
			case "END_SEQUENCE":
				EndCurrentSequence();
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
		base.OnQuestCompleted( questID );
	}
}
