/*
 * Runs a ground enemy that patrols sideways within maxDistance of its start, stops at obstacles,
 * shoots while a player is inside either view trigger, and does a warned melee blast when close.
 * Update runs the action machine, with ManageAI passing control to one handler per action.
 * FixedUpdate turns the current action and lookDirection into horizontal rigidbody velocity and
 * leaves vertical velocity to physics. currentStepTimer is shared by the spawn delay, the standing
 * pause, the warm-up and the attack, so the order in which handlers and SetCurrentAction write it
 * matters. Hits from player one open a two-second engage window that counts as seeing the player.
 */
using UnityEngine;
using System;

public class EnemyACCreepyBot : Enemy
{
    #region Nested classes

    [Serializable]
    public class ACCreepyBotMovementModifiers
    {
        public float speed;
        public float maxDistance;
        public Global.eDirection startDirection;
		/// <summary>
		/// Compared with targetCharacterDistance, inclusive, and drawn as a gizmo sphere.
		/// </summary>
		public float attackRange;
    }

    #endregion
    #region Public attributes

    public ACCreepyBotMovementModifiers movementMods;

    public GameObject shotPrefab;
    public bool shootEnabled;
    public float shootRate;
	/// <summary>
	/// How long ATTACKING lasts before the bot returns to STANDING.
	/// </summary>
	public float attackRate;
    /// <summary>
    /// Both triggers are tested with OverlapPoint at the target's position, so the target's pivot
    /// must lie inside one of them.
    /// </summary>
    public Collider2D frontFovTrigger;
    public Collider2D backFovTrigger;

    public ParticleSystem rearSmoke;
    public ParticleSystem frontSmoke;
    public Transform firePointTrf;

    public AudioClip soundAlert;
    
    #endregion
    #region Private attributes

    private Global.eDirection lookDirection;
    private Global.eDirection lastLookDirection;
    private float currentStepTimer;
    private Vector2 appliedVelocity;

    /// <summary>
    /// Counts down only while SHOOTING. On entering that action it is set to FLASH_FX_TIME, and
    /// after each check that still sees the target it resets to shootRate.
    /// </summary>
    private float nextShotTimer;
    /// <summary>
    /// While positive, IsPlayerInFOV returns true whatever the triggers say.
    /// </summary>
    private float engageTimer;

    private ContactFilter2D contactFilter;
    /// <summary>
    /// A one-slot buffer, because CanShootNow only needs to know whether anything blocks the shot.
    /// </summary>
    private RaycastHit2D[] raycastResults;

    #endregion

    #region Initialization methods

    protected override void Start()
    {
        base.Start();

        // Setups the contact filter
        string[] layers = { "Ground", "MapObjects", "QuestItems" };
        LayerMask mask = new LayerMask();
        mask.value = LayerMask.GetMask(layers);
        contactFilter.SetLayerMask(mask);
        // Only solid colliders on these three layers count as blocking a shot. Triggers are
        // ignored.
        contactFilter.useTriggers = false;
        raycastResults = new RaycastHit2D[1];

        appliedVelocity = Vector2.zero;
        nextShotTimer = shootRate;
        engageTimer = 0.0f;

        lastAction = eAction.NONE;
        lastLookDirection = Global.eDirection.NONE;
        lookDirection = movementMods.startDirection;

        // A spawning bot stays hidden for 0.15 seconds, and its spawn effect is drawn slightly in
        // front of it.
        if(currentState == eState.SPAWNING)
        {
			currentStepTimer = 0.15f;
			myRenderer.enabled = false;

			// Spawn fx
			Vector3 fxPos = transform.position;
			fxPos.z -= 0.05f;
			FXManager.SpawnFX(spawnFX, fxPos);
        }

        // If the bot is not spawning, currentStepTimer is still 0 here, so the first
        // ManageStandingAI call starts walking straight away unless a player is seen.
        SetCurrentAction(eAction.STANDING);
    }

    #endregion
    #region Main methods

    protected override void Update()
    {
        // The bot stays frozen while waiting for an action. OnActivatorEvent changes movementType,
        // which releases it.
        if (isPaused || movementType == eMovementType.WAIT_FOR_ACTION)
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
                    // HIT reverts to ACTIVE once the damage flash ends.
                    currentState = eState.ACTIVE;
                }
                break;

            case eState.SPAWNING:
                currentStepTimer -= Time.deltaTime;

                if (currentStepTimer <= 0.0f)
                {
                    myRenderer.enabled = true;
					currentState = eState.ACTIVE;
                    SetCurrentAction(eAction.WALKING);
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

        // Starting from the current velocity keeps gravity's vertical component. In ATTACK_WARMING
        // and ATTACKING, the horizontal speed is written back unchanged.
        appliedVelocity = myRigidbody.velocity;

        switch (currentAction)
        {
            case eAction.WALKING:
                appliedVelocity.x = lookDirection == Global.eDirection.LEFT ? -movementMods.speed : movementMods.speed;
                break;

            case eAction.STANDING:
            case eAction.SHOOTING:
                appliedVelocity.x = 0.0f;
                break;
        }

        myRigidbody.velocity = appliedVelocity;
    }

