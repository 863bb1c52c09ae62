/*
 * Runs a stationary spore enemy through an endless cycle of spawn, grow, warm up, fire and sleep.
 * StartSpawning hides the sprite and collider and plays the spawn effect. After 0.15 seconds,
 * StartGrowing shows the spore, refills its health and scales it along growingCurve for growTime.
 * It then flashes for shotWarmingTime and fires a random spread of bullets. After that,
 * StartEnemyDeath plays the death effects and StartSleeping hides the spore for respawnTime before
 * it spawns again. The same death path runs when it is killed, when it shoots and when it touches
 * a Character, and none of these steps destroys the object.
 */
using System;
using UnityEngine;

public class EnemyFireSpore : Enemy
{
    private Vector3 currScale = Vector3.one;

    public GameObject shotPrefab;

    public int bullets;

    public float shotVelMin;

    public float shotVelMax;

    public float shotSpreadAngle;

    public float growTime;

    public float shotWarmingTime;

    public float respawnTime;

    public Collider2D myCollider;

    public AnimationCurve growingCurve;

    public HPDisplay myHPBar;

    private float shotWarmingFlashTimer;

    public Transform firePointTrf;

    private Quaternion rotationQuat;

    private float currentStepTimer;

    protected override void Start()
    {
        base.Start();
        // The spawn sequence begins only if the state after base.Start is SPAWNING.
        if (currentState == eState.SPAWNING)
        {
            StartSpawning();
        }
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
            // StartSleeping changes only the action, not the state, so a sleeping spore stays
            // ACTIVE and this branch keeps its timer counting toward respawn.
            case eState.ACTIVE:
            case eState.DYING:
                ManageAI();
                break;
            case eState.HIT:
                ManageAI();
                if (!isFlashing)
                {
                    currentState = eState.ACTIVE;
                }
                break;
            case eState.SPAWNING:
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0f)
                {
                    StartGrowing();
                }
                break;
            case eState.DEAD:
                break;
        }
    }

    /// <summary>
    /// Counts the shared step timer down and moves on once it drops below zero: SLEEPING respawns,
    /// GROWING starts the warm-up, and SHOOT_WARMING fires.
    /// </summary>
    private void ManageAI()
    {
        currentStepTimer -= Time.deltaTime;
        switch (currentAction)
        {
            case eAction.SLEEPING:
                if (currentStepTimer < 0f)
                {
                    StartSpawning();
                }
                break;
            case eAction.GROWING:
                ManageGrowing();
                if (currentStepTimer < 0f)
                {
                    StartShootWarming();
                }
                break;
            case eAction.SHOOT_WARMING:
                if (currentStepTimer < 0f)
                {
                    Shoot();
                }
                else if (!isFlashing)
                {
                    // Warm-up flashes start only while no other flash is running, so they don't
                    // stack on top of a hit flash.
                    ManageShotWarming();
                }
                break;
        }
    }

    private void StartSpawning()
    {
        currentState = eState.SPAWNING;
        currentStepTimer = 0.15f;
        myRenderer.enabled = false;
        myCollider.enabled = false;
        Vector3 position = base.transform.position;
        position.z -= 0.05f;
        FXManager.SpawnFX(spawnFX, position);
    }

    private void StartGrowing()
    {
        currentState = eState.ACTIVE;
        currentAction = eAction.GROWING;
        myRenderer.enabled = true;
        // Growth visibly starts at 0.2 scale, but ManageGrowing replaces this with the curve value
        // on the next frame.
        currScale.y = (currScale.x = 0.2f);
        base.transform.localScale = currScale;
        currentStepTimer = growTime;
        // Health is refilled on every respawn, and the hit interface is marked not destroyed so
        // the spore can be hit again.
        currentStatus.health = currentStatus.healthMax;
        myHPBar.SendMessage("ForceHide", SendMessageOptions.DontRequireReceiver);
        myHitInterface.SetObjectDestroyed(false);
    }

    private void StartShootWarming()
    {
        currentAction = eAction.SHOOT_WARMING;
        currentStepTimer = shotWarmingTime;
        shotWarmingFlashTimer = 0f;
    }

    private void StartSleeping()
    {
        currentAction = eAction.SLEEPING;
        currentStepTimer = respawnTime;
        myCollider.enabled = false;
        myRenderer.enabled = false;
    }

    private void ManageGrowing()
    {
        // Normalized growth progress: with growTime 2 and 0.5 seconds left, the curve is sampled
        // at (2 - 0.5) / 2 = 0.75. growTime must be above zero.
        currScale.x = growingCurve.Evaluate((growTime - currentStepTimer) / growTime);
        currScale.y = currScale.x;
        base.transform.localScale = currScale;
        // The collider turns on only once the curve passes half size, so a very small spore can't
        // be touched.
        if (!myCollider.enabled && currScale.x > 0.5f)
        {
            myCollider.enabled = true;
        }
    }

    private void ManageShotWarming()
    {
        shotWarmingFlashTimer -= Time.deltaTime;
        if (shotWarmingFlashTimer < 0f)
        {
            // The flash repeats every 0.33 seconds, and because the timer started at 0, the first
            // flash is immediate.
            shotWarmingFlashTimer = 0.33f;
            StartFlashFX(0.5f);
        }
    }

    protected override void StartEnemyDeath(Global.ePlayerId playerId = Global.ePlayerId.NONE)
    {
        myHPBar.SendMessage("ForceHide", SendMessageOptions.DontRequireReceiver);
        if ((bool)soundDeath)
        {
            SoundManager.instance.PlaySoundAtPosition(soundDeath, base.transform.position, mapZoneID);
        }
        FXManager.SpawnFX(deathFX, firePointTrf.position);
        StartSleeping();
    }

    private void Shoot()
    {
        // Bullets fire only from SHOOT_WARMING.
        if (currentAction != eAction.SHOOT_WARMING)
        {
            return;
        }
        Vector3 position = firePointTrf.position;
        float halfSpread = shotSpreadAngle / 2f;
        // Each bullet's angle is the spore's up direction in degrees plus a random offset within
        // plus or minus half the spread. With a spread of 60 and up at 90 degrees, bullets leave
        // between 60 and 120 degrees.
        float baseAngle = Global.Angle360(base.transform.up);
        for (int i = 0; i < bullets; i++)
        {
            GameObject shotObject = UnityEngine.Object.Instantiate(shotPrefab, position, base.transform.rotation);
            shotObject.transform.parent = SceneContainer.instance.transform;
            BaseShot shot = shotObject.GetComponent<BaseShot>();
            shot.damage = currentStatus.shootDamage;
            shot.range = 10f;
            shot.playerId = Global.ePlayerId.ENEMY;
            rotationQuat = Quaternion.AngleAxis(baseAngle + UnityEngine.Random.Range(0f - halfSpread, halfSpread), Vector3.forward);
            // Rotating Vector2.right by that angle gives a unit direction, which is then scaled by
            // a random speed between shotVelMin and shotVelMax.
            shot.velocity = (Vector2)(rotationQuat * Vector2.right).normalized * UnityEngine.Random.Range(shotVelMin, shotVelMax);
        }
        // Firing uses up the spore: it goes through the death path and sleeps until respawn.
        StartEnemyDeath();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A sleeping spore is hidden, so contacts are ignored until it respawns.
        if (isPaused || currentAction == eAction.SLEEPING)
        {
            return;
        }
        if (collision.collider.tag.StartsWith("Character"))
        {
            HitInterface hitInterface = collision.collider.GetComponentInParent<HitInterface>();
            if ((bool)hitInterface)
            {
                // Touching a Character deals contact damage and also sends the spore to sleep.
                hitInterface.SendDamage(currentStatus.contactDamage, Global.eDamageType.GENERIC, null);
            }
            StartEnemyDeath();
        }
    }
}
