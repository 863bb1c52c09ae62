/*
 * Drives a HueBot's sweeping laser. startFire picks a left or right set of angles based on where
 * player one stands and fixes the beam origin. Each Update then turns the emitter through three
 * target angles with rising speed and raycasts from the origin to draw the beam, move burn effects
 * and deal damage. After the last angle plus 0.1 s, the sweep switches itself off and zeroes the
 * HueBot's currentStepTimer so its sequence can continue. The impact effects and looping sound
 * start on the first ray hit of each sweep, and pausing stops the sound until resume.
 */
using UnityEngine;

public class HueBot_LaserBeamCannon : MonoBehaviour
{
    public float speed = 50;
    public float accel = .1f;
    public float maxSpeed = 100;

    public float initAngleRight = -30;
    public float mid1AngleRight = 90;
    public float mid2AngleRight = 90;
    public float finiAngleRight = 90;

    public float initAngleLeft = 210;
    public float mid1AngleLeft = 210;
    public float mid2AngleLeft = 210;
    public float finiAngleLeft = 90;


    public HueBot huebot;
    public LaserBeamForBots laserBeamForBots;
    /// <summary>
    /// startVolume keeps the clip's own volume, so each replay rescales from it by fxMasterVolume
    /// instead of compounding the scaling.
    /// </summary>
    AudioSource myAudioSource;
    float startVolume;
    public LayerMask raycastLayerMask;
    Vector2 raycastDir;

    public ParticleSystem rightBurnEffect;
    public ParticleSystem centerBurnEffect;
    public ParticleSystem leftBurnEffect;
    public GameObject impactSpr;

    bool isPaused;

    float mid1Angle;
    float mid2Angle;
    float finiAngle;

    HueBot_LaserBeam laserShot;
    /// <summary>
    /// The beam origin is recorded by startFire. Rays and the drawn beam start from this point,
    /// even if the emitter moves during the sweep.
    /// </summary>
    Vector3 initialPosition;

    /// <summary>
    /// Latch so that the burn effects, the impact sprite and the sound start only on the first hit
    /// of a sweep; startFire clears it.
    /// </summary>
    bool oneShot;
    bool actived;
    float speedAngle;
    float accelAngle;
    /// <summary>
    /// Sweep stage: 0 to 2 turn toward mid1, mid2 and the final angle, 3 waits 0.1 s, and 4 means
    /// the sweep is done.
    /// </summary>
    int step;

    float impactFxTimer;


    void Awake()
    {
        // The same object must carry a HueBot_LaserBeam and an AudioSource. The beam is marked as
        // an enemy shot.
        laserShot = GetComponent<HueBot_LaserBeam>();
        laserShot.playerId = Global.ePlayerId.ENEMY;
        myAudioSource = GetComponent<AudioSource>();
        startVolume = myAudioSource.volume;
        myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
    }

    // Update is called once per frame
    void Update()
    {
        if (isPaused)
            return;

        if (actived)
        {
            if (huebot.getCurrentBehaviour() == HueBot.eHueBotBehaviour.DEATH)
                return;
            movLaser();

            // movLaser can clear actived when the sweep ends, so this check keeps the last frame
            // from raycasting and drawing a beam.
            if (actived)
                updateLaserImpact();
        }
    }

    void updateLaserImpact()
    {
        RaycastHit2D hitC, hitR, hitL;
        Vector3 initPosR, initPosL;

        // The ray direction comes from the emitter's current z rotation, so the beam follows the
        // sweep.
        raycastDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        // The two side rays start 0.1 units either side of the origin, across the beam, giving it
        // some width for hits and burn marks.
        initPosR = (Vector3)Utils.PerpendicularClockwise(raycastDir).normalized * .1f + initialPosition;
        initPosL = (Vector3)Utils.PerpendicularClockwise(raycastDir).normalized * -.1f + initialPosition;

        hitC = Physics2D.Raycast(initialPosition, raycastDir, 30, raycastLayerMask);
        hitR = Physics2D.Raycast(initPosR, raycastDir, 30, raycastLayerMask);
        hitL = Physics2D.Raycast(initPosL, raycastDir, 30, raycastLayerMask);

        if (hitC.collider || hitR.collider || hitL.collider)
        {
            // Burn effects are moved and started only when all three are assigned, though the beam
            // and damage below still apply.
            if (centerBurnEffect && rightBurnEffect && leftBurnEffect)
            {
                if (hitC.collider)
                    centerBurnEffect.transform.position = hitC.point;

                if (hitR.collider)
                    rightBurnEffect.transform.position = hitR.point;

                if (hitL.collider)
                    leftBurnEffect.transform.position = hitL.point;

                initializeFxInFirstImpact();
            }

            // The drawn beam always ends at the centre ray's hit point.
            laserBeamForBots.UpdateBeam(new Vector3(initialPosition.x, initialPosition.y, transform.position.z), new Vector3(hitC.point.x, hitC.point.y, transform.position.z));


            // Only one target is damaged per frame, from the first ray that hit, in the order
            // centre, right, left. If the centre ray hit something without a HitInterface, the
            // side rays are not checked. Damage repeats every frame the beam stays on a target.
            HitInterface hitInterface = null;
            if (hitC && !hitInterface)
            {
                hitInterface = hitC.collider.GetComponent<HitInterface>();
            }
            else if (hitR && !hitInterface)
            {
                hitInterface = hitR.collider.GetComponent<HitInterface>();
            }
            else if (hitL && !hitInterface)
            {
                hitInterface = hitL.collider.GetComponent<HitInterface>();
            }



            if (hitInterface)
            {
                hitInterface.SendDamage(laserShot.damage, laserShot.damageType, laserShot, Global.ePlayerId.NONE);
            }
        }
    }

