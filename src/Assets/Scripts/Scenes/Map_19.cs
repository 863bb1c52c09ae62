using UnityEngine;

/// <summary>
/// Control escena 19: Sky Temple
/// </summary>
public class Map_19 : SceneControl
{
	public Lever keyHole;

	// ---Funciones---
	// Nos interesa comprobar el estado de las Keys
	public override void StartScene()
	{
		base.StartScene();

		// Evento completado
		if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP18_GET_SKYTEMPLE_KEY)) {
			// The keyhole follows the key event recorded in map 18, re-checked on every scene
			// start.
			keyHole.SetLeverEnabled(true);
		}
		else {
			keyHole.SetLeverEnabled(false);
		}

		SetupBigDoorKeeper ();
	}
	
	void SetupBigDoorKeeper() {
		GameObject.Find("NPC_BigDoor_Keeper").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}
}
