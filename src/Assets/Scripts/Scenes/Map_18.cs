using UnityEngine;

/// <summary>
/// Control escena 18: Artefacto del cielo y último Huebot.
/// </summary>
public class Map_18 : SceneControl
{
	// ---Variables---
	// Enums
	enum eSequenceID
	{
		NONE = 0,
		HUEBOT_FIGHT_START
	};
	
	// Variables internas
	eSequenceID currentSequence = eSequenceID.NONE;

	// ---Funciones---
	

	// Reimplementa secuencias
	////////////////////////////////
	
	public override void StartSequence(string sequenceTag)
	{
		// Comprobación previa
		if (isSequenceActive) return;
		
		// Activamos estado secuencia
		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);
		
		// Elegimos tipo secuencia
		switch(sequenceTag) {	
			
		// Inicio pelea Huebot
		case "HUEBOT_FIGHT_START":
		{
				// Guardamos secuencia
				currentSequence = eSequenceID.HUEBOT_FIGHT_START;
				
				// Enviamos la cámara a la posición definida
				GameCameraControl.instance.GoToPosition(117.2f, 3f, 3);
	
				// Música 2ª parte boss.
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f);
		}
			break;
		}
	}
		
	
	void EndCurrentSequence()
	{
		// Sistema
		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
		GameState.instance.levelManager.SetLevelInSequence(false);
	}
	
	
	// Recibimos eventos de escena
	/// <param name="objectName">Es un parámetro opcional. Sirve para identificar el objeto que manda el evento por si hay varios objetos del mismo tipo en escena.</param>
	//////////////////////////////////////////////////////
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		switch(eventTag) {

		// Boss Huebot
		case "HUEBOT_DEFEATED":
			
				// Quitamos música
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);
				
				// Aflojamos cámara y volvemos a libre
				FreeCameraDelayed(1f);
			break;
			
		// Arrancar diálogo KeyAdvisor
		//-----------------------------
		case "START_KEYADVISOR_DIALOG":
			{
				StartKeyAdvisorDialog();
			}
			break;

		// Sistema
		//----------
		case "CAMERA_AT_POSITION":
			
			// Only the Huebot fight reacts to camera arrival. The sequence ends once the boss is
			// told to attack.
			switch (currentSequence)
			{
				// Huebot aleja las 3 esferas rotacionales y ataca.
				case eSequenceID.HUEBOT_FIGHT_START:
				{
					// Huebot empieza a atacar
					HueBot huebot = Object.FindObjectOfType(typeof(HueBot)) as HueBot;
					// Takes the first active HueBot found. With none in the scene this throws.
					huebot.SendMessage("OnActivatorEvent", Global.eItemState.NONE);
					
					// Terminamos secuencia
					EndCurrentSequence();
				}
				break;
			}
			break;
			
			
		// Secuencias
		case "END_SEQUENCE":
		{
				EndCurrentSequence();
				
			    FreeCamera();
		}
			break;
			
			
		// Copia de SceneControl
		default:
		{
				base.OnSceneEvent(eventTag);
		}
			break;
		}
	}
	
	
	// Cuando acabamos un diálogo
	/////////////////////////////
	public override void OnDialogFinished()
	{
		// Guardamos el nombre de la conversación
		string debugName = currentDialog.XMLConversation.name;
		
		// Lo que hace el comportamiento base
		base.OnDialogFinished();
		
		// Los diálogos del KeyAdvisor
		// ------------------------------
		// Parar temporalmente su comportamiento natural
		// Desactivamos temporalmente su comportamiento IDLE		
		if (debugName == "map018_02_KeyAdvisor_1") {
			
			// Le quitamos el comportamiento IDLE activo, para que ponga idle_alert
			AINode.AIActionData keyAdvASD = new AINode.AIActionData(AINode.eActionType.END_AI, Global.eDirection.NONE, Npc.eNPCBehaviour.IDLE_WALK, 0, "");
			// The dialog name is saved before base.OnDialogFinished runs. After the first
			// KeyAdvisor dialog, END_AI ends the IDLE_WALK behaviour set in StartKeyAdvisorDialog.
			GameObject.Find("NPC_KeyAdvisor").GetComponent<NPC_KeyAdvisor>().SetCurrentAIAction(keyAdvASD);		
		}
	}


	// Lanzar diálogo KeyAdvisor
	void StartKeyAdvisorDialog () {

		// Le plantamos un comportamiento IDLE
		AINode.AIActionData keyAdvASD = new AINode.AIActionData(AINode.eActionType.STAND, Global.eDirection.RIGHT, Npc.eNPCBehaviour.IDLE_WALK, 0, "");
		// The NPC is first made to stand facing right, then the dialog opens 0.05 s later.
		GameObject.Find("NPC_KeyAdvisor").GetComponent<NPC_KeyAdvisor>().SetCurrentAIAction(keyAdvASD);

		// Invocamos al diálogo.
		Invoke("StartKeyAdvisorDialogDelayed", 0.05f);
	}


	// Lanzar diálogo KeyAdvisor delayed
	void StartKeyAdvisorDialogDelayed () {
		// Reached only by name through Invoke. Renaming it breaks the call with no compile error.
		GameState.instance.dialogsManager.startDialog ("01_KeyAdvisor_part1");
	}
}
