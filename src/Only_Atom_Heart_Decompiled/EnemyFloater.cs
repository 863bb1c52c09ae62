/*
 * Controls a flying enemy whose movement pattern comes from movementType: sine waves along one
 * axis, an ellipse, force-driven chasing, or random wandering around its start position. Update
 * runs ManageAI to make decisions while ACTIVE. FixedUpdate applies the resulting velocity or
 * force through ManageMovement, and LateUpdate tints the sprite during an attack wind-up. With
 * attackEnabled, a nearby target triggers a one-second wind-up, then a lunge with a melee hitbox,
 * then two seconds of attacking before flying resumes. With shootEnabled, the floater fires aimed
 * shots on a timer while visible. ORANGE wanderers switch to chasing when a target comes close,
 * and chasers fall back to wandering when the target leaves range.
 */
using System;
using UnityEngine;

public class EnemyFloater : Enemy
{
    /// <summary>
    /// Tuning values read by the movement code. speed gives the wave amplitude on one axis and the
    /// cruising speed on the other. compSpeed is added as a constant drift. freeMoveSpeed caps
    /// chase and wander speed and sets their force.
    /// </summary>
    [Serializable]
    public class FloaterMovementModifiers
    {
        public Vector2 speed;

        public Vector2 compSpeed;

        public float rotationSpeed;

        public float freeMoveSpeed;

        /// <summary>
        /// Half-size of the range around startPosition. In sine modes, a value of 0 or less
        /// disables the turnarounds.
        /// </summary>
        public float maxDistance;

        /// <summary>
        /// Chasers give up beyond this distance, and ORANGE wanderers start chasing inside it.
        /// </summary>
        public float maxChaseDistance;

        public bool HInvert;

        public bool VInvert;
    }

    public enum eFloaterSubclass
    {
        CYAN,
        BLUE,
        ORANGE,
        RED
    }

    public eFloaterSubclass enemySubclass;

    public FloaterMovementModifiers movementMods;

    private Global.eDirection lookDirection;

    private Global.eDirection lastLookDirection;

    private Global.eDirection movementDirection;

    public GameObject attackPrefab;

    public GameObject shotPrefab;

    private ParticleSystem trailParticles;

    private ParticleSystem chargeParticles;

    public bool attackEnabled;

    public float attackRate;

    /// <summary>
    /// A wind-up starts only if the target is within 2.5 units when the attack timer runs out.
    /// </summary>
    private float attackDistance = 2.5f;

    private float nextAttackTimer;

    public bool shootEnabled;

    public float shootRate;

    private float nextShotTimer;

    /// <summary>
    /// Tint used during ATTACK_WARMING. Its flash amount ramps at 1.5 per second up to 0.8,
    /// reaching the cap in about 0.53 seconds, well within the one-second wind-up.
    /// </summary>
    private Color warmingColor = new Color(1f, 0.8f, 0f);

    private float attackWarmingFlashAmount;

    /// <summary>
    /// Built each physics step for the sine and ellipse modes. It is kept between steps so
    /// SmoothDamp can ease the cruising axis.
    /// </summary>
    private Vector2 appliedVelocity;

    /// <summary>
    /// Pushed each physics step in chaser and random modes while the floater is under the speed
    /// cap.
    /// </summary>
    private Vector2 appliedForce;

    /// <summary>
    /// SmoothDamp state shared by both sine modes.
    /// </summary>
    private float dampVelocity;

    /// <summary>
    /// Phase of the sine and ellipse motion in radians. Starting at pi/2 makes sin equal 1, so sine
    /// modes begin at full amplitude; ellipse setup resets it to 0.
    /// </summary>
    private float rotationAngle = (float)Math.PI / 2f;

    private float freeMoveForceValue;

    /// <summary>
    /// Shared countdown used for the spawn delay, the attack phase durations and the wander
    /// interval.
    /// </summary>
    private float currentStepTimer;