    /// <summary>
    /// If the emitter is to the right of player one (dir.x &gt; 0), the left-facing angle set is
    /// used; otherwise the right-facing set is used. Rotation speed and acceleration start again
    /// from speed and accel.
    /// </summary>
    public void startFire()
    {
        Vector3 dir = transform.position - PlayersManager.instance.character1.transform.position;

        oneShot = false;
        actived = true;
        step = 0;

        speedAngle = speed;
        accelAngle = accel;

        if (dir.x > 0)
        {
            transform.gameObject.transform.eulerAngles = new Vector3(0, 0, initAngleLeft);
            mid1Angle = mid1AngleLeft;
            mid2Angle = mid2AngleLeft;
            finiAngle = finiAngleLeft;
        }
        else
        {
            transform.gameObject.transform.eulerAngles = new Vector3(0, 0, initAngleRight);
            mid1Angle = mid1AngleRight;
            mid2Angle = mid2AngleRight;
            finiAngle = finiAngleRight;
        }


        initialPosition = transform.position;

        // Collapses the beam to a zero-length line until the first raycast draws it.
        if (laserBeamForBots)
            laserBeamForBots.UpdateBeam(Vector3.zero, Vector3.zero);

        if (impactSpr)
            impactSpr.SetActive(true);
    }

    /// <summary>
    /// Ends a sweep early, clearing the beam and stopping all effects and sound. Unlike the normal
    /// end of a sweep, it does not zero the HueBot's step timer.
    /// </summary>
    public void stopFire()
    {
        actived = false;

        if (laserBeamForBots)
        {
            laserBeamForBots.UpdateBeam(Vector3.zero, Vector3.zero);
            laserBeamForBots.ShowImpactFX(false);
        }

        if (impactSpr)
            impactSpr.SetActive(false);

        if (centerBurnEffect)
            centerBurnEffect.Stop();

        if (rightBurnEffect)
            rightBurnEffect.Stop();

        if (leftBurnEffect)
            leftBurnEffect.Stop();

        myAudioSource.Stop();
    }

    void initializeFxInFirstImpact()
    {
        if (!oneShot)
        {
            oneShot = true;
            centerBurnEffect.Play();
            rightBurnEffect.Play();
            leftBurnEffect.Play();

            if (laserBeamForBots)
                laserBeamForBots.ShowImpactFX(true);

            myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
            myAudioSource.Play();
        }
    }

    void movLaser()
    {
        // Each stage rotates by speedAngle per frame and moves on once within 0.01 of its target.
        // Where mid angles equal the next target, as in the right-side defaults where all three
        // are 90, those stages finish on the following frames.
        switch (step)
        {
            case 0:
                if (Utils.FastApproximately(Utils.moveTowardsAngle(gameObject, mid1Angle, speedAngle), mid1Angle, .01f))
                {
                    step++;
                }
                break;

            case 1:
                if (Utils.FastApproximately(Utils.moveTowardsAngle(gameObject, mid2Angle, speedAngle), mid2Angle, .01f))
                {
                    step++;
                }
                break;

            case 2:
                if (Utils.FastApproximately(Utils.moveTowardsAngle(gameObject, finiAngle, speedAngle), finiAngle, .01f))
                {
                    impactFxTimer = .1f;
                    step++;
                }
                break;

            case 3:
                impactFxTimer -= Time.deltaTime;
                if (impactFxTimer <= 0)
                {
                    step++;
                    actived = false;
                    if (laserBeamForBots)
                    {
                        laserBeamForBots.UpdateBeam(Vector3.zero, Vector3.zero);
                        laserBeamForBots.ShowImpactFX(false);
                    }
                    // Zeroing the step timer lets the HueBot's WAITING behaviour advance.
                    huebot.currentStepTimer = 0;
                }
                break;
        }

        // Speed grows by a rising amount each frame, not scaled by time. With speed 50 and accel
        // 0.1, speedAngle goes 50.1, 50.3, 50.6, and so on, and is capped at maxSpeed. accelAngle
        // itself keeps growing.
        speedAngle += accelAngle;
        accelAngle += accel;

        if (speedAngle >= maxSpeed)
            speedAngle = maxSpeed;
    }


    private void OnPauseGame()
    {
        isPaused = true;

        myAudioSource.Stop();
    }

    /// <summary>
    /// Sound resumes whenever a sweep is active, rescaled to the current master volume.
    /// </summary>
    private void OnResumeGame()
    {
        isPaused = false;
        if (actived)
        {
            myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;
            myAudioSource.Play();
        }
    }

}
