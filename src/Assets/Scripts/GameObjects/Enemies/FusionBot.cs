/*
 * Runs a boss enemy as a timer-driven state machine. Update counts down two shared timers,
 * currentStepTimer and currentAttackTimer, and hands control to updateBehaviour. That method walks
 * through dialog, stand, thinking, teleport, attack and, below a health threshold, a one-off
 * switch to hard mode. Thinking picks the next attack and a numbered pivot, teleport moves the bot
 * onto that pivot, and attackSequence plays the attack in START, EXECUTE and END phases with times
 * taken from the pivot. Death starts a fixed chain of final teleports that ends by destroying the
 * bot and enabling its broken replacement.
 */
using UnityEngine;
using System.Collections;

public class FusionBot : Enemy
{
	/// <summary>
	/// Values 0 to 2 also index the first dimension of sectorAttack; GENKIATTACK has no row there
	/// and is always played from pivot 6.
	/// </summary>
	public enum eAttack
	{
		FIREATTACK = 0,
		BEAMATTACK,
		BOMBATTACK,
		GENKIATTACK
	};
	
	public enum eAttackSequence
	{
		START = 0,
		EXECUTE,
		END
	};
	
	public enum eFusionBotBehaviour
	{
		DIALOG = 0,
		STAND,
		MOV,
		TELEPORT,
		ATTACK,
		WAITING,
		THINKING,
		FINAL_TELEPORT,
		DEATH,
		CHANGE_DIFFICULTY
	};

	private const int MAX_ATTACKS_POSITIONS = 3;
	private const int MAX_SECTORS = 4;
	
	public AttackPivot[] pivots;
	
	public GameObject leftCannon;
	public GameObject rightCannon;
	public tk2dSprite flashFXLeftCannon;
	public tk2dSprite flashFXRightCannon;
	
	public GameObject shotPrefab;
	public GameObject explosionCannonPrefab;
	
	public GameObject genkiBall;
	
	public FusionBot_LaserBeamCannon laserBeamCannon;
	public FusionBot_BombCannon bombCannon;
	
	public ParticleSystem[] sparks;
	public ParticleSystem chargerLaser;
	
	public tk2dSprite eye;
	public tk2dSprite bodyLight;
	public GameObject shieldDome;
	
	public GameObject prefabInLightEffect;
	public GameObject prefabOutLightEffect;
	public GameObject prefabPosLightEffect;
	public GameObject prefabRippleEffect;
	public GameObject FusionBotBronked;
	public Reprogramming_FX reprogramming_FX;
	public ParticleSystem fxRocks;
	
	public AudioSource myAudioSource2;
	
	public GameObject sectorPivot;

	public int percentageHardMode = 50;
	public AudioClip soundHardMode;
	public AudioClip soundWave2;
	public AudioClip soundGenkiBallCast;
	public AudioClip soundGenkiThrow;
	public AudioClip soundTeleportIn;
	public AudioClip soundTeleportOut;
	public float shotVolume;
	public float hardVolume = 1.0f;
	public float waveVolume = 1.0f;
	public float genkiBallCastVolume = 1.0f;
	public float genkiThrowVolume = 1.0f;
	public float teleportVolume = 1.0f;
	
	public GameObject[] GameObjectsHardMode;
	
	public bool demo;
	public bool randomAttack;
	public bool onlyGenkiBall;

	/// <summary>
	/// Index into pivots for the current teleport target and attack settings; -1 until an attack or
	/// the death sequence chooses one.
	/// </summary>
	private int indexPivot = -1;
	
	/// <summary>
	/// Pivot order for the death sequence; each entry is used once, and one more pass after the
	/// fifth ends the fight.
	/// </summary>
	private byte[] sequenceFinalTeleports = { 0, 3, 4, 1, 2 };
	
	/// <summary>
	/// Indexed as [attack, player sector, random choice 0..2] and gives a pivot index. Sectors come
	/// from getPlayerSector, so for example a fire attack with the player right of and below
	/// sectorPivot (sector 3) picks pivot 0, 1 or 5.
	/// </summary>
	private int[,,] sectorAttack = new int[MAX_ATTACKS_POSITIONS, MAX_SECTORS, MAX_ATTACKS_POSITIONS] {
												//	TELEPORT SECTOR
		{ { 2, 3, 4 }, { 0, 1, 4 }, { 2, 3, 5 }, { 0, 1, 5 } },		// FIRE_ATTACK
		{ { 2, 3, 5 }, { 0, 1, 5 }, { 2, 3, 4 }, { 0, 1, 4 } },		// BEAM_ATTACK
		{ { 2, 5, 5 }, { 0, 5, 5 }, { 2, 3, 4 }, { 0, 1, 4 } },		// BOMB_ATTACK
	};
	
	private Animator animatorLeftCannon = null;
	private Animator animatorRightCannon = null;
	private Renderer rendererLeftCannon = null;
	private Renderer rendererRightCannon = null;
	private GameObject leftHand = null;
	private GameObject rightHand = null;
	private PolygonCollider2D polyCollider = null;
	
	/// <summary>
	/// Both timers fall by Time.deltaTime every unpaused frame, even after death; states read them
	/// as "expired" once they reach zero or less.
	/// </summary>
	[HideInInspector]
	public float currentStepTimer = 0.0f;
	[HideInInspector]
	public float currentAttackTimer = 0.0f;
	
	private Vector2 appliedVelocity = new Vector2();
	
	protected eFusionBotBehaviour currentBehaviour = eFusionBotBehaviour.DIALOG;
	protected eAttackSequence currentAttackSequence = eAttackSequence.START;
	protected eAttack currentAttack = eAttack.FIREATTACK;
	[HideInInspector]
	public GenkiBall genkiBallShot = null;

	private float targetAngle = 0.0f;

	private int indexBurstSequence;
	/// <summary>
	/// While true, animFloating moves the body sprite on a small bob; teleports, beam and genki
	/// attacks turn it off.
	/// </summary>
	private bool floated = false;
	private float floateTime;
	private Vector3 floatePos;
	/// <summary>
	/// Sub-step counter shared by TELEPORT, FINAL_TELEPORT, CHANGE_DIFFICULTY and the genki attack;
	/// each of these resets it to 0 on entry.
	/// </summary>
	private int step = 0;
	private int indexFinalTeleports = 0;
	
	private HueBot.eDifficulty difficulty = HueBot.eDifficulty.NORMAL;
	/// <summary>
	/// Latch so that colliders are re-enabled only once after the shield dome hides, instead of
	/// every frame.
	/// </summary>
	private bool oneChange = false;
	
