/*
 * Moves a creature that wanders at random and chases and shoots bubbles at a target within
 * maxChaseDistance. The same distance check switches it both ways. Update runs the AI, which sets
 * the mode and appliedForce. FixedUpdate pushes the rigidbody with that force under a per-mode
 * speed cap in both ACTIVE and HIT. Outside a fluid it cannot push upward and gets gravity 0.5,
 * and inside a fluid its gravity is off. An eye child is shifted along the velocity.
 */
using UnityEngine;

/// <summary>
/// EnemyEyetopus class.
/// </summary>
public class EnemyEyetopus : Enemy
{
	[System.Serializable]
	public class EyetopusMovementModifiers
	{
		public float randomMoveSpeed;
		public float chaseMoveSpeed;
		public float maxDistance;
		public float maxChaseDistance;
	}
	public EyetopusMovementModifiers movementMods;

	public GameObject shotPrefab = null;
	public float fireRate = 0.0f;

	private float nextShotTimer = 0.0f;

	/// <summary>
	/// The Eye/EyeBody child: SetCurrentAnimation shifts it, and LateUpdate flashes its renderer
	/// along with the body.
	/// </summary>
	private Transform eyeBody = null;
	private Vector3 eyeLocalPos = Vector3.zero;
	private Renderer eyeRenderer = null;

	private Vector2 appliedForce = Vector2.zero;
	/// <summary>
	/// Set to chaseMoveSpeed or randomMoveSpeed times 50 by SetupMovement.
	/// </summary>
	private float moveForceValue = 0.0f;
	private float currentStepTimer = 0.0f;

