using UnityEngine;

/// <summary>
/// Control escena 16: Templazo.
/// </summary>
public class Map_16 : SceneControl
{
	// ---Variables---
	// Enums
	enum eSequenceID
	{
		NONE = 0,
		SCOLOPENDRA_FIGHT_START,
		GET_THE_BROOM,
	};
	
	// Variables internas
	eSequenceID currentSequence = eSequenceID.NONE;


	// Componentes del inspector: Referencias
	public GameObject scolopendraContainer;
	public Scolopendra scolopendraScript;
	public SideDoor templeLeftDoor;
	
	// Componentes del inspector: Parámetros
	public Key keyItem;
	public Lever swordChamberKeyHole;

	
	// ---Funciones---
	protected override void Start()
	{
		base.Start();

		// Ocultamos secuencia decoración inicial templo.
		if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP16_DEFEAT_SCOLOPENDRA)) {
			// The boss is already defeated in this save, so its container is hidden and the fight
			// cannot start again.
			scolopendraContainer.SetActive(false);
		}
	}
	

	// Reimplementa cambios
	public override void StartScene()
	{
		base.StartScene();

		// Actualizamos estado de la zona de la puerta de la cámara secreta.
		if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP16_GET_SCOLOPENDRA_KEY)) {
			// Re-evaluated on every scene start, so the keyhole follows whether the key event is
			// recorded.
			swordChamberKeyHole.SetLeverEnabled(true);
		}
		else {
			swordChamberKeyHole.SetLeverEnabled(false);
		}
		
		
		// Mayordomos del templazo
		//-------------------------------------------------
		SetupLegendaryTempleKeepers();
	}
	
	
		
	// Reimplementa comportamientos
	//////////////////////////////////
	
	public override void StartSequence(string sequenceTag)
	{
		// Comprobación previa
		if (isSequenceActive) return;
		
		// Activamos estado secuencia
		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);
		
		// Elegimos tipo secuencia
		switch(sequenceTag) {	
		// The camera target is y 60.7 + 2 = 62.7. Arrival there wakes the boss through
		// CAMERA_AT_POSITION.
		case "SCOLOPENDRA_FIGHT_START":
		{
			// Guardamos secuencia
			currentSequence = eSequenceID.SCOLOPENDRA_FIGHT_START;
				
			// Enviamos la cámara a la posición definida
			GameCameraControl.instance.GoToPosition(91.4f, 60.7f + 2f, 3);
				
			// Música 2ª parte boss.
			SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f);
		}
		break;
			
		// Obtención de la escoba legendaria
		case "GET_THE_BROOM":
		{
			// Guardamos secuencia
			currentSequence = eSequenceID.GET_THE_BROOM;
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

	
	//---------------------
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		// SCOLOPENDRA_AWAKEN ends the fight sequence but leaves the camera locked. KEY_COLLECTED
		// frees it 1 s later.
		switch(eventTag) {
		
		// Mapa 16
		//-----------
		case "SCOLOPENDRA_AWAKEN":
			
				// Empieza el bicho a atacar, para la secuencia y quitamos cámara quieta
				EndCurrentSequence();
			break;
			
		case "SCOLOPENDRA_DYING":
			
				// Eliminamos todo lo posible
				ClearBossScreen();
				
				// Quitamos música
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);
			break;

		// Also enables the keyhole and opens the door at once, without waiting for the next
		// StartScene.
		case "KEY_COLLECTED":
			
				// Liberamos la cámara
				FreeCameraDelayed(1f);

				// Mayordomos del templazo
				//-------------------------------
				SetupLegendaryTempleKeepers();				

				// Puerta cámara secreta, se actualiza.
				swordChamberKeyHole.SetLeverEnabled(true);
			
				// Puerta cámara secreta se abre sóla.
				templeLeftDoor.SendMessage("Open", SendMessageOptions.DontRequireReceiver);
			break;
			
		// Starts the broom sequence. It stays open until Dlg_BackToVillage finishes, checked in
		// OnDialogFinished before the base handler runs.
		case "GET_THE_BROOM":
			
				// Arrancamos la secuencia que pide la escobar al monje como condición
				StartSequence("GET_THE_BROOM");
			break;
			
		// Dar tiempo a que se acaben las líneas de diálogo del cofre.
		case "START_THE_BROOM_DIALOG":
			
				// Invocamos al diálogo.
				Invoke("LaunchTheBroomCollectedDialog", 0.5f);
			break;
			
		// Sistema
		//-------------
		case "CAMERA_AT_POSITION":
			
			if (currentSequence == eSequenceID.SCOLOPENDRA_FIGHT_START)
			{
					// Gooo! Empieza el Boss a meterte caña.
					scolopendraScript.SendMessage("OnActivatorEvent", SendMessageOptions.DontRequireReceiver);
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
			// Mapa 16
			//------------		
			// Dar key para los diálogos de conversación con scolopendra y lanzar quest del templazo.
			case QuestsManager.eQuestID.MAP16_DEFEAT_SCOLOPENDRA:
				keyItem.StartSpawning();
				break;
				
			// Obtener escoba legendaria
			case QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON:

				// Situa monjes templazo
				SetupLegendaryTempleKeepers();
			
				// Si llega aquí significa que antes nos dio la escoba del templazo... Reward!
				AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.RAMBO, 10);
				AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.SWEEP_THEM_ALL, 0);
				break;
		
			// Otras
			//------------
			default:
				base.OnQuestCompleted(questID);
				break;
        }
    }


    
	// Cuando acabamos un diálogo
	/////////////////////////////
    public override void OnDialogFinished()
    {
		// Entre estos diálogos soltamos al player, se acaban las lecturas del cofre y de vuelta al pueblo!
		if (currentDialog.name == "Dlg_BackToVillage") {
			// Acaba secuencia  
			EndCurrentSequence ();
		}		

		// Lo que hace el comportamiento base
		base.OnDialogFinished();		
    }


	// Elimina en escena balas y squids desparramados por la secuencia de Scolopendra
	void ClearBossScreen()
	{
		// Disparos
		BaseShot[] shots = FindObjectsOfType(typeof(BaseShot)) as BaseShot[];
		// Removes every active shot and boss bubble. Inactive ones are not returned by
		// FindObjectsOfType.
		foreach(BaseShot b in shots) {
			Object.Destroy(b.gameObject);
		}		
		
		// Burbujas
		Scolopendra_bubble[] bubbles = FindObjectsOfType(typeof(Scolopendra_bubble)) as Scolopendra_bubble[];
		foreach(Scolopendra_bubble s in bubbles)
		{
			Object.Destroy(s.gameObject);
		}
	}
	
	/// <summary>
	/// Both keeper NPCs must be in the scene. GameObject.Find returns null otherwise and the call
	/// throws.
	/// </summary>
	void SetupLegendaryTempleKeepers () {
		GameObject.Find("NPC_LTKeeper_1").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
		GameObject.Find("NPC_LTKeeper_2").SendMessage("SetupByQuestState", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Reached only by name through Invoke, 0.5 s after START_THE_BROOM_DIALOG so the chest lines
	/// can finish. Renaming it breaks the call with no compile error.
	/// </summary>
	void LaunchTheBroomCollectedDialog () {
		GameState.instance.dialogsManager.startDialog ("Dlg_BackToVillage"); 
	}
}
