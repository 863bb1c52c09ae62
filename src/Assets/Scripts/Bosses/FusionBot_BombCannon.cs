/*
 * Fires a fan of bombs from this transform while a boss attack runs. startLaunch arms it with a
 * starting angle and speed. After that, each Update spawns one bomb per timeNextIncAngle interval,
 * unless the game is paused or the boss is in its DEATH behaviour. After each shot the angle grows
 * by incAngle and the speed by incSpeed. Once numBombs are out, each further interval zeroes the
 * boss's currentAttackTimer until stopLaunch clears the active flag.
 */
using UnityEngine;

public class FusionBot_BombCannon : MonoBehaviour
{
    public FusionBot fusionBot;

    public GameObject bombGo;
    public float bombDamage = 15.0f;
    public float bombRange = 15.0f;

    [HideInInspector]
    public float incAngle = 3.0f;

    [HideInInspector]
    public float incSpeed = 3.0f;

    [HideInInspector]
    public float timeNextIncAngle = 0.1f;

    [HideInInspector]
    public int numBombs = 5;


    ////////////////////////////////////////////////////////////
    // VARIABLES
    ////////////////////////////////////////////////////////////

    private bool isPaused;

    private bool actived;
    private float bombTimer;
    private int bombCounter;
    private float angle;
    private float speed;

    
    ////////////////////////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////////////////////////

    void Update()
    {
        if ( isPaused )
            return;

        if ( actived )
        { 
            if (fusionBot.getCurrentBehaviour() == FusionBot.eFusionBotBehaviour.DEATH)
                return;
            SpawnBombs();
        }
    }

    public void startLaunch( float initAngle, float initSpeed ) 
    {
        actived = true;

        // The first bomb waits one full interval instead of firing on the first tick.
        bombTimer = timeNextIncAngle;
        bombCounter = 0;

        angle = initAngle;
        speed = initSpeed;
    }

    public void stopLaunch()
    {
        actived = false;
    }

    private void SpawnBombs()
    {
        if ( bombGo )
        {
            bombTimer -= Time.deltaTime;

            if ( bombTimer <= 0.0f )
            {
                bombCounter++;
                // The counter keeps rising after the last bomb. With numBombs 5, ticks 1 to 5 fire
                // and every tick from 6 on resets the boss attack timer again.
                if ( bombCounter <= numBombs )
                {
                    GameObject go = (GameObject)Instantiate( bombGo, transform.position, transform.rotation );
                    if ( SceneContainer.instance )
                        go.transform.parent = SceneContainer.instance.transform;
                    BaseShot baseShot = go.GetComponent<BaseShot>();
                    // Angle in degrees to a direction scaled by speed. With angle 0, speed 10 and
                    // the default increments, the first velocity is (10, 0) and the next bomb uses
                    // 3 degrees at speed 13.
                    Vector2 vel = new Vector2( Mathf.Cos( angle * Mathf.Deg2Rad ), Mathf.Sin( angle * Mathf.Deg2Rad ) ).normalized * speed;
                    baseShot.velocity = vel;
                    baseShot.damage = bombDamage;
                    baseShot.range = bombRange;
                    Rigidbody2D rigidbody = go.GetComponent<Rigidbody2D>();
                    if ( rigidbody )
                        rigidbody.AddTorque( 0.2f, ForceMode2D.Impulse );
                    speed += incSpeed;
                    angle += incAngle;
                }
                else
                {
                    fusionBot.currentAttackTimer = 0.0f;
                }
                // The interval restarts whether or not a bomb was fired.
                bombTimer = timeNextIncAngle;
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
