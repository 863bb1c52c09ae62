/*
 * Drives a flying blue dragon enemy that keeps its renderers hidden until the SPAWNING state's
 * 0.15 s timer runs out, then moves in one of several modes and fires aimed bursts at its target.
 * Update runs the per-frame AI for the current movementType, which switches between RANDOM
 * wandering, CHASER pursuit and FINE_POSITIONING hovering by target distance and sets a force or
 * patrol direction. FixedUpdate then turns that into rigidbody motion with a sine bob on y.
 * Shooting is a two-stage timer: ManageBursts waits shootBurstTime, then StartShotBurst sets the
 * SHOOTING action so ManageShotsInBurst fires shotsPerBurst shots before returning to FLYING.
 * Facing and the head animation change only when the action or look direction changes.
 */
using UnityEngine;

public class EnemyDragon_Blue : Enemy
{	
	[System.Serializable]
	public class BlueDragonMovementModifiers
	{
		public Vector2 speed;
		public float rotationSpeed;
		public float freeMoveSpeed;
		public float maxDistance;
		public float maxDetectDistance;
		public float standDistance;
		public bool HInvert;
		public bool VInvert;
	}

	public BlueDragonMovementModifiers movementMods;
    
	private Global.eDirection lookDirection;
	private Global.eDirection lastLookDirection;
	private Global.eDirection movementDirection;

	public tk2dSpriteAnimator headSpriteAnim;
	public Renderer headRenderer;

	public GameObject shotPrefab;
	public bool shootEnabled;
	public float shootRate;
	public float shootBurstTime;
	public int shotsPerBurst;
	private float nextBurstTimer;
	private float nextShotTimer;
	private int shotsInBurstCount;
	public Transform firePoint;
	private Quaternion rotationQuat;
	/// <summary>
	/// Starting at PI/2 makes the first bob value sin(PI/2) = 1, the top of the wave.
	/// </summary>
	private float rotationAngle = Mathf.PI / 2f;

	/// <summary>
	/// In SIN_HORIZONTAL this is the whole rigidbody velocity; in the other modes x stays 0 and
	/// only the y bob is added to the velocity each physics step.
	/// </summary>
	private Vector2 appliedVelocity;
	/// <summary>
	/// Force pushed each physics step in the force-driven modes; in RANDOM its x sign also decides
	/// facing.
	/// </summary>
	private Vector2 appliedForce;
	private float dampVelocity;
	/// <summary>
	/// freeMoveSpeed * 100, e.g. 1.5 gives a push of 150; only set when entering CHASER or RANDOM.
	/// </summary>
	private float freeMoveForceValue;

	private Vector2 finePositioningVector;
	/// <summary>
	/// Used twice: as the 0.15 s reveal delay while SPAWNING, then as the time left before RANDOM
	/// picks a new heading.
	/// </summary>
	private float currentStepTimer;

	protected override void Awake()
	{
		base.Awake();
		appliedVelocity = Vector2.zero;
		appliedForce = Vector2.zero;
		finePositioningVector = Vector2.zero;
		lastAction = eAction.NONE;
		lastLookDirection = Global.eDirection.NONE;
	}
	
	protected override void Start()
	{
		base.Start();

		// Initialises direction or force for the inspector's movementType before the first frame.
		SetupMovement(movementType);
		currentAction = eAction.FLYING;

		nextBurstTimer = shootBurstTime;
		currentStepTimer = 0.15f;

		myRenderer.enabled = false;
		headRenderer.enabled = false;

		Vector3 pos = transform.position;
		pos.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, pos);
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

