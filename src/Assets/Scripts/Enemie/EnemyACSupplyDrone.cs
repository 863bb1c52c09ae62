/*
 * Drives a flying enemy that spawns hidden, moves in a sine or ellipse pattern with no attack of
 * its own, and drops an item when it dies. Start hides the body and its fire effect, and Update
 * reveals both after a 0.15 s delay. After that, ManageAI flips the sine travel direction at the
 * distance bounds while FixedUpdate's ManageMovement writes the rigidbody velocity. Movement
 * follows the same rules as EnemyACHeavyDrone but without a compSpeed offset. Movement types other
 * than the three handled here get no velocity from this class.
 */
using UnityEngine;

public class EnemyACSupplyDrone : Enemy {

    /// <summary>
    /// Movement settings set in the inspector. speed is the amplitude on the oscillating axis and
    /// the cruising speed on the travel axis, or the two axis speeds in ELLIPSE. maxDistance is the
    /// half-range around the start position before the direction flips, and zero or less disables
    /// the flip. SetupMovement applies HInvert and VInvert once.
    /// </summary>
    [System.Serializable]
    public class ACSupplyDroneMovementModifiers {
		public Vector2 speed;
        public float rotationSpeed;
        public float maxDistance;
        public bool HInvert;
        public bool VInvert;
    };
    public ACSupplyDroneMovementModifiers movementMods;
    

    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;
    private Global.eDirection movementDirection;
    public GameObject dropItem;
    /// <summary>
    /// Only a value above zero overrides the dropped item's lifeTime; otherwise the prefab keeps
    /// its own.
    /// </summary>
    public float dropItemLifeTime;


    private Vector2 appliedVelocity;
    /// <summary>
    /// Internal state for Mathf.SmoothDamp, shared by both travel directions of the active sine
    /// pattern.
    /// </summary>
    private float dampVelocity;
    /// <summary>
    /// Oscillation phase in radians. PI/2 makes Sin equal 1, so a sine pattern begins at full
    /// sideways speed; ELLIPSE resets it to zero.
    /// </summary>
    private float rotationAngle = Mathf.PI / 2;
    private Renderer fireRenderer;
    private float currentStepTimer;

    protected override void Awake () {
        base.Awake();
        this.fireRenderer = this.bodySpr.transform.Find("Fire").GetComponent<Renderer>();
        this.appliedVelocity = Vector2.zero;
        // SetupMovement sets currentAction to FLYING, which differs from NONE, so the first
        // SetCurrentAnimation call always sets the facing.
        this.lastAction = eAction.NONE;
        this.lastLookDirection = Global.eDirection.NONE;
    }

    protected override void Start () {
        base.Start();
        this.SetupMovement(this.movementType);
        this.currentStepTimer = 0.15f;
        // The body and the fire effect stay hidden until the spawn delay ends in Update.
        this.myRenderer.enabled = false;
        this.fireRenderer.enabled = false;


        Vector3 fxPos = this.transform.position;
        fxPos.z -= 0.05f;
        FXManager.SpawnFX(this.spawnFX, fxPos);
    }

    protected override void Update () {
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
                if (!this.isFlashing) {
                    this.currentState = eState.ACTIVE;
                }
                break;
            // Spawn phase: after 0.15 s the body and fire effect appear together and the drone
            // becomes active.
            case eState.SPAWNING:
                this.currentStepTimer -= Time.deltaTime;
                if (this.currentStepTimer <= 0) {
                    this.myRenderer.enabled = true;
                    this.fireRenderer.enabled = true;
                    this.currentState = eState.ACTIVE;
                }
                break;
        }
    }

    void FixedUpdate() {
        if (this.isPaused) {
            return;
        }
        // No velocity is written during spawning or any other state.
        if (this.currentState == eState.ACTIVE || this.currentState == eState.HIT) {
            this.ManageMovement();
        }
    }

    private void ManageAI() {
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
                break;
        }
    }

    private void ManageAISinVertical() {
        // Flips the vertical travel once the drone passes maxDistance above or below its start.
        // For example, with start y 1 and maxDistance 3, the flips happen above y 4 and below y
        // -2.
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

    /// <summary>
    /// The oscillating axis gets Sin(rotationAngle) times speed, the travel axis eases toward plus
    /// or minus speed with SmoothDamp over 0.2 s, and the phase advances by rotationSpeed per
    /// second of fixed step.
    /// </summary>
    private void ManageMovement() {
        switch (this.movementType) {
            case eMovementType.SIN_VERTICAL:
                this.appliedVelocity.x = Mathf.Sin(this.rotationAngle) * this.movementMods.speed.x;
                switch (this.movementDirection) {
                    case Global.eDirection.UP:
                        if (this.appliedVelocity.y < this.movementMods.speed.y) {
                            this.appliedVelocity.y = Mathf.SmoothDamp(this.appliedVelocity.y, this.movementMods.speed.y, ref this.dampVelocity, 0.2f);
                            // Snaps to the target within 0.001 to end SmoothDamp's slow approach,
                            // then caps any overshoot.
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


                this.rotationAngle += this.movementMods.rotationSpeed * Time.deltaTime;
                this.myRigidbody.velocity = this.appliedVelocity;
                break;
            case eMovementType.ELLIPSE:
                // For a nonzero rotationSpeed w this traces an ellipse with semi-axes speed.x/w
                // and speed.y/w. For example, speed (3, 3) and rotationSpeed 1.5 give a circle of
                // radius 2.
                this.appliedVelocity.Set(Mathf.Sin(this.rotationAngle) * this.movementMods.speed.x, Mathf.Cos(this.rotationAngle) * this.movementMods.speed.y);
                this.rotationAngle += this.movementMods.rotationSpeed * Time.deltaTime;
                this.myRigidbody.velocity = this.appliedVelocity;
                break;
        }
    }

    /// <summary>
    /// The drop is created at the drone's position under the scene container before the base death
    /// runs.
    /// </summary>
    protected override void StartEnemyDeath(Global.ePlayerId playerId) {
        GameObject currentItem = Instantiate(dropItem, this.transform.position, dropItem.transform.rotation, SceneContainer.instance.transform);
        if (this.dropItemLifeTime > 0) {
            currentItem.GetComponent<BaseItem>().lifeTime = this.dropItemLifeTime;
        }
        base.StartEnemyDeath(playerId);
    }

    private void SetCurrentAction(eAction action) {
        this.currentAction = action;
    }

    /// <summary>
    /// Facing follows the sign of the horizontal velocity, with zero counting as LEFT. The sprite
    /// is only flipped when facing or action changed since the last call.
    /// </summary>
    private void SetCurrentAnimation() {
        this.lookDirection = this.myRigidbody.velocity.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
        if (!(this.lastLookDirection == this.lookDirection && this.lastAction == this.currentAction)) {
            this.lastAction = this.currentAction;
            this.lastLookDirection = lookDirection;
            if (this.lookDirection == Global.eDirection.LEFT) {
                this.bodySpr.transform.localScale = new Vector3(-1, 1, 1);
            } else {
                this.bodySpr.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Called from Start. An invert flag negates the serialized speed component itself, so a second
    /// call would undo it. In SIN_VERTICAL, VInvert picks the first direction and HInvert flips the
    /// oscillation; SIN_HORIZONTAL swaps these roles. Every type ends in FLYING.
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
        }
        this.currentAction = eAction.FLYING;
    }
}
