/*
 * Runs a scripted boss dragon that stays idle until StartAttack, then glides between up to three
 * stepPositions nodes while bobbing, firing fireball spreads or a flamer at its target. Its
 * position is set directly: currPosition is smooth-damped toward the current node and the sine
 * offset is added on top each frame. seqStepIndex orders the fight. At the first node it plays a
 * cry with camera shake and a scene event and fires one fixed-direction spread, then waits at each
 * node until health falls below 70% and then 40% of maximum before moving on. Bursts start only
 * after that opening shot, and the flamer is chosen when a character body overlaps
 * FlamerDetectPoint.
 */
using UnityEngine;


public class EnemyDragon_MAP00 : Enemy
{	
	
	/// <summary>
	/// Only speed.y, rotationSpeed, freeMoveSpeed and maxDetectDistance steer behaviour here; the
	/// other fields only feed the gizmos.
	/// </summary>
	public EnemyDragon_Red.RedDragonMovementModifiers movementMods;
    
	private Global.eDirection lookDirection;
	private Global.eDirection lastLookDirection;	

	public tk2dSprite headSpr;
	public Renderer headRenderer;
	public Transform firePoint;

	public GameObject shotPrefab;
	public GameObject flamerPrefab;
	public bool shootEnabled;
	public float shootRate;
	public float shootBurstTime;
	public int shotsPerBurst;
	private float nextBurstTimer;
	private float nextShotTimer;
	private int shotsInBurstCount;
	private bool isShooting;
	private Quaternion rotationQuat;
	private float rotationAngle = Mathf.PI / 2f;
	/// <summary>
	/// Z nudge stepped per flamer shot so successive flames sit at slightly different depths.
	/// </summary>
	private Vector3 firePointZOffset = Vector3.zero;
	
	/// <summary>
	/// Degree offsets of the three-fireball spread around the aim angle.
	/// </summary>
	private float[] shotAngles = new float[]{-15f, 0, 15f};
	private eShootMode currentShootMode;
	private int characterLayerMask;
	private Transform flamerDetectPoint;

	/// <summary>
	/// Base position without the bob; the transform is always currPosition + appliedOffset.
	/// </summary>
	private Vector3 currPosition;
	private Vector3 appliedOffset;
	private Vector3 dampVelocity;
	private float currentStepTimer;

	/// <summary>
	/// -1 means no node yet; MoveToNextNode raises it to 0, 1, then 2.
	/// </summary>
	private int attackNodeIndex = -1;
	public float startDelay;

	public Transform[] stepPositions;
	/// <summary>
	/// 0 waits to cry, 1 to fire the opening shot, 2 waits for 70% health, 3 for 40%, 4 is the
	/// final node.
	/// </summary>
	private int seqStepIndex;


	private enum eShootMode
	{
		FIREBALL,
		FLAMER
	}

	protected override void Awake()
	{
		base.Awake();
		
		currPosition = transform.position;
		dampVelocity = Vector3.zero;
		appliedOffset = Vector3.zero;
		lastAction = eAction.NONE;
		lastLookDirection = Global.eDirection.NONE;

		// Bit mask holding only the CharacterBody layer, for the flamer overlap test.
		characterLayerMask = 1 << LayerMask.NameToLayer("CharacterBody");
		flamerDetectPoint = transform.Find("FlamerDetectPoint");
	}
	
	protected override void Start()
	{
		base.Start();
		
		SetupMovement(movementType);
		SetCurrentAction(eAction.SLEEPING);
		nextBurstTimer = shootBurstTime;
	}
		
	protected override void Update()
	{
		if(isPaused)return;

		base.Update();
		
		switch (currentState)
		{
		case eState.ACTIVE:
			ManageAI();
			SetCurrentAnimation();
			break;
			
		case eState.HIT:
            ManageAI();
	        SetCurrentAnimation();
			if(!isFlashing)currentState = eState.ACTIVE;
			break;


		case eState.SPAWNING:
			currentStepTimer -= Time.deltaTime;
			if(currentStepTimer <= 0f)
			{
				myRenderer.enabled =  true;
				headRenderer.enabled =  true;
				currentState = eState.ACTIVE;
			}
			break;
		}
	}
		