    protected override void Awake()
    {
        base.Awake();
        // Particle children are looked up only when attacking is enabled. An attacking floater
        // needs children named TrailParticles and ChargeParticles that carry particle systems.
        if (attackEnabled)
        {
            trailParticles = base.transform.Find("TrailParticles").GetComponent<ParticleSystem>();
            chargeParticles = base.transform.Find("ChargeParticles").GetComponent<ParticleSystem>();
        }
        appliedVelocity = Vector2.zero;
        appliedForce = Vector2.zero;
        // Setting both last values to NONE makes SetCurrentAnimation apply the sprite flip on the
        // first ACTIVE frame.
        lastAction = eAction.NONE;
        lastLookDirection = Global.eDirection.NONE;
    }

    protected override void Start()
    {
        base.Start();
        // Applies the configured pattern and sets the action to FLYING.
        SetupMovement(movementType);
        nextAttackTimer = attackRate;
        nextShotTimer = shootRate;
        // The sprite stays hidden for 0.15 seconds while the spawn effect plays; the SPAWNING case
        // in Update then reveals it.
        currentStepTimer = 0.15f;
        myRenderer.enabled = false;
        Vector3 position = base.transform.position;
        position.z -= 0.05f;
        FXManager.SpawnFX(spawnFX, position);
    }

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
                CheckFluidState();
                break;
            // During HIT, no AI, steering or fluid handling runs, because FixedUpdate also skips
            // non-ACTIVE states. The floater stays stopped from StartEnemyHit until the flash
            // ends.
            case eState.HIT:
                if (!isFlashing)
                {
                    currentState = eState.ACTIVE;
                }
                break;
            case eState.SPAWNING:
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0f)
                {
                    myRenderer.enabled = true;
                    currentState = eState.ACTIVE;
                }
                break;
            case eState.DYING:
                break;
            case eState.DEAD:
                UnityEngine.Object.Destroy(base.gameObject);
                break;
        }
    }

    protected override void LateUpdate()
    {
        if (!isPaused)
        {
            base.LateUpdate();
            if (currentState == eState.ACTIVE && currentAction == eAction.ATTACK_WARMING)
            {
                // Ramps the warming tint toward 0.8.
                attackWarmingFlashAmount += Time.deltaTime * 1.5f;
                if (attackWarmingFlashAmount > 0.8f)
                {
                    attackWarmingFlashAmount = 0.8f;
                }
                myRenderer.material.SetColor("_FlashColor", warmingColor);
                myRenderer.material.SetFloat("_FlashAmount", attackWarmingFlashAmount);
            }
        }
    }

    /// <summary>
    /// Movement runs at the physics rate only while ACTIVE and reads the direction and force that
    /// Update sets.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isPaused && currentState == eState.ACTIVE)
        {
            ManageMovement();
        }
    }

    private void ManageAI()
    {
        // The timer stops at or below zero instead of running further negative, so the checks
        // below treat it as expired until it is reset.
        if (currentStepTimer > 0f)
        {
            currentStepTimer -= Time.deltaTime;
        }
        switch (currentAction)
        {
            case eAction.ATTACK_WARMING:
                if (currentStepTimer <= 0f)
                {
                    // After the one-second wind-up, the floater lunges and stays in ATTACKING for
                    // 2 seconds, during which ManageMovement applies no steering.
                    currentAction = eAction.ATTACKING;
                    chargeParticles.Stop();
                    Attack();
                    currentStepTimer = 2f;
                }
                break;
            case eAction.ATTACKING:
                if (currentStepTimer <= 0f)
                {
                    currentAction = eAction.FLYING;
                    AttackEnd();
                }
                break;
            case eAction.FLYING:
                // Only the sine, chaser and random modes need turnaround or retargeting logic; the
                // ellipse repeats on its own.
                switch (movementType)
                {
                    case eMovementType.SIN_VERTICAL:
                        ManageAISinVertical();
                        break;
                    case eMovementType.SIN_HORIZONTAL:
                        ManageAISinHorizontal();
                        break;
                    case eMovementType.CHASER:
                        ManageAIChaser();
                        break;
                    case eMovementType.RANDOM:
                        ManageAIRandom();
                        break;
                }
                // The attack and shot timers run only while FLYING, so neither counts down during
                // an attack.
                ManageAttack();
                ManageShoot();
                break;
        }
    }

    /// <summary>
    /// Flips the vertical direction once the floater passes maxDistance above or below
    /// startPosition. For example, with a start y of 5 and maxDistance 2, it turns above y 7 and
    /// below y 3.
    /// </summary>
    private void ManageAISinVertical()
    {
        if (movementMods.maxDistance > 0f)
        {
            switch (movementDirection)
            {
                case Global.eDirection.UP:
                    if (base.transform.position.y > startPosition.y + movementMods.maxDistance)
                    {
                        movementDirection = Global.eDirection.DOWN;
                    }
                    break;
                case Global.eDirection.DOWN:
                    if (base.transform.position.y < startPosition.y - movementMods.maxDistance)
                    {
                        movementDirection = Global.eDirection.UP;
                    }
                    break;
            }
        }
    }

    private void ManageAISinHorizontal()
    {
        if (!(movementMods.maxDistance > 0f))
        {
            return;
        }
        switch (movementDirection)
        {
            case Global.eDirection.RIGHT:
                if (base.transform.position.x > startPosition.x + movementMods.maxDistance)
                {
                    movementDirection = Global.eDirection.LEFT;
                }
                break;
            case Global.eDirection.LEFT:
                if (base.transform.position.x < startPosition.x - movementMods.maxDistance)
                {
                    movementDirection = Global.eDirection.RIGHT;
                }
                break;
        }
    }

    /// <summary>
    /// Past maxChaseDistance, the floater moves startPosition to where it is, so the wander range
    /// centers on the spot where it gave up the chase.
    /// </summary>
    private void ManageAIChaser()
    {
        if (targetCharacter != null)
        {
            if (targetCharacterDistance > movementMods.maxChaseDistance)
            {
                appliedForce.Set(0f, 0f);
                startPosition = base.transform.position;
                SetupMovement(eMovementType.RANDOM);
            }
            else
            {
                // The force points straight at the target with a fixed size of freeMoveForceValue.
                appliedForce = targetCharacter.transform.position - base.transform.position;
                appliedForce.Normalize();
                appliedForce *= freeMoveForceValue;
            }
        }
        else
        {
            // With no target, steering stops and the floater wanders; in this case startPosition
            // stays unchanged.
            appliedForce.Set(0f, 0f);
            SetupMovement(eMovementType.RANDOM);
        }
    }

    private void ManageAIRandom()
    {
        // Picks a new random heading each time the 1 to 4 second interval ends.
        if (currentStepTimer <= 0f)
        {
            SetupNewRandomMovement();
        }
        ManageOutOfLimitsAI();
        // Only ORANGE floaters switch from wandering to chasing.
        if (enemySubclass == eFloaterSubclass.ORANGE && targetCharacterDistance < movementMods.maxChaseDistance)
        {
            SetupMovement(eMovementType.CHASER);
        }
    }

    /// <summary>
    /// Keeps wanderers inside a square of half-size maxDistance around startPosition. When a force
    /// component still pushes outward past an edge, it is replaced with a random force pointing
    /// back inward on that axis. Later checks read the replaced force, so at a corner a later check
    /// can overwrite an earlier one.
    /// </summary>
    private void ManageOutOfLimitsAI()
    {
        bool outOfLimits = false;
        if (appliedForce.x > 0f && base.transform.position.x > startPosition.x + movementMods.maxDistance)
        {
            appliedForce.Set(UnityEngine.Random.Range(-1f, -0.1f), UnityEngine.Random.Range(-1f, 1f));
            outOfLimits = true;
        }
        if (appliedForce.x < 0f && base.transform.position.x < startPosition.x - movementMods.maxDistance)
        {
            appliedForce.Set(UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            outOfLimits = true;
        }
        if (appliedForce.y > 0f && base.transform.position.y > startPosition.y + movementMods.maxDistance)
        {
            appliedForce.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, -0.1f));
            outOfLimits = true;
        }
        if (appliedForce.y < 0f && base.transform.position.y < startPosition.y - movementMods.maxDistance)
        {
            appliedForce.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.1f, 1f));
            outOfLimits = true;
        }
        if (outOfLimits)
        {
            appliedForce.Normalize();
            // The new force is 50 to 100 percent of freeMoveForceValue and is held for 0.5 to 4
            // seconds before the next random pick.
            appliedForce *= UnityEngine.Random.Range(0.5f, 1f) * freeMoveForceValue;
            currentStepTimer = UnityEngine.Random.Range(0.5f, 4f);
        }
    }

    private void ManageAttack()
    {
        if (!attackEnabled)
        {
            return;
        }
        nextAttackTimer -= Time.deltaTime;
        // The timer keeps running below zero until a target is in range, so the attack starts as
        // soon as one comes close.
        if (!(nextAttackTimer <= 0f))
        {
            return;
        }
        // When the target is not refreshed automatically, it is refreshed here just before use.
        if (!autoUpdateTargetCharacter)
        {
            UpdateTargetCharacter();
        }
        if (!(targetCharacter == null) && targetCharacterDistance <= attackDistance)
        {
            currentAction = eAction.ATTACK_WARMING;
            currentStepTimer = 1f;
            attackWarmingFlashAmount = 0f;
            chargeParticles.Play();
            nextAttackTimer = attackRate;
        }
    }

    private void ManageShoot()
    {
        if (!shootEnabled)
        {
            return;
        }
        nextShotTimer -= Time.deltaTime;
        if (nextShotTimer <= 0f)
        {
            // The timer resets whether or not a shot fires, so a check that finds no target or an
            // off-screen floater still costs a full shootRate interval.
            nextShotTimer = shootRate;
            if (!autoUpdateTargetCharacter)
            {
                UpdateTargetCharacter();
            }
            if (targetCharacter != null && myRenderer.isVisible)
            {
                Shoot();
            }
        }
    }

    /// <summary>
    /// Sine modes set the velocity directly: the wave axis follows sin(rotationAngle) times its
    /// speed, and the cruising axis eases toward plus or minus speed with SmoothDamp over about 0.2
    /// seconds. Chaser and random modes instead add appliedForce while speed is within
    /// freeMoveSpeed, and clamp it when above.
    /// </summary>
    private void ManageMovement()
    {
        if (currentAction != eAction.FLYING)
        {
            return;
        }
        switch (movementType)
        {
            case eMovementType.SIN_VERTICAL:
                appliedVelocity.x = Mathf.Sin(rotationAngle) * movementMods.speed.x;
                switch (movementDirection)
                {
                    case Global.eDirection.UP:
                        if (appliedVelocity.y < movementMods.speed.y)
                        {
                            appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, movementMods.speed.y, ref dampVelocity, 0.2f);
                            // Snaps to the target speed once within 0.001, so SmoothDamp's tail
                            // doesn't linger; the check after it clamps any overshoot.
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
                        if (appliedVelocity.y > 0f - movementMods.speed.y)
                        {
                            appliedVelocity.y = Mathf.SmoothDamp(appliedVelocity.y, 0f - movementMods.speed.y, ref dampVelocity, 0.2f);
                            if (movementMods.speed.y + appliedVelocity.y < 0.001f)
                            {
                                appliedVelocity.y = 0f - movementMods.speed.y;
                            }
                        }
                        if (appliedVelocity.y < 0f - movementMods.speed.y)
                        {
                            appliedVelocity.y = 0f - movementMods.speed.y;
                        }
                        break;
                }
                appliedVelocity += movementMods.compSpeed;
                // The phase advances by rotationSpeed radians per second, using the fixed step
                // since this runs from FixedUpdate. For example, a rotationSpeed of pi gives one
                // full wave every 2 seconds.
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
                            appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, movementMods.speed.x, ref dampVelocity, 0.2f);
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
                        if (appliedVelocity.x > 0f - movementMods.speed.x)
                        {
                            appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, 0f - movementMods.speed.x, ref dampVelocity, 0.2f);
                            if (movementMods.speed.x + appliedVelocity.x < 0.001f)
                            {
                                appliedVelocity.x = 0f - movementMods.speed.x;
                            }
                        }
                        if (appliedVelocity.x < 0f - movementMods.speed.x)
                        {
                            appliedVelocity.x = 0f - movementMods.speed.x;
                        }
                        break;
                }
                appliedVelocity += movementMods.compSpeed;
                rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
                myRigidbody.velocity = appliedVelocity;
                break;
            case eMovementType.ELLIPSE:
                // Sin on x and cos on y make the velocity rotate, so the path is an ellipse sized
                // by speed.x and speed.y, drifting by compSpeed.
                appliedVelocity.Set(Mathf.Sin(rotationAngle) * movementMods.speed.x, Mathf.Cos(rotationAngle) * movementMods.speed.y);
                appliedVelocity += movementMods.compSpeed;
                rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
                myRigidbody.velocity = appliedVelocity;
                break;
            case eMovementType.CHASER:
                // Above the cap, speed is clamped to freeMoveSpeed instead of being pushed
                // further.
                if (myRigidbody.velocity.magnitude > movementMods.freeMoveSpeed)
                {
                    myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.freeMoveSpeed);
                }
                else
                {
                    myRigidbody.AddForce(appliedForce);
                }
                break;
            case eMovementType.RANDOM:
                if (myRigidbody.velocity.magnitude > movementMods.freeMoveSpeed)
                {
                    myRigidbody.velocity = Vector2.ClampMagnitude(myRigidbody.velocity, movementMods.freeMoveSpeed);
                }
                else
                {
                    myRigidbody.AddForce(appliedForce);
                }
                break;
        }
    }

    /// <summary>
    /// The hit reaction is a full-strength flash and a dead stop; Update returns the floater to
    /// ACTIVE when the flash ends.
    /// </summary>
    protected override void StartEnemyHit()
    {
        StartFlashFX(1f);
        myRigidbody.velocity = Vector2.zero;
        currentState = eState.HIT;
    }

    private void SetCurrentAnimation()
    {
        // Zero horizontal velocity counts as facing LEFT.
        lookDirection = ((myRigidbody.velocity.x <= 0f) ? Global.eDirection.LEFT : Global.eDirection.RIGHT);
        // The sprite flip is rewritten only when the action or the facing changes.
        if (lastAction != currentAction || lastLookDirection != lookDirection)
        {
            lastAction = currentAction;
            lastLookDirection = lookDirection;
            if (lookDirection == Global.eDirection.LEFT)
            {
                // A negative x scale mirrors the body sprite to face left.
                bodySpr.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                bodySpr.transform.localScale = Vector3.one;
            }
        }
    }

    private void Shoot()
    {
        Vector3 position = base.transform.position;
        position.z -= 0.1f;
        // Shots are parented to the scene container, not the floater, so they don't follow it.
        BaseShot shot = UnityEngine.Object.Instantiate(shotPrefab, position, base.transform.rotation, SceneContainer.instance.transform).GetComponent<BaseShot>();
        shot.damage = currentStatus.shootDamage;
        shot.range = 10f;
        // Aimed along targetCharacterVector at a speed of 2.
        shot.velocity = targetCharacterVector.normalized * 2f;
        shot.playerId = Global.ePlayerId.ENEMY;
        // BLUE floaters use the blue star effect; every other subclass uses the fire burst.
        if (enemySubclass == eFloaterSubclass.BLUE)
        {
            FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE_MINI, position);
        }
        else
        {
            FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, position);
        }
        StartFlashFX(0.5f);
        myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
    }

    private void Attack()
    {
        Vector3 position = base.transform.position;
        position.y -= 0.01f;
        GameObject attackObject = UnityEngine.Object.Instantiate(attackPrefab, position, base.transform.rotation);
        // The hitbox is parented to the floater so it travels with the lunge.
        attackObject.transform.parent = base.transform;
        attackObject.GetComponent<BaseShot>().damage = currentStatus.meleeDamage;
        myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
        trailParticles.Play();
        if (targetCharacter != null)
        {
            // The lunge is an impulse of 40 toward the target. With no target, the hitbox still
            // spawns but the floater doesn't move.
            Vector2 force = targetCharacter.transform.position - base.transform.position;
            force.Normalize();
            force *= 40f;
            myRigidbody.AddForce(force, ForceMode2D.Impulse);
        }
    }

    private void AttackEnd()
    {
        trailParticles.Stop();
    }

    /// <summary>
    /// On hitting the map, sine movers reverse their cruising direction and their velocity on that
    /// axis; other modes do nothing here.
    /// </summary>
    protected override void ManageMapCollision()
    {
        switch (movementType)
        {
            case eMovementType.SIN_HORIZONTAL:
                movementDirection = ((movementDirection != Global.eDirection.LEFT) ? Global.eDirection.LEFT : Global.eDirection.RIGHT);
                appliedVelocity.x = 0f - appliedVelocity.x;
                break;
            case eMovementType.SIN_VERTICAL:
                movementDirection = ((movementDirection != Global.eDirection.UP) ? Global.eDirection.UP : Global.eDirection.DOWN);
                appliedVelocity.y = 0f - appliedVelocity.y;
                break;
        }
    }

    private void SetupMovement(eMovementType _movementType)
    {
        movementType = _movementType;
        switch (movementType)
        {
            case eMovementType.SIN_HORIZONTAL:
                appliedVelocity.Set(0f, 0f);
                // Horizontal movers start going right unless HInvert is set; VInvert flips the
                // sign of the wave.
                movementDirection = ((!movementMods.HInvert) ? Global.eDirection.RIGHT : Global.eDirection.LEFT);
                if (movementMods.VInvert)
                {
                    // Negates the stored modifier in place, which changes movementMods itself.
                    movementMods.speed.y = 0f - movementMods.speed.y;
                }
                break;
            case eMovementType.SIN_VERTICAL:
                appliedVelocity.Set(0f, 0f);
                // Vertical movers start going down unless VInvert is set.
                movementDirection = ((!movementMods.VInvert) ? Global.eDirection.DOWN : Global.eDirection.UP);
                if (movementMods.HInvert)
                {
                    movementMods.speed.x = 0f - movementMods.speed.x;
                }
                break;
            case eMovementType.ELLIPSE:
                rotationAngle = 0f;
                break;
            case eMovementType.CHASER:
                // The chase force is 20 times freeMoveSpeed; for example, a freeMoveSpeed of 1.5
                // gives a force of 30.
                freeMoveForceValue = movementMods.freeMoveSpeed * 20f;
                break;
            case eMovementType.RANDOM:
                freeMoveForceValue = movementMods.freeMoveSpeed * 20f;
                SetupNewRandomMovement();
                break;
        }
        // Every pattern setup returns the action to FLYING.
        currentAction = eAction.FLYING;
    }

    private void SetupNewRandomMovement()
    {
        // A random heading at 50 to 100 percent of freeMoveForceValue, held for 1 to 4 seconds.
        appliedForce.Set(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        appliedForce.Normalize();
        appliedForce *= UnityEngine.Random.Range(0.5f, 1f) * freeMoveForceValue;
        currentStepTimer = UnityEngine.Random.Range(1f, 4f);
    }

    /// <summary>
    /// When the fluid checker reports any type other than 0, vertical steering is dropped. Downward
    /// speed is cut by 20 percent each frame while it is below -0.05, and an upward force of 10 is
    /// added.
    /// </summary>
    private void CheckFluidState()
    {
        if (myFluidChecker.fluidType != 0)
        {
            appliedForce.y = 0f;
            if (myRigidbody.velocity.y < -0.05f)
            {
                Vector2 velocity = myRigidbody.velocity;
                velocity.y *= 0.8f;
                myRigidbody.velocity = velocity;
            }
            myRigidbody.AddForce(new Vector2(0f, 10f));
        }
    }
}