    private void ManageAI()
    {
        // Timers only count down while positive, so they can end slightly below zero.
        if (currentStepTimer > 0)
        {
            currentStepTimer -= Time.deltaTime;
        }

        if(engageTimer > 0)
        {
            engageTimer -= Time.deltaTime;
        }
        
        switch (currentAction)
        {
			case eAction.WALKING:
				ManageWalkingAI();
				break;

			case eAction.STANDING:
				ManageStandingAI();
				break;

            case eAction.SHOOTING:
				ManageShootingAI();
				break;

			case eAction.ATTACK_WARMING:
				ManageAttackWarmingAI();
				break;

			case eAction.ATTACKING:
				ManageAttackingAI();
				break;
		}
    }

    private void ManageWalkingAI()
    {
        // Checks run in priority order: sight first, then melee range, then whether the way ahead
        // is blocked.
        if (IsPlayerInFOV())
        {
            SetCurrentAction(eAction.SHOOTING);
        }
        else if(IsPlayerInAttackRange())
		{
			SetCurrentAction(eAction.ATTACK_WARMING);
		}
		else if(!CanMoveToDirection(lookDirection))
        {
            SetCurrentAction(eAction.STANDING);
            // Set after SetCurrentAction, because the STANDING case leaves the timer alone. The
            // bot waits 2 seconds before turning or retrying.
            currentStepTimer = 2.0f;
        }
    }
    
    private void ManageStandingAI()
    {
        if (IsPlayerInFOV())
        {
            SetCurrentAction(eAction.SHOOTING);
        }
		else if(IsPlayerInAttackRange())
		{
            SetCurrentAction(eAction.ATTACK_WARMING);
        }
		else if (currentStepTimer <= 0)
        {
            Global.eDirection lastDir = lookDirection;

            // The bot turns around when the way ahead is blocked. The new side is not checked
            // here, so if it is blocked too, ManageWalkingAI stops it again on the next frame.
            if (!CanMoveToDirection(lookDirection))
            {
                lastDir = lookDirection == Global.eDirection.LEFT ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
            }

            SetCurrentAction(eAction.WALKING, lastDir);
        }
    }
    
    private void ManageShootingAI()
    {
        if(IsPlayerInAttackRange())
		{
			SetCurrentAction(eAction.ATTACK_WARMING);
		}
		else
		{
			// Keeps facing the target every frame while shooting.
			lookDirection = targetCharacterVector.x < 0.0f ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
	
            nextShotTimer -= Time.deltaTime;
            if (nextShotTimer <= 0)
            {
                if (IsPlayerInFOV())
                {
                    nextShotTimer = shootRate;

                    // The shot timer resets even when the fire point is blocked, so a blocked bot
                    // retries only after another shootRate.
                    if(CanShootNow())
                    {
                        Shoot();
                    }
                }
                else
                {
                    // Losing sight gives a 1-second pause before patrolling resumes.
                    currentStepTimer = 1.0f;
                    SetCurrentAction(eAction.STANDING);
                }
            }
		}
    }

	private void ManageAttackWarmingAI()
	{
		lookDirection = targetCharacterVector.x < 0.0f ? Global.eDirection.LEFT : Global.eDirection.RIGHT;

        // Warm-up lasts 0.75 seconds, then the blast fires once and ATTACKING holds for
        // attackRate.
        if(currentStepTimer <= 0)
        {
            Attack();
            SetCurrentAction(eAction.ATTACKING);
        }
    }

	private void ManageAttackingAI()
    {
        if(currentStepTimer <= 0)
        {
            SetCurrentAction(eAction.STANDING);
			// Set after SetCurrentAction for the same reason as the walking pause, giving a
			// 0.5-second rest.
			currentStepTimer = 0.5f;
		}
    }

