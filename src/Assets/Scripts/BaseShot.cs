/*
 * Runs the flight and hit handling shared by projectiles. A shot starts ACTIVE at its spawn
 * position. FixedUpdate applies the stored velocity to the rigidbody on its second physics step.
 * From then on it ends the shot once it has travelled more than range, or lived longer than range
 * seconds when useLifeTime is set. Trigger contacts either deflect the shot (reverse, rescale and
 * switch it to player one's shot layer), damage a HitInterface owner, or end the shot. Pause and
 * resume save and restore the rigidbody's motion. InitializeStaticData must run before any
 * deflection, or the deflected layer stays 0.
 */
using UnityEngine;

public class BaseShot : MonoBehaviour
{
    protected enum eState
    {
        NONE,
        SPAWNING,
        ACTIVE,
        DYING,
        DEAD
    }

    [System.Serializable]
    public struct DeflectorFactors
    {
        public float velocityFactor;
        public float damageFactor;
    }

    /// <summary>
    /// Physics-step counter: 0 only advances, 1 pushes velocity into the rigidbody, 2 repeats the
    /// range or lifetime check on every later step; it never passes 2, so the default branch is not
    /// reached.
    /// </summary>
    protected int fixedUpdateStep = 0;

    [HideInInspector]
    public Vector2 velocity;

    [HideInInspector]
    public Global.ePlayerId playerId;

    public Global.eDamageType damageType;
    public float damage;
    public float range;
    public bool multipleHit;
    public bool isExploParticle;
    public bool useLifeTime;

    public bool useDeflector;
    public DeflectorFactors deflectorFactors;
    public DeflectorFactors theBroomFactors;
    /// <summary>
    /// While set, OnTriggerEnter2D ignores every trigger; only a TheBroom hit sets it, and Update
    /// clears it once justDeflectedFrameCount passes 1.
    /// </summary>
    private bool justDeflected;
    private int justDeflectedFrameCount;
    public FXManager.eFXType impactFX;

    protected eState currentShotState;
    protected Vector2 startPosition;
    protected Vector2 currentPosition;
    public Rigidbody2D myRigidbody;
    public Collider2D myCollider;

    [HideInInspector]
    public int shotID;

    /// <summary>
    /// Seconds accumulated by CheckLifeTime; compared against range, not a separate duration field.
    /// </summary>
    protected float lifeTimer = 0f;

    protected bool isPaused = false;
    /// <summary>
    /// Rigidbody state captured by OnPauseGame and written back by OnResumeGame.
    /// </summary>
    private Global.BasicRigidbodyBackup rigidbodyBackup;

    /// <summary>
    /// Layer index given to deflected shots; filled in by InitializeStaticData.
    /// </summary>
    protected static int characterShotLayer;
    protected static int enemiesLayerMask;

    /// <summary>
    /// Looks up layer indices by name once, for all shots, so the deflection methods can assign the
    /// layer without a per-hit lookup.
    /// </summary>
    public static void InitializeStaticData()
    {
        characterShotLayer = LayerMask.NameToLayer("CharacterShot");
        enemiesLayerMask = LayerMask.GetMask("Enemies", "Enemies2");
    }

