/*
 * Drives a ground enemy that hops back and forth within maxDistance of its start position. Start
 * gives the collider its own physics material and hides the renderer. Update counts down a short
 * spawn delay, then each frame refreshes the grounded state, advances the AI timers and action
 * state machine, and syncs the animation. FixedUpdate turns the current action into rigidbody
 * velocity, and sets a nonzero x only during hops. Movement cycles STANDING, then WALKING made of
 * repeated JUMPING/WALKING hops, then STANDING again; currentStepTimer times the stand and walk
 * phases and actionTimer times each hop.
 */
using UnityEngine;

public class EnemyRhinoFrog : Enemy {
    [System.Serializable]
    public class RhinoFrogMovementModifiers {
        public float speed;
        
        public float jumpForce;

        public float maxDistance;
    }

    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;

    public RhinoFrogMovementModifiers movementMods;

    public float attackSoundVolume;
    public float maxSoundPitch;

    /// <summary>
    /// Times the spawn delay, then each stand or walk phase; actionTimer times a single hop and the
    /// pause after landing.
    /// </summary>
    private float currentStepTimer;
    private float actionTimer;

    private Vector2 appliedVelocity;
    private Vector2 appliedJumpForce;

    private bool isGrounded;

    private Collider2D myCollider;
    private PhysicsMaterial2D myMaterial;
    private float normalFriction;

    protected override void Start() {
        base.Start();

        appliedVelocity = Vector2.zero;
        appliedJumpForce = new Vector2(0f, movementMods.jumpForce);

        isGrounded = false;

        myCollider = GetComponent<Collider2D>();
        normalFriction = myCollider.sharedMaterial.friction;
        // The new material copies the shared one's friction and bounciness and replaces it on this
        // collider only, so UpdateGroundedState can zero friction in the air without changing
        // other colliders that use the same asset.
        myMaterial = new PhysicsMaterial2D(myCollider.sharedMaterial.name + " (Instance)");
        myMaterial.friction = normalFriction;
        myMaterial.bounciness = myCollider.sharedMaterial.bounciness;
        myCollider.sharedMaterial = myMaterial;

        lastAction = eAction.NONE;
        lastLookDirection = Global.eDirection.NONE;
        // The renderer stays hidden for these 0.15 s; the SPAWNING branch of Update counts them
        // down, shows the enemy and starts a stand.
        currentStepTimer = 0.15f;
        myRenderer.enabled = false;

        Vector3 fxPosition = transform.position;
        fxPosition.z -= 0.05f;
        FXManager.SpawnFX(spawnFX, fxPosition);
        
        currentState = eState.SPAWNING;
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
            // HIT runs the same logic as ACTIVE and returns to ACTIVE once isFlashing turns false.
            case eState.HIT:
                UpdateGroundedState();
                
                ManageAI();
                SetCurrentAnimation();

                if (!isFlashing) {
                    currentState = eState.ACTIVE;
                }
                break;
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

        // Starting from the rigidbody's velocity keeps y from gravity and jump impulses; WALKING
        // is not listed, so in the pause between hops x stays as the rigidbody has it while the
        // grounded friction acts on it.
        appliedVelocity = myRigidbody.velocity;
        
        if (currentAction == eAction.STANDING || 
            currentAction == eAction.JUMP_WARMING ||
            currentAction == eAction.HIT) {
            appliedVelocity.x = 0f;
        } else if (currentAction == eAction.JUMPING) {
            // While a hop is under way, x is driven toward lookDirection, scaled by the fluid
            // checker's factor; with an obstacle ahead x is left unchanged.
            if (lookDirection == Global.eDirection.RIGHT && !myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT)) {
                appliedVelocity.x = movementMods.speed * myFluidChecker.speedXLimitFactor;
            } else if (lookDirection == Global.eDirection.LEFT && !myObstacleChecker.CheckObtacle(Global.eDirection.LEFT)) {
                appliedVelocity.x = -movementMods.speed * myFluidChecker.speedXLimitFactor;
            }
        }
        
