/*
 * Runs an enemy that rides a path: it is placed on its PathFollower's start node, can play a
 * grow-and-fade entrance, follows the path, and then shrinks, fades out and destroys itself once
 * the follower stops. Update drives a three-step action machine (STARTING, then MOVING, then
 * EXITING) only while the enemy is ACTIVE or HIT. SetCurrentAction sets the scale, collider and
 * depth for each step, and ManageEntering and ManageExit share animFactor, ramping it up or down.
 * Random electric sparks with sounds play alongside, and death destroys the enemy with a blue
 * explosion.
 */
using UnityEngine;

public class EnemyACContainer : Enemy
{
    #region Public attributes

    public bool showEnteringAnim;
    public Gradient exitGradient;

    #endregion
    #region Private attributes

    /// <summary>
    /// Both the start position and the MOVING step depend on this follower.
    /// </summary>
    private PathFollower myPathFollower;
    private tk2dSpriteAnimator electricAni;
    private float electricAnimTimer;
    /// <summary>
    /// The full size that the entrance grows to and the exit shrinks from. It is captured before
    /// the first SetCurrentAction call, which reads it.
    /// </summary>
    private Vector3 objScale;
    private float animFactor;
    private tk2dSprite fireSpr;
    private tk2dSprite electricSpr;

    #endregion

    #region Initialization methods
	
	/// <summary>
	/// Caches every component before choosing the first action, because SetCurrentAction reads
	/// objScale and startPosition.
	/// </summary>
	protected override void Start()
    {
        myPathFollower = GetComponent<PathFollower>();
        startPosition = myPathFollower.startNode.transform.position;
        transform.position = startPosition;

        electricAni = transform.Find("Electric").GetComponent<tk2dSpriteAnimator>();
        // The electric child stays hidden between sparks. ManageElectricFX shows it, and this
        // callback hides it again when a clip ends.
        electricAni.AnimationCompleted = OnAnimationCompleted;
        electricAni.gameObject.SetActive(false);
        electricAnimTimer = Random.Range(2.0f, 4.0f);

        objScale = transform.localScale;
        fireSpr = transform.Find("Fire").GetComponent<tk2dSprite>();
        electricSpr = electricAni.GetComponent<tk2dSprite>();

        if (showEnteringAnim)
        {
            SetCurrentAction(eAction.STARTING);
        }
        else
        {
            SetCurrentAction(eAction.MOVING);
        }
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

        // In any other state no AI runs, so the path-end check and the sparks both pause.
        switch (currentState)
        {
            case eState.ACTIVE:
            case eState.HIT:
                ManageActiveAI();
                break;
        }
    }

    private void ManageActiveAI()
    {
        ManageElectricFX();

        switch (currentAction)
        {
            case eAction.STARTING:
                if (ManageEntering())
                {
                    SetCurrentAction(eAction.MOVING);
                }
                break;

            case eAction.MOVING:
                // MOVING ends as soon as the follower reports it is no longer moving.
                if (!myPathFollower.isObjectMoving)
                {
                    SetCurrentAction(eAction.EXITING);
                }
                break;

            case eAction.EXITING:
                if (ManageExit())
                {
                    Destroy(gameObject);
                }
                break;
        }
    }

    private void SetCurrentAction(eAction action)
    {
        currentAction = action;
        Collider2D col = GetComponent<Collider2D>();
        Vector3 pos = transform.position;

        switch(action)
        {
            case eAction.STARTING:
                animFactor = 0.0f;
                // The entrance starts at objScale times FLASH_FX_TIME. ManageEntering only
                // rescales once animFactor passes that value, so the size holds at this floor
                // until then.
                transform.localScale = objScale * FLASH_FX_TIME;
                // The collider is off while the enemy appears or leaves, so it takes no collisions
                // during either animation.
                col.enabled = false;
                // Entrance and exit sit 0.1 further along z than the start. MOVING restores the
                // original depth.
                pos.z = startPosition.z + 0.1f;
                transform.position = pos;
                break;

            case eAction.MOVING:
                myPathFollower.StartMoving();
                col.enabled = true;
                pos.z = startPosition.z;
                transform.position = pos;
                break;

            case eAction.EXITING:
                animFactor = 1.0f;
                transform.localScale = objScale * 1.0f;
                col.enabled = false;
                pos.z = startPosition.z + 0.1f;
                transform.position = pos;
                break;
        }
    }

    private bool ManageEntering()
    {
        // At 0.35 per second the entrance lasts about 2.86 seconds, going from 0 to 1.
        animFactor += Time.deltaTime * 0.35f;

        if (animFactor > 1.0f)
        {
            animFactor = 1.0f;
        }
        if (animFactor > FLASH_FX_TIME)
        {
            transform.localScale = objScale * animFactor;
        }

        // Gradient
        Color col = exitGradient.Evaluate(1.0f - animFactor);

        bodySpr.color = col;
        // The body takes the full gradient colour. Fire and electric sprites only take its alpha,
        // because their RGB is forced to white.
        col.r = col.g = col.b = 1.0f;

        fireSpr.color = col;
        electricSpr.color = col;

        return animFactor >= 1.0f;
    }

    private bool ManageExit()
    {
        // There is no clamp here. The method returns true on the first frame animFactor reaches 0
        // or below, and the caller then destroys the object.
        animFactor -= Time.deltaTime * 0.35f;

        if (animFactor >= FLASH_FX_TIME)
        {
            transform.localScale = objScale * animFactor;
        }

        // Gradient
        Color col = exitGradient.Evaluate(1.0f - animFactor);

        bodySpr.color = col;
        col.r = col.g = col.b = 1.0f;

        fireSpr.color = col;

        return animFactor <= 0.0f;
    }

    /// <summary>
    /// The countdown restarts at a random 2 to 4 seconds after each spark.
    /// </summary>
    private void ManageElectricFX()
    {
        electricAnimTimer -= Time.deltaTime;

        if (electricAnimTimer <= 0)
        {
            electricAnimTimer = Random.Range(2.0f, 4.0f);
            electricAni.gameObject.SetActive(true);

            // The integer Random.Range excludes its maximum, so this picks 0, 1 or 2.
            switch (Random.Range(0, 3))
            {
                case 0:
                    electricAni.Play("AC_Container_electric_1");
                    break;
                case 1:
                    electricAni.Play("AC_Container_electric_2");
                    break;
                case 2:
                default:
                    electricAni.Play("AC_Container_electric_3");
                    break;
            }

            switch (Random.Range(0, 2))
            {
                case 0:
                    myAudioSource.PlayOneShot(soundAttack, 0.75f * SoundManager.instance.fxMasterVolume);
                    break;
                case 1:
                default:
                    myAudioSource.PlayOneShot(soundShoot, 0.75f * SoundManager.instance.fxMasterVolume);
                    break;
            }
        }
    }

    private void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        electricAni.gameObject.SetActive(false);
    }

    #endregion
    #region Death methods

    /// <summary>
    /// Dying skips the usual effects and destroys the object right away, after sending events, loot
    /// and score.
    /// </summary>
    protected override void StartEnemyDeath(Global.ePlayerId playerId)
    {
        currentState = eState.DEAD;
        SendDeathEvents();
        GenerateLoot();

        // Manages the player's score
        PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);

        if (soundDeath)
        {
            SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID, 1.0f, 1.0f);
        }

        ExplosionCaster.CastExplosion_Blue(transform.position, 0.9f, currentStatus.contactDamage, 48, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);

        Destroy(gameObject);
    }
    
    #endregion
}
