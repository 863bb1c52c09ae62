/*
 * Drives a floating bubble enemy through a state machine that advances once per Update. It grows
 * from 0.4 to full scale while spawning, then stays active until one of these happens: its
 * lifetime runs out, the fluid checker reports fluid type 0, it touches a quest item, or something
 * tagged Character touches it. The first three go through StartEnemyDeath, which blinks the
 * renderer for one second and then calls StartDetonation. A Character contact detonates at once.
 * Detonation freezes the body, disables its circle collider, spawns the dark zone prefab and plays
 * the death sound, and the next unpaused Update in DEAD destroys the object.
 */
using System;
using UnityEngine;

public class EnemyEyetopusBubble : Enemy
{
    /// <summary>
    /// Only x and y are rewritten during spawning, so z keeps its value of 1.
    /// </summary>
    private Vector3 scale = Vector3.one;

    public Animation myAnimation;

    private float spawnScale;

    private float blinkTimer;

    private float currentStepTimer;

    [HideInInspector]
    public Vector2 startVelocity;

    public GameObject darkZonePrefab;

    protected override void Awake()
    {
        base.Awake();
        // Growth starts at 0.4 and rises by 0.8 per second, so full size takes (1 - 0.4) / 0.8 =
        // 0.75 seconds.
        spawnScale = 0.4f;
    }

    protected override void Start()
    {
        startPosition = base.transform.position;
        // The velocity is applied once here; nothing else in this class sets it again until
        // detonation zeroes it.
        myRigidbody.velocity = startVelocity;
    }

    protected override void Update()
    {
        if (!isPaused)
        {
            switch (currentState)
            {
                case eState.SPAWNING:
                    spawnScale += Time.deltaTime * 0.8f;
                    scale.y = (scale.x = spawnScale);
                    base.transform.localScale = scale;
                    // spawnScale can pass 1 by up to one frame's step before the animation starts
                    // and the state becomes ACTIVE.
                    if (spawnScale >= 1f)
                    {
                        myAnimation.Play();
                        currentState = eState.ACTIVE;
                    }
                    CheckFluidState();
                    break;
                case eState.ACTIVE:
                    CheckFluidState();
                    break;
                case eState.HIT:
                    CheckFluidState();
                    if (!isFlashing)
                    {
                        currentState = eState.ACTIVE;
                    }
                    break;
                case eState.DYING:
                    // Dying lasts the 1 second set by StartEnemyDeath and toggles the renderer
                    // every 0.1 seconds, about ten toggles, before it detonates.
                    currentStepTimer -= Time.deltaTime;
                    if (currentStepTimer > 0f)
                    {
                        blinkTimer -= Time.deltaTime;
                        if (blinkTimer <= 0f)
                        {
                            blinkTimer = 0.1f;
                            myRenderer.enabled = !myRenderer.enabled;
                        }
                    }
                    else
                    {
                        StartDetonation();
                    }
                    break;
                case eState.DEAD:
                    UnityEngine.Object.Destroy(base.gameObject);
                    break;
            }
            // Lifetime counts only outside DYING and DEAD, so StartEnemyDeath is not re-entered
            // every frame once the bubble is dying. A maxLifeTime of 0 or less disables the limit.
            if (currentState != eState.DYING && currentState != eState.DEAD && maxLifeTime > 0f)
            {
                lifeTime += Time.deltaTime;
                if (lifeTime > maxLifeTime)
                {
                    StartEnemyDeath();
                }
            }
        }
    }

    private void CheckFluidState()
    {
        if (myFluidChecker.fluidType == 0)
        {
            myRigidbody.drag = 8f;
            StartEnemyDeath();
        }
    }

    /// <summary>
    /// No detonation happens here; the bubble only enters DYING with a one-second timer, and the
    /// player id is ignored.
    /// </summary>
    protected override void StartEnemyDeath(Global.ePlayerId playerId = Global.ePlayerId.NONE)
    {
        currentState = eState.DYING;
        currentStepTimer = 1f;
        blinkTimer = 0.1f;
    }

    private void StartDetonation()
    {
        currentState = eState.DEAD;
        myRigidbody.isKinematic = true;
        myRigidbody.velocity = Vector2.zero;
        GetComponent<CircleCollider2D>().enabled = false;
        UnityEngine.Object.Instantiate(darkZonePrefab, base.transform.position, darkZonePrefab.transform.rotation, SceneContainer.instance.transform);
        SoundManager.instance.PlaySoundAtPosition(soundDeath, base.transform.position, mapZoneID, 0.5f, 1f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Contacts during DYING or DEAD are ignored, so contact can trigger detonation at most
        // once.
        if (currentState != eState.DYING && currentState != eState.DEAD)
        {
            if (collision.collider.tag.StartsWith("Character"))
            {
                StartDetonation();
            }
            else if (collision.collider.tag == "QuestItem")
            {
                StartEnemyDeath();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (currentState != eState.DYING && currentState != eState.DEAD && collider.tag.StartsWith("Character"))
        {
            StartDetonation();
        }
    }
}
