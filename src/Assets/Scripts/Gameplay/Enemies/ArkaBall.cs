/*
 * A bouncing ball enemy that keeps a constant speed, becomes a common-shot object after its first
 * collision, damages enemy-tagged objects it strikes and speeds up with each such strike. Update
 * rescales the rigidbody velocity every frame, collisions decide whether to bounce, hit or die,
 * and death casts a disrupter explosion before the DEAD state makes Update destroy the object.
 */
using UnityEngine;

public class ArkaBall : Enemy
{
    public float speed;
    public float speedIncrFactor;
    public float exploRange;
    public Color flashColor;
    public int maxShipHits;

    private bool firstBounce = true;
    /// <summary>
    /// Counts enemy-tagged hits; with maxShipHits 3, hits one to three deal damage and the fourth
    /// kills the ball instead.
    /// </summary>
    private int shipHitCount;

    [HideInInspector]
    public Vector2 startDir;
    private float bounceSoundTimer;

    private int commonShotLayerID;

    protected override void Start()
    {
        base.Start();
        commonShotLayerID = LayerMask.NameToLayer("CommonShot");

        myRigidbody.velocity = startDir;
    }

    protected override void Update()
    {
        if (isPaused)
            return;

        switch (currentState)
        {
            case eState.DEAD:
                Destroy(gameObject);
                break;
        }

        // Make sure the velocity is constant
        if (myRigidbody.velocity.magnitude != speed)
        {
            // Rescales the current direction to speed; a zero velocity stays zero because its
            // normalized vector is zero.
            Vector2 vel = myRigidbody.velocity.normalized * speed;            
            myRigidbody.velocity = vel;
        }
    }

    protected override void LateUpdate()
    {
        if (isPaused)
            return;

        if (isFlashing)
        {
            // The flash fades linearly as flashTimer runs down toward zero, tinted with this
            // ball's own flashColor.
            myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
            myRenderer.material.SetColor("_FlashColor", flashColor);

            flashTimer -= Time.deltaTime;
            if (flashTimer <= 0)
            {
                isFlashing = false;
            }
        }
    }

    protected override void StartEnemyDeath(Global.ePlayerId playerId)
    {
        ExplosionCaster.CastExplosion_Disrupter(transform.position, exploRange, currentStatus.shootDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);

        base.StartEnemyDeath(playerId);
    }

    private void ManageShipHit(HitInterface hitInterface)
    {
        shipHitCount++;
        if (shipHitCount > maxShipHits)
        {
            StartEnemyDeath(Global.ePlayerId.NONE);
            return;
        }        

        hitInterface.SendDamage(currentStatus.contactDamage, Global.eDamageType.DISRUPTER, null , Global.ePlayerId.NONE);

        // Speed grows geometrically: with speed 10 and factor 0.1 it becomes 11, then 12.1, and
        // Update applies the new value on the next frame.
        speed += speed * speedIncrFactor;

        PlayBounceSound();
    }

    private void PlayBounceSound()
    {
        // The sound is being generated only once per a 0.1 second to prevent situation when it's stacking
        // causing an annoying loud sound
        if (bounceSoundTimer <= Time.time)
        {
            bounceSoundTimer = Time.time + 0.1f;
            myAudioSource.PlayOneShot(soundHit, 0.8f * SoundManager.instance.fxMasterVolume);

            StartFlashFX(1f);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (currentState != eState.ACTIVE)
            return;

        if( firstBounce )
        {
            // After the first contact of any kind, the ball moves to the CommonShot layer for the
            // rest of its life.
            gameObject.layer = commonShotLayerID;
            firstBounce = false;
        }

        if (collision.collider.tag == "Enemy" )
        {
            ManageShipHit(collision.collider.GetComponent<HitInterface>());
            return;
        }

        if (collision.collider.tag == "Detonator" || collision.collider.tag.StartsWith("Character") )
        {
            StartEnemyDeath(Global.ePlayerId.NONE);
            return;
        }

        PlayBounceSound();
    }
}
