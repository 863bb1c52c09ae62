/*
 * Drives a floating enemy that flies in a sine wave or an ellipse, fires aimed shots and releases
 * child enemies. Update counts down the spawn delay and runs the AI state machine each frame.
 * FixedUpdate turns the chosen pattern into a rigidbody velocity, but only while the enemy is
 * ACTIVE and FLYING. The AI and the physics step share movementDirection, appliedVelocity and
 * rotationAngle: the AI flips the direction at the travel limits or on a map collision, and the
 * physics step eases the velocity toward the new side. currentStepTimer serves first as the spawn
 * delay and then as the warm-up and recovery timer of a child release.
 */
using UnityEngine;

public class EnemySkullyFloater : Enemy
{
	[System.Serializable]
	public class SkullyFloaterMovementModifiers
	{
		/// <summary>
		/// Peak speed per axis. On the travel axis it is the target speed to ease toward; on the
		/// other axis it scales the sine wave.
		/// </summary>
		public Vector2 speed;

		/// <summary>
		/// Radians per second added to rotationAngle, setting how fast the sine or ellipse phase
		/// advances.
		/// </summary>
		public float rotationSpeed;

		/// <summary>
		/// Half-width of the band around startPosition that sine movement keeps to. Zero or less
		/// turns the limit checks off, so only map collisions reverse the enemy.
		/// </summary>
		public float maxDistance;

		/// <summary>
		/// HInvert and VInvert are read in SetupMovement. The flag on the travel axis picks the
		/// start direction, and the flag on the other axis negates that axis's speed.
		/// </summary>
		public bool HInvert;

		public bool VInvert;
	}

	public SkullyFloaterMovementModifiers movementMods;

	/// <summary>
	/// A child release starts only when the target is at most this far away.
	/// </summary>
	private float attackDistance = 4f;

	private Global.eDirection movementDirection;

	/// <summary>
	/// Starts at a quarter turn, so sine movement begins at full sideways speed (sin = 1).
	/// SetupMovement resets it to zero for ELLIPSE.
	/// </summary>
	private float rotationAngle = Mathf.PI / 2f;

	public GameObject attackPrefab;

	public GameObject shotPrefab;

	private ParticleSystem chargeParticles;

	public bool attackEnabled;

	public float attackRate;

	private float nextAttackTimer;

	public bool shootEnabled;

	public float shootRate;

	private float nextShotTimer;

	public int maxChildren;

	/// <summary>
	/// Raised by Attack and lowered by OnChildDead. ManageAttack stops releasing children once it
	/// reaches maxChildren.
	/// </summary>
	private int currentChildrenCount;

	private Vector2 appliedVelocity;

	private Vector2 appliedForce;

	/// <summary>
	/// Velocity state that Mathf.SmoothDamp carries between physics steps. One value is shared by
	/// both directions.
	/// </summary>
	private float dampVelocity;

	private float currentStepTimer;

	protected override void Awake()
	{
		base.Awake();
		// The ChargeParticles child is looked up only when attacks are enabled, because only the
		// attack path plays or stops it.
		if(attackEnabled)
			chargeParticles = this.transform.Find("ChargeParticles").GetComponent<ParticleSystem>();
		appliedVelocity = Vector2.zero;
		appliedForce = Vector2.zero;
		lastAction = eAction.NONE;
	}