        myRigidbody.velocity = appliedVelocity;
    }

    private void ManageAI() {
        if (currentStepTimer > 0f) {
            currentStepTimer -= Time.deltaTime;
        }

        if (actionTimer > 0f) {
            actionTimer -= Time.deltaTime;
        }
        
        ManageWalkAI();
    }

    private void ManageWalkAI() {
        switch (currentAction) {
            case eAction.STANDING:
                if (currentStepTimer <= 0f) {
                    StartWalk();
                }
                break;
            case eAction.WALKING:
                if (currentStepTimer <= 0f) {
                    StartRandomStand();
                    break;
                }
                
                // Ends the walk at an obstacle or at maxDistance; e.g. with startPosition.x 5 and
                // maxDistance 3, a left-facing walk stops once x is 2 or less.
                if (lookDirection == Global.eDirection.LEFT) {
                    if (myObstacleChecker.CheckObtacle(Global.eDirection.LEFT) ||
                        (startPosition.x - transform.position.x) >= movementMods.maxDistance) {
                        StartRandomStand();
                        break;
                    }
                } else if (lookDirection == Global.eDirection.RIGHT) {
                    if (myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT) ||
                        (transform.position.x - startPosition.x) >= movementMods.maxDistance) {
                        StartRandomStand();
                        break;
                    }
                }
                
                // A hop starts once the post-landing pause set by EndJump has run out, so a walk
                // is a chain of hops until currentStepTimer expires.
                if (actionTimer <= 0f) {
                    Jump();
                }
                break;
            case eAction.JUMPING:
                if (actionTimer <= 0f) {
                    // Landing can end the hop only after the 0.2 s set by Jump.
                    if (isGrounded) {
                        EndJump();
                    }
                }
                break;
        }
    }

    private void StartJumpWarming() {
        currentStepTimer = 0.5f;
        currentAction = eAction.JUMP_WARMING;
    }

    private void Jump() {
        actionTimer = 0.2f;
        
        myRigidbody.AddForce(appliedJumpForce, ForceMode2D.Impulse);
        currentAction = eAction.JUMPING;

        SoundManager.instance.PlaySoundAtPosition(soundAttack, transform.position, mapZoneID, attackSoundVolume, Random.Range(1f, maxSoundPitch));
    }

    private void EndJump() {
        actionTimer = 0.1f;
        currentAction = eAction.WALKING;
    }

    /// <summary>
    /// Turns around if the current direction is blocked or already at maxDistance, so the next walk
    /// heads back toward the start; a NONE direction defaults to right.
    /// </summary>
    private void StartWalk() {
        if (lookDirection == Global.eDirection.LEFT) {
            if (myObstacleChecker.CheckObtacle(Global.eDirection.LEFT) ||
                (startPosition.x - transform.position.x) >= movementMods.maxDistance) {
                lookDirection = Global.eDirection.RIGHT;
            }
        } else if (lookDirection == Global.eDirection.RIGHT) {
            if (myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT) ||
                (transform.position.x - startPosition.x) >= movementMods.maxDistance) {
                lookDirection = Global.eDirection.LEFT;
            }
        }

        if (lookDirection == Global.eDirection.NONE) {
            lookDirection = Global.eDirection.RIGHT;
        }
        
        currentStepTimer = Random.Range(2f, 5f);
        currentAction = eAction.WALKING;
    }

    private void StartRandomStand() {
        if (lookDirection == Global.eDirection.NONE) {
            lookDirection = Global.eDirection.RIGHT;
        }
        
        currentStepTimer = Random.Range(0.5f, 2f);
        currentAction = eAction.STANDING;
    }

    private void SetCurrentAnimation() {
        // An animation is replayed only when action or direction changes, so a running clip is not
        // restarted every frame; a LEFT look mirrors the sprite through a negative x scale.
        if (lastAction == currentAction && lastLookDirection == lookDirection) {
            return;
        }

        lastAction = currentAction;
        lastLookDirection = lookDirection;

        switch (currentAction) {
            case eAction.WALKING:
                bodyAni.Play("RhinoFrog_walk");
                break;
            case eAction.JUMPING:
                bodyAni.Play("RhinoFrog_jump");
                break;
            case eAction.STANDING:
                bodyAni.Play("RhinoFrog_stand");
                break;
        }

        if (lookDirection == Global.eDirection.LEFT) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = Vector3.one;
        }
    }

    private void UpdateGroundedState() {
        // For the first 0.2 s of a hop the enemy counts as airborne without asking the ground
        // checker, so friction drops to zero at takeoff; standing on another enemy also counts as
        // grounded.
        if (currentAction == eAction.JUMPING && actionTimer > 0f) {
            // jumping
            isGrounded = false;
        } else {
            myGroundChecker.UpdateState();
            isGrounded = myGroundChecker.isGrounded || myGroundChecker.isOverEnemy;
        }

        myMaterial.friction = isGrounded ? normalFriction : 0f;
    }
}
