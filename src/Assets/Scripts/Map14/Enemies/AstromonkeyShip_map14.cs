/*
 * Boss ship that scales in during a spawn phase, then patrols left and right while bobbing up and
 * down. Each attack starts with a charge-up, and attacks alternate between launching an arkaball
 * and firing a fan of bullets. Update routes each frame to spawning, active or dying logic. The
 * active logic writes appliedVelocity, which FixedUpdate pushes to the rigidbody only in ACTIVE or
 * HIT. currentStepTimer is shared by every phase as spawn progress, charge countdown and post-shot
 * delay. When dying, the ship sinks slowly while scattering explosions, and the final death
 * releases the NPC monkey.
 */
using UnityEngine;

public class AstromonkeyShip_map14 : Enemy
{
    /// <summary>
    /// moveSpeed.x is the horizontal patrol target speed and moveSpeed.y the amplitude of the
    /// sine-driven vertical speed. maxDistance is measured from startPosition to each side.
    /// rotationSpeed advances the sine phase in radians per second. moveSmoothness is the
    /// SmoothDamp time.
    /// </summary>
    [System.Serializable]
    public class AstromonkeyShipMovementModifiers
    {
        public Vector2 moveSpeed;
        public float maxDistance;
        public float rotationSpeed;
        public float moveSmoothness;
    }

    /// <summary>
    /// StartShooting flips the type before firing. Since Start sets ARKABALL, the first attack is a
    /// bullet wave, the second an arkaball, and so on.
    /// </summary>
    private enum eAttackType
    {
        NONE,
        ARKABALL,
        BULLET_WAVE
    }

    //--------------------------------
    public AstromonkeyShipMovementModifiers movementMods;
    public float attackChargeTime;
    public float attackRate;
    /// <summary>
    /// Counts down only in FLYING while no arkaball is alive. It is reset to attackRate each time a
    /// charge-up begins.
    /// </summary>
    private float nextAttackTimer;
    /// <summary>
    /// Set when a ball is launched and cleared only by OnChildDead. Until then ManageAttackTime
    /// holds the next attack.
    /// </summary>
    private bool arkaBallActive;
    private bool bulletWaveActive;
    public ParticleSystem chargeParticles;
    public ParticleSystem arkaballParticles;
    public GameObject arkaballPrefab;
    public GameObject bulletPrefab;
    public Renderer shotFlareRenderer;
    private int bulletWaveCount;
    public int bulletsPerWave;
    public float bulletVelocity;
    public float bulletsAngle;
    public float bulletsRate;
    private Global.eDirection moveDirection = Global.eDirection.RIGHT;
    private Vector2 appliedVelocity = Vector2.zero;
    /// <summary>
    /// Angle of the next wave bullet, advanced by bulletsAngle per shot. It is never reset, so each
    /// wave continues from where the previous one stopped.
    /// </summary>
    private float currentAngle;
    private float flareTimer;
    private bool isFlareActive;
    private eAttackType currAttackType;
    /// <summary>
    /// SmoothDamp's velocity state for the horizontal speed. It is zeroed on each turn and at each
    /// charge-up so the old momentum is not carried over.
    /// </summary>
    private float dampVel;
    private float rotationAngle;
    /// <summary>
    /// Reused as spawn progress (0 to 1), charge countdown and post-shot delay, depending on the
    /// current state and action.
    /// </summary>
    private float currentStepTimer;
    private Vector3 spawningScale;
    public AnimationCurve spawnScaleCurve;
    public tk2dSpriteAnimator cabinAnim;
    public AudioClip soundAngry;
    private bool angryAnimActive;
    public AudioClip chargeSound;
    public Gradient startingColor;
    public tk2dSprite cabinSpr;
    public Renderer cabinRenderer;
    public GameObject engineJetsFX;
    public GameObject brokenEngineJetsFX;
    public GameObject enginesJetColliders;
    public AudioSource engineAudioSource;
    /// <summary>
    /// Authored engine volume, kept so pause and resume can reapply the master FX volume to it.
    /// </summary>
    private float startEngineVolume;
    private bool playAngryAnim;
    /// <summary>
    /// Stored when dying begins, so the detonator-triggered final death credits the same player.
    /// </summary>
    private Global.ePlayerId killerPlayer;
    public GameObject npcMonkeyChild;
    private bool playExploSound = true;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        
        // The completion callback clears angryAnimActive so the angry clip can play again.
        cabinAnim.AnimationCompleted = OnAngryAnimCompleted;
        currentAction = eAction.NONE;
        currAttackType = eAttackType.ARKABALL;
        // Copies the authored scale. Spawning overwrites only x and y, so z keeps this value.
        spawningScale = this.transform.localScale;
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (isPaused) return;

