/*
 * Controls a flying enemy that switches between a sine sweep, random wandering, chasing, hovering
 * near a target and standing idle, and that shoots either a spread of fireballs or a stream of
 * flames. Update runs the AI each frame. The AI picks a mode from the target distance, sets
 * appliedForce or movementDirection, and then updates the head sprite and facing. FixedUpdate
 * turns those values into rigidbody velocity or force, but only while ACTIVE. Shooting runs in a
 * loop: ManageBursts counts down to a burst, StartShotBurst picks the shot kind and sets SHOOTING,
 * and ManageShotsInBurst fires until the burst ends and sets FLYING again. Start hides both
 * renderers, and the SPAWNING state shows them after a short delay.
 */
using UnityEngine;

/// <summary>
/// EnemyDragon_Red class.
/// </summary>
public class EnemyDragon_Red : Enemy
{
	/// <summary>
	/// speed.x is the sweep speed and speed.y the height of the vertical bob. freeMoveSpeed caps
	/// speed in the free modes and scales their force. maxDistance is the half-size of the box
	/// around startPosition. HInvert makes the sweep start leftward.
	/// </summary>
	[System.Serializable]
	public class RedDragonMovementModifiers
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
	public RedDragonMovementModifiers movementMods;

	private enum eShootMode
	{
		FIREBALL,
		FLAMER
	}

	/// <summary>
	/// lastLookDirection and lastAction hold what was last applied to the head sprite and scale, so
	/// SetCurrentAnimation only writes those on a change.
	/// </summary>
	private Global.eDirection lookDirection = Global.eDirection.NONE;
	private Global.eDirection lastLookDirection = Global.eDirection.NONE;
	/// <summary>
	/// Read only by the SIN_HORIZONTAL sweep and by map collisions.
	/// </summary>
	private Global.eDirection movementDirection = Global.eDirection.NONE;

	public tk2dSprite headSpr = null;
	public Renderer headRenderer = null;
	public Transform firePoint = null;
	public GameObject shotPrefab = null;
	public GameObject flamerPrefab = null;
	public bool shootEnabled = false;
	public float shootRate = 0.0f;
	public float shootBurstTime = 0.0f;
	public int shotsPerBurst = 0;

	/// <summary>
	/// nextBurstTimer spaces bursts, nextShotTimer spaces shots inside a burst, and
	/// shotsInBurstCount counts the shots of the current burst.
	/// </summary>
	private float nextBurstTimer = 0.0f;
	private float nextShotTimer = 0.0f;
	private int shotsInBurstCount = 0;
	private Quaternion rotationQuat;
	/// <summary>
	/// Offsets in degrees from the aim angle for the three fireballs of one volley.
	/// </summary>
	private float[] shotAngles = new float[3] { -15.0f, 0.0f, 15.0f };
	private eShootMode currentShootMode = eShootMode.FIREBALL;
	private int characterLayerMask;
	private Transform flamerDetectPoint;
	/// <summary>
	/// Moves by -0.0005 for each flame shot and wraps back to 0 once below -0.02, so it cycles
	/// through about forty depths.
	/// </summary>
	private Vector3 firePointZOffset = Vector3.zero;   // to prevent flamer shots be drawn on top of each other

	/// <summary>
	/// Phase of the vertical bob in radians. Starting at 90 degrees makes the first bob velocity
	/// equal to +speed.y.
	/// </summary>
	private float rotationAngle = 90.0f * Mathf.Deg2Rad;

	/// <summary>
	/// In SIN_HORIZONTAL this is the whole rigidbody velocity; in the other modes only its y is
	/// used, and it is added on top of the physics velocity.
	/// </summary>
	private Vector2 appliedVelocity = Vector2.zero;
	private Vector2 appliedForce = Vector2.zero;
	private float dampVelocity = 0.0f;
	/// <summary>
	/// Set to freeMoveSpeed * 100 only on a switch to CHASER or RANDOM, so FINE_POSITIONING keeps
	/// the value from the mode before it; freeMoveSpeed 2 gives 200.
	/// </summary>
	private float freeMoveForceValue = 0.0f;
	private Vector2 finePositioningVector = Vector2.zero;
	/// <summary>
	/// Used as the reveal delay while SPAWNING and as the time left on the current random heading.
	/// </summary>
	private float currentStepTimer = 0.0f;


