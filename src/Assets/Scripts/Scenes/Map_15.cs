using UnityEngine;

/// <summary>
/// Control escena 15: Flora gravonita y Huebot.
/// </summary>
public class Map_15 : SceneControl
{
	// ---Variables---
	// Enums
	enum eSequenceID
	{
		NONE = 0,
		HUEBOT_FIGHT_START,
		GRAVONITES_FREE

	};
	
	// Variables internas
	eSequenceID currentSequence = eSequenceID.NONE;

	
	// Componentes del inspector
	public Transform gravoniteBigTrf;
	public GameObject lockedGroup;
	public GameObject freeGroup;

	
	// Variables usadas en script
	int freeGravonitesCount = 0;
	
	
	// ---Funciones---
	protected override void Start()
	{
		base.Start();
		
		// Si ya se ha completado la quest de liberar a los 3 Gravonitas, ya no tiene sentido ni que estén las jaulas-señuelo
		if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES)) {
			// With the rescue already done, both the locked and freed groups are destroyed, so
			// neither cages nor freed gravonites appear.
			Object.Destroy(lockedGroup);
			Object.Destroy(freeGroup);
		}

		// NPC_Gravonite_HelpKid must exist in the scene. GameObject.Find returns null otherwise
		// and the call throws.
		SetupHelpKid ();
	}
	
	
	/// <summary>
	/// During GRAVONITES_FREE the player is re-posed every frame to face gravoniteBigTrf. At equal
	/// x it faces left.
	/// </summary>
	protected override void Update()
	{
		base.Update();	
		
		// La secuencia de liberación hace posturitas gravoníticas mirando hacia el que las ha rescatado, en este caso el player.
		if (currentSequence == eSequenceID.GRAVONITES_FREE)
		{
			// El player está a la izquierda del vegetal enanito.
			if (character.transform.position.x < gravoniteBigTrf.position.x) {

				// Situamos idle mirando
				character.SendAIAction(Character.eActionType.STANDING, Global.eDirection.RIGHT);
			}
			
			// El player está a la derecha del vegetal.
			else {
				
				// Situamos idle mirando
				character.SendAIAction(Character.eActionType.STANDING, Global.eDirection.LEFT);
			}
		}
	}	
	
	
	// Reimplementamos secuencias
	////////////////////////////////
	
	public override void StartSequence(string sequenceTag)
	{
		// Comprobación previa
		if (isSequenceActive) return;
		
		// Activamos estado secuencia
		isSequenceActive = true;
		// Completing the rescue quest starts GRAVONITES_FREE. If another sequence is active at
		// that moment, the request is dropped.
		GameState.instance.levelManager.SetLevelInSequence(true);

		// Elegimos tipo secuencia
		switch(sequenceTag) {	
			
		// Inicio pelea Huebot
		case "HUEBOT_FIGHT_START":
		{
				// Guardamos secuencia
				currentSequence = eSequenceID.HUEBOT_FIGHT_START;
				
				// Enviamos la cámara a la posición definida
				GameCameraControl.instance.GoToPosition(97.5f, 3f, 3);
	
				// Música 2ª parte boss.
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f);
		}
			break;
			
		// Inicio Gravoritas
		case "GRAVONITES_FREE":
		{
				// Guardamos secuencia
				currentSequence = eSequenceID.GRAVONITES_FREE;
		
				// Cámara fija (porque no tenemos txipiatas)
				GameCameraControl.instance.SetFixedMode(true, 0f, 0f);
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
		
		// Gravonita liberado
		//-----------------------
		case "FREE_GRAVONITES_COUNT":
		{
				// Contamos gravonitas liberados.
				freeGravonitesCount++;
				
					// Eliminamos grupo bloqueados. Esto inclué bicharracos y celda.
					if (freeGravonitesCount >= 3)
					{
						// Reached on the third FREE_GRAVONITES_COUNT event. The counter is not
						// saved and starts at 0 each time the scene loads. This also releases the
						// fixed camera set when GRAVONITES_FREE started.
						Object.Destroy(lockedGroup);
						
						//  Activamos grupo liberados
						freeGroup.SetActive(true);

						// Actualiza el vigía de ayuda.
						SetupHelpKid ();
						
						// Terminamos secuencia
						EndCurrentSequence();
						
						// Quitamos lock de cámara
					    FreeCamera();
					}
		}
		break;
		
		// Boss Huebot
		//--------------
		case "HUEBOT_DEFEATED":

				// Quitamos música
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);

				// Aflojamos cámara y volvemos a libre
				FreeCameraDelayed(1f);

			break;

		
		// Sistema
		//----------
		case "CAMERA_AT_POSITION":
			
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


	// Al completarse quest
    /////////////////////////////
    public override void OnQuestCompleted(QuestsManager.eQuestID questID)
    {
        switch(questID)
        {
			// Mapa 15
			//------------
			// Rescatar gravonitas como primera quest del mapa
			case QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES:

				// Arrancamos secuencia de liberación de gravonitas
				StartSequence("GRAVONITES_FREE");

				break;


			// Otras
			//------------
			default:
				base.OnQuestCompleted(questID);
				break;
        }
    }


	// Actualiza el vigía de ayuda.
	void SetupHelpKid () {		
		// Called again after the release so the help NPC reconfigures itself from the current
		// quest state.
		GameObject.Find("NPC_Gravonite_HelpKid").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}
}
