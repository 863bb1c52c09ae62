/*
 * Drives a flying enemy that spawns hidden, moves in a sine, ellipse or path pattern, and now and
 * then fires an instant beam at a character it can see. Update runs a short spawn delay. After
 * that, ManageAI flips the sine travel direction at the distance bounds and ManageShooting counts
 * down to the next shot, while FixedUpdate's ManageMovement writes the rigidbody velocity. A shot
 * has two phases: CreateTargetMarker places a marker on the target after a line-of-sight raycast,
 * then after a one-second warm-up Shoot fires at that marker and removes it. currentStepTimer
 * serves both the spawn delay and the warm-up.
 */
using UnityEngine;

public class EnemyACHeavyDrone : Enemy {

    /// <summary>
    /// Movement settings set in the inspector. In the sine patterns speed is the amplitude on the
    /// oscillating axis and the cruising speed on the travel axis; in ELLIPSE it gives the two axis
    /// speeds. compSpeed is added on top of the computed velocity. maxDistance is the half-range
    /// around the start position before the travel direction flips. SetupMovement applies HInvert
    /// and VInvert once.
    /// </summary>
    [System.Serializable]
    public class ACHeavyDroneMovementModifiers {
		public Vector2 speed;
        public Vector2 compSpeed;
        public float rotationSpeed;
        public float pathFollowSpeed;
        public float maxDistance;
        /// <summary>
        /// A shot is only started when targetCharacterDistance is at most this value.
        /// </summary>
        public float maxAttackDistance;
        public bool HInvert;
        public bool VInvert;
    };
    public ACHeavyDroneMovementModifiers movementMods;
    

    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;
    /// <summary>
    /// Travel direction of the sine patterns: UP or DOWN for SIN_VERTICAL, RIGHT or LEFT for
    /// SIN_HORIZONTAL. ManageAISin* flips it and ManageMovement reads it.
    /// </summary>
    private Global.eDirection movementDirection;


    public GameObject targetMarkerPrefab;
    public GameObject shotPrefab;
    private ParticleSystem chargeParticles;
    /// <summary>
    /// Set by CreateTargetMarker before the action becomes SHOOT_WARMING, because Shoot aims at its
    /// position; destroyed after the shot or on death.
    /// </summary>
    private GameObject currentMarker;
    public float shootRate;
    /// <summary>
    /// Counts down only while FLYING, so the warm-up time does not shorten the wait for the next
    /// shot.
    /// </summary>
    private float nextShotTimer;
    /// <summary>
    /// Oscillation phase in radians. Starting at PI/2 makes Sin equal 1, so a sine pattern begins
    /// at its full sideways speed; ELLIPSE resets it to zero.
    /// </summary>
    private float rotationAngle = Mathf.PI / 2;


    private Vector2 appliedVelocity;
    /// <summary>
    /// Internal state for Mathf.SmoothDamp, shared by both travel directions of the active sine
    /// pattern.
    /// </summary>
    private float dampVelocity;
    private PathFollower pathFollower;
    private int raycastLayerMask;
    /// <summary>
    /// Shared countdown: first the 0.15 s spawn delay from Start, then the 1 s warm-up set by
    /// SetCurrentAction.
    /// </summary>
    private float currentStepTimer;

    protected override void Awake() {
        base.Awake();
        // Both raycasts (line of sight and shot) can only hit colliders on these four layers;
        // Physics2D.Raycast ignores every other layer.
        this.raycastLayerMask = 1 << LayerMask.NameToLayer("CharacterBody");
        this.raycastLayerMask += 1 << LayerMask.NameToLayer("Ground");
        this.raycastLayerMask += 1 << LayerMask.NameToLayer("MapObjects");
        this.raycastLayerMask += 1 << LayerMask.NameToLayer("QuestItems");

        bodySpr.transform.Find("Trail").GetComponent<TrailRenderer>().sortingLayerName = "Middle";
        this.chargeParticles = this.transform.Find("ChargeParticles").GetComponent<ParticleSystem>();
        this.pathFollower = this.GetComponent<PathFollower>();
        this.appliedVelocity = Vector2.zero;
        // SetupMovement sets currentAction to FLYING, which differs from NONE, so the first
        // SetCurrentAnimation call always applies particles and facing.
        this.lastAction = eAction.NONE;
        this.lastLookDirection = Global.eDirection.NONE;
        this.myPersistentState = this.GetComponent<PersistentState>();
    }

