/*
 * Runs a flying enemy that moves in one of four patterns chosen by movementType: a sine wobble
 * riding a horizontal or vertical sweep, an ellipse, or a PathFollower route. It shoots at its
 * target on a fixed timer. SetupMovement configures the pattern in Start, and the drone then stays
 * hidden for 0.15 seconds of SPAWNING before becoming ACTIVE. In Update, ManageAI reverses
 * movementDirection at the sweep limits and runs the shot timer, while ManageMovement in
 * FixedUpdate turns rotationAngle and movementDirection into rigidbody velocity. rotationAngle and
 * appliedVelocity carry over between physics steps, and the body sprite is mirrored toward the
 * direction of travel.
 */
using UnityEngine;
using System;

public class EnemyACDrone : Enemy
{
    #region Nested classes

    [Serializable]
    public class ACDroneMovementModifiers
    {
        public Vector2 speed;
        /// <summary>
        /// Added to the computed velocity on every physics step for the sine and ellipse patterns.
        /// </summary>
        public Vector2 compSpeed;
        /// <summary>
        /// Added to rotationAngle per second, which sets how fast the sine and ellipse phase turns.
        /// </summary>
        public float rotationSpeed;
        public float pathFollowSpeed;
        /// <summary>
        /// The half-width of a sweep measured from startPosition. Zero or less disables reversal,
        /// so the drone keeps its first direction.
        /// </summary>
        public float maxDistance;
        public float maxAttackDistance;
        /// <summary>
        /// With VInvert, SIN_VERTICAL starts upward and SIN_HORIZONTAL negates its vertical wobble.
        /// HInvert does the same for the horizontal axis.
        /// </summary>
        public bool HInvert;
        public bool VInvert;
    }

    #endregion
    #region Public attributes

    public ACDroneMovementModifiers movementMods;

    public GameObject shotPrefab;
    public float shootRate;

    #endregion
    #region Private attributes

    /// <summary>
    /// Starts at pi/2, so the first sine wobble is at full amplitude. ELLIPSE resets it to 0.
    /// </summary>
    private float rotationAngle = ((float)Math.PI) / 2.0f;
    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;
    private Global.eDirection movementDirection;
    private float nextShotTimer;
    private Vector2 appliedVelocity;
    /// <summary>
    /// SmoothDamp's carried velocity. It is shared by both sweep directions, so a reversal eases
    /// from the current rate.
    /// </summary>
    private float dampVelocity;
    private PathFollower pathFollower;
    private float currentStepTimer;

    #endregion

    #region Initalization methods

    protected override void Awake()
    {
        base.Awake();

        TrailRenderer trail = bodySpr.transform.Find("Trail").GetComponent<TrailRenderer>();
        trail.sortingLayerName = "Middle";

        pathFollower = GetComponent<PathFollower>();

        appliedVelocity = Vector2.zero;
        lastAction = eAction.NONE;
        lastLookDirection = Global.eDirection.NONE;
    }

    protected override void Start()
    {
        base.Start();

        // SetupMovement negates a speed component in movementMods when an invert flag is set, so a
        // second call would flip it back.
        SetupMovement(movementType);
        nextShotTimer = shootRate;
        currentStepTimer = 0.15f;
        // The drone is hidden until the SPAWNING delay in Update ends.
        myRenderer.enabled = false;

        // Spawn fx
        Vector3 fxPos = transform.position;
        fxPos.z -= 0.05f;
        FXManager.SpawnFX(spawnFX, fxPos);
    }

    #endregion
    #region Main methods

    protected override void Update()
    {
        if (isPaused)
        {
            return;
        }

        base.Update();

        switch (currentState)
        {
            case eState.ACTIVE:
                ManageAI();
                SetCurrentAnimation();
                break;

            case eState.HIT:
                ManageAI();
                SetCurrentAnimation();
                if (!isFlashing)
                {
                    currentState = eState.ACTIVE;
                }
                break;

            case eState.SPAWNING:
                currentStepTimer -= Time.deltaTime;

                if (currentStepTimer <= 0.0f)
                {
                    myRenderer.enabled = true;
                    currentState = eState.ACTIVE;
                    
                    // A path route only starts once the drone is visible and ACTIVE.
                    if(movementType == eMovementType.PATH_FOLLOWER)
                    {
                        pathFollower.StartMoving();
                    }
                }
                break;
        }
    }

    private void FixedUpdate()
    {
        if (isPaused)
        {
            return;
        }
        // During SPAWNING no velocity is written, so the rigidbody keeps whatever it had.
        if (currentState == eState.ACTIVE || currentState == eState.HIT)
        {
            ManageMovement();
        }
    }