    /// <summary>
    /// Moving is blocked past maxDistance from the start on that side, or by a reported obstacle.
    /// For example, with start x = 10 and maxDistance = 3, a bot at x = 13 cannot go right but can
    /// go left. Directions other than left and right always return true.
    /// </summary>
    private bool CanMoveToDirection(Global.eDirection direction)
    {
        bool value = true;

        switch (direction)
        {
            case Global.eDirection.RIGHT:
                if ((transform.position.x - startPosition.x) >= movementMods.maxDistance || myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 0))
                {
                    value = false;
                }
                break;

            case Global.eDirection.LEFT:
                if ((startPosition.x - transform.position.x) >= movementMods.maxDistance || myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 0))
                {
                    value = false;
                }
                break;
        }

        return value;
    }

    private bool IsPlayerInFOV()
    {
        if(!targetCharacter)
        {
            return false;
        }

        return frontFovTrigger.OverlapPoint(targetCharacter.transform.position) || backFovTrigger.OverlapPoint(targetCharacter.transform.position) || engageTimer > 0.0f;
    }
    
    private bool IsPlayerInAttackRange()
    {
        if(!targetCharacter)
        {
            return false;
        }

		return (targetCharacterDistance) <= movementMods.attackRange;
	}

    private void Shoot()
    {
        // The shot is an Enemy prefab parented to the scene container, and it inherits this bot's
        // map zone.
        GameObject shot = (GameObject)Instantiate(shotPrefab, firePointTrf.position, shotPrefab.transform.rotation);
        shot.transform.parent = SceneContainer.instance.transform;
        Enemy enemy = shot.GetComponent<Enemy>();
        enemy.mapZoneID = mapZoneID;

        if(lookDirection == Global.eDirection.LEFT)
        {
            // The shot is rotated 180 degrees to fire left.
            shot.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        }

        rearSmoke.Play();
        frontSmoke.Play();
        myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
    }

	private void Attack()
	{
		ExplosionCaster.CastExplosion_CreepyBot(transform.position, 1.5f, currentStatus.meleeDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.ENEMY_SHOT);
		myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
	}

    private bool CanShootNow()
    {
        // Casts 1.5 units forward from the fire point. The filtered raycast returns a hit count,
        // and zero means the path is clear.
        Vector2 rayVector = lookDirection == Global.eDirection.LEFT ? new Vector2(-1.5f, 0.0f) : new Vector2(1.5f, 0.0f);
        return Physics2D.Raycast(firePointTrf.position, rayVector, contactFilter, raycastResults, rayVector.magnitude) == 0;
    }

    #endregion
    #region Damage methods

    protected override void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId)
    {
        // Damage is ignored unless the bot is ACTIVE or HIT and not waiting for an action.
        if (isPaused || ((currentState != eState.ACTIVE && currentState != eState.HIT) || movementType == eMovementType.WAIT_FOR_ACTION))
        {
            return;
        }

        base.ManageDamage(damageValue, damageType, shot, playerId);

        // Only player one's hits, direct or through a shot, start the engage window.
        if ((shot != null && shot.playerId == Global.ePlayerId.PLAYER1) || playerId == Global.ePlayerId.PLAYER1)
        {
            engageTimer = 2.0f;

            // Warm-up, attack and shooting are not interrupted by being hit.
            if (currentAction == eAction.STANDING || currentAction == eAction.WALKING)
            {
                SetCurrentAction(eAction.SHOOTING);
            }
        }
    }

    #endregion
    #region Action methods

    private void SetCurrentAction(eAction action, Global.eDirection direction = Global.eDirection.NONE)
    {
        currentAction = action;

        // Passing NONE keeps the current facing.
        if(direction != Global.eDirection.NONE)
        {
            lookDirection = direction;
        }

        switch (action)
        {
            case eAction.SHOOTING:
                currentStepTimer = 2.0f;
                // The first shot comes after FLASH_FX_TIME rather than a full shootRate.
                nextShotTimer = FLASH_FX_TIME;
				lookDirection = targetCharacterVector.x < 0.0f ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
				break;

			case eAction.ATTACK_WARMING:
                currentStepTimer = 0.75f;

                // Generates the text fx
                Vector3 pos = transform.position;
                pos.y += 0.5f;
                // The "!!" text 0.5 above the bot warns of the melee blast during the 0.75-second
                // warm-up.
                FXManager.SpawnTextUP("!!", pos, Color.white, 2.0f);
			
				myAudioSource.PlayOneShot(soundAlert, 0.7f * SoundManager.instance.fxMasterVolume);

				lookDirection = targetCharacterVector.x < 0.0f ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
				break;
		
			case eAction.ATTACKING:
				currentStepTimer = attackRate;
	            break;

		}
	}

    private void SetCurrentAnimation()
    {
        // Clips restart only when the action or facing changes, so a looping clip is not replayed
        // every frame.
        if (lastAction == currentAction && lastLookDirection == lookDirection)
        {
            return;
        }

        lastAction = currentAction;
        lastLookDirection = lookDirection;

        switch (currentAction)
        {
            case eAction.WALKING:
                bodyAni.Play("AC_CreepyBot_walk");
                break;
            case eAction.STANDING:
			case eAction.ATTACK_WARMING:
			case eAction.ATTACKING:
            case eAction.SHOOTING:
				bodyAni.Play("AC_CreepyBot_stand");
                break;
        }

        if (lookDirection == Global.eDirection.LEFT)
        {
            // Facing is done by writing an absolute ±1 root scale, and the smoke systems copy it
            // so they mirror with the body.
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        rearSmoke.transform.localScale = transform.localScale;
        frontSmoke.transform.localScale = transform.localScale;
    }

    #endregion
    #region Event methods

    private void OnActivatorEvent(Global.eItemState state)
    {
        // The state argument is ignored. Any activation changes movementType away from
        // WAIT_FOR_ACTION, which unblocks Update and ManageDamage.
        movementType = eMovementType.SIN_HORIZONTAL;
    }

    #endregion
    #region Debug methods

    void OnDrawGizmos()
    {
        Color prevColor = Gizmos.color;
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, movementMods.attackRange);
        Gizmos.color = prevColor;
    }

    #endregion
}