        base.Update();

        // HIT shares ACTIVE's logic, so the ship keeps moving and attacking while reacting to a
        // hit.
        switch(currentState)
        {
            case eState.SPAWNING:
                ManageSpawningAI();
                break;

            case eState.ACTIVE:
            case eState.HIT:
                ManageActiveAI();
                break;

            case eState.DYING:
                ManageDyingAI();
                break;
        }
    }

    /// <summary>
    /// Does not call the base version. It fades the flash shader value on both the body and cabin
    /// materials. With flashTimer at half of FLASH_FX_TIME, each material gets half of flashAmount.
    /// </summary>
    protected override void LateUpdate()
    {
        if (isPaused) return;

        if (isFlashing)
        {
            myRenderer.material.SetFloat("_FlashAmount", flashTimer / Enemy.FLASH_FX_TIME * flashAmount);
            cabinRenderer.material.SetFloat("_FlashAmount", flashTimer / Enemy.FLASH_FX_TIME * flashAmount);
            flashTimer -= Time.deltaTime;
            if (flashTimer <= 0.0f)
            {
                isFlashing = false;
            }
        }
    }

    private void FixedUpdate()
    {
        // Outside ACTIVE and HIT the velocity is left to physics, which lets the dying ship sink
        // under its own gravity scale.
        if (isPaused || (currentState != eState.ACTIVE && currentState != eState.HIT))
            return;

        myRigidbody.velocity = appliedVelocity;
    }

    private void ManageSpawningAI()
    {
        // At 0.33 per second the timer reaches 1 in about 3 s. The curve's value at that progress
        // becomes the x and y scale.
        currentStepTimer += 0.33f * Time.deltaTime;//3.0f segundos
        spawningScale.x = spawningScale.y = spawnScaleCurve.Evaluate(currentStepTimer);

        // Snaps to full scale and starts flying. The dialog starts just once because the state
        // then leaves SPAWNING.
        if (currentStepTimer >= 1.0f)
        {
            currentStepTimer = 1.0f;
            spawningScale.x = spawningScale.y = 1.0f;
            currentState = eState.ACTIVE;
            currentAction = eAction.FLYING;
            nextAttackTimer = attackRate;

            //Iniciamos el diálogo de Astromonkey
            GameState.instance.dialogsManager.startDialog("01_InicioAstromonkey");
        }

        // The scale value also indexes the colour gradient, so the tint follows the growth curve.
        bodySpr.color = startingColor.Evaluate(spawningScale.x);
        cabinSpr.color = bodySpr.color;
        transform.localScale = spawningScale;

        Vector3 pos = transform.position;
        // Rises 0.4 units above startPosition over the spawn, for example 0.2 at the halfway
        // point.
        pos.y = startPosition.y + 0.4f * currentStepTimer;
        transform.position = pos;
    }

    private void ManageActiveAI()
    {
        switch (currentAction)
        {
            case eAction.FLYING:
                ManageMovement(false);
                ManageAttackTime();
                break;

            // While charging and shooting, only the vertical bobbing continues and the horizontal
            // speed damps toward zero.
            case eAction.SHOOT_WARMING:
                ManageMovement(true);
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0.0f)
                {
                    StartShooting();
                }
                break;

            case eAction.SHOOTING:
                ManageMovement(true);
                // Returns to FLYING once ManageShooting reports that the post-shot delay has
                // ended.
                if (ManageShooting())
                {
                    currentAction = eAction.FLYING;
                }

                break;
        }

        //Gestionamos el timer del flare
        if (isFlareActive)
        {
            flareTimer -= Time.deltaTime;
            if (flareTimer <= 0.0f)
            {
                isFlareActive = false;
                shotFlareRenderer.enabled = false;
            }
        }
    }

    private void ManageAttackTime()
    {
        // The countdown freezes while an arkaball exists, so the next attack waits for
        // OnChildDead.
        if (arkaBallActive == false)
        {
            nextAttackTimer -= Time.deltaTime;
            if (nextAttackTimer <= 0.0f)
            {
                nextAttackTimer = attackRate;
                StartShotWarming();
            }
        }
    }

    private bool ManageShooting()
    {
        bool ended = false;

        switch(currAttackType)
        {
            case eAttackType.ARKABALL:
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer < 0.0f)
                {
                    ended = true;
                }
                break;

            // The 1 s post-shot delay only starts after the wave's last bullet. A wave of 8
            // bullets at rate 0.1 fires over 0.7 s, so SHOOTING lasts about 1.7 s.
            case eAttackType.BULLET_WAVE:
                if (bulletWaveActive == false)
                {
                    currentStepTimer -= Time.deltaTime;
                    if (currentStepTimer < 0.0f)
                    {
                        ended = true;
                    }
                }
                break;
        }
        return ended;
    }

    private void ManageMovement(bool verticalOnly)
    {
        if (verticalOnly)
        {
            // Half the normal smoothing time, so the horizontal speed brakes quicker than it
            // turns.
            appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, 0.0f, ref dampVel, movementMods.moveSmoothness * 0.5f);
        }
        else
        {
            switch (moveDirection)
            {
                case Global.eDirection.RIGHT:
                    // Turns once past startPosition + maxDistance. Zeroing dampVel makes the
                    // reversal start without the previous SmoothDamp momentum.
                    if (transform.position.x >= startPosition.x + movementMods.maxDistance)
                    {
                        moveDirection = Global.eDirection.LEFT;
                        dampVel = 0.0f;
                        appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, -movementMods.moveSpeed.x, ref dampVel, movementMods.moveSmoothness);
                    }
                    else
                    {
                        appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, movementMods.moveSpeed.x, ref dampVel, movementMods.moveSmoothness);
                    }
                    break;

                case Global.eDirection.LEFT:
                    if (transform.position.x <= startPosition.x - movementMods.maxDistance)
                    {
                        moveDirection = Global.eDirection.RIGHT;
                        dampVel = 0.0f;
                        appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, movementMods.moveSpeed.x, ref dampVel, movementMods.moveSmoothness);
                    }
                    else
                    {
                        appliedVelocity.x = Mathf.SmoothDamp(appliedVelocity.x, -movementMods.moveSpeed.x, ref dampVel, movementMods.moveSmoothness);
                    }
                    break;
            }
        }

        //Gestionamos la componente vertical
        rotationAngle += movementMods.rotationSpeed * Time.deltaTime;
        // Vertical speed is a sine of the accumulated phase. With rotationSpeed π and moveSpeed.y
        // 1, it swings between +1 and -1 once every 2 seconds.
        appliedVelocity.y = Mathf.Sin(rotationAngle) * movementMods.moveSpeed.y;
    }

    private void StartShotWarming()
    {
        currentAction = eAction.SHOOT_WARMING;
        chargeParticles.Play();

        // ManageActiveAI counts this down and calls StartShooting when it reaches zero.
        currentStepTimer = attackChargeTime;

        myAudioSource.PlayOneShot(chargeSound, SoundManager.instance.fxMasterVolume);

        //Liberamos velocidad y aplicamos freno en la horizontal
        dampVel = 0.0f;
    }

    private void StartShooting()
    {
        currentAction = eAction.SHOOTING;
        chargeParticles.Stop();

        currAttackType = (currAttackType == eAttackType.ARKABALL) ? eAttackType.BULLET_WAVE : eAttackType.ARKABALL;

        // Post-shot delay that ManageShooting counts down.
        currentStepTimer = 1.0f;//TIEMPO POST SHOOT
        switch(currAttackType)
        {
            case eAttackType.ARKABALL:
                ShootArkaball();
                arkaBallActive = true;
                break;

            case eAttackType.BULLET_WAVE:
                // The first bullet fires at once, then one every bulletsRate seconds, until
                // ShootBulletWave cancels itself after bulletsPerWave shots.
                InvokeRepeating("ShootBulletWave", 0.0f, bulletsRate);
                bulletWaveActive = true;
                bulletWaveCount = 0;
                break;
        }
    }

    private void ShootArkaball()
    {
        UpdateTargetCharacter();

        GameObject ballObject = Instantiate(arkaballPrefab, chargeParticles.transform.position, arkaballPrefab.transform.rotation, SceneContainer.instance.transform);
        // When the target's Angle360 lies below 205 or above 335, the ball goes straight down.
        // Otherwise it is launched along the target vector.
        float ang = Global.Angle360(targetCharacterVector);

        Vector2 dir;
        if (ang < 205 || ang > 335)
        {
            dir = new Vector2(0, -1);
        }
        else
        {
            dir = targetCharacterVector;
        }

        ArkaBall ball = ballObject.GetComponent<ArkaBall>();
        ball.startDir = dir;
        // The ball receives this ship as its generator and the same map zone.
        ball.generator = this.gameObject;
        ball.mapZoneID = this.mapZoneID;

        if(soundAttack)
            myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);

        arkaballParticles.Play();
    }

    private void ShootBulletWave()
    {
        // A call during pause fires nothing and is not counted, so the whole wave still fires
        // after resuming.
        if (isPaused)
            return;

        Vector2 dir = Global.GetVectorForAngle(currentAngle);
        currentAngle += bulletsAngle;

        GameObject bulletObject = Instantiate(bulletPrefab, chargeParticles.transform.position, bulletPrefab.transform.rotation, SceneContainer.instance.transform);
        BaseShot shot = bulletObject.GetComponent<BaseShot>();
        shot.damage = currentStatus.shootDamage;
        shot.range = 10.0f;
        // Bullets always travel at speed 5 along the wave angle, with range 10.
        shot.velocity = dir * 5.0f;
        shot.playerId = Global.ePlayerId.ENEMY;

        if(soundShoot)
            myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);

        //Activamos el flare
        flareTimer = 0.05f;
        shotFlareRenderer.enabled = true;
        isFlareActive = true;

        //Gestionamos el contador para detener la emisión de tiros
        bulletWaveCount++;
        if (bulletWaveCount >= bulletsPerWave)
        {
            CancelInvoke("ShootBulletWave");
            bulletWaveActive = false;
        }
    }

    private void OnChildDead()
    {
        // Lets ManageAttackTime resume its countdown toward the next attack.
        arkaBallActive = false;
    }

    protected override void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId)
    {
        // Damage is ignored while spawning or dying, and while movementType is WAIT_FOR_ACTION.
        if (isPaused || ((currentState != eState.ACTIVE && currentState != eState.HIT) || movementType == eMovementType.WAIT_FOR_ACTION))
            return;

        float oldHealth = currentStatus.health;
        PlayHitSound();
        // A hit without a shot passes -1, cast to ePlayerId, as the attacker.
        ApplyDamage(damageValue, shot ? shot.playerId : (Global.ePlayerId)(-1));

        if (currentState != eState.DEAD && currentState != eState.DYING)
        {
            // Only hits above 50 damage make StartEnemyHit play the angry animation.
            playAngryAnim = (damageValue > 50.0f);
            StartEnemyHit();
        }

        // oldHealth is read before ApplyDamage so the shot can compare health from before and
        // after the hit.
        if (shot)
            shot.ManageHit(oldHealth, currentStatus.unbreakable);
    }

    protected override void StartEnemyHit()
    {
        base.StartEnemyHit();

        if (playAngryAnim)
            StartAngryAnim();
    }

    private void StartAngryAnim()
    {
        // Ignored while the clip is already playing. OnAngryAnimCompleted resets the flag.
        if (angryAnimActive)
            return;

        angryAnimActive = true;
        cabinAnim.Play();
        myAudioSource.PlayOneShot(soundAngry, SoundManager.instance.fxMasterVolume);
    }

    private void OnAngryAnimCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        angryAnimActive = false;
    }

    //Detenemos la emisión de tiros para acabar antes
    protected override void StartEnemyDying(Global.ePlayerId playerId) 
    {
        // Does not call the base version. It frees the rigidbody with low gravity so the ship
        // sinks, disables the jet colliders, and makes the main collider a trigger so
        // OnTriggerEnter2D can catch a detonator.
        currentState = eState.DYING;
        killerPlayer = playerId;

        myRigidbody.velocity = Vector2.zero;
        myRigidbody.isKinematic = false;
        myRigidbody.drag = 0.0f;
        myRigidbody.gravityScale = 0.1f;
        enginesJetColliders.SetActive(false);
        GetComponent<Collider2D>().isTrigger = true;

        // Stops a bullet wave that is still in progress.
        CancelInvoke("ShootBulletWave");

        //Apagamos los jets de los motores
        ParticleSystem[] enginesFXSystems = engineJetsFX.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem par in enginesFXSystems)
        {
            if (!par)
                continue;

            par.Stop();
        }

        //Encendemos los jets rotos
        ParticleSystem[] brokenEnginesFXSystems = brokenEngineJetsFX.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem par in brokenEnginesFXSystems)
        {
            if (!par)
                continue;

            par.Play();
        }

        //Notificamos a la escena la derrota de Astromonkey
        GameState.instance.levelManager.sceneControl.OnSceneEvent("ASTROMONKEY_DEFEATED", "");

        // Random explosions repeat every FLASH_FX_TIME. Their sound stops once StartEnemyDeath
        // clears playExploSound.
        InvokeRepeating("SpawnRandomExplo", 0.0f, FLASH_FX_TIME);
    }

    //Gestionamos muerte nave
    private void ManageDyingAI()
    {
        // Restarts the flash whenever it ends, so the ship flashes for the whole fall.
        if (isFlashing == false)
        {
            StartFlashFX(0.8f);
        }
    }

    private void SpawnRandomExplo()
    {
        Vector3 pos = transform.position;
        // Offset up to ±1.3 units horizontally and ±0.6 vertically from the ship.
        pos.x += Random.Range(-1.3f, 1.3f);
        pos.y += Random.Range(-0.6f, 0.6f);
        ExplosionCaster.CastExplosion_Blue(pos, 0.3f, 50.0f, 48, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.ENEMY_SHOT);

        if (playExploSound)
        {
            SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID, 0.5f, 1.0f);
        }
    }

    //Explosión final que salta cuando cae al suelo
    protected override void StartEnemyDeath(Global.ePlayerId playerId) 
    {
        // Clears the flag first, so the two extra explosions and any later repeats play no death
        // sound.
        playExploSound = false;
        SpawnRandomExplo();
        SpawnRandomExplo();
        ExplosionCaster.CastExplosion_Blue(transform.position, 1.6f, 50.0f, 48, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.ENEMY_SHOT);

        if (showBossDisplay)
        {
            HUDManager.instance.HideBossDisplay();
        }

        //Notificamos que hemos derrotado a este enemigo
        QuestNotifier notifier = GetComponent<QuestNotifier>();
        if (notifier)
        {
            notifier.NotifyQuestItemAction(Global.eItemState.NONE);
        }

        //Activamos al mono NPC
        npcMonkeyChild.SetActive(true);
        // The monkey appears at the ship, gets an upward impulse of 500, and is given a long-jump
        // action.
        npcMonkeyChild.transform.position = transform.position;
        npcMonkeyChild.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 500.0f, ForceMode2D.Impulse);
        AINode.AIActionData aiData = new AINode.AIActionData();
        aiData.type = AINode.eActionType.JUMP_LONG;
        npcMonkeyChild.GetComponent<Npc>().SetCurrentAIAction(aiData);

        base.StartEnemyDeath(playerId);
    }

    //Se activo desde un ActivatorTrigger
    private void OnActivatorEvent()
    {
        // Starts the spawn phase with its progress timer at zero.
        currentState = eState.SPAWNING;
        currentAction = eAction.STARTING;
        currentStepTimer = 0.0f;

        // Saves the authored volume before scaling it, so resume can recompute it from the same
        // base.
        startEngineVolume = engineAudioSource.volume;
        engineAudioSource.volume = startEngineVolume * SoundManager.instance.fxMasterVolume;
        engineAudioSource.Play();

        //Activamos su barra
        if (showBossDisplay)
        {
            HUDManager.instance.StartBossDisplay(currentStatus, displayName);
        }
    }

    protected override void OnPauseGame()
    {
        if (isPaused)
            return;

        isPaused = true;

        //Paramos el Rigidbody
        if (myRigidbody != null)
        {
            // The body is frozen and its prior kinematic flag and velocity are kept for
            // OnResumeGame.
            rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
            rigidbodyBackup.velocity = myRigidbody.velocity;
            myRigidbody.isKinematic = true;
            myRigidbody.velocity = Vector2.zero;
        }

        engineAudioSource.Stop();
    }

    protected override void OnResumeGame()
    {
        if (isPaused == false)
            return;

        isPaused = false;

        //Devolvemos RigidBody
        if (myRigidbody != null)
        {
            myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
            myRigidbody.velocity = rigidbodyBackup.velocity;
        }

        //Restauramos ambience SFX
        engineAudioSource.volume = startEngineVolume * SoundManager.instance.fxMasterVolume;
        // The engine loop restarts in any state except NONE, including while dying.
        if (currentState != eState.NONE)
        {
            engineAudioSource.Play();
        }
    }

    //Importancia de ser trigger y no collider para evitar problemas con KinematicCharacter
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isPaused)
            return;

        // Any collider whose tag starts with Character is killed instantly on contact.
        if (collision.collider.tag.StartsWith("Character"))
        {
            HitInterface hit = collision.collider.GetComponentInParent<HitInterface>();
            if (hit)
            {
                hit.SendInstantKill();
            }
        }
    }

    //Detectamos el contacto con elementos explosivos
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (isPaused)
            return;

        // A Detonator ends the fall with the final death, credited to the player stored when dying
        // began.
        if (collider.tag == "Detonator")
        {
            StartEnemyDeath(killerPlayer);
        }
        else if (collider.tag.StartsWith("Character"))
        {
            HitInterface hit = collider.GetComponentInParent<HitInterface>();
            if (hit)
            {
                hit.SendInstantKill();
            }
        }
    }

    private void OnDrawGizmos()
    {
        //Rango de movimiento de la nave
        Vector3 p1 = transform.position;
        Vector3 p2 = transform.position;
        p1.x -= movementMods.maxDistance;
        p2.x += movementMods.maxDistance;
        Gizmos.DrawLine(p1,p2);
    }
}
