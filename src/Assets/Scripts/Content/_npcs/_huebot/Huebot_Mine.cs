/*
 * Implements an enemy mine shot that explodes once, for one of three reasons: its detonationTime
 * runs out, it collides with a collider whose tag starts with "Character", or it takes damage.
 * Detonation marks it DEAD, disables its collider, casts an area explosion using range and damage,
 * and plays a sound; the next Update destroys it. Base hit handling and trigger handling are
 * overridden to do nothing, so damage routed to ManageDamage is the only way hits affect it.
 */
using UnityEngine;

public class Huebot_Mine : BaseShot
{

    public AudioClip detonationSound;
    public float detonationTime;

    protected override void Awake()
    {
        base.Awake();
        GetComponent<AudioSource>().volume = .5f * SoundManager.instance.fxMasterVolume;
        GetComponent<HitInterface>().sendDamageDelegate = ManageDamage;
    }

    protected override void Start()
    {
        base.Start();
        playerId = Global.ePlayerId.ENEMY;
        // The launch velocity is applied once; after that, physics moves the mine.
        myRigidbody.velocity = velocity;
    }

    protected override void Update()
    {
        if (isPaused)
            return;
        switch (currentShotState)
        {
            case eState.ACTIVE:
                // The countdown must drop below zero before detonation, so a time of 2 explodes
                // about 2 s after Start.
                if (detonationTime < 0)
                    StartDetonation();
                else
                    detonationTime -= Time.deltaTime;
                break;
            case eState.DEAD:
                Destroy(gameObject);
                break;
        }
    }

    private void FixedUpdate()
    {
    }


    void StartDetonation()
    {
        currentShotState = eState.DEAD;
        GetComponent<PolygonCollider2D>().enabled = false;
        ExplosionCaster.CastExplosion(transform.position, range, damage, playerId, ExplosionCaster.eExplosionLayer.COMMON_SHOT, .7f);
        SoundManager.instance.PlaySoundAtPosition(detonationSound, transform.position, volumeScale: .7f);
    }

    public override void ManageHit(float objectHealth, bool unbreakableObject = false)
    {

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isPaused)
            return;

        if (collision.collider.tag.StartsWith("Character"))
        {
            StartDetonation();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
    }


    void SetMineStatic()
    {
    }


    void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId)
    {
        // Only an ACTIVE mine reacts, so several hits cannot set off more than one explosion.
        if (currentShotState != eState.ACTIVE)
            return;

        switch (damageType)
        {
            // SIMPLE_ENERGY hits only detonate the mine; the other damage types also call
            // ManageHit(1, false) on the shot that hit it.
            case Global.eDamageType.SIMPLE_ENERGY: StartDetonation(); break;
            case Global.eDamageType.WAVE:
            case Global.eDamageType.MELEE:
                StartDetonation();
                shot.ManageHit(1, false);
                break;
            default:
                StartDetonation();
                if (shot)
                    shot.ManageHit(1, false);
                break;
        }
    }
}
