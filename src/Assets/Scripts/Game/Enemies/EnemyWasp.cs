/*
 * Controls a flying wasp that wanders around its start position and lunges at a nearby character.
 * Update runs ManageAI to pick the action, UpdateMoveForces to turn it into appliedForce, and
 * SetCurrentAnimation to face the sprite; FixedUpdate then feeds that force to the rigidbody.
 * Flying mixes a random heading with a spinning offset and stays within maxDistance of
 * startPosition. When the target comes within maxAttackDistance, the wasp switches to a 2 s
 * warm-up. The attack is a decaying push that ends once the wasp almost stops.
 */
using UnityEngine;

public class EnemyWasp : Enemy {

	[System.Serializable]
	public class WaspMovementModifiers {
		public float speed;
		public float rotationSpeed;
		public float maxDistance;
		public float maxAttackDistance;
		public float moveForce;
		public float rotationForce;
	}

    //------------------------------------------------
    public WaspMovementModifiers movementMods;

	Global.eDirection lookDirection, lastLookDirection;

	// trail
	public TrailRenderer myTrail;

	// movement
	Vector2 appliedForce;
	Vector2 movementVector;
	Vector2 rotationVector;
	float rotationDir;
	/// <summary>
	/// Angle of the spinning offset in radians. UpdateMoveForces advances it at rotationSpeed in
	/// the direction given by rotationDir.
	/// </summary>
	float rotationAngle = Mathf.PI/2;

	// attack
	Vector2 attackVector;
	float attackVectorMagnitude;
	bool firstImpulse;

	float currentStepTimer;

	//------------------------------------------------
	protected override void Awake () {
		base.Awake ();

		appliedForce = Vector2.zero;
		movementVector = Vector2.zero;
		rotationVector = Vector2.zero;
		// Random spin direction, so wasps do not all circle the same way.
		rotationDir = (Random.value < 0.5f) ? -1 : 1;

		lastAction = eAction.NONE;

		lastLookDirection = Global.eDirection.NONE;

		myTrail.enabled = false;
	}