    private void ManageAI()
    {
        if (currentStepTimer > 0)
        {
            currentStepTimer -= Time.deltaTime;
        }

        // SetupMovement always leaves the drone in FLYING. Only the two sweep patterns have
        // reversal logic, but every pattern runs the shot timer.
        switch (currentAction)
        {
            case eAction.FLYING:
                switch (movementType)
                {
                    case eMovementType.SIN_HORIZONTAL:
                        ManageAISinHorizontal();
                        break;

                    case eMovementType.SIN_VERTICAL:
                        ManageAISinVertical();
                        break;
                }
                ManageShooting();
                break;
        }
    }

    private void ManageAISinVertical()
    {
        if (movementMods.maxDistance > 0)
        {
            switch (movementDirection)
            {
                case Global.eDirection.UP:
                    // For example, with start y = 5 and maxDistance = 2, the drone turns down once
                    // y rises above 7 and turns up once y drops below 3.
                    if (transform.position.y > (startPosition.y + movementMods.maxDistance))
                    {
                        movementDirection = Global.eDirection.DOWN;
                    }
                    break;

                case Global.eDirection.DOWN:
                    if (transform.position.y < (startPosition.y - movementMods.maxDistance))
                    {
                        movementDirection = Global.eDirection.UP;
                    }
                    break;
            }
        }
    }

    private void ManageAISinHorizontal()
    {
        if (movementMods.maxDistance > 0)
        {
            switch (movementDirection)
            {
                case Global.eDirection.RIGHT:
                    if (transform.position.x > (startPosition.x + movementMods.maxDistance))
                    {
                        movementDirection = Global.eDirection.LEFT;
                    }
                    break;

                case Global.eDirection.LEFT:
                    if (transform.position.x < (startPosition.x - movementMods.maxDistance))
                    {
                        movementDirection = Global.eDirection.RIGHT;
                    }
                    break;
            }
        }
    }

    private void ManageShooting()
    {
        nextShotTimer -= Time.deltaTime;
        if (nextShotTimer <= 0)
        {
            nextShotTimer = shootRate;

            // When the base class does not refresh the target on its own, the target is updated
            // only here, once per shot interval.
            if(!autoUpdateTargetCharacter)
            {
                UpdateTargetCharacter();
            }

            // A shot needs a target, a renderer visible to some camera, and a distance within
            // maxAttackDistance. Otherwise the interval is spent without firing.
            if (targetCharacter != null && myRenderer.isVisible && targetCharacterDistance <= movementMods.maxAttackDistance)
            {
                Shoot();
            }
        }
    }

    private void ManageMovement()
    {
        switch (movementType)
        {
            case eMovementType.SIN_VERTICAL:

                // The sideways wobble follows the sine of rotationAngle. A negated speed.x from
                // HInvert mirrors the wobble.
                appliedVelocity.x = Mathf.Sin(rotationAngle) * movementMods.speed.x;

                switch (movementDirection)
                {
                    case Global.eDirection.UP:

                        if (appliedVelocity.y < movementMods.speed.y)
                        {
                            // Eases toward the target speed with a 0.2-second smoothing time,
                            // snaps once within 0.001, and clamps any overshoot. For example, with
                            // speed.y = 2, the value rises toward 2 and becomes exactly 2 when 2 -
                            // y < 0.001.
                            appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, (movementMods.speed.y), ref dampVelocity, 0.2f);

                            if (movementMods.speed.y - appliedVelocity.y < 0.001f)
                            {
                                appliedVelocity.y = movementMods.speed.y;
                            }
                        }
                        if (appliedVelocity.y > movementMods.speed.y)
                        {
                            appliedVelocity.y = movementMods.speed.y;
                        }

                        break;

                    case Global.eDirection.DOWN:

                        if (appliedVelocity.y > -movementMods.speed.y)
                        {
                            appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, (-movementMods.speed.y), ref dampVelocity, 0.2f);

                            if ((movementMods.speed.y + appliedVelocity.y) < 0.001f)
                            {
                                appliedVelocity.y = -movementMods.speed.y;
                            }
                        }
                        if (appliedVelocity.y < -movementMods.speed.y)
                        {
                            appliedVelocity.y = -movementMods.speed.y;
                        }
                        break;
                }

                // compSpeed is added after easing and stored in appliedVelocity, so the next
                // step's easing and clamps start from the compensated value.
                appliedVelocity += movementMods.compSpeed;

                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the phase advances
                // by rotationSpeed per simulated second.
                rotationAngle += movementMods.rotationSpeed * Time.deltaTime;

                myRigidbody.velocity = appliedVelocity;
                break;

            case eMovementType.SIN_HORIZONTAL:

                appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.speed.y;

