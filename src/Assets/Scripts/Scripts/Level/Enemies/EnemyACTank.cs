/*
 * Drives a wheeled tank enemy that patrols using physics wheel motors and now and then stops to
 * fire a beam at its target character. Each frame, Update runs ManageAI, a state machine over
 * currentAction, and SetCurrentAction turns each action into a wheel motor speed. In PING_PONG
 * movement the tank reverses at obstacles. In RANDOM movement it drives in timed bursts within
 * maxDistance of its start position, with one-second waits between them. While moving within
 * maxAttackDistance, a shot timer starts a 1.5-second warm-up that places a marker for the cannon
 * to turn toward, after which Shoot fires and the tank waits one second.
 */
using UnityEngine;

public class EnemyACTank : Enemy
{
	[System.Serializable]
	public class ACTankMovementModifiers
	{
		/// <summary>
		/// Magnitude written to the wheel motor speed; UpdateMoveForce picks the sign from the
		/// direction.
		/// </summary>
		public float moveForce;
		/// <summary>
		/// RANDOM mode only: how far along x from startPosition the tank may drive before
		/// CanMoveInCurrentDirection stops it.
		/// </summary>
		public float maxDistance;
		public Global.eDirection startDirection;
		/// <summary>
		/// Shooting is considered only while the target character is closer than this.
		/// </summary>
		public float maxAttackDistance;
		public Enemy.eAction startAction;
	}

	public EnemyACTank.ACTankMovementModifiers movementMods;
	private Global.eDirection moveDirection;
	/// <summary>
	/// Copy of the first wheel joint's motor; only motorSpeed is changed, so the joint's other
	/// motor settings carry over to every wheel.
	/// </summary>
	private JointMotor2D currMotorProps;
	/// <summary>
	/// RANDOM mode: seconds left in the current drive, set to between 2 and 8 by StartRandomMove.
	/// </summary>
	private float randomMoveTimer;
	private EnemyACTankCannon cannonManager;
	public GameObject targetMarkerPrefab;
	public GameObject shotPrefab;
	public float shotRate;
	private Transform firePointTrf;
	/// <summary>
	/// Counts down only during frames spent MOVING with the target in range; see ManageShooting.
	/// </summary>
	private float nextShotTimer;
	private GameObject currentMarker;
	private ContactFilter2D contactFilter;
	/// <summary>
	/// Single-slot buffer, so Shoot only ever learns the first hit along the ray.
	/// </summary>
	private RaycastHit2D[] raycastResults;
	public float rotationSpeed;
	public WheelJoint2D[] wheelJoints;
	public Rigidbody2D[] wheelRigidbodies;
	private Global.BasicRigidbodyBackup[] wheelRigidbodiesBackup;
	public Renderer[] partRenderers;
	/// <summary>
	/// Shared countdown for STARTING, WAITING, SHOOT_WARMING and SPAWNING; ManageAI decrements it
	/// every frame.
	/// </summary>
	private float currentStepTimer;

	protected override void Awake()
	{
		base.Awake();
		// Sized to three because OnPauseGame and OnResumeGame walk exactly the first three wheel
		// rigidbodies.
		this.wheelRigidbodiesBackup = new Global.BasicRigidbodyBackup[3];
	}

	protected override void Start()
	{
		base.Start();
		string[] layerNames = new string[]
		{
			"CharacterBody",
			"Ground",
			"MapObjects",
			"QuestItems"
		};
		// The beam raycast in Shoot is stopped by these four layers, and trigger colliders are
		// ignored.
		LayerMask layerMask = new LayerMask { value = LayerMask.GetMask(layerNames) };
		this.contactFilter.SetLayerMask(layerMask);
		this.contactFilter.useTriggers = false;
		this.raycastResults = new RaycastHit2D[1];
		this.cannonManager = transform.Find("Cannon").GetComponent<EnemyACTankCannon>();
		this.firePointTrf = cannonManager.transform.Find("FirePoint");
		this.nextShotTimer = this.shotRate;
		// Must be read before any SetCurrentAction call, because UpdateMoveForce writes this
		// struct back to the joints.
		this.currMotorProps = this.wheelJoints[0].motor;
		// A WAIT_FOR_ACTION tank stays idle until OnActivatorEvent starts it.
		if (this.movementType != Enemy.eMovementType.WAIT_FOR_ACTION)
		{
			this.moveDirection = this.movementMods.startDirection;
			this.SetCurrentAction(this.movementMods.startAction, this.movementMods.startDirection);
		}
	}