    protected virtual void Awake()
    {
        currentShotState = eState.ACTIVE;
        // Origin used by CheckRange; a subclass that overrides Awake without calling base keeps
        // the default origin.
        startPosition = transform.position;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (isPaused)
            return;

        if (justDeflected)
        {
            justDeflectedFrameCount++;
            if (justDeflectedFrameCount > 1)
            {
                justDeflected = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (isPaused)
            return;

        // Example: a shot spawned with velocity (0,8) gets no rigidbody velocity on its first
        // physics step, gets (0,8) on the second, and is checked for expiry on the third and every
        // step after.
        switch (fixedUpdateStep)
        {
            default:
                break;
            case 0:
                {
                    fixedUpdateStep++;
                }
                break;
            case 1:
                {
                    if (myRigidbody)
                        myRigidbody.velocity = velocity;

                    fixedUpdateStep++;
                }
                break;
            case 2:
                {
                    // Expiry is only tested while ACTIVE, so a shot already marked DEAD is not
                    // ended twice.
                    if (currentShotState == eState.ACTIVE)
                    {
                        if (useLifeTime)
                        {
                            if (CheckLifeTime())
                            {
                                StartShotDeath();
                            }
                        }
                        else
                        {
                            if (CheckRange())
                            {
                                StartShotDeath();
                            }
                        }
                    }
                }
                break;
        }
    }

    protected virtual void OnPauseGame()
    {
        // The guard keeps a second pause from overwriting the backup with the frozen zero values.
        if (isPaused)
            return;

        isPaused = true;

        if (myRigidbody != null)
        {
            rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
            rigidbodyBackup.velocity = myRigidbody.velocity;
            rigidbodyBackup.angularVelocity = myRigidbody.angularVelocity;

            // Made kinematic with zero velocities so physics stops moving the shot while paused.
            myRigidbody.isKinematic = true;
            myRigidbody.velocity = Vector2.zero;
            myRigidbody.angularVelocity = 0f;
        }
    }

    protected virtual void OnResumeGame()
    {
        // Without a matching pause nothing was saved, so resume does nothing.
        if (!isPaused)
            return;

        isPaused = false;

        if (myRigidbody != null)
        {
            myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
            myRigidbody.velocity = rigidbodyBackup.velocity;
            myRigidbody.angularVelocity = rigidbodyBackup.angularVelocity;
        }
    }

    /// <summary>
    /// Distance check: with start (0,0), range 5 and current position (3,4), the magnitude is
    /// exactly 5, which is not greater than 5, so the shot survives; at (3,4.1) it expires.
    /// </summary>
    protected virtual bool CheckRange()
    {
        currentPosition = transform.position;

        if ((currentPosition - startPosition).magnitude > range)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Treats range as seconds. Called from FixedUpdate, where Time.deltaTime is the fixed step;
    /// with a 0.02 s step and range 1 the shot expires after about 50 steps.
    /// </summary>
    protected virtual bool CheckLifeTime()
    {
        lifeTimer += Time.deltaTime;

        if (lifeTimer > range)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With multipleHit, damage works as remaining piercing power: 10 damage against an object with
    /// 4 health leaves 6 and the shot continues; a following object with 7 health drives it to -1
    /// and ends it. An unbreakable object ends the shot regardless.
    /// </summary>
    public virtual void ManageHit(float objectHealth, bool unbreakableObject = false)
    {
        if (unbreakableObject)
        {
            StartShotDeath();
            return;
        }

        if (multipleHit)
        {
            damage -= objectHealth;

            if (damage <= 0f)
            {
                StartShotDeath();
            }
        }
        else
        {
            StartShotDeath();
        }
    }

    protected virtual void ManageDeflectorHit()
    {
        // Both the stored velocity and the rigidbody's live velocity are flipped, since
        // FixedUpdate only copies velocity once; a factor of 0.5 turns (4,0) into (-2,0). The
        // rigidbody must be assigned here.
        velocity = -velocity * deflectorFactors.velocityFactor;
        myRigidbody.velocity = -myRigidbody.velocity * deflectorFactors.velocityFactor;
        damage *= deflectorFactors.damageFactor;
        // Moving to the character shot layer and owner PLAYER1 makes the deflected shot count as
        // the player's.
        gameObject.layer = characterShotLayer;
        playerId = Global.ePlayerId.PLAYER1;
    }

    protected virtual void ManageTheBroomHit()
    {
        // Unlike the deflector case, this raises justDeflected so the broom's trigger is ignored
        // for the next Update ticks.
        justDeflected = true;
        velocity = -velocity * theBroomFactors.velocityFactor;
        myRigidbody.velocity = -myRigidbody.velocity * theBroomFactors.velocityFactor;
        damage *= theBroomFactors.damageFactor;
        gameObject.layer = characterShotLayer;
        playerId = Global.ePlayerId.PLAYER1;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (isPaused || currentShotState != eState.ACTIVE)
            return;

        // Skips all contacts right after a broom deflection, including damage targets.
        if (justDeflected)
            return;

        // Deflector tags are only honoured when useDeflector is set; otherwise those colliders
        // fall through to the normal hit handling.
        if (useDeflector)
        {
            if (collider.tag == "Deflector")
            {
                ManageDeflectorHit();
                return;
            }
            else if (collider.tag == "TheBroom")
            {
                ManageTheBroomHit();
                return;
            }
        }

        // The HitInterface is searched from the collider upward, so child colliders of an enemy
        // count as that enemy. On this path the method does not end the shot itself.
        HitInterface hitObject = collider.GetComponentInParent<HitInterface>();

        if (hitObject)
        {
            hitObject.SendDamage(damage, damageType, this, playerId);
        }
        else
        {
            // Colliders tagged "Shot" are passed through; any other collider without a
            // HitInterface ends the shot.
            if (collider.tag != "Shot")
                StartShotDeath();
        }
    }

    protected virtual void StartShotDeath()
    {
        // Marked DEAD before Destroy so triggers arriving before destruction are rejected by the
        // ACTIVE check.
        currentShotState = eState.DEAD;
        Destroy(gameObject);
    }
}
