/*
 * Carryable mine handed out by a dispenser. It spends 0.15 s hidden in SPAWNING, then becomes
 * visible and ACTIVE. The first pickup enables its collider and informs the dispenser. Dropping
 * starts the detonationTime countdown, with a repeating flash once under 2 s. At zero it explodes,
 * unless it is still carried, in which case player one's character is told to throw it. Contact
 * with an "Enemy"-tagged collider while not carried also detonates it. The base class's fixed-step
 * flight and trigger handling are switched off by overrides.
 */
using System;
using UnityEngine;

public class DisrupterMine : BaseShot
{
    private bool firstPickup = true;
    public AudioClip detonationSound;
    public float detonationTime;

    public Renderer myRenderer;
    public Collider2D myInteractTrigger;

    private float currentStepTimer;
    private ExpressDispenser myDispenser;
    private bool isCarrying;
    private bool countdownActive;

    private const float FLASH_FX_TIME = 0.25f;
    private const float MAX_FLASH_FX_AMOUNT = 1f;
    private bool isFlashing;
    private float flashTimer;
    private float flashAmount;

    protected override void Awake()
    {
        // Base Awake is not called, so the shot starts in SPAWNING rather than ACTIVE, with the
        // solid collider off until the first pickup.
        currentShotState = eState.SPAWNING;
        myCollider.enabled = false;
    }

    protected override void Start()
    {
        base.Start();

        // Spawn delay in seconds before the renderer appears and the mine turns ACTIVE.
        currentStepTimer = 0.15f;

        myRenderer.enabled = false;
        myRigidbody.isKinematic = true;

        Vector3 fxSpawnPosition = transform.position;
        // The spawn effect is placed 0.05 lower on z than the mine itself.
        fxSpawnPosition.z -= 0.05f;
        FXManager.SpawnFX(FXManager.eFXType.SPAWN_STARS_YELLOW, fxSpawnPosition);
    }

    protected override void Update()
    {
        if (isPaused)
        {
            return;
        }

        switch (currentShotState)
        {
            case eState.ACTIVE:
                // Countdown only runs after the first drop. Once detonationTime is below 0 and the
                // mine is carried, ThrowPortableItem is sent every frame until it is dropped and
                // explodes.
                if (countdownActive)
                {
                    if (detonationTime < 0f)
                    {
                        if (isCarrying == false)
                        {
                            StartDetonation();
                        }
                        else
                        {
                            PlayersManager.instance.character1.SendMessage("ThrowPortableItem", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else
                    {
                        detonationTime -= Time.deltaTime;
                    }

                    // Example: with detonationTime 3, flashing begins after 1 s. Each time a 0.25
                    // s pulse ends, a new one starts at 0.85 intensity, giving steady blinking
                    // until detonation.
                    if (detonationTime < 2f && isFlashing == false)
                    {
                        StartFlashFX(MAX_FLASH_FX_AMOUNT * 0.85f);
                    }
                }
                break;
            case eState.SPAWNING:
                {
                    currentStepTimer -= Time.deltaTime;
                    if (currentStepTimer <= 0f)
                    {
                        myRenderer.enabled = true;
                        currentShotState = eState.ACTIVE;
                    }
                }
                break;
            case eState.DYING:
                break;
            case eState.DEAD:
                {
                    // StartDetonation sets DEAD, so the explosion happens in one frame and the
                    // object is destroyed on the next Update.
                    Destroy(gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// Empty, so the base class's step-based velocity and range expiry do not run for the mine.
    /// </summary>
    void FixedUpdate()
    {
    }

    void LateUpdate()
    {
        if (isPaused)
        {
            return;
        }

        if (isFlashing)
        {
            // Flash fades linearly. At intensity 0.85 the shader value is 0.85 at start, about
            // 0.425 after 0.125 s, and near 0 when the 0.25 s timer runs out.
            myRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME)*flashAmount);
            flashTimer -= Time.deltaTime;
            if (flashTimer <= 0f)
            {
                isFlashing = false;
            }
        }
    }

    private void StartFlashFX(float intensity = MAX_FLASH_FX_AMOUNT)
    {
        flashTimer = FLASH_FX_TIME;
        flashAmount = intensity;
        isFlashing = true;
    }

    private void StartDetonation()
    {
        // DEAD first, with both colliders off, so no further collision or pickup can trigger a
        // second detonation.
        currentShotState = eState.DEAD;
        myCollider.enabled = false;
        myInteractTrigger.enabled = false;
        // range is used as the blast radius here, not as a travel limit.
        ExplosionCaster.CastExplosion_Disrupter(transform.position, range, damage, playerId, ExplosionCaster.eExplosionLayer.COMMON_SHOT);
        SoundManager.instance.PlaySoundAtPosition(detonationSound, transform.position, -1, 1f, 1f);

        // The dispenser, if one registered, is told the item is gone.
        if (myDispenser)
        {
            myDispenser.SendMessage("OnItemDestroyed");
        }
    }

    private void OnDispenserInstantiated(ExpressDispenser dispenser)
    {
        // Receives the dispenser by message; OnStartCarrying messages it on the first pickup
        // without a null check, so this must arrive first.
        myDispenser = dispenser;
    }

    private void OnStartCarrying()
    {
        if (firstPickup)
        {
            firstPickup = false;
            // Only the first pickup turns the solid collider on and reports the pick to the
            // dispenser; later pickups just set isCarrying.
            myCollider.enabled = true;
            myDispenser.SendMessage("OnItemPicked");
        }
        
        isCarrying = true;
    }

    private void OnStopCarrying()
    {
        isCarrying = false;
        // Dropping the mine, not picking it up, is what starts the countdown.
        countdownActive = true;
        myRigidbody = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Collisions are ignored while spawning, carried or already detonated.
        if (currentShotState != eState.ACTIVE || isCarrying)
            return;

        if (collision.collider.tag.StartsWith("Enemy"))
        {
            StartDetonation();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        // Disables the base trigger handling entirely: no deflection, no damage, no
        // self-destruction on triggers.
        return;
    }
}