    protected override void Start() {
        base.Start();
        this.SetupMovement(this.movementType);
        this.nextShotTimer = this.shootRate;
        this.currentStepTimer = 0.15f;
        // The body stays invisible until Update's spawn phase ends. The spawn effect is drawn at a
        // z slightly below the drone's.
        this.myRenderer.enabled = false;


        Vector3 fxPos = this.transform.position;
        fxPos.z -= 0.05f;
        FXManager.SpawnFX(this.spawnFX, fxPos);
    }

    protected override void Update() {
        if (this.isPaused) {
            return;
        }
        base.Update();
        switch (this.currentState) {
            case eState.ACTIVE:
                this.ManageAI();
                this.SetCurrentAnimation();
                break;
            case eState.HIT:
                this.ManageAI();
                this.SetCurrentAnimation();
                // HIT runs the same AI as ACTIVE and goes back to ACTIVE once the hit flash has
                // ended.
                if (!isFlashing) {
                    this.currentState = eState.ACTIVE;
                }
                break;
            // Spawn phase: once the delay runs out the drone becomes visible and active, and only
            // then does a path follower start moving.
            case eState.SPAWNING:
                this.currentStepTimer -= Time.deltaTime;
                if (this.currentStepTimer <= 0) {
                    this.myRenderer.enabled = true;
                    this.currentState = eState.ACTIVE;
                    if(this.movementType == eMovementType.PATH_FOLLOWER) {
                        this.pathFollower.StartMoving();
                    }
                }
                break;
        }
    }

    void FixedUpdate() {
        if (this.isPaused) {
            return;
        }
        // No velocity is written in SPAWNING or any other state.
        if (this.currentState == eState.ACTIVE || this.currentState == eState.HIT) {
            this.ManageMovement();
        }
    }

    private void ManageAI() {
        // The guard stops the countdown once it reaches zero or just below, so it does not keep
        // running negative.
        if (this.currentStepTimer > 0) {
            this.currentStepTimer -= Time.deltaTime;
        }
        switch (this.currentAction) {
            case eAction.FLYING:
                switch (this.movementType) {
                    case eMovementType.SIN_HORIZONTAL:
                        this.ManageAISinHorizontal();
                        break;
                    case eMovementType.SIN_VERTICAL:
                        this.ManageAISinVertical();
                        break;
                }
                // Shooting is only considered while FLYING. During SHOOT_WARMING neither the
                // bounds check nor the shot timer runs.
                this.ManageShooting();
                break;
            case eAction.SHOOT_WARMING:
                // When the 1 s warm-up ends, the drone fires at the marker, stops the charge
                // effect and flies on.
                if (this.currentStepTimer <= 0) {
                    this.Shoot();
                    this.chargeParticles.Stop();
                    this.SetCurrentAction(eAction.FLYING);
                }
                break;
        }
    }

    private void ManageAISinVertical() {
        // Flips the vertical travel once the drone passes maxDistance above or below its start.
        // For example, with start y 0 and maxDistance 2, UP becomes DOWN above y 2, and DOWN
        // becomes UP below y -2. With zero or less, the first direction is kept.
        if (this.movementMods.maxDistance > 0) {
            switch (movementDirection) {
                case Global.eDirection.UP:
                    if (this.transform.position.y > this.startPosition.y + this.movementMods.maxDistance) {
                        this.movementDirection = Global.eDirection.DOWN;
                    }
                    break;
                case Global.eDirection.DOWN:
                    if (this.transform.position.y < this.startPosition.y - this.movementMods.maxDistance) {
                        this.movementDirection = Global.eDirection.UP;
                    }
                    break;
            }
        }
    }

