/*
 * Drives an enemy that wanders while idle, then chases, hops and shoots once its target comes
 * within maxDetectDistance. Update hides it during a 0.15 s spawn delay, then each frame refreshes
 * the grounded state, runs the current behaviour through ManageAI and syncs the animation;
 * FixedUpdate converts the current action into rigidbody velocity. currentStepTimer is shared by
 * the spawn delay, stand and walk phases, jump warm-up and jump, so starting any of these actions
 * resets it. Shots are aimed by GetBallisticVelocity from targetCharacterVector at a fixed launch
 * angle.
 */
using UnityEngine;

public class EnemySkully : Enemy {
    public enum eSkullyBehaviour {IDLE, CHASING}
    public eSkullyBehaviour currentBehaviour;

    [System.Serializable]
    public class SkullyMovementModifiers {
        public float speed;
        
        public float jumpForce;

        public float minJumpToCharDistance;
        public float maxJumpToCharDistance;

        public float maxDetectDistance;

        public float minWalkTime;
    }

    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;

    public SkullyMovementModifiers movementMods;

    private float currentStepTimer;

    /// <summary>
    /// Counts down without a floor; once at or below zero during a chase walk, the enemy re-aims
    /// and the timer is reset to minWalkTime.
    /// </summary>
    private float minWalkTimer;

    private Vector2 appliedVelocity;
    private Vector2 appliedJumpForce;

    private bool isGrounded;

    // Shot stuff
    public GameObject shotPrefab;
    public bool shootEnabled;
    /// <summary>
    /// Seconds between shot attempts; shootAngle is the launch angle in degrees above horizontal
    /// used by GetBallisticVelocity.
    /// </summary>
    public float shootRate;
    public float shootAngle;

    private float nextShotTimer;
    // Shot stuff ends here

    public Collider2D myCollider;
    private PhysicsMaterial2D myMaterial;
    private float normalFriction;

    protected override void Start() {
        base.Start();

        appliedVelocity = Vector2.zero;
        appliedJumpForce = new Vector2(0f, movementMods.jumpForce);

        isGrounded = false;

        nextShotTimer = shootRate;
        
        // myCollider is read here rather than fetched, so it must be assigned in the inspector;
        // the per-instance material lets UpdateGroundedState zero friction without changing the
        // shared asset.
        normalFriction = myCollider.sharedMaterial.friction;
        myMaterial = new PhysicsMaterial2D(myCollider.sharedMaterial.name + " (Instance)");
        myMaterial.friction = normalFriction;
        myMaterial.bounciness = myCollider.sharedMaterial.bounciness;
        myCollider.sharedMaterial = myMaterial;

        currentBehaviour = eSkullyBehaviour.IDLE;
        lastAction = eAction.NONE;
        lastLookDirection = Global.eDirection.NONE;
        minWalkTimer = 0f;
        currentStepTimer = 0.15f;
        myRenderer.enabled = false;

        Vector3 fxPosition = transform.position;
        fxPosition.z -= 0.05f;
        FXManager.SpawnFX(spawnFX, fxPosition);
    }