	/// <summary>
	/// Caches the cannon animators, renderers and first-child "hands" that LateUpdate flashes, plus
	/// the body collider toggled by activateColliders.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		if (leftCannon)
		{
			animatorLeftCannon = leftCannon.GetComponent<Animator>();
			rendererLeftCannon = leftCannon.GetComponent<Renderer>();
			leftHand = leftCannon.transform.GetChild(0).gameObject;
		}
		
		if (rightCannon)
		{
			animatorRightCannon = rightCannon.GetComponent<Animator>();
			rendererRightCannon = rightCannon.GetComponent<Renderer>();
			rightHand = rightCannon.transform.GetChild(0).gameObject;
		}
		
		if (bodySpr)
			polyCollider = bodySpr.GetComponent<PolygonCollider2D>();

		myPersistentState = GetComponent<PersistentState>();
	}
	
	/// <summary>
	/// Persistent state is checked before base.Start so that a boss already marked destroyed is
	/// removed before any setup runs.
	/// </summary>
	protected override void Start()
	{
		SetupPersistentState ();
		
		base.Start();
		
		changeBehaviour(eFusionBotBehaviour.DIALOG);
		
		currentAttackSequence = eAttackSequence.START;
		
		// Outside demo, the start value GENKIATTACK makes the first selectAttack wrap round to
		// FIREATTACK, so normal play opens with fire.
		if (demo)
			currentAttack = eAttack.FIREATTACK;
		else
			currentAttack = eAttack.GENKIATTACK;
			
		if (flashFXLeftCannon)
			flashFXLeftCannon.gameObject.SetActive(false);
			
		if (flashFXRightCannon)
			flashFXRightCannon.gameObject.SetActive(false);
			
		floated = false;
		floateTime = 0;
		indexFinalTeleports = 0;
		
		if (fxRocks)
		{
			fxRocks.Stop();
			fxRocks.gameObject.SetActive(false);
		}
		
		// Builds always clear the editor-only test switches.
		if (!Application.isEditor)
		{
			demo = false;
			randomAttack = false;
			onlyGenkiBall = false;
		}
		
		if (demo)
		{
			currentStatus.health = 200;
			currentStatus.healthMax = 200;
		}

		if (onlyGenkiBall)
			PlayersManager.instance.character1.weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.THE_BROOM, 1);
					
		if (shieldDome != null)
			shieldDome.SetActive(false);

		// The bot ends Start inactive, so none of its Update logic runs until something re-enables
		// the object.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Living bots blink the eye, bob, and follow the shield. While the dome is shown, colliders
	/// are kept off every frame. When it hides, they are turned on once.
	/// </summary>
	protected override void Update()
	{
		if (isPaused)
			return;		
			
		base.Update();
	
		if (currentState != eState.DEAD)
		{
			animLamp();
			animFloating();
			
			if (shieldDome != null)
			{
				if (!shieldDome.activeSelf)
				{
					if (!oneChange)
					{
						oneChange = true;
						activateColliders(true);
					}
				}
				else
				{
					oneChange = false;
					activateColliders(false);
				}
			}
		}
		
		currentStepTimer -= Time.deltaTime;
		currentAttackTimer -= Time.deltaTime;
		
		updateBehaviour();
	}
	
	/// <summary>
	/// Called every unpaused frame. Each case either waits on currentStepTimer or moves its step
	/// counter, and moves on through changeBehaviour.
	/// </summary>
	protected virtual void updateBehaviour()
	{
		switch(currentBehaviour)
		{
			// Waits the 2.2 s set on entry, then starts the intro dialog and begins floating.
			case eFusionBotBehaviour.DIALOG:
				if (currentStepTimer <= 0.0f)
				{
					GameState.instance.dialogsManager.startDialog("01_Fusionbot_Raising");
				
					changeBehaviour(eFusionBotBehaviour.STAND);	
					
					floated = true;
					floateTime = 0;
				}
				break;
			
			// After 1 s of standing, the bot becomes damageable and starts thinking.
			case eFusionBotBehaviour.STAND:
				if (currentStepTimer <= 0.0f)
				{
					breakable();
					changeBehaviour(eFusionBotBehaviour.THINKING);
				}
				break;
				
			case eFusionBotBehaviour.WAITING:
				if (currentStepTimer <= 0.0f)
					changeBehaviour(eFusionBotBehaviour.THINKING);
				break;
								
			// Steps 0 and 1 swing the left cannon to 180 and then to 35 degrees at 500 deg/s. Step
			// 2 waits out the entry timer (1.5 s for TELEPORT, 3 s for FINAL_TELEPORT) and fades
			// out at the current bobbed position. Step 3 waits 0.3 s and marks the destination
			// pivot.
			case eFusionBotBehaviour.TELEPORT:
			case eFusionBotBehaviour.FINAL_TELEPORT:
				{
				switch(step)
				{
					case 0:
						if (!Utils.FastApproximately(positioningCannon(leftCannon, 180, 500),  180, 0.01f))
							break;
							
						step++;
						break;
					case 1:
						if (!Utils.FastApproximately(positioningCannon(leftCannon, 35, 500),  35, 0.01f))
							break;
							
						step++;
						break;
					case 2:
						if (currentStepTimer <= 0)
						{
							floated = false;
							
							// floatePos is added so that the effect sits where the bobbing body
							// actually is drawn.
							Instantiate(prefabInLightEffect, transform.position + floatePos, Quaternion.identity);
						
							currentStepTimer = 0.3f;
							
							playAudiosource(soundTeleportIn, myAudioSource, teleportVolume);
							step++;
						}
						break;
					case 3:
						if (currentStepTimer <= 0)
						{
							Instantiate(prefabOutLightEffect, pivots[indexPivot].transform.position, Quaternion.identity);
							
							playAudiosource(soundTeleportOut, myAudioSource, teleportVolume);
							step++;
						}
						break;
					// Step 3 leaves the timer expired, so this step runs on the very next frame.
					case 4:
						if (currentStepTimer <= 0)
						{
							if (currentBehaviour == eFusionBotBehaviour.FINAL_TELEPORT)
							{
								// Loops back to step 2 with the next pivot from
								// sequenceFinalTeleports, so each final jump takes 0.3 + 0.3 s.
								if (indexFinalTeleports < 5)
								{
									step = 2;
								
									indexPivot = sequenceFinalTeleports[indexFinalTeleports];
									currentStepTimer = 0.3f;
								
									indexFinalTeleports++;
								}
								else
								{
									if (soundDeath)
										SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position);
										
									if (PlayersManager.instance.character1.currentState == Character.eCharacterState.ACTIVE)
										GameState.instance.levelManager.sceneControl.OnSceneEvent("FUSIONBOT_FIGHT_FINALIZED","");
										
									// Unity destroys the object at the end of the frame, so the
									// lines after this, including the move to the pivot, still
									// run.
									Destroy(this.gameObject);
									FusionBotBronked.SetActive(true);
									ExplosionCaster.CastExplosion_Blue(new Vector3(FusionBotBronked.transform.position.x, FusionBotBronked.transform.position.y, FusionBotBronked.transform.position.z - 2), 3, 0, 48, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.NODAMAGE);
								}
							}
							else
							{
								// Ordinary teleports point both cannons down (270) and wait
								// another 0.3 s in step 5 before attacking.
								step++;
								currentStepTimer = 0.3f;
								
								leftCannon.transform.eulerAngles = new Vector3(0, 0, 270);
								rightCannon.transform.eulerAngles = new Vector3(0, 0, 270);
							}
							
							// The root snaps to the pivot and the body offset is cleared, so the
							// bob restarts from zero there.
							transform.position = pivots[indexPivot].transform.position;
							bodySpr.transform.localPosition = Vector3.zero;
							
							floateTime = 0;
						}
						break;
					case 5:
						if (currentStepTimer <= 0.0f)
						{
							if (currentBehaviour == eFusionBotBehaviour.TELEPORT)
							{
								floated = true;
								
								changeBehaviour(eFusionBotBehaviour.ATTACK);
							}
							else if (currentBehaviour == eFusionBotBehaviour.FINAL_TELEPORT)
							{
								currentStepTimer = 0.1f;
							}
						}
						break;
				}
				}
				break;
					
			case eFusionBotBehaviour.ATTACK:
				attackSequence();
				break;
				
			case eFusionBotBehaviour.THINKING:
				manageBehaviour();
				break;
				
			// Swings the left cannon to 180 and then to 90, plays the hard-mode sound and FX, and
			// then waits for the remainder of the 2 s entry timer. After that it emits a ripple
			// and waits the full length of soundWave2.
			case eFusionBotBehaviour.CHANGE_DIFFICULTY:
				switch(step)
				{
					case 0:
						if (!Utils.FastApproximately(positioningCannon(leftCannon, 180, 500),  180, 0.01f))
							break;
							
						step++;
						break;
					case 1:
						if (!Utils.FastApproximately(positioningCannon(leftCannon, 90, 500),  90, 0.01f))
							break;
							
						step++;
						break;
					case 2:
						playAudiosource(soundHardMode, myAudioSource, hardVolume);
						if (reprogramming_FX)
						{
							reprogramming_FX.StartFX();
						}
						
						step++;
						break;
					case 3:
						if (currentStepTimer <= 0)
						{
							if (prefabRippleEffect)
							{
								GameObject temp = Instantiate(prefabRippleEffect, bodyLight.transform.position, Quaternion.identity) as GameObject;
								playAudiosource(soundWave2, myAudioSource2, waveVolume);
								
								GameInputManager.instance.SetJoystickVibration(0.6f, 0.8f);
							}
							// soundWave2 is read even when no ripple prefab is set, so the clip
							// must be assigned.
							currentStepTimer = soundWave2.length;
							
							step++;
						}
						break;
					case 4:
						if (currentStepTimer <= 0)
						{
							stopAudiosource(myAudioSource);
							stopAudiosource(myAudioSource2);
							
							// Setting BOMBATTACK means the next selectAttack, now in HARD, moves
							// on to GENKIATTACK, so hard mode opens with the genki ball. Since
							// difficulty is already HARD, this changeBehaviour cannot re-enter
							// CHANGE_DIFFICULTY.
							currentAttack = eAttack.BOMBATTACK;
							changeBehaviour(eFusionBotBehaviour.THINKING);
							
							step++;
						}
						break;
				}
				
				// The right cannon is driven toward 90 degrees on every frame of this state,
				// alongside the left cannon's steps.
				positioningCannon(rightCannon, 90, 500);
				
				break;
		}
	}
	
	/// <summary>
	/// Runs one frame of the current attack phase. changeAttackSequence loads each phase's
	/// currentAttackTimer from the pivot's modifiers, and this method moves to the next phase when
	/// that timer expires.
	/// </summary>
	private void attackSequence()
	{
		float angle = 0.0f;
		float angle2 = 0.0f;

		switch(currentAttackSequence)
		{
			case eAttackSequence.START:
				switch(currentAttack)
				{
					case eAttack.FIREATTACK:
						break;
					case eAttack.BEAMATTACK:
						// The charge particles stop on the frame the start timer expires, which is
						// the same frame EXECUTE begins.
						if (currentAttackTimer <= 0)
						{
							if (chargerLaser)
							{
								chargerLaser.Stop();
								chargerLaser.transform.GetChild(0).gameObject.SetActive(false);
							}
						}
						break;
					case eAttack.BOMBATTACK:
						animBodyLight();
						break;
					// Raises the left cannon to 180 and then to 90. At step 2 it spawns the ball
					// 2.5 units above the bot and starts the rocks, shake and vibration. The ball
					// is given a back-reference so it can reach this bot.
					case eAttack.GENKIATTACK:
						switch(step)
						{
							case 0:
								angle = positioningCannon(leftCannon, 180, 500);
								if (Utils.FastApproximately(angle,  180, 0.01f))
									step++;
								break;
							
							case 1:
								angle = positioningCannon(leftCannon, 90, 500);
								if (Utils.FastApproximately(angle,  90, 0.01f))
									step++;
								break;
							
							case 2:
								{
								fxRocks.gameObject.SetActive(true);
								fxRocks.Play();
								
								GameCameraControl.instance.Shake(3);
								GameInputManager.instance.SetJoystickVibration(0.4f, 3);
								
								GameObject temp = Instantiate(genkiBall, new Vector3(transform.position.x, transform.position.y + 2.5f, transform.position.z), Quaternion.identity) as GameObject;
								
								if (SceneContainer.instance)
									temp.transform.parent = SceneContainer.instance.transform;
									
								genkiBallShot = temp.GetComponent<GenkiBall>();
	
								if (genkiBallShot)
									genkiBallShot.fusionbot = this;	
									
								playAudiosource(soundGenkiBallCast, myAudioSource, genkiBallCastVolume);
								step++;
								}
								break;
						}
						
						// The body light blinks only once the ball exists.
						if (step >= 2)
							animBodyLight();
						
						angle2 = positioningCannon(rightCannon, 90, 500);
						break;
				}
				
				// The phase advances on the timer alone, whether or not the genki steps have
				// finished.
				if (currentAttackTimer <= 0)
				{
					changeAttackSequence(eAttackSequence.EXECUTE);
				}
				break;
				
			case eAttackSequence.EXECUTE:
				switch(currentAttack)
				{
					// Each cannon fires only if its pivot has an angle sequence for it; animWeapon
					// does the aiming and the shot timing.
					case eAttack.FIREATTACK:
						if (pivots[indexPivot].shotModifiers.leftSequence.Length > 0)
							animWeapon(leftCannon, AttackPivot.eDirectionCannon.LEFT);
						
						if (pivots[indexPivot].shotModifiers.rightSequence.Length > 0)
							animWeapon(rightCannon, AttackPivot.eDirectionCannon.RIGHT);
						break;
						
					case eAttack.BOMBATTACK:
						animBodyLight();
						break;			
						
					case eAttack.GENKIATTACK:
						switch (step)
						{
							case 0:
								// Aims from the ball to the nearest character. With no character,
								// the vector is (0,1,0), which gives 90 degrees, straight up.
								targetCharacter = FindNearestCharacter(out targetCharacterDistance);
								
								if (targetCharacter != null)
								{
									if (genkiBallShot)
										targetCharacterVector =  (targetCharacter.transform.position - genkiBallShot.transform.position);
								}
								else if (genkiBallShot)
									targetCharacterVector = new Vector3(genkiBallShot.transform.position.x, genkiBallShot.transform.position.y + 1, genkiBallShot.transform.position.z) - genkiBallShot.transform.position;
								
								targetAngle = Mathf.Atan2(targetCharacterVector.y, targetCharacterVector.x) * Mathf.Rad2Deg;
								
								// Atan2 gives degrees in -180..180, so targets from straight up
								// clockwise take 89 and targets to the left take 91. This
								// one-degree nudge sets which way MoveTowardsAngle turns the
								// cannons, for example for a target straight below.
								if (targetAngle <= 90 || targetAngle >= 270)
								{
									rightCannon.transform.eulerAngles = new Vector3(0, 0, 89);
									leftCannon.transform.eulerAngles = new Vector3(0, 0, 89);
								}
								else
								{
									rightCannon.transform.eulerAngles = new Vector3(0, 0, 91);
									leftCannon.transform.eulerAngles = new Vector3(0, 0, 91);
								}
								
								step++;
								break;
							case 1:
								angle2 = positioningCannon(rightCannon, targetAngle, 800);
								angle = positioningCannon(leftCannon, targetAngle, 800);
						
								// Only the right cannon's arrival is checked. The ball is then
								// launched at the pivot's genki speed along the aim vector, and
								// the step moves past the last case so no second launch happens.
								if (Utils.FastApproximately(angle2,  targetAngle, 0.01f))
								{
									if (targetCharacter != null)
									{
										if (genkiBallShot)
										{
											genkiBallShot.velocity = targetCharacterVector.normalized * pivots[indexPivot].genkiModifiers.speed;
											
											if (genkiBallShot.myRigidbody)
												genkiBallShot.myRigidbody.velocity = genkiBallShot.velocity;

											genkiBallShot.launch();
											playAudiosource(soundGenkiThrow, myAudioSource, genkiThrowVolume);
										}
									}
									else if (genkiBallShot)
									{
										genkiBallShot.velocity = targetCharacterVector.normalized * pivots[indexPivot].genkiModifiers.speed;
										
										if (genkiBallShot.myRigidbody)
											genkiBallShot.myRigidbody.velocity = genkiBallShot.velocity;

										genkiBallShot.launch();
										playAudiosource(soundGenkiThrow, myAudioSource, genkiThrowVolume);
									}
									
									step++;
								}
								break;
						}
						break;
				}
					
				// The genki attack also ends early once the ball is gone, for example after it has
				// been destroyed.
				if (currentAttackTimer <= 0 || (!genkiBallShot && currentAttack == eAttack.GENKIATTACK))
				{
					changeAttackSequence(eAttackSequence.END);
				}
				break;
				
			case eAttackSequence.END:
				switch(currentAttack)
				{
					case eAttack.FIREATTACK:
						if (pivots[indexPivot].shotModifiers.leftSequence.Length > 0)
							angle = positioningCannon(leftCannon, 270, 500);
						
						if (pivots[indexPivot].shotModifiers.rightSequence.Length > 0)
							angle2 = positioningCannon(rightCannon, 270, 500);
							
						
						// Zeroing the timer lets END finish as soon as every cannon in use has
						// swung back down to 270.
						if ((pivots[indexPivot].shotModifiers.leftSequence.Length == 0 || Utils.FastApproximately(angle,  270, 0.01f)) &&
							(pivots[indexPivot].shotModifiers.rightSequence.Length == 0 || Utils.FastApproximately(angle2,  270, 0.01f)))
						{
							currentAttackTimer = 0;
						}
						break;
						
					case eAttack.BEAMATTACK:
						// endAttackTime was loaded on entering END, so the beam stops 0.1 s into
						// the END phase.
						if (currentAttackTimer <= (pivots[indexPivot].laserBeamModifiers.endAttackTime - 0.1f) && laserBeamCannon)
						{
							laserBeamCannon.stopFire();
						}						
						break;
						
					case eAttack.BOMBATTACK:
						if (bombCannon)
						{
							bombCannon.stopLaunch();
						}
						break;
						
					case eAttack.GENKIATTACK:
						stopAudiosource(myAudioSource);
						break;
				}
				
				if (currentAttackTimer <= 0)
					changeBehaviour(eFusionBotBehaviour.THINKING);
				break;
		}
	}
	
	/// <summary>
	/// While a hit flash runs, the shader's _FlashAmount fades linearly from flashAmount to zero
	/// over FLASH_FX_TIME. The same value goes to the body, both cannons and both hands.
	/// </summary>
	protected override void LateUpdate()
	{
		if (isPaused)
			return;		
			
		if (isFlashing)
		{
			myRenderer.material.SetFloat("_FlashAmount", ((flashTimer / FLASH_FX_TIME) * flashAmount));
			rendererLeftCannon.material.SetFloat("_FlashAmount", ((flashTimer / FLASH_FX_TIME) * flashAmount));
			rendererRightCannon.material.SetFloat("_FlashAmount", ((flashTimer / FLASH_FX_TIME) * flashAmount));
			leftHand.GetComponent<Renderer>().material.SetFloat("_FlashAmount", ((flashTimer / FLASH_FX_TIME) * flashAmount));
			rightHand.GetComponent<Renderer>().material.SetFloat("_FlashAmount", ((flashTimer / FLASH_FX_TIME) * flashAmount));
				
			flashTimer -= Time.deltaTime;
			if (flashTimer <= 0)
			{
				isFlashing = false;
			}
		}
	}
	
	/// <summary>
	/// Advances currentAttack in a cycle: fire, beam, bomb in NORMAL, with genki added in HARD. The
	/// pivot then comes from sectorAttack for the player's sector, or is 6 for genki.
	/// </summary>
	private void selectAttack()
	{
		if (difficulty == HueBot.eDifficulty.NORMAL)
		{
			currentAttack = (eAttack)(((int)currentAttack) + 1);
			if ((int)currentAttack > 2)
				currentAttack = eAttack.FIREATTACK;
		}
		else
		{
			currentAttack = (eAttack)(((int)currentAttack) + 1);
			if ((int)currentAttack > 3)
				currentAttack = eAttack.FIREATTACK;
		}
		
		int sector = 0;
		
		if (currentAttack == eAttack.GENKIATTACK)
			indexPivot = 6;
		else
		{
			sector = getPlayerSector();
			int indexPos = 0;
			int tries;
			// Up to five draws try to avoid the pivot just used. If all five repeat it, the repeat
			// is kept.
			for (tries = 5; tries > 0; tries--)
			{
				indexPos = sectorAttack[(int)currentAttack, sector, Random.Range(0, 3)];
				
				if (indexPos != indexPivot)
					break;
			}
			
			indexPivot = indexPos;
			
			// When the target is within 1.5 units horizontally of sectorPivot, up to 20 re-draws
			// reject pivot 4 in upper sectors and pivot 5 in lower sectors. After 20 tries the
			// last draw stands.
			if (targetCharacter != null && Mathf.Abs(sectorPivot.transform.position.x - targetCharacter.transform.position.x) <= 1.5f)
			{
				for (tries = 20; ((indexPivot == 4 && (sector == 0 || sector == 1)) || (indexPivot == 5 && (sector == 2 || sector == 3))) && tries > 0; tries--)
					indexPivot = sectorAttack[(int)currentAttack, sector, Random.Range(0, 3)];
			}
		}
	}
	
	/// <summary>
	/// Also refreshes targetCharacter and its distance as a side effect. Sector 0 means left and
	/// not below the pivot, 1 right and not below, 2 left and below, 3 right and below. With no
	/// character, the sector is random.
	/// </summary>
	private int getPlayerSector()
	{
		int sector = 0;
		
		targetCharacter = FindNearestCharacter(out targetCharacterDistance);
		if (targetCharacter != null)
		{
			if (targetCharacter.transform.position.x > sectorPivot.transform.position.x)
				sector = 1;
			else
				sector = 0;
				
			if (targetCharacter.transform.position.y < sectorPivot.transform.position.y)
				sector += 2;
		}
		else
			sector = Random.Range(0, 4);
			
		return sector;
	}
	
	/// <summary>
	/// Demo mode skips selectAttack. It either picks a random pivot (never the last one) and a
	/// non-genki attack, or steps through the pivots in order and advances the attack after each
	/// pass.
	/// </summary>
	public void manageBehaviour()
	{
		if (demo)
		{
			if (randomAttack)
			{

				indexPivot = Random.Range(0, (pivots.Length - 1));
				currentAttack = (eAttack)Random.Range(0, 3);
			}
			else
			{
				// Sequential demo stops one pivot short of the end, so the last pivot is reached
				// only through the genki override.
				indexPivot++;
				if (indexPivot >= (pivots.Length - 1))
				{
					currentAttack = (eAttack)(((int)currentAttack) + 1);
					if ((int)currentAttack > 2)
						currentAttack = eAttack.FIREATTACK;
						
					indexPivot = 0;
				}
				
				if (onlyGenkiBall)
					currentAttack = eAttack.GENKIATTACK;
					
				if (currentAttack == eAttack.GENKIATTACK)
					indexPivot = 6;
			}
			
			changeBehaviour(eFusionBotBehaviour.TELEPORT);
			return;
		}
		
		selectAttack();
		changeBehaviour(eFusionBotBehaviour.TELEPORT);
	}
	
	/// <summary>
	/// Sets the behaviour and runs its entry actions, such as timers, step reset and effects. Each
	/// entry into TELEPORT or ATTACK needs indexPivot to be valid already.
	/// </summary>
	public void changeBehaviour(eFusionBotBehaviour behaviour)
	{
		bool change = true;
		
		// The hard-mode switch is checked only when leaving THINKING, and it replaces whatever
		// behaviour was asked for. For example, at 50 of 100 health with the default 50, the
		// teleport becomes CHANGE_DIFFICULTY.
		if (difficulty == HueBot.eDifficulty.NORMAL && currentBehaviour == eFusionBotBehaviour.THINKING &&
		    currentState != eState.DEAD && ((currentStatus.health / currentStatus.healthMax) * 100) <= percentageHardMode)
		{
			difficulty = HueBot.eDifficulty.HARD;
			foreach(GameObject go in GameObjectsHardMode)
				go.SetActive(true);
				
			currentBehaviour = eFusionBotBehaviour.CHANGE_DIFFICULTY;
			change = false;
		}
		
		if (change)
			currentBehaviour = behaviour;
		
		switch(currentBehaviour)
		{
			case eFusionBotBehaviour.DIALOG:
				currentStepTimer = 2.2f;
				break;
				
			case eFusionBotBehaviour.STAND:
				currentStepTimer = 1;
				break;
				
			case eFusionBotBehaviour.ATTACK:
				stopAudiosource(myAudioSource);
				changeAttackSequence(eAttackSequence.START);
				break;
				
			// Marks the destination pivot right away; updateBehaviour waits 1.5 s before the bot
			// fades out.
			case eFusionBotBehaviour.TELEPORT:
				step = 0;
				
				Instantiate(prefabPosLightEffect, pivots[indexPivot].transform.position, Quaternion.identity);
				currentStepTimer = 1.5f;
				
				break;
			
			case eFusionBotBehaviour.FINAL_TELEPORT:
				step = 0;

				currentStepTimer = 3.0f;
				
				SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE);
				break;
				
			case eFusionBotBehaviour.CHANGE_DIFFICULTY:
				currentStepTimer = 2;
				step = 0;
				break;
		}
	}
	
	/// <summary>
	/// Sets the attack phase and loads currentAttackTimer from the start, attack or end time in the
	/// current pivot's modifiers. It also switches phase-specific effects such as the charge
	/// particles, body light, shield and rocks.
	/// </summary>
	private void changeAttackSequence(eAttackSequence sequence)
	{
		currentAttackSequence = sequence;
		
		switch(currentAttackSequence)
		{
			case eAttackSequence.START:
				switch(currentAttack)
				{
					case eAttack.FIREATTACK:
						currentAttackTimer = pivots[indexPivot].shotModifiers.startAttackTime;
						break;
						
					case eAttack.BEAMATTACK:
						floated = false;
						if (chargerLaser)
						{
							chargerLaser.transform.GetChild(0).gameObject.SetActive(true);
							// currentStepTimer is reused here as the charge duration, although the
							// attack itself moves on by currentAttackTimer.
							currentStepTimer = chargerLaser.main.duration;
							
							chargerLaser.Play();
						}
						
						currentAttackTimer = pivots[indexPivot].laserBeamModifiers.startAttackTime;
						break;
						
					case eAttack.BOMBATTACK:
						currentAttackTimer = pivots[indexPivot].bombModifiers.startAttackTime;			
						
						bodyLight.gameObject.SetActive(true);
						break;
						
					// The shield dome shown here makes Update disable the bot's colliders for as
					// long as it stays active.
					case eAttack.GENKIATTACK:
						if (shieldDome != null)
							shieldDome.SetActive(true);

						step = 0;
						floated = false;
						
						bodyLight.gameObject.SetActive(true);
						
						currentAttackTimer = pivots[indexPivot].genkiModifiers.startAttackTime;
						break;
				}
				break;
				
			case eAttackSequence.EXECUTE:
				switch(currentAttack)
				{
					case eAttack.FIREATTACK:
						currentAttackTimer = pivots[indexPivot].shotModifiers.attackTime;
						break;
					case eAttack.BEAMATTACK:
						if (laserBeamCannon)
						{
							laserBeamCannon.speed = pivots[indexPivot].laserBeamModifiers.speed;
							laserBeamCannon.initAngle = pivots[indexPivot].laserBeamModifiers.initAngle;
							laserBeamCannon.midAngle = pivots[indexPivot].laserBeamModifiers.midAngle;
							laserBeamCannon.finiAngle = pivots[indexPivot].laserBeamModifiers.finiAngle;
						
							laserBeamCannon.startFire();
						}
						
						currentAttackTimer = pivots[indexPivot].laserBeamModifiers.attackTime;
						break;
						
					case eAttack.BOMBATTACK:
						if (bombCannon)
						{
							bombCannon.timeNextIncAngle = pivots[indexPivot].bombModifiers.bombTime;
							bombCannon.numBombs = pivots[indexPivot].bombModifiers.numBombs;
							bombCannon.incSpeed = pivots[indexPivot].bombModifiers.incSpeed;
							bombCannon.incAngle = pivots[indexPivot].bombModifiers.incAngle;
							
							bombCannon.startLaunch(pivots[indexPivot].bombModifiers.initAngle, pivots[indexPivot].bombModifiers.initSpeed);
						}
						
						currentAttackTimer = pivots[indexPivot].bombModifiers.attackTime;
						break;
						
					case eAttack.GENKIATTACK:
						step = 0;
						
						fxRocks.Stop();
						fxRocks.gameObject.SetActive(false);
						
						bodyLight.gameObject.SetActive(false);
						
						currentAttackTimer = pivots[indexPivot].genkiModifiers.attackTime;
						break;
				}
				break;
				
			case eAttackSequence.END:
				switch(currentAttack)
				{
					case eAttack.FIREATTACK:
						currentAttackTimer = pivots[indexPivot].shotModifiers.endAttackTime;
						stopAudiosource(myAudioSource);
						break;
					case eAttack.BEAMATTACK:
						currentAttackTimer = pivots[indexPivot].laserBeamModifiers.endAttackTime;
						floated = true;
						break;
					case eAttack.BOMBATTACK:
						currentAttackTimer = pivots[indexPivot].bombModifiers.endAttackTime;	
						
						bodyLight.gameObject.SetActive(false);
						break;
					case eAttack.GENKIATTACK:
						fxRocks.Stop();
						fxRocks.gameObject.SetActive(false);
						floated = true;
						
						bodyLight.gameObject.SetActive(false);
						currentAttackTimer = pivots[indexPivot].genkiModifiers.endAttackTime;
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Turns the cannon's z angle toward finalAngle by at most speed degrees per second and returns
	/// the new angle. Callers compare it with the target to learn when the turn has finished.
	/// </summary>
	protected float positioningCannon(GameObject cannon, float finalAngle, float speed)
	{
		float valueAngle = Mathf.MoveTowardsAngle(cannon.transform.eulerAngles.z, finalAngle, speed * Time.deltaTime);
		cannon.transform.eulerAngles = new Vector3(0, 0, valueAngle);
		
		return valueAngle;
	}
	
	/// <summary>
	/// Same as positioningCannon, but for the body sprite at a fixed 100 deg/s.
	/// </summary>
	protected float positioningBody(float finalAngle)
	{
		float valueAngle = Mathf.MoveTowardsAngle(bodySpr.transform.eulerAngles.z, finalAngle, 100 * Time.deltaTime);
		bodySpr.transform.eulerAngles = new Vector3(0, 0, valueAngle);
		
		return valueAngle;
	}
	
	/// <summary>
	/// While a cannon is not in its shot animation, turns it toward the current angle in its
	/// sequence. Once aimed, it waits out nextShotTimer and then starts the shot animation. The
	/// per-cannon index, timer and shooting flag live in arrays on the pivot's shotModifiers and
	/// are indexed by direction.
	/// </summary>
	protected void animWeapon(GameObject cannon, AttackPivot.eDirectionCannon direction)
	{
		AttackPivot.fusionBotShot shot = pivots[indexPivot].shotModifiers;
		
		if (!shot.shooting[(int)direction])
		{
			float[] sequenceAngle;
			float angle;
			
			if (direction == AttackPivot.eDirectionCannon.LEFT)
				sequenceAngle = shot.leftSequence;
			else
				sequenceAngle = shot.rightSequence;
			
			angle = Mathf.MoveTowardsAngle(cannon.transform.eulerAngles.z, sequenceAngle[shot.indexShotSequence[(int)direction]], shot.weaponSpeed * Time.deltaTime);
			cannon.transform.eulerAngles = new Vector3(0, 0, angle);
			
			// Negative sequence angles are compared as their 0–360 equivalent, so -30 is checked
			// against 330.
			if (Utils.FastApproximately(angle, sequenceAngle[shot.indexShotSequence[(int)direction]] < 0 ? 360.0f + sequenceAngle[shot.indexShotSequence[(int)direction]] : sequenceAngle[shot.indexShotSequence[(int)direction]], 0.01f))
			{
				shot.nextShotTimer[(int)direction] -= Time.deltaTime;
				if (shot.nextShotTimer[(int)direction] > 0)
					return;
					
				shot.nextShotTimer[(int)direction] = shot.shootRate;
				shot.shooting[(int)direction] = true;
				
				Animator anim = null;
				
				if (direction == AttackPivot.eDirectionCannon.LEFT)
					anim = animatorLeftCannon;
				else
					anim = animatorRightCannon;
					
				if (anim)
				{
					anim.Rebind();
					anim.Play("FusionBotCannon_Shot");
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns a shot 1.2 units out along the cannon's facing and 0.1 further in z, fires it along
	/// that facing at the pivot's shot speed, and flashes the muzzle for 0.1 s.
	/// </summary>
	public void eventShoot(AttackPivot.eDirectionCannon direction)
	{
		GameObject cannon;
		if (direction == AttackPivot.eDirectionCannon.LEFT)
			cannon = leftCannon;
		else
			cannon = rightCannon;
		
		Vector3 shootPos = cannon.transform.position;
		shootPos += ((cannon.transform.rotation * Vector2.right).normalized * 1.2f);
		shootPos.z += (0.1f);
		
		GameObject temp = Instantiate(shotPrefab, shootPos, transform.rotation) as GameObject;
		if (SceneContainer.instance)
			temp.transform.parent = SceneContainer.instance.transform;
		BaseShot shot = temp.GetComponent<BaseShot>();
		
		if (shot)
		{
			shot.damage = currentStatus.shootDamage;
			shot.range = 10;
			shot.playerId = Global.ePlayerId.ENEMY;
			shot.velocity = (cannon.transform.rotation * Vector2.right).normalized * pivots[indexPivot].shotModifiers.shootVelocity;
			
			StartCoroutine(animCannonFlash(direction));
			
			playAudiosource(soundShoot, myAudioSource, shotVolume);
		}
	}
	
	/// <summary>
	/// Advances a cannon to its next sequence angle and clears its shooting flag so animWeapon aims
	/// again. After the last angle it wraps to 0 and zeroes currentAttackTimer, which ends the fire
	/// attack's EXECUTE phase.
	/// </summary>
	public void eventChangeShootSequence(AttackPivot.eDirectionCannon direction)
	{
		AttackPivot.fusionBotShot shot = pivots[indexPivot].shotModifiers;
		float[] sequenceAngle;
		
		if (direction == AttackPivot.eDirectionCannon.LEFT)
			sequenceAngle = shot.leftSequence;
		else
			sequenceAngle = shot.rightSequence;
			
		shot.indexShotSequence[(int)direction]++;
		if (shot.indexShotSequence[(int)direction] >= sequenceAngle.Length)
		{
			shot.indexShotSequence[(int)direction] = 0;
			
			currentAttackTimer = 0;
			
			if(direction == AttackPivot.eDirectionCannon.LEFT)
			{
				if (animatorLeftCannon != null)
					animatorLeftCannon.Rebind();
			}
			else
			{
				if (animatorRightCannon != null)
					animatorRightCannon.Rebind();
			}
		}
		
		shot.shooting[(int)direction] = false;
	}
	
	private void OnActivatorEvent(Global.eItemState action)
	{
		currentState = eState.ACTIVE;
		
		if (showBossDisplay)
			HUDManager.instance.StartBossDisplay(currentStatus, displayName);
	}
	
	/// <summary>
	/// Alpha swings between -0.7 and 1.3, so the eye stays fully hidden or fully lit for part of
	/// each cycle. animBodyLight uses the same curve three times as fast.
	/// </summary>
	protected void animLamp()
	{
		if (eye)
			eye.color = new Color(eye.color.r, eye.color.g, eye.color.b, (Mathf.Sin(Time.time * 10.0f) + 0.3f));
	}
	
	protected void animBodyLight()
	{
		if (bodyLight)
			bodyLight.color = new Color(bodyLight.color.r, bodyLight.color.g, bodyLight.color.b, (Mathf.Sin(Time.time * 30.0f) + 0.3f));
	}
	
	/// <summary>
	/// Sine waves at rates 2 and 3 give a looping figure with a 0.1 unit amplitude. floatePos is
	/// kept so that teleports can start their effect from the bobbed position.
	/// </summary>
	protected void animFloating()
	{
		if (floated && bodySpr)
		{
			floatePos = new Vector3(Mathf.Sin(floateTime * 2) * 0.1f, Mathf.Sin(floateTime * 3) * 0.1f, bodySpr.transform.localPosition.z);
			bodySpr.transform.localPosition = floatePos;
			
			floateTime += Time.deltaTime;
		}
	}
	
	protected IEnumerator animCannonFlash(AttackPivot.eDirectionCannon direction)
	{
		if (direction == AttackPivot.eDirectionCannon.LEFT)
		{
			if (flashFXLeftCannon)
				flashFXLeftCannon.gameObject.SetActive(true);
		}
		else
		{
			if (flashFXRightCannon)
				flashFXRightCannon.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(0.1f);
		
		if (direction == AttackPivot.eDirectionCannon.LEFT)
		{
			if (flashFXLeftCannon)
				flashFXLeftCannon.gameObject.SetActive(false);
		}
		else
		{
			if (flashFXRightCannon)
				flashFXRightCannon.gameObject.SetActive(false);
		}
	}
	
	protected override void StartEnemyHit()
	{
		base.StartEnemyHit();
		
		updateStatus();
	}
	
	/// <summary>
	/// Turns on one spark per 20% of health lost, capped by the array length. For example, 45%
	/// health gives (100 - 45) / 20 = 2, so sparks 0 and 1 are on.
	/// </summary>
	private void updateStatus()
	{
		float percentageDamage = (currentStatus.health / currentStatus.healthMax) * 100;
		int indexSpark = (int)((100 - percentageDamage) / 20);
		
		for (int i = 0; i <= indexSpark - 1 && i < sparks.Length; i++)
		{
			if (sparks[i])
				sparks[i].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Guarded by the DEAD state, so it runs only once. It stops every attack effect and sound,
	/// disables the colliders, and starts the final teleport chain at the first pivot in
	/// sequenceFinalTeleports. Explosions and a repeating flash run in the meantime.
	/// </summary>
	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		if (currentState != eState.DEAD)
		{
			currentState = eState.DEAD;
			myRigidbody.velocity = Vector2.zero;
			floated = false;
			SendDeathEvents();
			
			StopAllCoroutines();
			
			stopAudiosource(myAudioSource);
			stopAudiosource(myAudioSource2);
			
			if (eye)
				eye.gameObject.SetActive(false);
				
			if (flashFXLeftCannon)
				flashFXLeftCannon.gameObject.SetActive(false);
			
			if (flashFXRightCannon)
				flashFXRightCannon.gameObject.SetActive(false);
				
			if (laserBeamCannon)
				laserBeamCannon.stopFire();
			
			if (bombCannon)
				bombCannon.stopLaunch();
				
			if (reprogramming_FX)
				reprogramming_FX.StopFX();
				
			if (chargerLaser)
			{
				chargerLaser.Stop();
				chargerLaser.gameObject.SetActive(false);
			}
				
			bodyLight.gameObject.SetActive(false);
			
			activateColliders(false);

			// This is a single step toward zero, not a full reset of the body rotation.
			positioningBody(0);
			
			indexPivot = sequenceFinalTeleports[0];
			changeBehaviour(eFusionBotBehaviour.FINAL_TELEPORT);
			
			if (shieldDome != null)
				shieldDome.SetActive(false);
			
			if (genkiBallShot)
				genkiBallShot.dissolve();
				
			if (fxRocks)
			{
				fxRocks.Stop();
				fxRocks.gameObject.SetActive(false);
			}
				
			updateStatus();
			
			StartCoroutine (multyExplosion());
			
			if (showBossDisplay)
				HUDManager.instance.HideBossDisplay();

			// Restarts the hit flash every FLASH_FX_TIME, so the dying bot flashes until it is
			// destroyed.
			InvokeRepeating("FX_selfDestruct", 0, FLASH_FX_TIME);
		}
	}
	
	/// <summary>
	/// The pre-decrement from 30 gives 29 rounds, each about 0.2 or 0.4 s apart with two small
	/// jittered explosions. While the game is paused, the wait simply repeats.
	/// </summary>
	protected IEnumerator multyExplosion()
	{
		int numExplosiones = 30;
		while (--numExplosiones > 0)
		{
			do
			{
				yield return new WaitForSeconds(0.3f + (Random.Range(0, 2) == 0 ? -0.1f : 0.1f));
			}
			while (isPaused);
				
			ExplosionCaster.CastExplosion_Blue(new Vector3(transform.position.x + Random.Range(-0.7f, 0.7f), transform.position.y + Random.Range(-0.7f, 0.7f), transform.position.z - 2), 0.6f, 0, 12, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.NODAMAGE);
			ExplosionCaster.CastExplosion_Blue(new Vector3(transform.position.x + Random.Range(-0.6f, 0.6f), transform.position.y + Random.Range(-0.6f, 0.6f), transform.position.z - 2), 0.6f, 0, 12, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.NODAMAGE);
		
			if (soundDeath)
				SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position);
		}
	}
	
	private void activateColliders(bool active)
	{
		if (polyCollider)
			polyCollider.enabled = active;
		
		if (leftCannon)
			leftCannon.GetComponent<Collider2D>().enabled = active;
				
		if (rightCannon)
			rightCannon.GetComponent<Collider2D>().enabled = active;
	}
	
	/// <summary>
	/// Any object tagged as a character that touches the bot is killed instantly. Everything else
	/// is handled as map collision.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{		
		if (isPaused)
			return;		

		if (collision.gameObject.tag.StartsWith("Character"))
		{
			collision.gameObject.GetComponent<HitInterface>().SendInstantKill();
			return;
		}
	
		ManageMapCollision();
	}
	
	/// <summary>
	/// The isPaused guards make repeated pause or resume calls do nothing.
	/// </summary>
	protected override void OnPauseGame()
	{
		if (isPaused)
			return;
			
		base.OnPauseGame();
		
		if (myAudioSource && myAudioSource.isPlaying)
			myAudioSource.Pause();
			
		if (myAudioSource2 && myAudioSource2.isPlaying)
			myAudioSource2.Pause();
		
		if (chargerLaser && chargerLaser.transform.GetChild(0).gameObject.activeSelf)
			chargerLaser.Pause();
			
		if (fxRocks && fxRocks.isPlaying)
			fxRocks.Pause();
	}
	
	protected override void OnResumeGame()
	{
		if (!isPaused)
			return;
			
		base.OnResumeGame();
		
		// stopAudiosource clears the clip, so only sources that were still playing a clip are
		// started again.
		if (myAudioSource && myAudioSource.clip)
			myAudioSource.Play();
		
		if (myAudioSource2 && myAudioSource2.clip)
			myAudioSource2.Play();
		
		if (chargerLaser && chargerLaser.transform.GetChild(0).gameObject.activeSelf)
			chargerLaser.Play();
			
		if (fxRocks && fxRocks.gameObject.activeSelf)
			fxRocks.Play();
	}
	
	protected virtual void SetupPersistentState ()
	{
		if (myPersistentState) {
			myPersistentState.UpdatePersistentState ();

			if (myPersistentState.stateValue == Global.eItemState.DESTROYED) {
				Destroy (this.gameObject);
			}
		}
	}
	
	protected void breakable()
	{
		if (myHitInterface != null)
			myHitInterface.unbreakable = false;
	}
	
	protected void FX_selfDestruct()
	{
		StartFlashFX(1.0f);
	}
	
	/// <summary>
	/// Scales the given volume by the global effects volume; for example, 0.5 at a master of 0.8
	/// plays at 0.4.
	/// </summary>
	protected void playAudiosource(AudioClip audioClip, AudioSource lAudioSource, float volume)
	{
		if (lAudioSource)
		{
			lAudioSource.clip = audioClip;
			lAudioSource.volume = (volume * SoundManager.instance.fxMasterVolume);
			lAudioSource.Play();
		}
	}
	
	protected void stopAudiosource(AudioSource lAudioSource)
	{
		if (lAudioSource)
		{
			lAudioSource.Stop();
			lAudioSource.clip = null;
		}
	}
	
	public eFusionBotBehaviour getCurrentBehaviour()
	{
		return currentBehaviour;
	}
}