    private void ManageAISinHorizontal() {
        // Horizontal counterpart of ManageAISinVertical, bounding x around startPosition.x.
        if (this.movementMods.maxDistance > 0) {
            switch (movementDirection) {
                case Global.eDirection.RIGHT:
                    if (this.transform.position.x > this.startPosition.x + this.movementMods.maxDistance) {
                        this.movementDirection = Global.eDirection.LEFT;
                    }
                    break;
                case Global.eDirection.LEFT:
                    if (this.transform.position.x < this.startPosition.x - this.movementMods.maxDistance) {
                        this.movementDirection = Global.eDirection.RIGHT;
                    }
                    break;
            }
        }
    }

    private void ManageShooting() {
        this.nextShotTimer -= Time.deltaTime;
        if (this.nextShotTimer <= 0) {
            // The timer resets whenever it expires, even if no shot follows, so a failed check
            // waits a full shootRate before trying again.
            this.nextShotTimer = this.shootRate;
            // When the base class does not refresh the target on its own, it is refreshed here,
            // only at shot time.
            if (!autoUpdateTargetCharacter) {
                this.UpdateTargetCharacter();
            }
            if (this.targetCharacter != null) {
                // A shot needs all of the following: a target, the renderer seen by some camera,
                // the target in range, and a clear line from CreateTargetMarker.
                if (this.myRenderer.isVisible) {
                    if (this.targetCharacterDistance <= this.movementMods.maxAttackDistance) {
                        // Create marker and subsequent shoot.
                        if (this.CreateTargetMarker()) {
                            this.SetCurrentAction(eAction.SHOOT_WARMING);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On each physics step, the oscillating axis gets Sin(rotationAngle) times speed on that axis,
    /// the travel axis eases toward plus or minus speed with SmoothDamp over 0.2 s, and the phase
    /// advances by rotationSpeed per second (Time.deltaTime inside FixedUpdate is the fixed step).
    /// PATH_FOLLOWER has no case, so no velocity is written for it.
    /// </summary>
    private void ManageMovement() {
        switch (this.movementType) {
            case eMovementType.SIN_VERTICAL:
                this.appliedVelocity.x = Mathf.Sin(this.rotationAngle) * this.movementMods.speed.x;
                switch (this.movementDirection) {
                    case Global.eDirection.UP:
                        if (this.appliedVelocity.y < this.movementMods.speed.y) {
                            this.appliedVelocity.y = Mathf.SmoothDamp(this.appliedVelocity.y, this.movementMods.speed.y, ref this.dampVelocity, 0.2f);
                            // Snaps to the target within 0.001 to end SmoothDamp's slow approach;
                            // for example, with speed.y 3, a value of 2.9995 becomes exactly 3.
                            if (this.movementMods.speed.y - this.appliedVelocity.y < 0.001f) {
                                this.appliedVelocity.y = this.movementMods.speed.y;
                            }
                        }
                        if (this.appliedVelocity.y > this.movementMods.speed.y) {
                            this.appliedVelocity.y = this.movementMods.speed.y;
                        }
                        break;
                    case Global.eDirection.DOWN:
                        if (this.appliedVelocity.y > -this.movementMods.speed.y) {
                            this.appliedVelocity.y = Mathf.SmoothDamp(this.appliedVelocity.y, -this.movementMods.speed.y, ref this.dampVelocity, 0.2f);
                            // Mirror of the UP case: speed.y + y below 0.001 means y is within
                            // 0.001 of -speed.y.
                            if (this.movementMods.speed.y + this.appliedVelocity.y < 0.001f) {
                                this.appliedVelocity.y = -this.movementMods.speed.y;
                            }
                        }
                        if (this.appliedVelocity.y < -this.movementMods.speed.y) {
                            this.appliedVelocity.y = -this.movementMods.speed.y;
                        }
                        break;
                }
                // Added to the stored velocity. On x, which is recomputed each step, it acts as a
                // fixed offset. On y it stays in appliedVelocity for the next step's easing and
                // clamping.
                this.appliedVelocity += this.movementMods.compSpeed;
                this.rotationAngle += this.movementMods.rotationSpeed * Time.deltaTime;
                this.myRigidbody.velocity = this.appliedVelocity;
                break;
            case eMovementType.SIN_HORIZONTAL:
                this.appliedVelocity.y = Mathf.Sin(this.rotationAngle) * this.movementMods.speed.y;
                switch (this.movementDirection) {
                    case Global.eDirection.RIGHT:
                        if (this.appliedVelocity.x < this.movementMods.speed.x) {
                            this.appliedVelocity.x = Mathf.SmoothDamp(this.appliedVelocity.x, this.movementMods.speed.x, ref this.dampVelocity, 0.2f);
                            if (this.movementMods.speed.x - this.appliedVelocity.x < 0.001f) {
                                this.appliedVelocity.x = this.movementMods.speed.x;
                            }
                        }
                        if (this.appliedVelocity.x > this.movementMods.speed.x) {
                            this.appliedVelocity.x = this.movementMods.speed.x;
                        }
                        break;
                    case Global.eDirection.LEFT:
                        if (this.appliedVelocity.x > -this.movementMods.speed.x) {
                            this.appliedVelocity.x = Mathf.SmoothDamp(this.appliedVelocity.x, -this.movementMods.speed.x, ref this.dampVelocity, 0.2f);
                            if (this.movementMods.speed.x + this.appliedVelocity.x < 0.001f) {
                                this.appliedVelocity.x = -this.movementMods.speed.x;
                            }
                        }
                        if (this.appliedVelocity.x < -this.movementMods.speed.x) {
                            this.appliedVelocity.x = -this.movementMods.speed.x;
                        }
                        break;
                }
                this.appliedVelocity += this.movementMods.compSpeed;
                this.rotationAngle += this.movementMods.rotationSpeed * Time.deltaTime;
                this.myRigidbody.velocity = this.appliedVelocity;
                break;
            case eMovementType.ELLIPSE:
                // For a nonzero rotationSpeed w, velocity (sin θ·sx, cos θ·sy) traces an ellipse
                // with semi-axes sx/w and sy/w, shifted by compSpeed. For example, speed (2, 1)
                // and rotationSpeed 2 give half-widths 1 and 0.5. Starting at θ 0, the drone first
                // moves straight along y.
                this.appliedVelocity.Set(Mathf.Sin(this.rotationAngle) * this.movementMods.speed.x, Mathf.Cos(this.rotationAngle) * this.movementMods.speed.y);
                this.appliedVelocity += this.movementMods.compSpeed;
                this.rotationAngle += this.movementMods.rotationSpeed * Time.deltaTime;
                this.myRigidbody.velocity = this.appliedVelocity;
                break;
        }
    }

    /// <summary>
    /// Removes a pending marker, records the destroyed state if a PersistentState component exists,
    /// then runs the base death.
    /// </summary>
    protected override void StartEnemyDeath(Global.ePlayerId playerId) {
        if (this.currentMarker) {
            Destroy(this.currentMarker);
        }
        if (this.myPersistentState) {
            this.myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
        }
        base.StartEnemyDeath(playerId);
    }


    private void SetCurrentAction(eAction action) {
        this.currentAction = action;
        // Entering the warm-up starts the 1 s countdown that ManageAI waits on before calling
        // Shoot.
        if (action == eAction.SHOOT_WARMING) {
            this.currentStepTimer = 1f;
        }
    }

    /// <summary>
    /// Facing comes from the path follower, or else from the sign of the horizontal velocity, with
    /// zero counting as LEFT. Particles and sprite flip only change when facing or action differs
    /// from the last call, so each change triggers them once.
    /// </summary>
    private void SetCurrentAnimation() {
        if(this.movementType == eMovementType.PATH_FOLLOWER) {
            this.lookDirection = this.pathFollower.lookDirectionX;
        } else {
            this.lookDirection = this.myRigidbody.velocity.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
        }


        if (!(this.lastLookDirection == this.lookDirection && this.lastAction == this.currentAction)) {
            this.lastAction = this.currentAction;
            this.lastLookDirection = lookDirection;
            switch (this.currentAction) {
                case eAction.SHOOT_WARMING:
                    this.chargeParticles.Play();
                    break;
                default:
                    this.chargeParticles.Stop();
                    break;
            }
            if (this.lookDirection == Global.eDirection.LEFT) {
                this.bodySpr.transform.localScale = new Vector3(-1, 1, 1);
            } else {
                this.bodySpr.transform.localScale = Vector3.one;
            }
        }
    }

    private bool CreateTargetMarker() {
        // Casts toward the target over exactly its distance, on the masked layers. The target is
        // only marked if the first collider hit has a tag starting with "Character", so a nearer
        // ground or map-object collider blocks the shot. The marker stays at the target's position
        // at this moment, parented to the scene container.
        Vector2 targetVector = this.targetCharacterVector;
        RaycastHit2D myCast = Physics2D.Raycast(this.transform.position, targetVector, this.targetCharacterDistance, this.raycastLayerMask);
        if (myCast.collider != null && myCast.collider.tag.StartsWith("Character")) {
            this.currentMarker = Instantiate(this.targetMarkerPrefab, this.targetCharacter.transform.position, this.targetMarkerPrefab.transform.rotation);
            this.currentMarker.transform.parent = SceneContainer.instance.transform;
            return true;
        }
        return false;
    }
    
    private void Shoot() {
        // Aims at the marker, which stays where the target was when it was marked.
        Vector2 shotVect = this.currentMarker.transform.position - this.transform.position;
        RaycastHit2D myCast = Physics2D.Raycast(this.transform.position, shotVect, shotVect.magnitude, this.raycastLayerMask);
        InstantShot currentShot = Instantiate(this.shotPrefab, this.transform.position, this.shotPrefab.transform.rotation, SceneContainer.instance.transform).GetComponent<InstantShot>();

        currentShot.damage = this.currentStatus.shootDamage;
        currentShot.playerId = Global.ePlayerId.ENEMY;
        // The beam ends at the first masked collider hit; if nothing is hit it ends at the marker
        // itself, since normalized times magnitude is just shotVect.
        if (myCast.collider) {
            currentShot.finalPosition = myCast.point;
        } else {
            currentShot.finalPosition = (Vector2)this.transform.position + shotVect.normalized * shotVect.magnitude;
        }
        currentShot.beamDuration = 0.4f;
        currentShot.beamThickness = 7;

        this.StartFlashFX(0.5f);
        this.myAudioSource.PlayOneShot(this.soundShoot, SoundManager.instance.fxMasterVolume);
        if (this.currentMarker) {
            Destroy(this.currentMarker);
        }
    }

    /// <summary>
    /// Called from Start. An invert flag negates the serialized speed component itself, so a second
    /// call would undo it. In SIN_VERTICAL, VInvert picks the first travel direction and HInvert
    /// flips the oscillation; SIN_HORIZONTAL swaps these roles. Every type ends in FLYING.
    /// </summary>
    private void SetupMovement(eMovementType _movementType) {
        this.movementType = _movementType;
        switch (this.movementType) {
            case eMovementType.SIN_VERTICAL:
                this.appliedVelocity.Set(0, 0);
                if (this.movementMods.VInvert) {
                    this.movementDirection = Global.eDirection.DOWN;
                } else {
                    this.movementDirection = Global.eDirection.UP;
                }
                if (this.movementMods.HInvert) {
                    this.movementMods.speed.x = -this.movementMods.speed.x;
                }
                break;
            case eMovementType.SIN_HORIZONTAL:
                this.appliedVelocity.Set(0, 0);
                if (this.movementMods.HInvert) {
                    this.movementDirection = Global.eDirection.LEFT;
                } else {
                    this.movementDirection = Global.eDirection.RIGHT;
                }
                if (this.movementMods.VInvert) {
                    this.movementMods.speed.y = -this.movementMods.speed.y;
                }
                break;
            case eMovementType.ELLIPSE:
                this.rotationAngle = 0;
                break;
            case eMovementType.PATH_FOLLOWER:
                // PATH_FOLLOWER jumps to the start node and makes the body kinematic; movement
                // only begins after the spawn delay in Update.
                this.transform.position = this.pathFollower.startNode.transform.position;
                this.myRigidbody.isKinematic = true;
                this.pathFollower.speed = this.movementMods.pathFollowSpeed;
                break;
        }
        this.currentAction = eAction.FLYING;
    }
}