	//---------------------------------------------------------
	// Awake is called when the script instance is being loaded.
	//---------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		appliedVelocity = Vector2.zero;
		appliedForce = Vector2.zero;
		finePositioningVector = Vector2.zero;

		lastAction = eAction.NONE;
		lastLookDirection = Global.eDirection.NONE;

		// Mask with only the CharacterBody layer set, used by the flamer range test in
		// StartShotBurst.
		characterLayerMask = 1 << LayerMask.NameToLayer("CharacterBody");
		flamerDetectPoint = transform.Find("FlamerDetectPoint");
	}

	//------------------------------------------------------------------
	// This function is called after the constructor and Awake methods.
	//------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		// Clears the applied velocity and force and sets up the per-mode values for the
		// movementType chosen in the inspector.
		SetupMovement(movementType);
		currentAction = eAction.FLYING;
		nextBurstTimer = shootBurstTime;

		// While SPAWNING, the renderers stay hidden for 0.15 s as the spawn effect plays.
		currentStepTimer = 0.15f;
		myRenderer.enabled = false;
		headRenderer.enabled = false;

		Vector3 spawnPos = transform.position;
		spawnPos.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, spawnPos);
	}

	//-----------------------
	// Update is called once per frame.
	//-----------------------
	protected override void Update()
	{
		// Returning before base.Update also stops the base class from updating while paused.
		if(isPaused) return;
		base.Update();

		switch(currentState)
		{
			case eState.ACTIVE:
				ManageAI();
				SetCurrentAnimation();
				break;
			// AI and animation keep running during a hit, but FixedUpdate applies no movement
			// until the flash ends and the state returns to ACTIVE.
			case eState.HIT:
				ManageAI();			
				SetCurrentAnimation();
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
				break;
			case eState.SPAWNING:
				currentStepTimer -= Time.deltaTime;
				if(currentStepTimer <= 0.0f)
				{
					myRenderer.enabled = true;
					headRenderer.enabled = true;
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
			// The flash fades linearly. With flashTimer at half of FLASH_FX_TIME, both materials
			// get half of flashAmount.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			headRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);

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

		// In every other state, including HIT, the rigidbody gets no scripted velocity or force.
		if(currentState == eState.ACTIVE)
		{
			ManageMovement();
		}
	}

	//------------------------
	// Manage Enemy AI.
	//------------------------
	void ManageAI()
	{
		if(currentStepTimer > 0.0f)
		{
			currentStepTimer -= Time.deltaTime;
		}

		// The mode AI runs before the shot logic, so a mode change made this frame already counts
		// for the burst check on movementType.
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

			// While SHOOTING only the shots of the burst tick, and the burst timer waits until the
			// action is FLYING again.
			if(currentAction == eAction.SHOOTING)
			{
				ManageShotsInBurst();
			}
			else
			{
				ManageBursts();
			}
		}
	}

	/// <summary>
	/// Reverses the sweep once x passes startPosition ± maxDistance; start x 10 and maxDistance 3
	/// turn it left past 13 and right below 7. If maxDistance is zero or less, only map collisions
	/// turn it.
	/// </summary>
	void ManageAISinHorizontal()
	{
		if(movementMods.maxDistance > 0.0f)
		{
			switch(movementDirection)
			{
				case Global.eDirection.RIGHT:
					if(transform.position.x > (startPosition.x + movementMods.maxDistance))
					{
						movementDirection = Global.eDirection.LEFT;
					}
					break;
				case Global.eDirection.LEFT:
					if(transform.position.x < (startPosition.x - movementMods.maxDistance))
					{
						movementDirection = Global.eDirection.RIGHT;
					}
					break;
			}
		}
	}

	void ManageAIRandom()
	{
		if(currentStepTimer <= 0.0f)
		{
			SetupNewRandomMovement();
		}

		// When the dragon has been sent back into its box, target detection is skipped for this
		// frame.
		if(ManageOutOfLimitsForRandomAI()) return;

		if(targetCharacterDistance < movementMods.maxDetectDistance)
		{
			SetupMovement(eMovementType.CHASER);
			// The first burst after detection comes one full shootBurstTime later.
			nextBurstTimer = shootBurstTime;
		}
	}

	void ManageAIChaser()
	{
		// If there is no target, return to random.
		if(targetCharacter == null)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}

		// If the player runs away, return to random.
		if(targetCharacterDistance > movementMods.maxDetectDistance)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}

		// If is close to the player (standDistance), try fine positioning.
		if(targetCharacterDistance < movementMods.standDistance)
		{
			SetupMovement(eMovementType.FINE_POSITIONING);
			return;
		}

		// Full force straight at the target, with any part that would leave the box zeroed.
		appliedForce = (targetCharacterVector.normalized * freeMoveForceValue);
		ManageOutOfLimitsMovement();
	}

	void ManageAIFinePositioning()
	{
		// If there is no target, return to random.
		if(targetCharacter == null)
		{
			SetupMovement(eMovementType.RANDOM);
			return;
		}

		// Is getting away: change to chaser if the distance is less than detection.
		if(targetCharacterDistance > movementMods.standDistance + 0.3f)
		{
			if(targetCharacterDistance < movementMods.maxDetectDistance)
			{
				SetupMovement(eMovementType.CHASER);
				return;
			}
			else
			{
				SetupMovement(eMovementType.RANDOM);
				return;
			}
		}

		// Aims at a point 1.5 units from the target toward the dragon's side and standDistance
		// above it; a target vector of (4, -1) with standDistance 2 gives (2.5, 1).
		if(targetCharacterVector.x > 0)
		{
			finePositioningVector.Set(targetCharacterVector.x - 1.5f, targetCharacterVector.y + movementMods.standDistance);
		}
		else
		{
			finePositioningVector.Set(targetCharacterVector.x + 1.5f, targetCharacterVector.y + movementMods.standDistance);
		}

		// Uses 60% of the chase force so it hovers more gently.
		appliedForce = (finePositioningVector.normalized * freeMoveForceValue * 0.6f);

		ManageOutOfLimitsMovement();
	}

	void ManageAIStandIdle()
	{
	}

	/// <summary>
	/// For each axis out of the box that still points outward, rolls a new heading that points back
	/// in, at least 0.1 on that axis before normalizing. A later axis check can replace an earlier
	/// roll. Any change is scaled to 50 to 100% of freeMoveForceValue and lasts 0.5 to 4 s. Returns
	/// whether it steered.
	/// </summary>
	bool ManageOutOfLimitsForRandomAI()
	{
		bool changed = false;

		if(appliedForce.x > 0.0f && transform.position.x > (startPosition.x + movementMods.maxDistance))
		{
			appliedForce.Set(Random.Range(-1.0f, -0.1f), Random.Range(-1.0f, 1.0f));
			changed = true;
		}
		if(appliedForce.x < 0.0f && transform.position.x < (startPosition.x - movementMods.maxDistance))
		{
			appliedForce.Set(Random.Range( 0.1f, 1.0f), Random.Range(-1.0f, 1.0f));
			changed = true;
		}

		if(appliedForce.y > 0.0f && transform.position.y > (startPosition.y + movementMods.maxDistance))
		{
			appliedForce.Set(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, -0.1f));
			changed = true;
		}
		if(appliedForce.y < 0.0f && transform.position.y < (startPosition.y - movementMods.maxDistance))
		{
			appliedForce.Set(Random.Range(-1.0f, 1.0f), Random.Range( 0.1f, 1.0f));
			changed = true;
		}

		if(changed)
		{
			appliedForce.Normalize();
			appliedForce *= Random.Range(0.5f, 1.0f) * freeMoveForceValue;
			currentStepTimer = Random.Range(0.5f, 4.0f);
		}

		return changed;
	}

	/// <summary>
	/// Only zeroes outward parts of the force, so at a corner the force can become zero and only
	/// the current velocity and the bob remain.
	/// </summary>
	void ManageOutOfLimitsMovement ()
	{
		if (appliedForce.x > 0.0f && transform.position.x > (startPosition.x + movementMods.maxDistance)) {
			appliedForce.x = 0.0f;
		} else if (appliedForce.x < 0.0f && transform.position.x < (startPosition.x - movementMods.maxDistance)) {
			appliedForce.x = 0.0f;
		}

		if (appliedForce.y > 0.0f && transform.position.y > (startPosition.y + movementMods.maxDistance)) {
			appliedForce.y = 0.0f;
		} else if (appliedForce.y < 0.0f && transform.position.y < (startPosition.y - movementMods.maxDistance)) {
			appliedForce.y = 0.0f;
		}
	}

	void ManageBursts()
	{
		// Burst shooting.

		if(!shootEnabled) return;
		// Bursts happen in the other modes, such as CHASER, FINE_POSITIONING and SIN_HORIZONTAL.
		if(movementType == eMovementType.RANDOM || movementType == eMovementType.WAIT_FOR_ACTION) return;

		nextBurstTimer -= Time.deltaTime;
		if(nextBurstTimer <= 0.0f)
		{
			// The timer restarts even with no target or while off screen, so the next try is a
			// full interval later.
			nextBurstTimer = shootBurstTime;
			if(targetCharacter != null && myRenderer.isVisible)
			{
				StartShotBurst();
			}
		}
	}

	void StartShotBurst()
	{
		// Any CharacterBody collider within radius 1 of FlamerDetectPoint picks the flamer, which
		// also starts the audio source at the master effects volume.
		if(Physics2D.OverlapCircle(flamerDetectPoint.position, 1.0f, characterLayerMask) != null)
		{
			currentShootMode = eShootMode.FLAMER;
			myAudioSource.volume = SoundManager.instance.fxMasterVolume;
			myAudioSource.Play();
		}
		else
		{
			currentShootMode = eShootMode.FIREBALL;
		}
		currentAction = eAction.SHOOTING;
		// A zero timer makes the first shot fire on the next ManageShotsInBurst call.
		nextShotTimer = 0.0f;
		shotsInBurstCount = 0;
	}

	void ManageShotsInBurst()
	{
		nextShotTimer -= Time.deltaTime;
		if(nextShotTimer <= 0.0f)
		{
			if(targetCharacter != null && myRenderer.isVisible)
			{
				Shoot();
			}
			// Counted even when no shot was fired, so a burst still ends with no target or while
			// off screen.
			shotsInBurstCount++;
			if(currentShootMode == eShootMode.FIREBALL)
			{
				// shootRate 2 with shotsPerBurst 3 gives three volleys 0.5 s apart.
				nextShotTimer = 1.0f / shootRate;
				if(shotsInBurstCount >= shotsPerBurst)
				{
					currentAction = eAction.FLYING;
				}
			}
			else
			{
				// A flame every 0.09 s; the burst ends at the 21st shot, about 1.8 s in, and the
				// audio stops.
				nextShotTimer = 0.09f;
				if(shotsInBurstCount > 20)
				{
					myAudioSource.Stop();
					currentAction = eAction.FLYING;
				}
			}
		}
	}

	/// <summary>
	/// Every mode adds the bob sin(rotationAngle) * speed.y. The sweep sets the velocity outright,
	/// easing x toward ±speed.x over 0.2 s and snapping to it within 0.001. The free modes clamp a
	/// speed above freeMoveSpeed and otherwise push with appliedForce. Because the bob is added
	/// after the clamp, speed can exceed freeMoveSpeed by up to speed.y.
	/// </summary>
	void ManageMovement()
	{
		if(currentAction != eAction.FLYING && currentAction != eAction.SHOOTING)
			return;

		// Simple movement.
		switch(movementType)
		{
			case eMovementType.SIN_HORIZONTAL:
				appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;

				switch(movementDirection)
				{
					case Global.eDirection.RIGHT:
						if(appliedVelocity.x < movementMods.speed.x)
						{
							appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, movementMods.speed.x, ref dampVelocity, 0.2f);
							if((movementMods.speed.x - appliedVelocity.x) < 0.001f)
							{
								appliedVelocity.x = movementMods.speed.x;
							}
						}
						if(appliedVelocity.x > movementMods.speed.x)
						{
							appliedVelocity.x = movementMods.speed.x;
						}
						break;
					case Global.eDirection.LEFT:
						if(appliedVelocity.x > -movementMods.speed.x)
						{
							appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, -movementMods.speed.x, ref dampVelocity, 0.2f);
							if((movementMods.speed.x + appliedVelocity.x) < 0.001f)
							{
								appliedVelocity.x = -movementMods.speed.x;
							}
						}
						if(appliedVelocity.x < -movementMods.speed.x)
						{
							appliedVelocity.x = -movementMods.speed.x;
						}
						break;
				}

				myRigidbody.velocity = appliedVelocity;
				break;
			case eMovementType.CHASER:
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
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so the bob phase moves at
		// rotationSpeed radians per second.
		rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
	}

	//-----------------------
	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		if(showBossDisplay)
		{
			HUDManager.instance.HideBossDisplay();
		}

		// The three death effects land at random points within 0.65 units, and only when the
		// dragon is on screen.
		if(myRenderer.isVisible)
		{
			for(int i = 0; i < 3; i++)
			{
				FXManager.SpawnFX(deathFX, transform.position + (Vector3)Random.insideUnitCircle * 0.65f);
			}
		}
		base.StartEnemyDeath(playerId);
	}

	//--------------------------
	void SetCurrentAnimation()
	{
		// The sweep faces along its velocity, RANDOM along its force, and CHASER and
		// FINE_POSITIONING face the target; a zero value faces LEFT. WAIT_FOR_ACTION keeps the
		// last facing.
		switch(movementType)
		{
			case eMovementType.SIN_HORIZONTAL:
				lookDirection = appliedVelocity.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
			case eMovementType.RANDOM:
				lookDirection = appliedForce.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
			case eMovementType.CHASER:
			case eMovementType.FINE_POSITIONING:
				lookDirection = targetCharacterVector.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
		}

		// Check if the status has changed to update only in that case.
		if(lastAction == currentAction && lastLookDirection == lookDirection) return;
		lastAction = currentAction;
		lastLookDirection = lookDirection;

		// By Action.
		// Set the sprite
		headSpr.SetSprite(currentAction == eAction.SHOOTING ? "Dragon_red-head/1" : "Dragon_red-head/0");
		
		// By Direction.
		// The left side is the right side flipped in X scale.
		if(lookDirection == Global.eDirection.LEFT)
		{
			// A negative x scale mirrors the whole hierarchy, including firePoint and
			// FlamerDetectPoint, and replaces any other scale.
			transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
	}

	void Shoot()
	{
		// The aim angle in degrees from +x toward the target, taken from firePoint, feeds
		// Quaternion.AngleAxis about the z axis.
		var targetDir = (Vector2)(targetCharacter.transform.position - firePoint.position);
		var angle = Global.Angle360(Vector2.right, targetDir);

		if(currentShootMode == eShootMode.FIREBALL)
		{
			for(int i = 0; i < 3; i++)
			{
				// Three fireballs at -15, 0 and +15 degrees from the aim, at speed 3.5 with range
				// 10.
				var shot = (Instantiate(shotPrefab, firePoint.position, transform.rotation, SceneContainer.instance.transform) as GameObject).GetComponent<BaseShot>();
				shot.damage = currentStatus.shootDamage;
				shot.range = 10.0f;
				shot.playerId = Global.ePlayerId.ENEMY;
				rotationQuat = Quaternion.AngleAxis(angle + shotAngles[i], Vector3.forward);
				shot.velocity = (Vector2)((rotationQuat * Vector2.right).normalized * 3.5f);
			}
			FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, firePoint.position);
			StartFlashFX(0.5f);

			SoundManager.instance.PlaySoundAtPosition(soundShoot, transform.position, mapZoneID, 1.0f, 1.0f);
		}
		else
		{
			firePointZOffset.z -= 0.0005f;
			if(firePointZOffset.z < -0.02f)
			{
				firePointZOffset.z = 0.0f;
			}

			var shot = (Instantiate(flamerPrefab, firePoint.position + firePointZOffset, transform.rotation, SceneContainer.instance.transform) as GameObject).GetComponent<BaseShot>();
			shot.damage = currentStatus.shootDamage;
			shot.playerId = Global.ePlayerId.ENEMY;
			// One flame with a random spread of ±15 degrees at speed 2.75, drawn at a staggered
			// depth.
			rotationQuat = Quaternion.AngleAxis(angle + Random.Range(-15.0f, 15.0f), Vector3.forward);
			shot.velocity = (Vector2)((rotationQuat * Vector2.right).normalized * 2.75f);

			StartFlashFX(0.5f);
		}
	}

	//----------------------------------
	protected override void ManageMapCollision()
	{
		// Only the sweep reacts: it flips its direction and mirrors its x velocity so it bounces
		// off right away.
		switch(movementType)
		{
			case eMovementType.SIN_HORIZONTAL:
				movementDirection = movementDirection == Global.eDirection.LEFT ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				appliedVelocity.x = -appliedVelocity.x;
				break;
		}
	}

	//----------------------------------
	void SetupMovement(eMovementType _movementType)
	{
		movementType = _movementType;
		appliedVelocity.Set(0.0f, 0.0f);
		appliedForce.Set(0.0f, 0.0f);

		switch(movementType)
		{
			case eMovementType.SIN_HORIZONTAL:
				movementDirection = movementMods.HInvert ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
				break;
			case eMovementType.CHASER:
				freeMoveForceValue = movementMods.freeMoveSpeed * 100.0f;
				break;
			case eMovementType.RANDOM:
				freeMoveForceValue = movementMods.freeMoveSpeed * 100.0f;
				SetupNewRandomMovement();
				break;
		}
	}

	//----------------------------------
	void SetupNewRandomMovement()
	{
		appliedForce.Set(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
		appliedForce.Normalize();
		appliedForce *= Random.Range(0.5f, 1.0f) * freeMoveForceValue;
		currentStepTimer = Random.Range(1.0f, 4.0f);
	}

	//------------------------------------------------------------------
	void OnActivatorEvent(Global.eItemState action)
	{
		SetupMovement(eMovementType.RANDOM);
	}

	//--------------------------
	void OnDrawGizmos()
	{
		var prevColor = Gizmos.color;
		//-----------------------
		// AI Gizmos.
		Gizmos.color = Color.white;
		// The rings are centred on the current position, while the AI limits are measured from
		// startPosition.
		Gizmos.DrawWireSphere(transform.position, movementMods.maxDistance);
		Gizmos.color = new Color(1.0f, 0.5f, 0.5f);
		Gizmos.DrawWireSphere(transform.position, movementMods.maxDetectDistance);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, movementMods.standDistance);
		Gizmos.DrawWireSphere(transform.Find("FlamerDetectPoint").position, 1.0f);
		
		Gizmos.color = prevColor;
	}
}
