using UnityEngine;

/// <summary>
/// Control escena 12: Tribu salvaje y Gear.
/// </summary>
public class Map_12 : SceneControl
{
	// ---Variables---
	// Enums
	enum eSequenceID
	{
		NONE = 0,
		WORM_FIGHT_START,
		ASTROMONKEY_FICHT_START,
		ASTROMONKEY_ESCAPE
	};

	// Variables internas
	eSequenceID currentSequence = eSequenceID.NONE;

	// Componentes del inspector: Referencias
	public ObjectActivator wormActivator;
	public ObjectActivator wormDoorWallOpener;
	public ObjectActivator wormEggsBreaker;

	public GameObject monkeyContainer;
	public GameObject monkeyShip;
	public ObjectActivator monkeyDoorsActivator;
	public WallBreaker monkeyWallBreaker;
	public GameObject monkeyTutorial;
	public ParticleSystem wallBreak_med;
	public ParticleSystem wallBreak_big;
	public AudioClip wallBreakSound;
	public GroundSpikesManager groundSpikes;
	public EnergyBlocksManager energyBlocks;
	
	// ---Funciones---
	protected override void Start()
	{
		base.Start();

		// The boss is already beaten in this save, so its whole container is hidden on load and
		// the fight cannot restart.
		if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP12_DEFEAT_ASTROMONKEY)) {
			monkeyContainer.SetActive(false);
		}
	}


	protected override void Update()
	{
		base.Update();

		// Trucos del director
		if (currentSequence == eSequenceID.ASTROMONKEY_FICHT_START) { ManageAstromonkeyStartSequence(); }
	}

	
	/// <summary>
	/// A request made while another sequence is active is dropped, not queued. This also applies to
	/// ASTROMONKEY_ESCAPE started from OnQuestCompleted.
	/// </summary>
	public override void StartSequence(string sequenceTag)
	{
		// Comprobación previa
		if (isSequenceActive) return;

		// Activamos estado secuencia
		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);

		// Elegimos tipo secuencia
		switch(sequenceTag) {	
		// Ends as soon as the camera arrives: CAMERA_AT_POSITION activates the worm objects and
		// closes the sequence.
		case "WORM_FIGHT_START":
			{
				// Guardamos secuencia
				currentSequence = eSequenceID.WORM_FIGHT_START;

				// Enviamos la cámara a la posición definida
				GameCameraControl.instance.GoToPosition(94f, 20.8f, 3);

				// Música 2ª parte boss.
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.ANGRY_BOSS_FIGHT, 1f);
			}
			break;
		
		// sequenceStep -1 keeps the wall breaks idle until the camera arrives. The sequence stays
		// open after the breaks; the next finished dialog closes it and turns on the attack
		// tutorial.
		case "ASTROMONKEY_FICHT_START":
			{
				// Guardamos secuencia
				currentSequence = eSequenceID.ASTROMONKEY_FICHT_START;		
			
				// Enviamos la cámara a la posición definida
				GameCameraControl.instance.GoToPosition(114.4f, 49.2f, 3);
				
				// Actualizamos puertas
				monkeyDoorsActivator.ActivateObjects();

				// Actualizamos pinchos suelo
				groundSpikes.SendMessage("Open");
				
				// Movimiento inicial
				sequenceStep = -1;
			}
			break;
			
		// Only records the id. The ASTROMONKEY_ESCAPED event ends it and frees the camera 1 s
		// later.
		case "ASTROMONKEY_ESCAPE":
			{
				// Guardamos secuencia
				currentSequence = eSequenceID.ASTROMONKEY_ESCAPE;		
			}
			break;
		}
	}
		
	
	/// <summary>
	/// Does not release the camera. Callers pair it with FreeCamera or FreeCameraDelayed where
	/// needed.
	/// </summary>
	void EndCurrentSequence()
	{
		// Sistema
		isSequenceActive = false;
		currentSequence = eSequenceID.NONE;
		GameState.instance.levelManager.SetLevelInSequence(false);
	}
	
		
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		switch(eventTag) {
		
		// Mundo 1
		case "WORM_DYING":
			
			// Eliminamos huevos
			DestroyWormSquids();

			// Quitamos música
			SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);
			break;
			
		case "ASTROMONKEY_DEFEATED":
			
			// Eliminamos todo
			ClearAstromonkeyScreen();
			
			// Actualizamos puertas
			monkeyDoorsActivator.ActivateObjects(Global.eItemState.OPEN);
			
			// Quitamos música
			SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);

			// Logro.
			AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.MONKEYNOID, 0);
			break;

		case "ASTROMONKEY_ESCAPED":

			// Fin secuencia	
			EndCurrentSequence();
					
			// Liberamos cámara
			FreeCameraDelayed(1f);
			break;
						
		
		// Sistema
		case "CAMERA_AT_POSITION":
			
			// Camera arrival matters only for the two fight starts. In any other sequence it is
			// ignored.
			switch (currentSequence)
			{
			// --ZONA WORM--
			case eSequenceID.WORM_FIGHT_START:
				{
					// Activamos objetos
					wormActivator.ActivateObjects();
					
					// Fin secuencia
					EndCurrentSequence();
				}
				break;

				
			// --ZONA MONO--
			case eSequenceID.ASTROMONKEY_FICHT_START:
				{
					// Iniciamos movimiento
					sequenceStep = 0;
					// A zero timer lets step 0 fire on the very next Update.
					currentStepTimer = 0f;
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


	// Al finalizar una quest
    /////////////////////////////
    public override void OnQuestCompleted(QuestsManager.eQuestID questID)
    {
        switch(questID)
        {
			// Mapa 1
			//------------
			case QuestsManager.eQuestID.MAP12_DEFEAT_WORM:

				// Quitamos secuencia
				FreeCameraDelayed(1);

				// Repetimos por si acaso
				wormDoorWallOpener.ActivateObjects();

				break;

			// Fin mapa 1: Muere el mono.
			case QuestsManager.eQuestID.MAP12_DEFEAT_ASTROMONKEY:
				
				// Ponemos secuencia salida kid
				StartSequence("ASTROMONKEY_ESCAPE");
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
		// Lo que hace el comportamiento base
		base.OnDialogFinished();

		// Comprobamos que estamos en la secuencia adecuada
		if (currentSequence == eSequenceID.ASTROMONKEY_FICHT_START)
		{	
			// Acaba secuencia
			EndCurrentSequence ();
			
			// Encendemos tutorial ataque.
			monkeyTutorial.SendMessage("OnActivatorEvent", Global.eItemState.ON, SendMessageOptions.DontRequireReceiver);
		}
    }
	
	
	// Elimina squids huevo del boss anterior
	void DestroyWormSquids()
	{
		// Activamos explosión huevos
		wormEggsBreaker.ActivateObjects();

		// Buscamos squids que sean huevos y los matamos
		EnemyJellySquid[] squids = FindObjectsOfType(typeof(EnemyJellySquid)) as EnemyJellySquid[];
		// Only squids strictly inside x 88–100, y 17–24 die. That box is centred near the worm
		// camera target (94, 20.8).
		foreach(EnemyJellySquid e in squids) {
			
			// Están en esta zona
			if (e.transform.position.x > 88 && e.transform.position.x < 100 && e.transform.position.y > 17 && e.transform.position.y < 24)
			{
				// los destruimos.
				e.AutodestroyEnemy();
			}
		}
	}



	// Secuencia que se ejecuta al principio de la batalla contra el astromono.
	////////////////////////////////////////
	
	int sequenceStep = -1;
	float currentStepTimer;
	
	/// <summary>
	/// Runs once per frame from Update. Step 0 fires at once, step 1 after 1.5 s, and step 2 after
	/// another 1.5 s (3 s total), with sound volume rising 0.45, 0.55, 1. Step 3 matches no case,
	/// so the machine then idles.
	/// </summary>
	void ManageAstromonkeyStartSequence()
	{
		// Si no estamos en secuencia salimos
		if (sequenceStep < 0) return;
		
		// Rebajamos tiempo
		if (currentStepTimer > 0f) { currentStepTimer -= Time.deltaTime; }
		
		// Actualizamos paso
		switch (sequenceStep) {
			
		// Paso 0. Rotura 1
		case 0:
			{
				// Shock efecto pantalla
				GameCameraControl.instance.Shake(0.3f);
				
				// Vibración joystick
				GameInputManager.instance.SetJoystickVibration(0.7f, 0.3f);

				// Partículas rotura grandes.
				wallBreak_med.Play();
			
				// Sonido choque roca grande.
				SoundManager.instance.PlaySound(wallBreakSound, 0.45f);
				
				// Tiempo para el siguiente paso
				currentStepTimer = 1.5f;
				// Step 0 does not wait for the timer. It runs on the first frame after the camera
				// arrives.
				sequenceStep++;
			}
			break;		
				
		
		// Paso 1. Rotura 2
		case 1:
			{
				// The timer is decremented before this check, so the frame that crosses zero
				// already triggers the step.
				if (currentStepTimer <= 0f) {
			
					// Shock efecto pantalla
					GameCameraControl.instance.Shake(0.3f);
				
					// Vibración joystick
					GameInputManager.instance.SetJoystickVibration(0.7f, 0.3f);

					// Partículas rotura grandes.
					wallBreak_med.Play();
			
					// Sonido choque roca grande.
					SoundManager.instance.PlaySound(wallBreakSound, 0.55f);
				
					// Tiempo para el siguiente paso
					currentStepTimer = 1.5f;
					sequenceStep++;
				}
			}
			break;	
				
		
		// Paso 2. Rotura 3
		case 2:
			{
				if (currentStepTimer <= 0f) {
			
					// Shock efecto pantalla
					GameCameraControl.instance.Shake(0.3f);
				
					// Vibración joystick
					GameInputManager.instance.SetJoystickVibration(1f, 0.3f);

					// Partículas rotura grandes.
					wallBreak_big.Play();
			
					// Sonido choque roca grande.
					SoundManager.instance.PlaySound(wallBreakSound, 1f);
					
					// Abrimos pared
					monkeyWallBreaker.SendMessage("OnActivatorEvent", Global.eItemState.OPEN);
				
					// Bola flotando en la nave
					monkeyShip.SetActive(true);
					monkeyShip.SendMessage("OnActivatorEvent", SendMessageOptions.DontRequireReceiver);
					
					// Cambio de música al boss del astro-mono
					SoundManager.instance.PlayMusic(SoundManager.eMusicID.COSMIC_SAMBA);
					
					// Tiempo para el siguiente paso
					sequenceStep++;
				}
			}
			break;
		}
	}
	
	
	// Eliminar todo lo que quede en la escena del mono
	void ClearAstromonkeyScreen()
	{
		// Eliminamos bloques
		energyBlocks.SendMessage("DestroyAll");
		
		// Eliminamos pinchos
		groundSpikes.SendMessage("Close");
		
		// Seguimos destruyendo bolas arkanoid que ya estuvieran en misión
		ArkaBall[] arkaballs = FindObjectsOfType(typeof(ArkaBall)) as ArkaBall[];
		// FindObjectsOfType returns only active objects, so inactive balls and shots are left in
		// place.
		foreach(ArkaBall a in arkaballs) {
			a.AutodestroyEnemy();
		}
				
		// Destruimos casi todos los disparos sueltos que estén por ahí (entre ellos los de las bolas).
		BaseShot[] shots = FindObjectsOfType(typeof(BaseShot)) as BaseShot[];
		// Every active BaseShot is removed whatever its owner, including the ones the balls fired.
		foreach(BaseShot b in shots) {
			Destroy(b.gameObject);
		}
	}
}