                switch (movementDirection)
                {
                    case Global.eDirection.RIGHT:

                        if (appliedVelocity.x < movementMods.speed.x)
                        {
                            appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, (movementMods.speed.x), ref dampVelocity, 0.2f);

                            if (movementMods.speed.x - appliedVelocity.x < 0.001f)
                            {
                                appliedVelocity.x = movementMods.speed.x;
                            }
                        }
                        if (appliedVelocity.x > movementMods.speed.x)
                        {
                            appliedVelocity.x = movementMods.speed.x;
                        }
                        break;

                    case Global.eDirection.LEFT:
                        if (appliedVelocity.x > -movementMods.speed.x)
                        {
                            appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, (-movementMods.speed.x), ref dampVelocity, 0.2f);

                            if ((movementMods.speed.x + appliedVelocity.x) < 0.001f)
                            {
                                appliedVelocity.x = -movementMods.speed.x;
                            }
                        }
                        if (appliedVelocity.x < -movementMods.speed.x)
                        {
                            appliedVelocity.x = -movementMods.speed.x;
                        }
                        break;
                }

                appliedVelocity += movementMods.compSpeed;

                rotationAngle += movementMods.rotationSpeed * Time.deltaTime;

                myRigidbody.velocity = appliedVelocity;
                break;

            case eMovementType.ELLIPSE:

                // A sine and cosine of one angle give a velocity that turns steadily, tracing an
                // ellipse. From angle 0, the first velocity is (0, speed.y) plus compSpeed.
                // movementDirection is not used.
                appliedVelocity.Set(
                    Mathf.Sin(rotationAngle) * movementMods.speed.x,
                    Mathf.Cos(rotationAngle) * movementMods.speed.y);

                appliedVelocity += movementMods.compSpeed;

                rotationAngle += movementMods.rotationSpeed * Time.deltaTime;

                myRigidbody.velocity = appliedVelocity;
                break;
        }
    }

    private void SetCurrentAction(eAction action)
    {
        currentAction = action;
    }

    private void SetCurrentAnimation()
    {
        if (movementType == eMovementType.PATH_FOLLOWER)
        {
            lookDirection = pathFollower.lookDirectionX;
        }
        else
        {
            // Off a path, facing follows the sign of horizontal velocity, and zero counts as left.
            lookDirection = myRigidbody.velocity.x > 0 ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
        }

        if (lastLookDirection == lookDirection && lastAction == currentAction)
        {
            return;
        }

        lastAction = currentAction;
        lastLookDirection = lookDirection;

        if (lookDirection == Global.eDirection.LEFT)
        {
            // Only the body sprite is mirrored, and its Trail child is mirrored with it.
            bodySpr.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else
        {
            bodySpr.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

    private void Shoot()
    {
        GameObject shot = (GameObject)Instantiate(shotPrefab, transform.position, shotPrefab.transform.rotation);
        shot.transform.parent = SceneContainer.instance.transform;
        BaseShot shotScript = shot.GetComponent<BaseShot>();

        shotScript.damage = currentStatus.shootDamage;
        shotScript.playerId = global::Global.ePlayerId.ENEMY;
        // The shot flies at 2.5 units per second along the direction to the target. A zero target
        // vector gives a shot with zero velocity.
        shotScript.velocity = targetCharacterVector.normalized * 2.5f;

        StartFlashFX();

        myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
    }

    private void SetupMovement(eMovementType _movementType)
    {
        // PATH_FOLLOWER has no case in ManageMovement, so in that mode velocity is never written
        // here.
        movementType = _movementType;

        switch (movementType)
        {
            case eMovementType.SIN_VERTICAL:
                appliedVelocity.Set(0.0f, 0.0f);
                movementDirection = movementMods.VInvert ? Global.eDirection.UP : Global.eDirection.DOWN;

                if (movementMods.HInvert)
                {
                    movementMods.speed.x = -movementMods.speed.x;
                }

                break;

            case eMovementType.SIN_HORIZONTAL:

                appliedVelocity.Set(0.0f, 0.0f);
                movementDirection = movementMods.HInvert ? Global.eDirection.LEFT : Global.eDirection.RIGHT;

                if (movementMods.VInvert)
                {
                    movementMods.speed.y = -movementMods.speed.y;
                }
                break;

            case eMovementType.ELLIPSE:
                rotationAngle = 0.0f;
                break;

            case eMovementType.PATH_FOLLOWER:
                transform.position = pathFollower.startNode.transform.position;
                // Kinematic, so forces leave the body alone while the path follower moves it at
                // pathFollowSpeed.
                myRigidbody.isKinematic = true;
                pathFollower.speed = movementMods.pathFollowSpeed;
                break;
        }

        currentAction = eAction.FLYING;
    }

    #endregion
}
