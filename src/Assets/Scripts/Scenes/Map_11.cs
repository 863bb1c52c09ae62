using UnityEngine;

/// <summary>
/// Control escena 11: el niño que pide rescatar a sus amigos enjaulados.
/// </summary>
public class Map_11 : SceneControl
{
	// ---Funciones---
	public override void StartScene()
	{
		base.StartScene();

		SetupRescueChild();
	}


	// Al completarse quest
	/////////////////////////////
	public override void OnQuestCompleted(QuestsManager.eQuestID questID)
	{
		// Rescatados los gravonitas, el niño da las gracias
		if (questID == QuestsManager.eQuestID.MAP11_RESCUE_GRAVONITES)
			SetupRescueChild();
		else
			base.OnQuestCompleted(questID);
	}


	// Actualiza el niño según la misión
	void SetupRescueChild()
	{
		GameObject.Find("NPC_RescueChild").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}
}
