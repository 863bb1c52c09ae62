/*
 * A rolling barrel enemy that pushes itself horizontally with a constant force up to a speed
 * limit, turns around at obstacles, and explodes on touching a character or when its lifetime runs
 * out. Update handles lifetime, state and turning, FixedUpdate applies the force, and
 * StartEnemyDeath sets DEAD before destroying the object so later Update and collision calls do
 * nothing.
 */
using UnityEngine;

public class DonkeyBarrel : Enemy
{
    /// <summary>
    /// speed serves both as the horizontal velocity cap and as the scale of the pushing force;
    /// HInvert starts the barrel moving left.
    /// </summary>
    [System.Serializable]
    public class DonkeyBarrelMovementMods
    {
        public float speed;
        public bool HInvert;
    }

    private Global.eDirection movementDirection;
    public DonkeyBarrelMovementMods movementMods;

    private float currentStepTimer;

    private Vector2 appliedForce;

    protected override void Start()
    {
        SetupMovement();
    }

    protected override void Update()
    {
        if (isPaused)
            return;

        if (currentState == eState.DEAD)
            return;

        ManageLifeTime();

        switch (currentState)
        {
            case eState.ACTIVE:
                ManageAI();
                return;

            case eState.HIT:

                ManageAI();

                // HIT lasts only as long as the flash; movement decisions continue meanwhile.
                if (!isFlashing)
                    currentState = eState.ACTIVE;
                break;

            case eState.SPAWNING:

                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0)
                {
                    myRenderer.enabled = true;

                    currentState = eState.ACTIVE;
                }
                break;
        }
    }

    private void FixedUpdate()
    {
        if (isPaused)
            return;

        switch (movementDirection)
        {
            case Global.eDirection.RIGHT:                

                // Force is added only while below the cap in the moving direction, so the barrel
                // accelerates to about movementMods.speed and then coasts.
                if (myRigidbody.velocity.x < movementMods.speed)                    
                    myRigidbody.AddForce(appliedForce);

                break;

            case Global.eDirection.LEFT:

                if (myRigidbody.velocity.x > -movementMods.speed)
                    myRigidbody.AddForce(appliedForce);

                break;
        }
    }

    private void ManageAI()
    {
        switch (movementDirection)
        {
            case Global.eDirection.RIGHT:
                if (myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT))
                {
                    // Flipping the force sign together with the direction keeps FixedUpdate
                    // pushing the new way.
                    appliedForce.x = -appliedForce.x;
                    movementDirection = Global.eDirection.LEFT;
                }
                break;

            case Global.eDirection.LEFT:
                if (myObstacleChecker.CheckObtacle(Global.eDirection.LEFT))
                {
                    appliedForce.x = -appliedForce.x;
                    movementDirection = Global.eDirection.RIGHT;
                }
                break;
        }
    }

    private void ManageLifeTime()
    {
        // A maxLifeTime of zero or less disables expiry; with 7 the barrel starts flashing at 5
        // seconds and explodes at 7.
        if (maxLifeTime > 0)
        {
            lifeTime += Time.deltaTime;

            if (lifeTime >= maxLifeTime)
            {
                StartEnemyDeath(Global.ePlayerId.NONE);
            }
            else if ((maxLifeTime - lifeTime) <= 2.0f && !isFlashing)
            {
                StartFlashFX(0.85f);
            }
        }
    }

    protected override void StartEnemyDeath(Global.ePlayerId playerId)
    {
        currentState = eState.DEAD;
        
        // Play the death sound as a one-shot at the position where the barrel dies so it's more audible in the game
        // Audiosources on the player and the enemy contain a lot of other sound clips that are played, making it less audible
        if (soundDeath)
            SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID);

        // The explosion has a fixed 0.8 radius on the common-shot layer, passing ANY as player id
        // and this barrel's shootDamage.
        ExplosionCaster.CastExplosion(transform.position, 0.8f, currentStatus.shootDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);

        Destroy(this.gameObject);
    }

    private void SetupMovement()
    {
        movementDirection = movementMods.HInvert ? Global.eDirection.LEFT : Global.eDirection.RIGHT;

        // Force scales with mass so acceleration stays at 3 × speed per second; mass 2 and speed 3
        // give 18 units, negated when HInvert is set.
        appliedForce = new Vector2(myRigidbody.mass * movementMods.speed * 3.0f, 0);
        if (movementMods.HInvert)
            appliedForce.x = -appliedForce.x;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isPaused || currentState == eState.DEAD)
            return;

        if(collision.collider.tag.StartsWith("Character"))
        {
            StartEnemyDeath(Global.ePlayerId.NONE);
            return;
        }

        // Any contact that is not a character goes to the inherited map collision handling.
        ManageMapCollision();
    }
}