	//---------------------------------------------------------
	// Awake is called when the script instance is being loaded.
	//---------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		eyeBody = transform.Find("Eye").Find("EyeBody");
		eyeLocalPos = Vector3.zero;
		eyeRenderer = eyeBody.GetComponent<Renderer>();
		appliedForce = Vector2.zero;
		lastAction = eAction.NONE;
	}

	//------------------------------------------------------------------
	// This function is called after the constructor and Awake methods.
	//------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		SetupMovement(movementType);
	}

	//-----------------------
	// Update is called once per frame.
	//-----------------------
	protected override void Update()
	{
		if(isPaused) return;
		base.Update();

		switch(currentState)
		{
			case eState.ACTIVE:
				ManageAI();
				SetCurrentAnimation();
				break;
			// During a hit the AI and movement go on, but the eye offset is not updated.
			case eState.HIT:
				ManageAI();			
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
				break;
		}
	}

	//-----------------------
	// LateUpdate is called once per frame, after all Update methods were called.
	//-----------------------
	protected override void LateUpdate()
	{
		if(isPaused) return;

		if(isFlashing)
		{
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			eyeRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);

			flashTimer -= Time.deltaTime;
			if(flashTimer <= 0.0f)
			{
				isFlashing = false;
			}
		}
	}

	//-----------------------
	// Fixed Update.
	//-----------------------
	void FixedUpdate()
	{
		if(isPaused) return;

		if(currentState == eState.ACTIVE || currentState == eState.HIT)
		{
			ManageMovement();
		}
	}

	//------------------------
	void ManageAI()
	{
		if(currentStepTimer > 0.0f)
		{
			currentStepTimer -= Time.deltaTime;
		}

		// Only CHASER shoots, and movement types other than CHASER and RANDOM run no AI.
		switch(movementType)
		{
			case eMovementType.CHASER:
				ManageAIChaser();
				ManageShooting();
				break;
			case eMovementType.RANDOM:
				ManageAIRandom();
				break;
		}
	}

	void ManageAIChaser()
	{
		if(targetCharacter != null)
		{
			if(targetCharacterDistance < movementMods.maxChaseDistance)
			{
				// The force points straight at the target at full moveForceValue, limited by the
				// fluid and obstacle rules.
				appliedForce = (Vector2)(targetCharacter.transform.position - transform.position);
				appliedForce.Normalize();
				appliedForce *= moveForceValue;

				ManageOutOfLimitsAI();
			}
			else
			{
				appliedForce.Set(0.0f, 0.0f);
				// startPosition becomes the spot where the chase was given up before random
				// wandering starts.
				startPosition = transform.position;
				SetupMovement(eMovementType.RANDOM);
			}
		}
	}

	void ManageAIRandom()
	{
		if(currentStepTimer <= 0.0f)
		{
			SetupNewRandomMovement();
		}

		ManageOutOfLimitsAI();

		if(targetCharacterDistance < movementMods.maxChaseDistance)
		{
			SetupMovement(eMovementType.CHASER);
		}
	}

	/// <summary>
	/// Outside a fluid, upward force is removed and horizontal force stops at an obstacle, with
	/// gravity 0.5. Inside a fluid, gravity is 0 and the force is left as it is. Gravity only
	/// changes when the AI calls this.
	/// </summary>
	void ManageOutOfLimitsAI()
	{
		if(myFluidChecker.fluidType == TileMapManager.eFluidType.NONE)
		{
			// It can't move away of the ground.
			if(appliedForce.y > 0.0f)
			{
				appliedForce.y = 0.0f;
			}

			// Check if it can continue in the same horizontal direction.
			if(appliedForce.x > 0.0f && myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 0))
			{
				appliedForce.x = 0.0f;
			}
			else if(appliedForce.x < 0.0f && myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 0))
			{
				appliedForce.x = 0.0f;
			}

			myRigidbody.gravityScale = 0.5f;
		}
		else
		{
			myRigidbody.gravityScale = 0.0f;
		}
	}

	//--------------------------
	void ManageShooting()
	{
		// The timer keeps counting down out of range, so a shot fires on the first chasing frame
		// once it is below zero; it starts at 0.
		nextShotTimer -= Time.deltaTime;
		if(nextShotTimer < 0.0f && targetCharacterDistance <= movementMods.maxChaseDistance)
		{
			Shoot();
			nextShotTimer = fireRate;
		}
	}

	//--------------------------
	void Shoot()
	{
		GameObject shot = null;
		Vector3 position = transform.position;
		position.z -= 0.1f;
		shot = Instantiate(shotPrefab, position, transform.rotation, SceneContainer.instance.transform) as GameObject;
		// The prefab needs an EnemyEyetopusBubble, which gets speed 2 toward the target.
		shot.GetComponent<EnemyEyetopusBubble>().startVelocity = targetCharacterVector.normalized * 2.0f;

		FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE_MINI, position);
		StartFlashFX(0.5f);

		myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
	}

	//----------------------------------
	void SetupMovement(eMovementType _movementType)
	{
		movementType = _movementType;

		switch(movementType)
		{
			case eMovementType.CHASER:
				moveForceValue = movementMods.chaseMoveSpeed * 50.0f;
				break;
			case eMovementType.RANDOM:
				moveForceValue = movementMods.randomMoveSpeed * 50.0f;
				SetupNewRandomMovement();
				break;
		}
	}

	//----------------------------------
	void SetupNewRandomMovement()
	{
		appliedForce.Set(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
		appliedForce.Normalize();
		appliedForce *= Random.Range(0.5f, 1.0f) * moveForceValue;
		currentStepTimer = Random.Range(1.0f, 4.0f);
	}

	//--------------------------
	void ManageMovement()
	{
		// Simple movement.
		switch(movementType)
		{
			// Same rule in both modes: above the mode's speed the velocity is clamped, otherwise
			// the force is added.
			case eMovementType.CHASER:
				if(myRigidbody.velocity.magnitude > movementMods.chaseMoveSpeed)
				{
					myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.chaseMoveSpeed);
				}
				else
				{
					myRigidbody.AddForce(appliedForce);
				}
				break;
			case eMovementType.RANDOM:
				if(myRigidbody.velocity.magnitude > movementMods.randomMoveSpeed)
				{
					myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.randomMoveSpeed);
				}
				else
				{
					myRigidbody.AddForce(appliedForce);
				}
				break;
		}
	}

	//--------------------------
	void SetCurrentAnimation()
	{
		// The eye shifts by half the velocity, capped at 0.05 units; a velocity of (0.06, 0) gives
		// 0.03 and (1, 0) gives 0.05.
		eyeLocalPos = Vector2.ClampMagnitude((Vector2)myRigidbody.velocity * 0.5f, 0.05f);
		eyeBody.transform.localPosition = eyeLocalPos;
	}
}