    protected override void Update() {
        if (isPaused) {
            return;
        }
        
        base.Update();
        
        switch (currentState) {
            case eState.ACTIVE:
                UpdateGroundedState();

                ManageAI();
                SetCurrentAnimation();
                break;
            case eState.HIT: {
                UpdateGroundedState();
                
                ManageAI();
                SetCurrentAnimation();

                if (!isFlashing) {
                    currentState = eState.ACTIVE;
                }
                break;
            }
            case eState.SPAWNING:
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0f) {
                    myRenderer.enabled = true;
                    currentState = eState.ACTIVE;
                    StartRandomStand();
                }
                break;
        }
    }

    private void FixedUpdate() {
        if (isPaused) {
            return;
        }

        appliedVelocity = myRigidbody.velocity;

        switch (currentAction) {
            case eAction.WALKING:
            case eAction.SHOOTING:
                // Any direction other than LEFT, FRONT included, moves right.
                appliedVelocity.x = lookDirection == Global.eDirection.LEFT ? -movementMods.speed : movementMods.speed;
                break;
            case eAction.STANDING:
            case eAction.JUMP_WARMING:
                appliedVelocity.x = 0f;
                break;
            case eAction.JUMPING:
                // A hop moves at 1.5 times speed unless an obstacle lies ahead, in which case x
                // keeps the rigidbody's value.
                if (lookDirection == Global.eDirection.RIGHT && !myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 1)) {
                    appliedVelocity.x = movementMods.speed * 1.5f;
                } else if (lookDirection == Global.eDirection.LEFT && !myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 1)) {
                    appliedVelocity.x = -movementMods.speed * 1.5f;
                }
                break;
        }
        
        myRigidbody.velocity = appliedVelocity;
    }

    private void ManageAI() {
        if (currentStepTimer > 0f) {
            currentStepTimer -= Time.deltaTime;
        }

        minWalkTimer -= Time.deltaTime;

        switch (currentBehaviour) {
            case eSkullyBehaviour.IDLE:
                ManageIdleAI();
                break;
            case eSkullyBehaviour.CHASING:
                ManageChaseAI();
                ManageShoot();
                break;
        }
    }

    private void ManageIdleAI() {
        if (targetCharacterDistance < movementMods.maxDetectDistance) {
            StartChase();
            return;
        }

        switch (currentAction) {
            case eAction.STANDING:
                if (currentStepTimer <= 0f) {
                    StartRandomWalk();
                }
                break;
            case eAction.WALKING:
                if (currentStepTimer <= 0f) {
                    StartRandomStand();
                    break;
                }
                
                if (lookDirection == Global.eDirection.LEFT && myObstacleChecker.CheckObtacle(Global.eDirection.LEFT)) {
                    StartRandomStand();
                    break;
                }
                if (lookDirection == Global.eDirection.RIGHT && myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT)) {
                    StartRandomStand();
                }
                break;
        }
    }

    private void ManageChaseAI() {
        // Leaving the ground by any means, such as walking off a ledge, switches to JUMPING, which
        // ends only once grounded with currentStepTimer run out.
        if (!isGrounded) {
            currentAction = eAction.JUMPING;
        } else {
            switch (currentAction) {
                case eAction.WALKING:
                    // Re-aims at most once per minWalkTime, so the enemy does not flip every frame
                    // while targetCharacterVector.x hovers near zero.
                    if (minWalkTimer <= 0f) {
                        minWalkTimer = movementMods.minWalkTime;
                        lookDirection = targetCharacterVector.x < 0f ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
                    }
                    if (lookDirection == Global.eDirection.LEFT && myObstacleChecker.CheckObtacle(Global.eDirection.LEFT)) {
                        StartJumpWarming();
                    } else if (lookDirection == Global.eDirection.RIGHT && myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT)) {
                        StartJumpWarming();
                    }
                    
                    // Hops both to clear an obstacle and when the target lies within the jump band
                    // ahead; each hop begins with a 0.5 s warm-up during which FixedUpdate holds x
                    // at zero.
                    if (CheckPlayerNearForJump()) {
                        StartJumpWarming();
                    }
                    break;
                case eAction.JUMP_WARMING:
                    if (currentStepTimer <= 0f) {
                        Jump();
                    }
                    break;
                case eAction.JUMPING:
                    if (currentStepTimer <= 0f) {
                        EndJump();
                    }
                    break;
            }
        }
        
        // A chase can end only from WALKING, so a warm-up or hop in progress finishes first;
        // EndChase returns to a random stand facing front.
        if (targetCharacterDistance > movementMods.maxDetectDistance && currentAction == eAction.WALKING) {
            EndChase();
        }
    }

    private void ManageShoot() {
        if (shootEnabled) {
            nextShotTimer -= Time.deltaTime;
            if (nextShotTimer <= 0f) {
                // The timer resets on every attempt, so when a condition fails the next try waits
                // a full shootRate; a shot fires only while walking, visible to a camera, and
                // farther than maxJumpToCharDistance from the target.
                nextShotTimer = shootRate;
                if (targetCharacter != null && myRenderer.isVisible && currentAction == eAction.WALKING && targetCharacterDistance > movementMods.maxJumpToCharDistance) {
                    Shoot();
                }
            }
        }
    }

    private void StartJumpWarming() {
        currentStepTimer = 0.5f;
        currentAction = eAction.JUMP_WARMING;
    }

    private void Jump() {
        // For FLASH_FX_TIME after takeoff UpdateGroundedState reports airborne and the hop cannot
        // end.
        currentStepTimer = FLASH_FX_TIME;
        
        myRigidbody.AddForce(appliedJumpForce, ForceMode2D.Impulse);
        currentAction = eAction.JUMPING;

        myAudioSource.PlayOneShot(soundAttack, 0.65f * SoundManager.instance.fxMasterVolume);
    }

    private void EndJump() {
        currentStepTimer = 0.1f;
        currentAction = eAction.WALKING;
    }

    private void StartRandomWalk() {
        // Picks a random side and flips it if blocked; with both sides blocked, ManageIdleAI ends
        // the walk on the next frame.
        lookDirection = Random.Range(0, 2) == 0 ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
        if (lookDirection == Global.eDirection.LEFT && myObstacleChecker.CheckObtacle(Global.eDirection.LEFT)) {
            lookDirection = Global.eDirection.RIGHT;
        } else if (lookDirection == Global.eDirection.RIGHT && myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT)) {
            lookDirection = Global.eDirection.LEFT;
        }
        currentStepTimer = Random.Range(1f, 4f);
        currentAction = eAction.WALKING;
    }

    private void StartRandomStand() {
        // FRONT selects the front-facing stand clip and, not being LEFT, the unmirrored scale.
        lookDirection = Global.eDirection.FRONT;
        currentStepTimer = Random.Range(0.5f, 2f);
        currentAction = eAction.STANDING;
    }

    private void StartChase() {
        currentBehaviour = eSkullyBehaviour.CHASING;
        currentAction = eAction.WALKING;
        lookDirection = targetCharacterVector.x > 0f ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
    }

    private void EndChase() {
        currentBehaviour = eSkullyBehaviour.IDLE;
        StartRandomStand();
    }

    private void Shoot() {
        Vector3 position = transform.position;
        position.z -= 0.1f;
        // The shot sits 0.1 nearer on z, is parented under SceneContainer, and gets damage from
        // currentStatus, a range of 10 and the ballistic launch velocity toward the target.
        GameObject shotInstance = Instantiate(shotPrefab, position, transform.rotation);
        shotInstance.transform.parent = SceneContainer.instance.transform;
        SkullyShot shotComp = shotInstance.GetComponent<SkullyShot>();
        shotComp.damage = currentStatus.shootDamage;
        shotComp.range = 10f;
        shotComp.velocity = GetBallisticVelocity();
        shotComp.playerId = Global.ePlayerId.ENEMY;

        FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, position);

        StartFlashFX(0.5f);
    }

    private bool CheckPlayerNearForJump() {
        // Only the horizontal gap in the facing direction counts, with exclusive bounds: with min
        // 1 and max 3 facing right, an x offset of 2 returns true, while 0.5 or 3.5 returns false.
        if (lookDirection == Global.eDirection.LEFT && targetCharacterVector.x > -movementMods.maxJumpToCharDistance && targetCharacterVector.x < -movementMods.minJumpToCharDistance) {
            return true;
        }
        if (lookDirection == Global.eDirection.RIGHT && targetCharacterVector.x > movementMods.minJumpToCharDistance && targetCharacterVector.x < movementMods.maxJumpToCharDistance) {
            return true;
        }
        return false;
    }

    private void SetCurrentAnimation() {
        if (lastAction == currentAction && lastLookDirection == lookDirection) {
            return;
        }

        lastAction = currentAction;
        lastLookDirection = lookDirection;

        switch (currentAction) {
            case eAction.WALKING:
                bodyAni.Play("Skully_walk");
                break;
            case eAction.JUMPING:
                bodyAni.Play("Skully_jump");
                break;
            case eAction.JUMP_WARMING:
                bodyAni.Play("Skully_jump_warming");
                break;
            case eAction.STANDING:
                if (lookDirection == Global.eDirection.FRONT) {
                    bodyAni.Play("Skully_stand_front");
                } else {
                    bodyAni.Play("Skully_stand");
                }
                break;
        }

        if (lookDirection == Global.eDirection.LEFT) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = Vector3.one;
        }
    }

    private void UpdateGroundedState() {
        // While the hop timer runs, the enemy counts as airborne without the ground check;
        // standing on another enemy counts as grounded, and friction is zero only in the air.
        if (currentAction == eAction.JUMPING && currentStepTimer > 0f) {
            // jumping
            isGrounded = false;
        } else {
            myGroundChecker.UpdateState();
            isGrounded = myGroundChecker.isGrounded || myGroundChecker.isOverEnemy;
        }

        myMaterial.friction = isGrounded ? normalFriction : 0f;
    }

    private Vector2 GetBallisticVelocity() {
        Vector2 returnVel = new Vector2();

        // Absolute offsets are used, so a target above or below adds the same distance; the
        // direction (dx, dx·tan a) lies at shootAngle above horizontal and is mirrored for a
        // target on the left.
        returnVel.x = Mathf.Abs(targetCharacterVector.x);
        float h1 = Mathf.Abs(targetCharacterVector.y);
        float d1 = returnVel.x;
        float a1 = shootAngle * Mathf.Deg2Rad;

        returnVel.y = d1 * Mathf.Tan(a1);
        d1 += h1 / Mathf.Tan(a1);

        // Example: shootAngle 45, offset (-4, -2), gravity magnitude 9.81: d1 = 4 + 2 = 6, v =
        // sqrt(6 × 4.905 / 1) ≈ 5.42, and the result is about (-3.84, 3.84). shootAngle must lie
        // strictly between 0 and 90 so that tan and sin(2a) are nonzero.
        float v = Mathf.Sqrt((d1 * (Physics2D.gravity.magnitude / 2)) / (Mathf.Sin(2 * a1)));

        if (targetCharacterVector.x < 0f) {
            returnVel.x = -returnVel.x;
        }

        return returnVel.normalized * v;
    }
}