	protected override void Start()
	{
		base.Start();
		// SetupMovement also sets currentAction to FLYING, which ManageMovement needs before it
		// moves anything.
		SetupMovement(movementType);
		// Both cooldowns start full, so the first release or shot comes no sooner than attackRate
		// or shootRate after spawning.
		nextAttackTimer = attackRate;
		nextShotTimer = shootRate;
		// The renderer stays hidden for 0.15 s while the spawn effect plays; the SPAWNING branch
		// of Update counts this down.
		currentStepTimer = 0.15f;
		myRenderer.enabled = false;
		Vector3 pos = transform.position;
		pos.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, pos);
	}

	// Update is called once per frame
	protected override void Update()
	{
		if(isPaused)
		{
			return;
		}
		base.Update();
		switch(currentState)
		{
			case eState.ACTIVE:
				ManageAI();
				SetCurrentAnimation();
				break;
			case eState.HIT:
				ManageAI();
				// HIT lasts as long as the flash started by StartEnemyHit. The AI keeps running
				// meanwhile, but FixedUpdate moves only ACTIVE enemies, so the body gets no new
				// velocity.
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
				break;
			case eState.SPAWNING:
				currentStepTimer -= Time.deltaTime;
				if(currentStepTimer <= 0f)
				{
					myRenderer.enabled = true;
					currentState = eState.ACTIVE;
					transform.Find("TrailParticles").GetComponent<ParticleSystem>().Play();
				}
				break;
		}

	}

	protected override void LateUpdate()
	{
		if(isPaused)
		{
			return;
		}

		if(isFlashing)
		{
			// Flash strength scales with flashTimer / FLASH_FX_TIME. For example, with flashTimer
			// at half of FLASH_FX_TIME the shader gets half of flashAmount.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			flashTimer -= Time.deltaTime;
			if(flashTimer <= 0f)
			{
				isFlashing = false;
			}
		}
	}

	private void FixedUpdate()
	{
		if(isPaused)
		{
			return;
		}

		if(currentState == eState.ACTIVE)
		{
			ManageMovement();
		}
	}

	private void ManageAI()
	{
		// The timer counts down only while positive; the branches below treat zero or less as
		// expired.
		if(currentStepTimer > 0f)
		{
			currentStepTimer -= Time.deltaTime;
		}

		switch(currentAction)
		{
			case eAction.FLYING:

				// Only the sine patterns have travel limits to check. ELLIPSE skips this step and
				// goes straight to attacking and shooting.
				switch(movementType)
				{
					case eMovementType.SIN_HORIZONTAL:
						ManageAISinHorizontal();
					break;
				
					case eMovementType.SIN_VERTICAL:
						ManageAISinVertical();
					break;
				}

		  		ManageAttack();
				ManageShoot();
			break;
			case eAction.ATTACK_WARMING:
				// The 0.5 s warm-up set in ManageAttack ends here: the charge effect stops and the
				// child is spawned. Then 0.5 s in ATTACKING passes before flying resumes. During
				// both phases ManageMovement sets no velocity.
				if(currentStepTimer <= 0f)
				{
					chargeParticles.Stop();
					Attack();
					currentAction = eAction.ATTACKING;
					currentStepTimer = 0.5f;
				}
			break;
			case eAction.ATTACKING:
				if(currentStepTimer <= 0f)
				{
					currentAction = eAction.FLYING;
				}
			break;
		}

	}

	private void ManageAISinVertical()
	{
		if(movementMods.maxDistance > 0f)
		{
			switch(movementDirection)
			{
				case Global.eDirection.UP:
					// The direction flips once the enemy passes startPosition ± maxDistance, and
					// ManageMovement then eases toward the other side rather than reversing at
					// once. With startPosition.y 0 and maxDistance 2, UP becomes DOWN once y
					// exceeds 2.
					if(transform.position.y > startPosition.y + movementMods.maxDistance)
					{
						movementDirection = Global.eDirection.DOWN;
					}
				break;

				case Global.eDirection.DOWN:
					if(transform.position.y < startPosition.y - movementMods.maxDistance)
					{
						movementDirection = Global.eDirection.UP;
					}
				break;
			}
		}

	}

	private void ManageAISinHorizontal()
	{
		if(movementMods.maxDistance > 0f)
		{
			switch(movementDirection)
			{
				case Global.eDirection.RIGHT:
					if(transform.position.x > startPosition.x + movementMods.maxDistance)
					{
						movementDirection = Global.eDirection.LEFT;
					}
				break;

				case Global.eDirection.LEFT:
					if(transform.position.x < startPosition.x - movementMods.maxDistance)
					{
						movementDirection = Global.eDirection.RIGHT;
					}
				break;
			}
		}

	}

	private void ManageAttack()
	{
		if(attackEnabled && currentChildrenCount < maxChildren)
		{
			// The cooldown runs only below the child cap and is reset only when a release starts.
			// Once it expires it stays at or below zero, so a release begins as soon as a target
			// comes within attackDistance.
			nextAttackTimer -= Time.deltaTime;
			if(nextAttackTimer <= 0f)
			{
				// When the base class does not refresh the target on its own, it is refreshed here
				// just before it is read.
				if(!autoUpdateTargetCharacter)
				{
					UpdateTargetCharacter();
				}
				if (targetCharacter != null)
				{
					if (targetCharacterDistance <= attackDistance)
					{
						currentAction = eAction.ATTACK_WARMING;
						currentStepTimer = 0.5f;
						chargeParticles.Play();
						nextAttackTimer = attackRate;
					}
				}
			}
		}
	}

	private void ManageShoot()
	{
		if(shootEnabled)
		{
			nextShotTimer -= Time.deltaTime;
			if(nextShotTimer <= 0f)
			{
				// Unlike ManageAttack, the shot cooldown resets whether or not a shot is fired. An
				// enemy with no target or off screen therefore waits a full shootRate before
				// trying again.
				nextShotTimer = shootRate;
				if(!autoUpdateTargetCharacter)
				{
					UpdateTargetCharacter();
				}
				if(targetCharacter != null)
				{
					// isVisible is true only while some camera renders this renderer, so enemies
					// off screen do not shoot.
					if(myRenderer.isVisible)
					{
						Shoot();
					}
				}
			}
		}
	}

	private void ManageMovement()
	{
		// No new velocity is set while a child is being charged or released.
		if(currentAction != eAction.FLYING)
		{
			return;
		}

		switch(movementType)
		{
			case eMovementType.SIN_VERTICAL:
				// The sideways axis follows sin(rotationAngle)·speed.x. With rotationSpeed 2,
				// after 0.5 s the angle is about 2.57 rad and the sideways speed is about
				// 0.54·speed.x.
				appliedVelocity.x = Mathf.Sin(rotationAngle) * movementMods.speed.x;
				switch(movementDirection)
				{
					case Global.eDirection.UP:
						if(appliedVelocity.y < movementMods.speed.y)
						{
							// SmoothDamp eases toward the target with 0.2 s smoothing. Once within
							// 0.001 of the target, the speed snaps to it so it does not creep
							// forever.
							appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, movementMods.speed.y, ref dampVelocity, 0.2f);
							if((movementMods.speed.y - appliedVelocity.y) < 0.001f)
							{
								appliedVelocity.y = movementMods.speed.y;
							}
						}
						// Any overshoot past the target speed is clamped back to it.
						if(appliedVelocity.y > movementMods.speed.y)
						{
							appliedVelocity.y = movementMods.speed.y;
						}
					break;

					case Global.eDirection.DOWN:
						if(appliedVelocity.y > -movementMods.speed.y)
						{
							appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, -movementMods.speed.y, ref dampVelocity, 0.2f);
							if((movementMods.speed.y + appliedVelocity.y) < 0.001f)
							{
								appliedVelocity.y = -movementMods.speed.y;
							}
						}
						if(appliedVelocity.y < -movementMods.speed.y)
						{
							appliedVelocity.y = -movementMods.speed.y;
						}
					 break;
				}
				rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
				myRigidbody.velocity = appliedVelocity;
			break;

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
				rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
				myRigidbody.velocity = appliedVelocity;
			break;

			case eMovementType.ELLIPSE:
				// Velocity (sin θ·speed.x, cos θ·speed.y) traces an ellipse whose radii are speed
				// / rotationSpeed. With θ starting at 0, the enemy first moves along +y at
				// speed.y.
				appliedVelocity.Set(Mathf.Sin(rotationAngle) * movementMods.speed.x, Mathf.Cos(rotationAngle) * movementMods.speed.y);
				rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
				myRigidbody.velocity = appliedVelocity;
			break;
		}
	}

	protected override void StartEnemyHit()
	{
		StartFlashFX(1f);
		// Zeroing the velocity and leaving ACTIVE holds the enemy still until the flash ends and
		// Update returns it to ACTIVE.
		myRigidbody.velocity = Vector2.zero;
		currentState = eState.HIT;
	}

	private void SetCurrentAnimation()
	{

	}

	private void Shoot()
	{
		Vector3 pos = transform.position;
		pos.z -= 0.1f;

		GameObject shotGO = GameObject.Instantiate(shotPrefab, pos, this.transform.rotation) as GameObject;
		shotGO.transform.parent = SceneContainer.instance.transform;
		BaseShot shot = shotGO.GetComponent<BaseShot>();
		shot.damage = currentStatus.shootDamage;
		shot.range = 10f;
		// The target vector is normalized first, so the shot flies toward the target at speed 2
		// whatever the distance.
		shot.velocity = (targetCharacterVector.normalized * 2);
		shot.playerId = Global.ePlayerId.ENEMY;

		FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, pos);

		StartFlashFX(0.5f);

		myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
	}

	private void Attack()
	{
		Vector3 pos = transform.position;
		pos.z += 0.001f;

		GameObject shotGO = GameObject.Instantiate(attackPrefab, pos, this.transform.rotation) as GameObject;
		shotGO.transform.parent = SceneContainer.instance.transform;
		Enemy enemy = shotGO.GetComponent<Enemy>();
		// The child records this object as its generator. The count raised here is lowered again
		// by OnChildDead.
		enemy.generator = this.gameObject;
		currentChildrenCount++;

		myAudioSource.PlayOneShot(soundShoot, 0.7f * SoundManager.instance.fxMasterVolume);
	}

	protected override void ManageMapCollision()
	{
		// Only the sine patterns react to map collisions. Direction and travel-axis velocity flip
		// together, so easing continues toward the new side from the reflected speed. ELLIPSE
		// ignores the collision here.
		switch(movementType)
		{
			case eMovementType.SIN_HORIZONTAL:
				movementDirection = (movementDirection == Global.eDirection.LEFT ? Global.eDirection.RIGHT : Global.eDirection.LEFT);
				appliedVelocity.x = -appliedVelocity.x;
			break;	
		
			case eMovementType.SIN_VERTICAL:
				movementDirection = (movementDirection == Global.eDirection.UP ? Global.eDirection.DOWN : Global.eDirection.UP);
				appliedVelocity.y = -appliedVelocity.y;
			break;
		}
	}

	private void SetupMovement(Enemy.eMovementType _movementType)
	{
		movementType = _movementType;
		switch(movementType)
		{
			case eMovementType.SIN_VERTICAL:
				appliedVelocity.Set(0f, 0f);
				// Without the invert flags, vertical movement starts DOWN and horizontal movement
				// starts RIGHT. Negating the cross-axis speed mirrors the sine wave.
				movementDirection = (movementMods.VInvert ? Global.eDirection.UP : Global.eDirection.DOWN);
				if(movementMods.HInvert)
				{
					movementMods.speed.x = -movementMods.speed.x;
				}
			break;

			case eMovementType.SIN_HORIZONTAL:
				appliedVelocity.Set(0f, 0f);
				movementDirection = (movementMods.HInvert ? Global.eDirection.LEFT : Global.eDirection.RIGHT);
				if(movementMods.VInvert)
				{
					movementMods.speed.y = -movementMods.speed.y;
				}
			break;

			case eMovementType.ELLIPSE:
				rotationAngle = 0f;
			break;
		}

		currentAction = eAction.FLYING;
	}

	void SetupNewRandomMovement()
	{
		appliedForce.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
		appliedForce.Normalize();

		currentStepTimer = UnityEngine.Random.Range(1f, 4f);
	}

	void OnChildDead()
	{
		currentChildrenCount--;
	}

}
