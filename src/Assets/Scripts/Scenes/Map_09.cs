using UnityEngine;

/// <summary>
/// Control escena 09: el lago (vigía de la zona de agua y guardián del Scuba-Go).
/// </summary>
public class Map_09 : SceneControl
{
	// Componentes del inspector
	public Door scubaGoDoor;


	// ---Funciones---
	public override void StartScene()
	{
		base.StartScene();

		SetupKeepers();
	}


	// Al completarse un evento
	/////////////////////////////
	public override void OnEventCompleted(QuestsManager.eEventID eventID)
	{
		base.OnEventCompleted(eventID);

		// El guardián abre la sala del Scuba-Go
		if (eventID == QuestsManager.eEventID.MAP09_OPEN_SCUBAGO_DOOR)
			scubaGoDoor.SendMessage("OnActivatorEvent", Global.eItemState.OPEN);

		SetupKeepers();
	}


	// Al completarse quest
	/////////////////////////////
	public override void OnQuestCompleted(QuestsManager.eQuestID questID)
	{
		// Con el Scuba-Go recogido, los vigías cambian de consejo
		if (questID == QuestsManager.eQuestID.MAP09_GET_SCUBAGO)
			SetupKeepers();
		else
			base.OnQuestCompleted(questID);
	}


	// Cuando acabamos un diálogo
	/////////////////////////////
	public override void OnDialogFinished()
	{
		// Guardamos el nombre de la conversación
		string dialogName = currentDialog.XMLConversation.name;

		// Lo que hace el comportamiento base
		base.OnDialogFinished();

		// El vigía del lago pide el Scuba-Go
		if (dialogName == "map009_WaterZoneKeeper_ReqScubaGo")
			QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED);

		// Con el Scuba-Go pedido, su guardián abre la puerta
		else if (dialogName == "map009_ScubaGoKeeper_Closed" && QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED))
			QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP09_OPEN_SCUBAGO_DOOR);
	}


	// Actualiza los vigías según las misiones
	void SetupKeepers()
	{
		GameObject.Find("NPC_WaterZoneKeeper").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
		GameObject.Find("NPC_ScubaGoKeeper").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}
}
