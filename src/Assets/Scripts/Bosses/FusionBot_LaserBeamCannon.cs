/*
 * Drives a sweeping boss laser. startFire records the firing point, sets the rotation to initAngle
 * and activates the sweep. Each Update then turns the object towards midAngle, then finiAngle, and
 * after a 0.1 second hold ends the attack by zeroing the boss's currentAttackTimer. While active,
 * three parallel raycasts along the current facing find what the beam touches. They draw the beam,
 * start impact effects and sound on the first contact, and damage the struck HitInterface each
 * frame. Pause stops the audio, and resume restarts it only if still firing.
 */
using UnityEngine;

public class FusionBot_LaserBeamCannon : MonoBehaviour 
{
    public FusionBot fusionBot;

    public LaserBeamForBots laserBeamForBots;

    private AudioSource myAudioSource;
    private float startVolume;
    public LayerMask raycastLayerMask;
    private Vector2 raycastDir;
    public GameObject impactSpr;

    public float speed = 50.0f;
    public float initAngle = -30.0f;
    public float midAngle = 30.0f;
    public float finiAngle = 90.0f;

    ////////////////////////////////////////////////////////////
    // VARIABLES
    ////////////////////////////////////////////////////////////

    private bool isPaused;

    private HueBot_LaserBeam laserShot; 
    private Vector3 initialPosition;

    private bool oneShot = false;
    private bool actived;
    private float speedAngle;
    private float accelAngle;
    private int step;
    private float impactFxTimer;


    ////////////////////////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////////////////////////

    void Awake() 
    {
        // Both the HueBot_LaserBeam and the AudioSource must sit on this same object, since
        // neither lookup is checked.
        laserShot = GetComponent<HueBot_LaserBeam>();
        laserShot.playerId = Global.ePlayerId.ENEMY;
        myAudioSource = GetComponent<AudioSource>();
        startVolume = myAudioSource.volume;
        myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
    }

    void Update()
    {
        if ( isPaused )
            return;

        if ( actived )
        { 
            if (fusionBot.getCurrentBehaviour() == FusionBot.eFusionBotBehaviour.DEATH)
                return;

            movLaser();
            // movLaser can clear actived when the sweep finishes, so the flag is tested again
            // before raycasting.
            if ( actived == true )
                updateLaserImpact();
        }
    }

    private void updateLaserImpact()
    {
        // The ray direction comes from the current z rotation. The rays start from the point
        // stored at startFire, so they stay put even if this object moves.
        raycastDir = new Vector2( Mathf.Cos( transform.eulerAngles.z * Mathf.Deg2Rad ), Mathf.Sin( transform.eulerAngles.z * Mathf.Deg2Rad ) );   
        // The two side rays run 0.1 units to either side of the centre ray, giving the beam some
        // width for hit detection.
        Vector3 perpendicularUp = (Vector3)Utils.PerpendicularClockwise(raycastDir).normalized * 0.1f + initialPosition;
        Vector3 perpendicularDown = (Vector3)Utils.PerpendicularClockwise(raycastDir).normalized * -0.1f + initialPosition;

        RaycastHit2D hit = Physics2D.Raycast( (Vector2)initialPosition, raycastDir, 80.0f, raycastLayerMask.value );
        RaycastHit2D hitUp = Physics2D.Raycast( (Vector2)perpendicularUp, raycastDir, 80.0f, raycastLayerMask.value );
        RaycastHit2D hitDown = Physics2D.Raycast( (Vector2)perpendicularDown, raycastDir, 80.0f, raycastLayerMask.value );

        if ( hit.collider || hitUp.collider || hitDown.collider )
        {   
            initializeFxInFirstImpact();

            if ( laserBeamForBots )
                laserBeamForBots.UpdateBeam( new Vector3( initialPosition.x, initialPosition.y, transform.position.z ), new Vector3( hit.point.x, hit.point.y, transform.position.z ) );

            HitInterface hitInterface = null;

            // Only one ray is used for damage, chosen in the order centre, upper, lower. The first
            // ray that hit anything wins, even if its collider has no HitInterface.
            if ( hit && hitInterface == null )
                hitInterface = hit.collider.GetComponent<HitInterface>();
            else if ( hitUp && hitInterface == null )
                hitInterface = hitUp.collider.GetComponent<HitInterface>();
            else if ( hitDown && hitInterface == null )
                hitInterface = hitDown.collider.GetComponent<HitInterface>();

            if ( hitInterface )
                hitInterface.SendDamage( laserShot.damage, laserShot.damageType, laserShot, Global.ePlayerId.NONE );
        }
    }

    public void startFire()
    {
        // Clearing oneShot lets the next first impact of this firing start the effects and sound
        // again.
        oneShot = false;

        actived = true;
        step = 0;
        speedAngle = speed;
        initialPosition = transform.position;
        // The sweep always restarts from initAngle, whatever rotation the last attack left behind.
        transform.gameObject.transform.eulerAngles = new Vector3( 0.0f, 0.0f, initAngle );
        
        if ( laserBeamForBots )
            laserBeamForBots.UpdateBeam( Vector3.zero, Vector3.zero );

        if ( impactSpr )
            impactSpr.SetActive ( true );
    }

    public void stopFire()
    {
        actived = false;
        
        if ( laserBeamForBots )
        {
            laserBeamForBots.UpdateBeam( Vector3.zero, Vector3.zero );
            laserBeamForBots.ShowImpactFX( false );
        }

        if ( impactSpr )
            impactSpr.SetActive ( false );

        myAudioSource.Stop();

    }

    private void initializeFxInFirstImpact()
    {
        // Impact effects and looping sound start only once per firing, on the first frame the rays
        // touch something.
        if ( oneShot == false )
        {
            oneShot = true;
            if ( laserBeamForBots )
                laserBeamForBots.ShowImpactFX( true );
            // The volume is scaled by the current master volume each time, so changes made between
            // shots take effect.
            myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
            myAudioSource.Play();
        }
    }

    private void movLaser()
    {
        // The steps run in order. Step 0 turns towards midAngle with speedAngle, step 1 towards
        // finiAngle, and each moves on once within 0.01 of its target. Step 2 holds for 0.1
        // seconds, then hides the beam and ends the attack.
        switch( step )
        {
            case 0:
            {
                if( Utils.FastApproximately( Utils.moveTowardsAngle(gameObject, midAngle, speedAngle), midAngle, 0.01f) == true )
                    step++;
            }
            break;
            case 1:
            {
                if( Utils.FastApproximately( Utils.moveTowardsAngle(gameObject, finiAngle, speedAngle), finiAngle, 0.01f) == true )
                {
                    impactFxTimer = 0.1f;
                    step++;
                }
            }
            break;
            case 2:
            {
                impactFxTimer -= Time.deltaTime;
                if ( impactFxTimer <= 0.0f )
                {
                    step++;
                    actived = false;
                    if ( laserBeamForBots )
                    {
                        laserBeamForBots.UpdateBeam( Vector3.zero, Vector3.zero );
                        laserBeamForBots.ShowImpactFX( false );
                    }
                    // Zeroing the boss's attack timer is what ends this attack from the boss's
                    // side.
                    fusionBot.currentAttackTimer = 0.0f;
                }
            }
            break;
        }        
    }



    /// <summary>
    /// Audio is stopped on pause because Update no longer runs. Resume replays it only while the
    /// sweep is active.
    /// </summary>
    private void OnPauseGame()
    {
        isPaused = true;
        myAudioSource.Stop();
    }

    private void OnResumeGame()
    {
        isPaused = false;
        if ( actived ) {
            myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
            myAudioSource.Play();
        }
    }

}
