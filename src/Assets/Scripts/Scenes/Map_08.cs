using UnityEngine;

/// <summary>
/// Control escena 08: el pueblo gravonita (taller de Manuel, tienda, sala de teletransporte, mina y zona del templo).
/// </summary>
public class Map_08 : SceneControl
{
	// Componentes del inspector
	public Door teleportRoomDoor;
	public Door mineDoor;

	// Los vecinos (y la marca del radar) que cambian según las misiones
	static readonly string[] questObjects = {
		"NPC_Manuel", "NPC_ShopOwner", "NPC_WeaponsAdvisor", "NPC_IdolsAdvisor", "NPC_MineZoneKeeper",
		"NPC_TPDoorKeeper", "NPC_TempleZoneKeeper", "QuestAdvisorMark"
	};


	// ---Funciones---
	public override void StartScene()
	{
		base.StartScene();

		SetupByQuestState();
	}


	// Al completarse un evento
	/////////////////////////////
	public override void OnEventCompleted(QuestsManager.eEventID eventID)
	{
		base.OnEventCompleted(eventID);

		switch (eventID)
		{
			// El vigía abre la sala de teletransporte
			case QuestsManager.eEventID.MAP08_OPEN_TELEPORT_ROOM:
				teleportRoomDoor.SendMessage("OnActivatorEvent", Global.eItemState.OPEN);
				break;

			// El vigía de la mina abre su puerta
			case QuestsManager.eEventID.MAP08_MINE_DOOR_OPEN:
				mineDoor.SendMessage("OnActivatorEvent", Global.eItemState.OPEN);
				break;
		}

		SetupByQuestState();
	}


	// Al completarse quest
	/////////////////////////////
	public override void OnQuestCompleted(QuestsManager.eQuestID questID)
	{
		base.OnQuestCompleted(questID);

		SetupByQuestState();
	}


	// Cuando acabamos un diálogo
	/////////////////////////////
	public override void OnDialogFinished()
	{
		// Guardamos el nombre de la conversación
		string dialogName = currentDialog.XMLConversation.name;

		// Lo que hace el comportamiento base
		base.OnDialogFinished();

		// Con las piezas de Gladys entregadas, Manuel pide el arma legendaria
		if (dialogName == "map008_Manuel_GladysParts" && QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.COLLECT_SHIP))
			QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_LEGENDARY_WP_REQUESTED);

		// Los vigías abren sus puertas al terminar de hablar
		else if (dialogName == "map008_TPDoorKeeper_OpenDoor")
			QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_OPEN_TELEPORT_ROOM);

		else if (dialogName == "map008_MineZoneKeeper_OpenRequest")
			QuestsManager.instance.NotifyEvent(QuestsManager.eEventID.MAP08_MINE_DOOR_OPEN);

		// Las armas conseguidas en la tienda cambian el consejo del armero
		SetupByQuestState();
	}


	// Actualiza los vecinos según las misiones
	void SetupByQuestState()
	{
		foreach (string objName in questObjects)
			GameObject.Find(objName).SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}
}