	//------------------------------------------------
	protected override void Start () {

		// The wasp stays hidden for 0.15 s while the spawn effect plays; the SPAWNING case in
		// Update then reveals it and starts flying.
		currentStepTimer = 0.15f;
		myRenderer.enabled = false;
		
		Vector3 position = transform.position;
		position.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, position);
	}

	//------------------------------------------------
	protected override void Update () {
		if(isPaused) {
			return;
		}

		base.Update ();

		switch(currentState) {
			case eState.ACTIVE:
				ManageAI();
				UpdateMoveForces();
				SetCurrentAnimation();
				break;
			case eState.HIT:
				ManageAI();
				UpdateMoveForces();
				SetCurrentAnimation();
				if(!isFlashing) {	// end flash 
					currentState = eState.ACTIVE;
				}
				break;
			case eState.SPAWNING:
				currentStepTimer -= Time.deltaTime;
				if(currentStepTimer <= 0) {
					myRenderer.enabled = true;
					currentState = eState.ACTIVE;
					currentAction = eAction.FLYING;
				}
				break;
			case eState.DEAD:
				break;
		}
	}

	//------------------------------------------------
	void FixedUpdate() {
		if(isPaused) {
			return;
		}

		if(currentAction == eAction.FLYING) {
			// Flying force is added only below the speed cap; attacks have no cap.
			if(myRigidbody.velocity.magnitude < movementMods.speed) {
				myRigidbody.AddForce(appliedForce);
			}
		} else if(currentAction == eAction.ATTACKING) {
			if(firstImpulse) {
				// The attack opens with an impulse of a tenth of the force, for example 6 along
				// the attack direction when the magnitude is 60. After that it keeps pushing with
				// the decaying force.
				myRigidbody.AddForce(appliedForce*0.1f, ForceMode2D.Impulse);
				firstImpulse = false;
			} else {
				myRigidbody.AddForce(appliedForce);
			}
		}
	}

	//------------------------------------------------
	void ManageAI() {
		if(currentStepTimer > 0) {
			currentStepTimer -= Time.deltaTime;
		}
		switch(currentAction) {
			case eAction.FLYING:
				ManageAIRandom();
				break;
			case eAction.ATTACK_WARMING:
				if(currentStepTimer <= 0) {
					StartAttack();
				}
				break;
			case eAction.ATTACKING:
				ManageAIAttack();
				break;
		}
	}

	//------------------------------------------------
	void ManageAIRandom() {
		if(currentStepTimer <= 0) {
			SetupNewRandomMovement();
		}

		ManageOutOfLimitsAI();

		// Checked on every flying frame, so the wasp starts warming up as soon as the target is in
		// range and then waits 2 s before StartAttack.
		if(targetCharacterDistance < movementMods.maxAttackDistance) {
			currentAction = eAction.ATTACK_WARMING;
			currentStepTimer = 2.0f;
		}
	}

	//------------------------------------------------
	void ManageAIAttack() {
		if(attackVectorMagnitude > 0) {
			// The push fades from 60 at 90 per second, reaching zero after about 0.67 s.
			attackVectorMagnitude -= (Time.deltaTime*90);
			if(attackVectorMagnitude < 0) {
				attackVectorMagnitude = 0;
			}
		}
		// The attack ends only when the rigidbody nearly stops, not when the push reaches zero.
		if(myRigidbody.velocity.magnitude < 0.1f) {
			EndAttack();
		}
	}
	
	//------------------------------------------------
	void ManageOutOfLimitsAI() {
		bool change_direction = false;
		// Each check fires only when the wasp is outside the box and still heading further out,
		// and it picks a heading back inward. A later check overrides an earlier one, so a corner
		// exit is resolved by the y axis.
		if(movementVector.x > 0 && transform.position.x > startPosition.x+movementMods.maxDistance) {
			movementVector.Set(Random.Range(-1, -0.1f), Random.Range(-1f, 1f));
			change_direction = true;
		}
		if(movementVector.x < 0 && transform.position.x < startPosition.x-movementMods.maxDistance) {
			movementVector.Set(Random.Range(0.1f, 1), Random.Range(-1f, 1f));
			change_direction = true;
		}
		if(movementVector.y > 0 && transform.position.y > startPosition.y+movementMods.maxDistance) {
			movementVector.Set(Random.Range(-1f, 1f), Random.Range(-1, -0.1f));
			change_direction = true;
		}
		if(movementVector.y < 0 && transform.position.y < startPosition.y-movementMods.maxDistance) {
			movementVector.Set(Random.Range(-1f, 1f), Random.Range(0.1f, 1));
			change_direction = true;
		}

		if(change_direction) {
			movementVector = movementVector.normalized*movementMods.moveForce;
			currentStepTimer = 1; // to avoid changes while going out
		}
	}

	//------------------------------------------------
	void StartAttack() {
		currentAction = eAction.ATTACKING;
		// The direction is locked at the start, so the wasp does not steer toward the target
		// during the lunge.
		attackVector = targetCharacterVector.normalized;
		attackVectorMagnitude = 60;
		myTrail.enabled = true;
		// Clearing drops any trail points left over from the previous attack.
		myTrail.Clear();
		firstImpulse = true;
		myAudioSource.PlayOneShot(soundAttack, 0.5f*SoundManager.instance.fxMasterVolume);
	}

	//------------------------------------------------
	void EndAttack() {
		currentAction = eAction.FLYING;
		myTrail.enabled = false;
	}

	//------------------------------------------------
	protected override void StartEnemyDeath(Global.ePlayerId playerId) {
		// Death is immediate: events, loot, points, sound and effect are all handled here, and
		// then the object is destroyed.
		currentState = eState.DEAD;
		SendDeathEvents();
		GenerateLoot();
		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);		
		if(soundDeath) {
			SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID);
		}
		// The death effect is spawned only if the wasp is on screen.
		if(myRenderer.isVisible) {
			FXManager.SpawnFX(deathFX, transform.position);
		}
		Destroy(this.gameObject);
	}

	//------------------------------------------------
	void SetCurrentAnimation() {
		switch(currentAction) {
			case eAction.FLYING:
				lookDirection = (movementVector.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
			case eAction.ATTACK_WARMING:
				lookDirection = (targetCharacterVector.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
			case eAction.ATTACKING:
				lookDirection = (attackVector.x > 0) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
				break;
		}
		// Scale is written only when the facing changes. lastLookDirection starts as NONE, so the
		// first call always sets it.
		if(lastLookDirection != lookDirection) {
			lastLookDirection = lookDirection;
			if(lookDirection == Global.eDirection.LEFT) {
				transform.localScale = new Vector3(-1, 1, 1);
			} else {
				transform.localScale = Vector3.one;
			}
		}
	}

	//------------------------------------------------
	void SetupNewRandomMovement() {
		movementVector.Set(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		movementVector = movementVector.normalized*movementMods.moveForce;
		currentStepTimer = 1;
	}

	//------------------------------------------------
	void UpdateMoveForces() {
		switch(currentAction) {
			case eAction.FLYING:
				rotationAngle -= (movementMods.rotationSpeed*Time.deltaTime*rotationDir);
				rotationVector.Set(Mathf.Cos(rotationAngle), Mathf.Sin(rotationAngle));
				// Example: with moveForce 5 and rotationForce 2, the two vectors are added and the
				// sum is rescaled to length 5, so the spin only bends the heading.
				rotationVector = rotationVector.normalized*movementMods.rotationForce;

				appliedForce = movementVector + rotationVector;
				appliedForce = appliedForce.normalized*movementMods.moveForce;
				break;
			case eAction.ATTACKING:
				appliedForce = attackVector*(attackVectorMagnitude);
				break;
		}

		// In fluid the vertical push is dropped, downward speed is cut by a fifth each frame, and
		// a constant upward force of 10 is added.
		if(myFluidChecker.fluidType != TileMapManager.eFluidType.NONE) {
			appliedForce.y = 0;
			if(myRigidbody.velocity.y < -0.05f){
				Vector2 vel = myRigidbody.velocity;
				vel.y*=0.8f;
				myRigidbody.velocity = vel;
			}
			myRigidbody.AddForce(new Vector2(0,10));
		}
	}

	//------------------------------------------------
	void OnDrawGizmos() {
		Color colorSav = Gizmos.color;
		Gizmos.color = Color.white;
		// The radii are drawn around the current position, while the wander limit is measured from
		// startPosition.
		Gizmos.DrawWireSphere(transform.position, movementMods.maxDistance);
		Gizmos.color = new Color(1.0f, 0.5f, 0.5f); 
		Gizmos.DrawWireSphere(transform.position, movementMods.maxAttackDistance);
		Gizmos.color = colorSav;
	}
}
