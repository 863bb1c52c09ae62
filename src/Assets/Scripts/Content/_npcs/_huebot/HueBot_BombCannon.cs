/*
 * Fires a timed burst of bombs from a HueBot's cannon once startLaunch is called. Update runs the
 * burst every frame while the burst is active, the game is not paused and the owning HueBot is not
 * in DEATH. spawnBombs waits timeNextBomb between bombs and launches each at a random angle and
 * speed. After numBombs bombs it zeroes hueBot.currentStepTimer, which the HueBot's WAITING states
 * read to move to their next behaviour.
 */
using UnityEngine;

public class HueBot_BombCannon : MonoBehaviour
{

    public HueBot hueBot;
    public GameObject bombGo;

    public float bombDamage = 15f;
    public float bombRange = 15f;

    public float initAngle = 50f;
    public float finiAngle = 140f;
    public float initSpeed = 100f;
    public float finiSpeed = 100f;
    public float timeNextBomb = .1f;
    public int numBombs = 5;
    public float torque = .2f;

    /// <summary>
    /// Set and cleared by OnPauseGame and OnResumeGame; while true, Update does nothing, so the
    /// bomb timer also stops.
    /// </summary>
    bool isPaused;

    bool actived;
    float bombTimer;
    int bombCounter;

    float angle;
    float speed;
    void Update()
    {
        if (isPaused)
            return;

        if (actived)
        {
            if (hueBot.getCurrentBehaviour() == HueBot.eHueBotBehaviour.DEATH)
                return;
            spawnBombs();
        }
    }
    /// <summary>
    /// Starts the timer at a full interval, so the first bomb leaves timeNextBomb seconds after the
    /// call rather than at once.
    /// </summary>
    public void startLaunch()
    {
        actived = true;

        bombTimer = timeNextBomb;
        bombCounter = 0;
    }

    public void stopLaunch()
    {
        actived = false;
    }

    /// <summary>
    /// With numBombs 5 and timeNextBomb 0.1, bombs spawn at about 0.1 to 0.5 s, and at 0.6 s the
    /// counter reaches 6 and the HueBot step timer is zeroed. Ticks after that keep zeroing it
    /// until stopLaunch is called.
    /// </summary>
    void spawnBombs()
    {
        if (bombGo)
        {
            bombTimer -= Time.deltaTime;
            if (bombTimer <= 0)
            {
                bombCounter++;
                if (bombCounter <= numBombs)
                {
                    Vector3 dir = hueBot.cannon.transform.position;
                    // The spawn point is 1.2 units along the cannon's local right axis, so bombs
                    // appear at the muzzle whichever way the cannon is turned.
                    dir += (hueBot.cannon.transform.rotation * Vector2.right).normalized * 1.2f;
                    dir.z = transform.position.z;

                    GameObject go = Instantiate(bombGo, dir, transform.rotation);
                    if (SceneContainer.instance)
                        go.transform.parent = SceneContainer.instance.transform;

                    angle = Random.Range(initAngle, finiAngle);
                    speed = Random.Range(initSpeed, finiSpeed);

                    BaseShot shot = go.GetComponent<BaseShot>();
                    shot.velocity = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)).normalized * speed;
                    shot.damage = bombDamage;
                    shot.range = bombRange;

                    Rigidbody2D rigid = go.GetComponent<Rigidbody2D>();
                    if (rigid)
                    {
                        // Angles of 90 degrees or more point up or to the left and get a positive
                        // spin; smaller angles spin the other way.
                        rigid.AddTorque(angle >= 90 ? torque : -torque, ForceMode2D.Impulse);
                    }

                }
                else
                {
                    hueBot.currentStepTimer = 0;
                }


                // The timer is reset rather than carried over, so any overshoot past zero in a
                // slow frame is dropped.
                bombTimer = timeNextBomb;
            }

        }
    }
    private void OnPauseGame()
    {
        isPaused = true;
    }

    private void OnResumeGame()
    {
        isPaused = false;
    }

}