	protected override void Update()
	{
		if (this.isPaused)
		{
			return;
		}
		base.Update();
		switch (this.currentState)
		{
		case Enemy.eState.ACTIVE:
			this.ManageAI();
			this.SetCurrentAnimation();
			break;
		// HIT keeps the AI running and returns to ACTIVE once LateUpdate has ended the flash.
		case Enemy.eState.HIT:
			this.ManageAI();
			this.SetCurrentAnimation();
			if (!this.isFlashing)
			{
				this.currentState = Enemy.eState.ACTIVE;
			}
			break;
		case Enemy.eState.SPAWNING:
			// While SPAWNING, the main renderer is switched back on and the tank becomes ACTIVE
			// once currentStepTimer reaches zero.
			this.currentStepTimer -= Time.deltaTime;
			if (this.currentStepTimer <= 0f)
			{
				this.myRenderer.enabled = true;
				this.currentState = Enemy.eState.ACTIVE;
			}
			break;
		}
	}

	protected override void LateUpdate()
	{
		if (this.isPaused)
		{
			return;
		}
		if (this.isFlashing)
		{
			// Flash strength falls linearly with the time left: with flashTimer at half of
			// FLASH_FX_TIME, the shader gets half of flashAmount. The part renderers get the same
			// value, so the whole tank flashes together.
			this.myRenderer.material.SetFloat("_FlashAmount", this.flashTimer / Enemy.FLASH_FX_TIME * this.flashAmount);
			Renderer[] renderers = this.partRenderers;
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				renderer.material.SetFloat("_FlashAmount", this.flashTimer / Enemy.FLASH_FX_TIME * this.flashAmount);
			}
			this.flashTimer -= Time.deltaTime;
			if (this.flashTimer <= 0f)
			{
				this.isFlashing = false;
			}
		}
	}

	private void ManageAI()
	{
		// The timer also decrements while MOVING and WAIT_FOR_ACTION, which is why StartWait,
		// StartShotWarming and the STARTING branch of SetCurrentAction each reset it on entry.
		this.currentStepTimer -= Time.deltaTime;
		if (this.movementType == Enemy.eMovementType.WAIT_FOR_ACTION)
		{
			return;
		}
		switch (this.currentAction)
		{
		case Enemy.eAction.STARTING:
			this.ManageStarting();
			break;
		case Enemy.eAction.MOVING:
			this.ManageMovement();
			if (this.targetCharacter != null && this.targetCharacterDistance < this.movementMods.maxAttackDistance)
			{
				this.ManageShooting();
			}
			break;
		case Enemy.eAction.WAITING:
			// After a wait, PING_PONG resumes its last direction while RANDOM rolls a new move.
			if (this.currentStepTimer <= 0f)
			{
				if (this.movementType == Enemy.eMovementType.PING_PONG)
				{
					this.SetCurrentAction(Enemy.eAction.MOVING, this.moveDirection);
				}
				else
				{
					this.StartRandomMove();
				}
			}
			break;
		case Enemy.eAction.SHOOT_WARMING:
			if (this.currentStepTimer <= 0f)
			{
				this.Shoot();
			}
			break;
		// SHOOTING lasts one frame: Shoot sets it, and the next frame starts a one-second wait.
		case Enemy.eAction.SHOOTING:
			this.StartWait();
			break;
		}
	}

	private void ManageStarting()
	{
		if (this.currentStepTimer <= 0f)
		{
			// Once the two-second STARTING timer runs out, the tank keeps driving in
			// startDirection as MOVING.
			this.SetCurrentAction(Enemy.eAction.MOVING, this.movementMods.startDirection);
		}
	}

	private void ManageMovement()
	{
		Enemy.eMovementType eMovementType = this.movementType;
		if (eMovementType != Enemy.eMovementType.RANDOM)
		{
			if (eMovementType == Enemy.eMovementType.PING_PONG)
			{
				// PING_PONG never stops at an obstacle; it flips between LEFT and RIGHT and keeps
				// driving, and a moveDirection of NONE flips to RIGHT.
				if (!this.CanMoveInCurrentDirection())
				{
					this.moveDirection = ((this.moveDirection != Global.eDirection.RIGHT) ? Global.eDirection.RIGHT : Global.eDirection.LEFT);
					this.SetCurrentAction(Enemy.eAction.MOVING, this.moveDirection);
				}
			}
		}
		else
		{
			// RANDOM drives until it is blocked, out of range, or randomMoveTimer expires, then
			// waits one second.
			this.randomMoveTimer -= Time.deltaTime;
			if (!this.CanMoveInCurrentDirection())
			{
				this.StartWait();
			}
		}
	}

	private void StartRandomMove()
	{
		// Left and right have even odds, and the drive lasts 2 to 8 seconds; for example, a roll
		// of 0.5 gives 5 seconds.
		this.moveDirection = ((UnityEngine.Random.value <= 0.5f) ? Global.eDirection.LEFT : Global.eDirection.RIGHT);
		this.randomMoveTimer = 2f + UnityEngine.Random.value * 6f;
		// If the first pick is blocked, the direction is flipped once without a recheck, so the
		// next ManageMovement may end the move at once.
		if (!this.CanMoveInCurrentDirection())
		{
			this.moveDirection = ((this.moveDirection != Global.eDirection.RIGHT) ? Global.eDirection.RIGHT : Global.eDirection.LEFT);
		}
		this.SetCurrentAction(Enemy.eAction.MOVING, this.moveDirection);
	}

	private void StartWait()
	{
		this.SetCurrentAction(Enemy.eAction.WAITING, Global.eDirection.NONE);
		this.currentStepTimer = 1f;
	}

	private bool CanMoveInCurrentDirection()
	{
		// Only LEFT or RIGHT can fail; NONE, and any movement type other than RANDOM or PING_PONG,
		// return true.
		Enemy.eMovementType eMovementType = this.movementType;
		if (eMovementType != Enemy.eMovementType.RANDOM)
		{
			if (eMovementType == Enemy.eMovementType.PING_PONG)
			{
				if (this.moveDirection == Global.eDirection.RIGHT)
				{
					if (this.myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 0))
					{
						return false;
					}
				}
				else if (this.moveDirection == Global.eDirection.LEFT && this.myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 0))
				{
					return false;
				}
			}
		}
		else if (this.moveDirection == Global.eDirection.RIGHT)
		{
            // RANDOM also stops at its range limit: with startPosition.x 10 and maxDistance 4,
            // moving right fails once x exceeds 14. It also fails when the timed drive ends.
            if (this.myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 0) || base.transform.position.x - this.startPosition.x > this.movementMods.maxDistance || this.randomMoveTimer <= 0f)
			{
				return false;
			}
		}
		else if (this.moveDirection == Global.eDirection.LEFT && (this.myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 0) || this.startPosition.x - base.transform.position.x > this.movementMods.maxDistance || this.randomMoveTimer <= 0f))
		{
			return false;
		}
		return true;
	}

	private void ManageShooting()
	{
		this.nextShotTimer -= Time.deltaTime;
		// The timer restarts on each elapse even if no shot begins, so with shotRate 3 a warm-up
		// can start at most once per 3 seconds of in-range movement.
		if (this.nextShotTimer < 0f)
		{
			this.nextShotTimer = this.shotRate;
			if (this.cannonManager.CheckTargetInSight())
			{
				this.StartShotWarming();
			}
		}
	}

	private void UpdateMoveForce(Global.eDirection direction)
	{
		switch (direction)
		{
		case Global.eDirection.RIGHT:
			// RIGHT uses a negative motor speed; for example, moveForce 300 gives -300.
			this.currMotorProps.motorSpeed = -this.movementMods.moveForce;
			break;
		case Global.eDirection.LEFT:
			this.currMotorProps.motorSpeed = this.movementMods.moveForce;
			break;
		default:
			this.currMotorProps.motorSpeed = 0f;
			break;
		}
		// JointMotor2D is a struct, so the changed copy must be assigned back to every joint to
		// take effect.
		WheelJoint2D[] joints = this.wheelJoints;
		for (int i = 0; i < joints.Length; i++)
		{
			WheelJoint2D wheelJoint = joints[i];
			wheelJoint.motor = this.currMotorProps;
		}
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		// The marker is parented to the scene container rather than the tank, so it has to be
		// destroyed here explicitly.
		if (this.currentMarker != null)
		{
			Object.Destroy(this.currentMarker);
		}
		base.StartEnemyDeath(playerId);
	}

	private void SetCurrentAnimation()
	{
		// The cannon only turns while a target exists; during a warm-up it aims at the marker,
		// otherwise at the character.
		if (this.targetCharacter != null)
		{
			this.cannonManager.UpdateCannonRotation();
		}
	}

	private void StartShotWarming()
	{
		// Entering SHOOT_WARMING stops the wheels. The marker is fixed where the target stands
		// now, and the beam later goes to this spot even if the target moves.
		this.SetCurrentAction(Enemy.eAction.SHOOT_WARMING, Global.eDirection.NONE);
		this.currentMarker = Object.Instantiate(this.targetMarkerPrefab, this.targetCharacter.transform.position, this.targetMarkerPrefab.transform.rotation);
		this.currentMarker.transform.parent = SceneContainer.instance.transform;
		this.cannonManager.targetMarkTrf = this.currentMarker.transform;
		this.cannonManager.StartChargeParticles();
		this.currentStepTimer = 1.5f;
	}

	private void Shoot()
	{
		this.SetCurrentAction(Enemy.eAction.SHOOTING, Global.eDirection.NONE);
		// The beam ends at the first blocking collider between the fire point and the marker,
		// searching no farther than the marker; with no hit it ends on the marker.
		Vector2 toMarker = this.currentMarker.transform.position - this.firePointTrf.position;
		int hitCount = Physics2D.Raycast(this.firePointTrf.position, toMarker, this.contactFilter, this.raycastResults, toMarker.magnitude);
		GameObject shotObject = Object.Instantiate(this.shotPrefab, this.firePointTrf.position, this.shotPrefab.transform.rotation);
		shotObject.transform.parent = SceneContainer.instance.transform;
		InstantShot shot = shotObject.GetComponent<InstantShot>();
		shot.damage = this.currentStatus.shootDamage;
		shot.playerId = Global.ePlayerId.ENEMY;
		if (hitCount > 0)
		{
			shot.finalPosition = this.raycastResults[0].point;
		}
		else
		{
			shot.finalPosition = this.currentMarker.transform.position;
		}
		shot.beamDuration = 0.4f;
		shot.beamThickness = 7;
		this.StartFlashFX(0.5f);
		this.myAudioSource.PlayOneShot(this.soundShoot, SoundManager.instance.fxMasterVolume);
		// Once destroyed, cannonManager.targetMarkTrf converts to false in Unity, so the cannon
		// goes back to tracking the character.
		if (this.currentMarker)
		{
			Object.Destroy(this.currentMarker);
		}
		this.cannonManager.StopChargeParticles();
	}

	/// <summary>
	/// MOVING drives in the given direction; STARTING also drives and arms a two-second timer;
	/// every other action stops the wheels and ignores the direction.
	/// </summary>
	private void SetCurrentAction(Enemy.eAction action, Global.eDirection direction = Global.eDirection.NONE)
	{
		this.currentAction = action;
		Enemy.eAction eAction = this.currentAction;
		if (eAction != Enemy.eAction.MOVING)
		{
			if (eAction != Enemy.eAction.STARTING)
			{
				this.UpdateMoveForce(Global.eDirection.NONE);
			}
			else
			{
				this.currentStepTimer = 2f;
				this.UpdateMoveForce(direction);
			}
		}
		else
		{
			this.UpdateMoveForce(direction);
		}
	}

	public void AutodestroyEnemy()
	{
		if (this.currentMarker)
		{
			Object.Destroy(this.currentMarker);
		}
		// The death effect is spawned only if the tank is on screen.
		if (this.myRenderer.isVisible)
		{
			FXManager.SpawnFX(this.deathFX, base.transform.position);
		}
		Object.Destroy(base.gameObject);
	}

	private void OnActivatorEvent(Global.eItemState action)
	{
		// Whatever the action value, the activator turns the tank into a RANDOM mover that begins
		// with the configured start action.
		this.movementType = Enemy.eMovementType.RANDOM;
		this.moveDirection = this.movementMods.startDirection;
		this.SetCurrentAction(this.movementMods.startAction, this.movementMods.startDirection);
	}

	protected override void OnPauseGame()
	{
		// The guard keeps a second pause from overwriting the backup with the already frozen zero
		// velocities.
		if (this.isPaused)
		{
			return;
		}
		base.OnPauseGame();
		this.UpdateMoveForce(Global.eDirection.NONE);
		// Requires at least three entries in wheelRigidbodies, and only the first three are
		// frozen.
		for (int i = 0; i < 3; i++)
		{
			this.wheelRigidbodiesBackup[i].isKinematic = this.wheelRigidbodies[i].isKinematic;
			this.wheelRigidbodiesBackup[i].velocity = this.wheelRigidbodies[i].velocity;
			this.wheelRigidbodiesBackup[i].angularVelocity = this.wheelRigidbodies[i].angularVelocity;
			this.wheelRigidbodies[i].isKinematic = true;
			this.wheelRigidbodies[i].velocity = Vector2.zero;
			this.wheelRigidbodies[i].angularVelocity = 0f;
		}
	}

	protected override void OnResumeGame()
	{
		if (!this.isPaused)
		{
			return;
		}
		base.OnResumeGame();
		for (int i = 0; i < 3; i++)
		{
			this.wheelRigidbodies[i].isKinematic = this.wheelRigidbodiesBackup[i].isKinematic;
			this.wheelRigidbodies[i].velocity = this.wheelRigidbodiesBackup[i].velocity;
			this.wheelRigidbodies[i].angularVelocity = this.wheelRigidbodiesBackup[i].angularVelocity;
		}
		// The motor is restored from moveDirection, not from currentAction.
		this.UpdateMoveForce(this.moveDirection);
	}

	private void OnDrawGizmos()
	{
		// Draws the RANDOM range around the current position, which matches the runtime limit only
		// while the tank is at its start position.
		if (this.movementType == Enemy.eMovementType.RANDOM)
		{
			Vector3 leftPoint = base.transform.position;
			Vector3 rightPoint = base.transform.position;
			leftPoint.x -= this.movementMods.maxDistance;
			rightPoint.x += this.movementMods.maxDistance;
			Gizmos.DrawLine(leftPoint, rightPoint);
		}
	}
}