	protected override void LateUpdate()
	{
		if(isPaused)return;
		
		if(isFlashing)
		{
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) * flashAmount);
			headRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) * flashAmount);
			flashTimer-= Time.deltaTime;
			
			if(flashTimer <= 0f) isFlashing = false;
		}
	}
	
		
	void ManageAI()
	{
		// The whole AI, timers included, is held back until startDelay runs out.
		if(startDelay > 0f)
		{
			startDelay -= Time.deltaTime;
			return;
		}

		if(currentStepTimer > 0f)currentStepTimer-= Time.deltaTime;
		
		// Only CHASER runs AI; MoveToNextNode sets it, so nothing happens before the first node is
		// chosen.
		if(movementType != eMovementType.CHASER)
		{
			return;
		}

		 switch(currentAction)
		{

		case eAction.STANDING:
			ManageAIStanding();
			break;
				
		case eAction.MOVING:
			ManageAIMoving();
			break;

		case eAction.SLEEPING:
			break;
					
		}

		if(isShooting)ManageShotsInBurst();
		else ManageBursts();
		
	}

	private void ManageAIMoving()
	{
		Vector3 destination = stepPositions[attackNodeIndex].position; 

		// Snaps onto the node once within 0.02 and becomes STANDING; until then SmoothDamp glides
		// with 0.5 s smoothing, capped at freeMoveSpeed.
		if((destination - currPosition).magnitude < 0.02f)
		{
			currPosition = destination;
			SetCurrentAction(eAction.STANDING);
		}
		else
		{
			currPosition = Vector3.SmoothDamp(currPosition, destination, ref dampVelocity, 0.5f, movementMods.freeMoveSpeed);
		}

		ManageRotaryMovement();

		transform.position = currPosition + appliedOffset;

		// Opening sequence: StartAttack's 2.5 s timer leads to the cry, whose 1 s timer leads to
		// the fixed-direction shot. It advances only while still MOVING toward node 0.
		if(attackNodeIndex == 0 && currentStepTimer <= 0f)
		{
			switch(seqStepIndex)
			{
			case 0:
				myAudioSource.PlayOneShot(soundAttack, 0.65f * SoundManager.instance.fxMasterVolume);
				GameCameraControl.instance.Shake(0.5f);
				GameInputManager.instance.SetJoystickVibration(0.6f, 0.5f);
				seqStepIndex++;
				currentStepTimer = 1f;
				GameState.instance.levelManager.sceneControl.OnSceneEvent("DRAGON_CRY", "");
				break;

			case 1:
				Shoot();
				seqStepIndex++;
				break;
			}
		}
	}
	
	private void ManageAIStanding()
	{
		ManageRotaryMovement();
	
		transform.position = currPosition + appliedOffset;

		switch(seqStepIndex)
		{
		case 2:
			// With healthMax 200, the dragon leaves for node 1 below 140 health and for node 2
			// below 80.
			if(currentStatus.health < currentStatus.healthMax * 0.7f)
			{
				seqStepIndex++;
				MoveToNextNode();
			}
			break;

		case 3:
			if(currentStatus.health < currentStatus.healthMax * 0.4f)
			{
				seqStepIndex++;
				MoveToNextNode();
			}
			break;
		}
	}
	
	private void MoveToNextNode()
	{
		// Caps at index 2, so stepPositions needs at least three entries.
		if(attackNodeIndex < 2)
		{
			attackNodeIndex++;
			SetupMovement(eMovementType.CHASER);
			SetCurrentAction(eAction.MOVING);
		}
	}
		
		
	/// <summary>
	/// Advances the bob phase and also writes the offset into the rigidbody velocity.
	/// </summary>
	void ManageRotaryMovement()
	{
		rotationAngle += (movementMods.rotationSpeed * Time.deltaTime);
		appliedOffset.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
		myRigidbody.velocity = appliedOffset;
	}

	void ManageBursts()
	{
		// No bursts until the opening shot has fired; targets farther than maxDetectDistance are
		// ignored.
		if(seqStepIndex < 2) return;

		nextBurstTimer -= Time.deltaTime;
		
		if(nextBurstTimer <= 0f)
		{
			nextBurstTimer = shootBurstTime;
			
			if(targetCharacter != null && targetCharacterDistance < movementMods.maxDetectDistance)
			{
				StartShotBurst();
			}
		}
	}
	
	void StartShotBurst()
	{
		// A character body within radius 1 of FlamerDetectPoint selects the flamer and starts the
		// source's clip at master volume.
		if(Physics2D.OverlapCircle(flamerDetectPoint.position, 1f, characterLayerMask) != null)
		{
			currentShootMode = eShootMode.FLAMER;
			myAudioSource.volume = SoundManager.instance.fxMasterVolume;
			myAudioSource.Play();
		}
		else
		{
			currentShootMode = eShootMode.FIREBALL;
		}

		isShooting = true;
		nextShotTimer = 0f;
		shotsInBurstCount = 0;
	}
	
	void ManageShotsInBurst()
	{
		nextShotTimer -= Time.deltaTime;
		
		if(nextShotTimer <= 0f)
		{
			Shoot();
			shotsInBurstCount++;

			if(currentShootMode == eShootMode.FIREBALL)
			{
				nextShotTimer = 1f/ shootRate;

				if(shotsInBurstCount >= shotsPerBurst) 
				{
					isShooting = false;
				}
			}
			else
			{
				// Flamer puffs come every 0.09 s and stop after the 21st (count above 20), about
				// 1.8 s, also stopping the audio.
				nextShotTimer = 0.09f;

				if(shotsInBurstCount > 20)
				{
					myAudioSource.Stop();
					isShooting = false;
				}
			}
		}
	}

	/// <summary>
	/// If visible, spawns three death effects within 0.65 of the centre, then raises the scene
	/// event before the base death runs.
	/// </summary>
	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		if(showBossDisplay)HUDManager.instance.HideBossDisplay();

		if(myRenderer.isVisible)
		{
			for(int i=0; i<3; ++i)
			{
				FXManager.SpawnFX(deathFX, transform.position + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.65f));
			}
		}

		GameState.instance.levelManager.sceneControl.OnSceneEvent("GRAVONITE_SAVED", "");

		base.StartEnemyDeath(playerId);
	}
		
	/// <summary>
	/// Faces left when there is no target; sprite and scale change only when action or facing
	/// changes.
	/// </summary>
	void SetCurrentAnimation()
	{
		if(targetCharacter)
		{
	
			if(targetCharacterVector.x > 0f)
			{
				lookDirection = Global.eDirection.RIGHT;
			}
			else
			{
				lookDirection = Global.eDirection.LEFT;
			}
		}
		else
		{
			lookDirection = Global.eDirection.LEFT;
		}

		if(lastAction != currentAction || lastLookDirection != lookDirection)
		{
			lastAction = currentAction;
			lastLookDirection = lookDirection;

			headSpr.SetSprite((currentAction == eAction.SHOOTING) ? "Dragon_red-head/1" : "Dragon_red-head/0");

			if(lookDirection == Global.eDirection.LEFT)transform.localScale = new Vector3(-1, 1, 1);
			else transform.localScale = new Vector3(1, 1, 1);
		}
	}

	void Shoot()
	{		
		Vector2 diff;
		// The opening shot flies at a fixed 215°. currentShootMode starts as FIREBALL and no burst
		// can begin before seqStepIndex 2, so it is always the three-fireball spread.
		if(seqStepIndex < 2)
		{
			diff = Global.GetVectorForAngle(180f + 35f);
		}
		else
		{
			diff = (Vector2)targetCharacter.transform.position - (Vector2)firePoint.position;
		}

		float deg = Global.Angle360(Vector2.right, diff);
		
		if(currentShootMode == eShootMode.FIREBALL)
		{	
			BaseShot b;
			
			// Spread of three at deg − 15, deg and deg + 15: aim 200° gives 185°, 200° and 215°,
			// each at speed 3.5 and range 10.
			for(int i=0; i<3; ++i)
			{
				b = Instantiate(shotPrefab, firePoint.position, transform.rotation, SceneContainer.instance.transform).GetComponent<BaseShot>();
				b.damage = currentStatus.shootDamage;
				b.range = 10f;
				b.playerId = Global.ePlayerId.ENEMY;
				rotationQuat = Quaternion.AngleAxis(deg + shotAngles[i], Vector3.forward);
				b.velocity = (Vector2)((rotationQuat * Vector2.right).normalized * 3.5f);
			}
			
			FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, firePoint.position);
			StartFlashFX();

			SoundManager.instance.PlaySoundAtPosition(soundShoot, transform.position, mapZoneID, 1f, 1f);
		}
		else
		{
			// Steps 0.0005 further into negative z per puff and wraps to 0 after passing −0.02,
			// about every 40 puffs.
			firePointZOffset.z -= 0.0005f;
			if(firePointZOffset.z < -0.02f)firePointZOffset.z = 0.0f;

			BaseShot b = Instantiate(flamerPrefab, firePoint.position + firePointZOffset, transform.rotation, SceneContainer.instance.transform).GetComponent<BaseShot>();
			b.damage = currentStatus.shootDamage;
			b.playerId = Global.ePlayerId.ENEMY;
			// Each puff wobbles randomly up to ±15° and moves at 2.75; range is left as the prefab
			// sets it.
			rotationQuat = Quaternion.AngleAxis(deg + UnityEngine.Random.Range(-15f, 15f), Vector3.forward);
			b.velocity = (Vector2)((rotationQuat * Vector2.right).normalized * 2.75f);
			
			StartFlashFX();
		}
		
	}
	
	/// <summary>
	/// Only stores the type; unlike other dragons it resets no force or velocity.
	/// </summary>
	private void SetupMovement(eMovementType _movementType)
	{
		movementType = _movementType;
	}

	private void SetCurrentAction(eAction action)
	{
		currentAction = action;
	}

	/// <summary>
	/// Public entry that wakes the boss: moves toward node 0 and sets the 2.5 s delay before the
	/// cry.
	/// </summary>
	public void StartAttack()
	{
		MoveToNextNode();
		myAudioSource.PlayOneShot(soundAttack, 0.35f * SoundManager.instance.fxMasterVolume);
		currentStepTimer = 2.5f;
	}
	
	void OnDrawGizmos()
	{
        Color c = Gizmos.color;

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, movementMods.maxDistance);

		Gizmos.color = new Color(1f, 0.5f, 0.5f);
		Gizmos.DrawWireSphere(transform.position, movementMods.maxDetectDistance);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, movementMods.standDistance);

		// Radius 1 matches the OverlapCircle flamer test.
		Gizmos.DrawWireSphere(transform.Find("FlamerDetectPoint").position, 1f);

        Gizmos.color = c;
    }
}