		// HIT keeps AI and animation running, but FixedUpdate only moves the body in ACTIVE, so
		// movement pauses until the flash ends.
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
			// Scales flashAmount by the fraction of FLASH_FX_TIME still on flashTimer, so half the
			// time left gives half the flash; body and head get the same value.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) * flashAmount);
			headRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) * flashAmount);
			flashTimer-= Time.deltaTime;

			if(flashTimer <= 0f) isFlashing = false;
		}
	}

	void FixedUpdate()
	{
		if(isPaused)return;

		if(currentState == eState.ACTIVE)ManageMovement();
	}
		
	void ManageAI()
	{
		if(currentStepTimer > 0f)currentStepTimer-= Time.deltaTime;

		// During SHOOTING the shot counter replaces the burst timer, so a new burst cannot start
		// in the middle of one.
		if(currentAction == eAction.FLYING || currentAction == eAction.SHOOTING)
		{
			switch(movementType)
			{
			case eMovementType.SIN_HORIZONTAL:
				ManageAISinHorizontal();
				break;

			case eMovementType.RANDOM:
				ManageAIRandom();
				break;

			case eMovementType.CHASER:
				ManageAIChaser();
				break;

			case eMovementType.FINE_POSITIONING:
				ManageAIFinePositioning();
				break;

			case eMovementType.WAIT_FOR_ACTION:
				ManageAIStandIdle();
				break;

			}
			
			if(currentAction == eAction.SHOOTING)ManageShotsInBurst();
			else ManageBursts();
		}
	}

	void ManageAISinVertical()
	{
		if(movementMods.maxDistance > 0)
		{
			if(movementDirection == Global.eDirection.UP)
			{
				if(transform.position.y > startPosition.y + movementMods.maxDistance)
				{
					movementDirection = Global.eDirection.DOWN;
				}
			}
			else if(movementDirection == Global.eDirection.DOWN)
			{
				if(transform.position.y < startPosition.y - movementMods.maxDistance)
				{
					movementDirection = Global.eDirection.UP;
				}

			}
		}
		
	}


	/// <summary>
	/// Reverses the patrol once it passes startPosition.x ± maxDistance in its current direction:
	/// with start x 10 and maxDistance 3 it goes right until x &gt; 13, then left until x &lt; 7.
	/// With maxDistance 0 or less only map collisions reverse it.
	/// </summary>
	void ManageAISinHorizontal()
	{

		if(movementMods.maxDistance > 0)
		{
			if(movementDirection == Global.eDirection.RIGHT)
			{
				if(transform.position.x > startPosition.x + movementMods.maxDistance)
				{
					movementDirection = Global.eDirection.LEFT;
				}
			}
			else if(movementDirection == Global.eDirection.LEFT)
			{
				if(transform.position.x < startPosition.x - movementMods.maxDistance)
				{
					movementDirection = Global.eDirection.RIGHT;
				}

			}
		}
		
	}

	/// <summary>
	/// When leaving the box, the redirect takes priority and target detection is skipped for that
	/// frame. Switching to CHASER resets the burst timer so the first burst waits a full
	/// shootBurstTime.
	/// </summary>
	void ManageAIRandom()
	{
		if(currentStepTimer <= 0f)
		{
			SetupNewRandomMovement();
		}

		if(ManageOutOfLimitsForRandomAI())
		{
			return;
		}

		if(targetCharacterDistance < movementMods.maxDetectDistance)
		{
			SetupMovement(eMovementType.CHASER);
			nextBurstTimer = shootBurstTime;
		}

	}

	/// <summary>
	/// The order of checks matters: a missing or out-of-range target drops back to RANDOM, a target
	/// closer than standDistance hands over to FINE_POSITIONING, and only otherwise is full force
	/// applied along targetCharacterVector.
	/// </summary>
	void ManageAIChaser()
	{
		if(targetCharacter == null)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}
		
		if(targetCharacterDistance > movementMods.maxDetectDistance)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}

		if(targetCharacterDistance < movementMods.standDistance)
		{
			SetupMovement(eMovementType.FINE_POSITIONING);
			return;
		}

		

		appliedForce = targetCharacterVector.normalized * freeMoveForceValue;

		

		ManageOutOfLimitsMovement();

	}

	void ManageAIFinePositioning()
	{
		if(targetCharacter == null)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}
		
		// The extra 0.3 gives hysteresis: with standDistance 2 the dragon starts hovering below 2
		// but leaves only above 2.3, so it does not flicker between modes at the boundary.
		if(targetCharacterDistance > movementMods.standDistance + 0.3f)
		{
			if(targetCharacterDistance < movementMods.maxDetectDistance)
			{
				SetupMovement(eMovementType.CHASER);
			}
			else
			{
				SetupMovement(eMovementType.RANDOM);
			}

			return;
		}
		
		
		// Steers toward targetCharacterVector moved standDistance toward zero on x and 0.2 up on
		// y: with (3, 1) and standDistance 2 the steering vector is (1, 1.2). The force is 60% of
		// the CHASER push, whose freeMoveForceValue this mode keeps.
		if(targetCharacterVector.x > 0f)
		{
			finePositioningVector.Set(targetCharacterVector.x - movementMods.standDistance, targetCharacterVector.y + 0.2f);
		}
		else
		{
			finePositioningVector.Set(targetCharacterVector.x + movementMods.standDistance, targetCharacterVector.y + 0.2f);
		}
		
		appliedForce = finePositioningVector.normalized * freeMoveForceValue * 0.6f;

		ManageOutOfLimitsMovement();

	}

	/// <summary>
	/// No steering; the dragon only bobs until OnActivatorEvent switches it to RANDOM.
	/// </summary>
	void ManageAIStandIdle()
	{
	
	}

	/// <summary>
	/// For each axis where the force points further out past startPosition ± maxDistance, picks a
	/// random heading back inward on that axis; a later axis check overwrites the whole vector from
	/// an earlier one. Returns true so the caller skips detection.
	/// </summary>
	bool ManageOutOfLimitsForRandomAI()
	{
		bool outOfLimits = false;

		if(appliedForce.x > 0f && transform.position.x > startPosition.x + movementMods.maxDistance)
		{
			appliedForce.Set(Random.Range(-1f, -0.1f), Random.Range(-1f, 1f));
			outOfLimits = true;
		}
		
		if(appliedForce.x < 0f && transform.position.x < startPosition.x - movementMods.maxDistance)
		{
			appliedForce.Set(Random.Range(0.1f, 1f), Random.Range(-1f, 1f));
			outOfLimits = true;
		}
		
		if(appliedForce.y > 0f && transform.position.y > startPosition.y + movementMods.maxDistance)
		{
			appliedForce.Set(Random.Range(-1f, 1f), Random.Range(-1f, -0.1f));
			outOfLimits = true;
		}

		if(appliedForce.y < 0f && transform.position.y < startPosition.y - movementMods.maxDistance)
		{
			appliedForce.Set(Random.Range(-1f, 1f), Random.Range(0.1f, 1f));
			outOfLimits = true;
		}


		if(outOfLimits)
		{
			appliedForce.Normalize();
			// New push is 50–100% of the full force, held for 0.5–4 s before the next random
			// heading.
			appliedForce *= Random.Range(0.5f, 1f) * freeMoveForceValue;

			currentStepTimer = Random.Range(0.5f, 4f);
		}


		return outOfLimits;
	}

	/// <summary>
	/// Only zeroes force components that push further out of the box; momentum already gained still
	/// carries the body on.
	/// </summary>
	void ManageOutOfLimitsMovement()
	{
		if(appliedForce.x > 0f && transform.position.x > startPosition.x + movementMods.maxDistance)
		{
			appliedForce.x = 0;
		}
		else if(appliedForce.x < 0f && transform.position.x < startPosition.x - movementMods.maxDistance)
		{
			appliedForce.x = 0;
		}
		
		if(appliedForce.y > 0f && transform.position.y > startPosition.y + movementMods.maxDistance)
		{
			appliedForce.y = 0;
		}
		else if(appliedForce.y < 0f && transform.position.y < startPosition.y - movementMods.maxDistance)
		{
			appliedForce.y = 0;
		}
	}


	void ManageBursts()
	{
		// Bursts only build up while chasing, hovering or patrolling.
		if(!shootEnabled || movementType == eMovementType.RANDOM || movementType == eMovementType.WAIT_FOR_ACTION) return;

		nextBurstTimer -= Time.deltaTime;
		
		if(nextBurstTimer <= 0f)
		{
			// The timer restarts even when no burst fires, so a hidden or targetless dragon waits
			// a whole period again.
			nextBurstTimer = shootBurstTime;
			
			if(targetCharacter != null && myRenderer.isVisible)
			{
				StartShotBurst();
			}
		}
	}

	void StartShotBurst()
	{
		currentAction = eAction.SHOOTING;
		nextShotTimer = 0f;
		shotsInBurstCount = 0;
	}

	/// <summary>
	/// The first shot fires at once because StartShotBurst zeroes the timer. With shootRate 4 and
	/// shotsPerBurst 3, shots fall at 0, 0.25 and 0.5 s and the third returns the action to FLYING.
	/// </summary>
	void ManageShotsInBurst()
	{
		nextShotTimer -= Time.deltaTime;

		if(nextShotTimer <= 0f)
		{
			nextShotTimer = 1f/ shootRate;

			if(targetCharacter != null && myRenderer.isVisible)
			{
				Shoot();
			}

			// Counted even when the shot was skipped, so a burst still ends on time if the target
			// disappears.
			shotsInBurstCount++;

			if(shotsInBurstCount >= shotsPerBurst) currentAction = eAction.FLYING;
		}
	}


	void ManageMovement()
	{
		if(currentAction != eAction.FLYING && currentAction != eAction.SHOOTING)
		{
			return;
		}

		// FixedUpdate calls this, so Time.deltaTime below is the fixed physics step.
		switch(movementType)
		{

		case eMovementType.SIN_HORIZONTAL:

			appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
			
			if(movementDirection == Global.eDirection.RIGHT)
			{
				if(appliedVelocity.x < movementMods.speed.x)
				{
					// SmoothDamp only nears the target speed, so values within 0.001 are snapped
					// to it to stop the approach branch running forever.
					appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, movementMods.speed.x, ref dampVelocity, 0.2f);

					if(movementMods.speed.x - appliedVelocity.x < 0.001f) appliedVelocity.x = movementMods.speed.x;

				}

				if(appliedVelocity.x > movementMods.speed.x)
				{
					appliedVelocity.x = movementMods.speed.x;
				}
				
			}
			else if(movementDirection == Global.eDirection.LEFT)
			{
				if(appliedVelocity.x > -movementMods.speed.x)
				{
					appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, -movementMods.speed.x, ref dampVelocity, 0.2f);
					
					if(movementMods.speed.x + appliedVelocity.x < 0.001f) appliedVelocity.x = -movementMods.speed.x;
					
					
				}
				
				if(appliedVelocity.x < -movementMods.speed.x)
				{
					appliedVelocity.x = -movementMods.speed.x;
				}
			}

			// Assigning velocity directly means forces and collisions do not build up in this
			// mode.
			myRigidbody.velocity = appliedVelocity;
			break;

		case eMovementType.CHASER:
			// Force is applied only while at or under the speed cap; above it the velocity is
			// clamped instead, so speed hovers around freeMoveSpeed.
			if(myRigidbody.velocity.magnitude > movementMods.freeMoveSpeed)
			{
				myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.freeMoveSpeed);
			}
			else
			{
				myRigidbody.AddForce(appliedForce);
			}

			appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
			myRigidbody.velocity += appliedVelocity;
			break;

		case eMovementType.RANDOM:
			if(myRigidbody.velocity.magnitude > movementMods.freeMoveSpeed)
			{
				myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.freeMoveSpeed);
			}
			else
			{
				myRigidbody.AddForce(appliedForce);
			}
					
			appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
			myRigidbody.velocity += appliedVelocity;
			break;

		case eMovementType.FINE_POSITIONING:
			if(myRigidbody.velocity.magnitude > movementMods.freeMoveSpeed)
			{
				myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.freeMoveSpeed);
			}
			else
			{
				myRigidbody.AddForce(appliedForce);
			}
			
			appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
			myRigidbody.velocity += appliedVelocity;
			break;

		case eMovementType.WAIT_FOR_ACTION:
			appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;
			myRigidbody.velocity += appliedVelocity;
			break;
		}

		rotationAngle += (movementMods.rotationSpeed * Time.deltaTime);
	}

	/// <summary>
	/// WAIT_FOR_ACTION is not listed, so it keeps the last lookDirection.
	/// </summary>
	void SetCurrentAnimation()
	{
		switch(movementType)
		{
			
		case eMovementType.SIN_HORIZONTAL:
			lookDirection = (appliedVelocity.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
			break;
			

		case eMovementType.RANDOM:
			lookDirection = (appliedForce.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
			break;

		case eMovementType.CHASER:
		case eMovementType.FINE_POSITIONING:
			lookDirection = (targetCharacterVector.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
			break;
			
		}

		if(lastAction != currentAction || lastLookDirection != lookDirection)
		{
			lastAction = currentAction;
			lastLookDirection = lookDirection;

			headSpriteAnim.Play((currentAction == eAction.SHOOTING) ? "Dragon_blue_head_attack" : "Dragon_blue_head_idle");

			// A negative x scale mirrors the transform and its children for a left-facing dragon.
			if(lookDirection == Global.eDirection.LEFT)transform.localScale = new Vector3(-1, 1, 1);
			else transform.localScale = new Vector3(1, 1, 1);


		}
		

	}
		

	/// <summary>
	/// Aims from the head toward the target: Global.Angle360 gives the angle from Vector2.right,
	/// which turns Vector2.right into a 3.5-speed velocity. The shot is parented under
	/// SceneContainer, so the dragon's later flips and movement do not carry it.
	/// </summary>
	void Shoot()
	{
		Vector2 diff = (Vector2)targetCharacter.transform.position - (Vector2)headSpriteAnim.transform.position;
		float deg = Global.Angle360(Vector2.right, diff);

		BaseShot b = Instantiate(shotPrefab, firePoint.position, shotPrefab.transform.rotation, SceneContainer.instance.transform).GetComponent<BaseShot>();
		b.damage = currentStatus.shootDamage;
		b.range = 10f;
		b.playerId = Global.ePlayerId.ENEMY;

		rotationQuat = Quaternion.AngleAxis(deg, Vector3.forward);
		b.velocity = (Vector2)((rotationQuat * Vector2.right).normalized * 3.5f);

		FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, firePoint.position);

		StartFlashFX();
		myAudioSource.PlayOneShot(soundShoot, 0.75f * SoundManager.instance.fxMasterVolume);

	}

	/// <summary>
	/// Only SIN_HORIZONTAL reacts to map hits, reversing both patrol direction and x velocity;
	/// other modes ignore them.
	/// </summary>
	protected override void ManageMapCollision()
	{
		switch(movementType)
		{
			
		case eMovementType.SIN_HORIZONTAL:
		
			if(movementDirection == Global.eDirection.LEFT)
			{
				movementDirection = Global.eDirection.RIGHT;
			}
			else movementDirection = Global.eDirection.LEFT;
			
			appliedVelocity.x = -appliedVelocity.x;
			break;
		}

	}

	/// <summary>
	/// Every switch clears velocity and force, so no push from the previous mode carries over.
	/// </summary>
	private void SetupMovement(eMovementType _movementType)
	{
		movementType = _movementType;
		appliedVelocity.Set(0, 0);
		appliedForce.Set(0, 0);

		switch(movementType)
		{
		

		case eMovementType.SIN_HORIZONTAL:
			movementDirection = (movementMods.HInvert) ? Global.eDirection.LEFT : Global.eDirection.RIGHT;			
			break;


		case eMovementType.CHASER:
			freeMoveForceValue = movementMods.freeMoveSpeed * 100;

			break;

		case eMovementType.RANDOM:
			// Must be set before SetupNewRandomMovement, which scales its force by this value.
			freeMoveForceValue = movementMods.freeMoveSpeed * 100;
			SetupNewRandomMovement();
			break;
			
		}



	}

	/// <summary>
	/// Random heading from a square of components, normalised, scaled to 50–100% of
	/// freeMoveForceValue and held for 1–4 s.
	/// </summary>
	void SetupNewRandomMovement()
	{
		appliedForce.Set(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		
		appliedForce.Normalize();
		appliedForce *= Random.Range(0.5f, 1f) * freeMoveForceValue;

		currentStepTimer = Random.Range(1f, 4f);

	}
	
	/// <summary>
	/// Whatever the action value, starts RANDOM wandering.
	/// </summary>
	private void OnActivatorEvent(Global.eItemState action)
	{
		SetupMovement(eMovementType.RANDOM);
	}
	
	/// <summary>
	/// Circles are drawn around the current position, while the roaming limits are a square box
	/// around startPosition.
	/// </summary>
	void OnDrawGizmos()
	{
        Color c = Gizmos.color;

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, movementMods.maxDistance);

		Gizmos.color = new Color(1f, 0.5f, 0.5f);
		Gizmos.DrawWireSphere(transform.position, movementMods.maxDetectDistance);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, movementMods.standDistance);

        Gizmos.color = c;
    }
}
