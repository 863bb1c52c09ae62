/*
 * Defines a HueBot variant that runs one fixed sequence: STAND_DIALOG, STAND_POSITION, ATTACK,
 * then WAITING_BURST_SEQUENCE. Start builds that sequence and takes the current behaviour from it.
 * seqUpdate then handles the step for that behaviour each time the base class calls it. The
 * WAITING steps move on when currentStepTimer reaches zero, and the bomb and laser cannons zero
 * that timer when they finish. The variant also has its own eye flicker, a death routine that
 * stops its smoke and knocks the cannon loose, and it removes the smoke when it is restored as
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HueBot_Broken : HueBot
{
    /// <summary>
    /// Smoke particle systems. They are stopped on death and destroyed when the saved state is
    /// DESTROYED. Null entries are skipped.
    /// </summary>
    public ParticleSystem[] smookes;

    float lampTime;
    protected override void Awake()
    {
        base.Awake();

    }

    protected override void Start()
    {
        base.Start();

        hueBotSequence = new Dictionary<eHueSequence, eHueBotBehaviour[]>()
        {
             {eHueSequence.BROKEN,
                new eHueBotBehaviour[]
                {
                    eHueBotBehaviour.STAND_DIALOG,
                    eHueBotBehaviour.STAND_POSITION,
                    eHueBotBehaviour.ATTACK,
                    eHueBotBehaviour.WAITING_BURST_SEQUENCE
                }},
        };


        // BROKEN is the only key, so currentSequence must be BROKEN here, or the dictionary
        // indexer throws.
        currentBehaviour = (eHueBotBehaviour)hueBotSequence[currentSequence].GetValue(indexSequence);
    }


    protected override void seqUpdate()
    {
        switch (currentBehaviour)
        {
            case eHueBotBehaviour.STAND:
                // Distance activation goes through OnActivatorEvent, so it takes the same path as
                // an external activator.
                if (activateByDistance && targetCharacterDistance < movementMods.maxDetectDistance)
                {
                    OnActivatorEvent(Global.eItemState.ACTIVE);
                }

                if (activated)
                {
                    activated = true;
                    changeBehaviour(true);
                }
                break;
            case eHueBotBehaviour.STAND_DIALOG:
                if (activateByDistance && targetCharacterDistance < movementMods.maxDetectDistance)
                {
                    OnActivatorEvent(Global.eItemState.ACTIVE);
                }

                if (activated)
                {
                    activated = true;
                    if (dialog)
                        dialog.launchConversation();
                    changeBehaviour(true);
                }
                break;

            case eHueBotBehaviour.STAND_POSITION:
                if (activated)
                {
                    activated = true;
                    // Checking effects before turning them on means the start sound plays only on
                    // the first frame of this step, not on every frame while the cannon turns.
                    if (!effects.activeSelf)
                        playAudiosource(soundStart, startVolume);

                    effects.SetActive(true);

                    // The cannon turns toward 180 degrees when looking left and toward 0 degrees
                    // otherwise, at a step of 20 each frame. The behaviour advances only once the
                    // angle is within 0.01 of that target.
                    if (Utils.FastApproximately(Utils.moveTowardsAngle(cannon, lookDirection == Global.eDirection.LEFT ? 180 : 0, 20), lookDirection == Global.eDirection.LEFT ? 180 : 0, .01f))
                    {
                        breakable();
                        changeBehaviour(true);
                    }

                }

                break;
            case eHueBotBehaviour.ATTACK:

                animWeapon();
                break;
            case eHueBotBehaviour.WAITING:
                if (currentStepTimer <= 0)
                {
                    changeBehaviour(true);
                }
                break;
            // Waits for a cannon to zero currentStepTimer; HueBot_BombCannon and
            // HueBot_LaserBeamCannon do this when their attack ends.
            case eHueBotBehaviour.WAITING_BURST_SEQUENCE:
                if (currentStepTimer <= 0)
                {
                    changeBehaviour(true);
                }
                break;
        }
    }
    protected override void seqFixedUpdate()
    {
    }

    /// <summary>
    /// Every 0.2 s, sets the eye's alpha to a random value between 0.1 and 1.1 and keeps its RGB.
    /// </summary>
    protected override void animLamp()
    {
        if (lampTime < Time.time)
        {
            if (eye)
                eye.color = new Color(eye.color.r, eye.color.g, eye.color.b, Random.Range(0f, 1f) + 0.1f);
            lampTime = Time.time + .2f;
        }
    }


    protected override void StartEnemyDeath(Global.ePlayerId playerId)
    {
        // The DEAD check makes the death sequence run once, even if more killing hits arrive.
        if (currentState != eState.DEAD)
        {

            apagaOrDestroyFx(false);

            // Setting DEATH makes the bomb and laser cannons' Update return early, so no more
            // bombs or beam sweeps start after death.
            currentBehaviour = eHueBotBehaviour.DEATH;
            currentState = eState.DEAD;

            SendDeathEvents();

            if (eye)
                eye.gameObject.SetActive(false);

            if (flashFXCannon)
                flashFXCannon.gameObject.SetActive(false);

            StartCoroutine(multyExplosion(playerId));

            if (polyCollider)
                polyCollider.enabled = false;

            if (cannon)
            {
                // The cannon gets a new physics body and a push of 500 up and 500 toward
                // lookDirection, so it is flung off the body.
                Rigidbody2D rigid = cannon.AddComponent<Rigidbody2D>();
                rigid.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                rigid.mass = 5;
                rigid.AddForceAtPosition(new Vector2(lookDirection == Global.eDirection.LEFT ? -500 : 500, 500), transform.position);
            }

            if (showBossDisplay)
            {
                HUDManager.instance.HideBossDisplay();
            }

            // Starts FX_selfDestruct at once and repeats it every FLASH_FX_TIME seconds.
            InvokeRepeating("FX_selfDestruct", 0, FLASH_FX_TIME);
        }
    }


    protected override void SetupPersistentState()
    {
        base.SetupPersistentState();
        // A bot loaded as already destroyed has its smoke objects removed, not just stopped.
        if (myPersistentState.stateValue == Global.eItemState.DESTROYED)//destroyed
            apagaOrDestroyFx(true);
    }

    void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }

    /// <summary>
    /// When destroy is true the smoke GameObjects are destroyed; when it is false the particle
    /// systems are only stopped, so the objects remain.
    /// </summary>
    void apagaOrDestroyFx(bool destroy)// true=destroy, false=apagaFx
    {
        for (int i = 0; i < smookes.Length; i++)
        {
            if (smookes[i] != null)
            {
                if (destroy)
                    Destroy(smookes[i].gameObject);
                else
                    smookes[i].Stop();
            }
        }
    }
}
