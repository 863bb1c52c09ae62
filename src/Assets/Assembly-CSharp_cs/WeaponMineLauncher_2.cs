/*
 * Implements a charge-and-release mine launcher that runs its own Update instead of calling
 * base.Update. Holding fire after the cooldown grows shotIncrFactor from 0 to 1, which scales both
 * launch speed and elevation. On each charging frame, CalculateShotVelocity sets the launch vector
 * and PreviewShotTrajectory draws the predicted arc and tilts the cannon. Releasing fire calls
 * Shoot with the last computed vector, spends one ammo, starts the cooldown and begins a delayed
 * reset that swings the cannon back to level. ResetShot and ResetCannonPosition return everything
 * to rest on initialization and whenever the component is enabled.
 */
using System;
using UnityEngine;

public class WeaponMineLauncher_2 : BaseWeapon
{
    public Transform cannonTrf;
    public Transform firePosition;
    public LineRenderer myLineRenderer;
    private GameObject go;
    private BaseShot shot;
    /// <summary>
    /// Set once a charge has begun after the cooldown. Releasing fire only launches a mine when
    /// this is true.
    /// </summary>
    private bool readyToFire;
    private float shotInitialVel;
    private Vector2 shotInitialAngle;
    /// <summary>
    /// Charge level from 0 to 1. It scales the launch speed, the elevation angle and the number of
    /// preview points.
    /// </summary>
    private float shotIncrFactor;
    public float shotMaxAngle;
    public float shotIncreaseSpeed;
    /// <summary>
    /// Maximum number of preview points, each dt seconds of simulated flight apart, so a full
    /// charge previews 2 seconds of flight.
    /// </summary>
    private int lineResolution = 20;
    private float dt = 0.1f;
    /// <summary>
    /// Gravity and drag copied from the mine prefab's Rigidbody2D so the preview follows the same
    /// physics as the launched mine.
    /// </summary>
    private Vector2 gValue;
    private float dragValue;
    private Vector3[] linePositions;
    private Vector2 textureOffset;
    private Quaternion rotationQuat;
    public Renderer flareFXRenderer;
    public Light flareFXLight;
    public tk2dSpriteAnimator flareAnim;
    private bool flareFXVisible;
    public AudioClip chargeSound;
    public float chargeSoundVolume;
    public AudioClip noAmmoSound;
    private int groundLayerMask;
    /// <summary>
    /// While true, Update calls ManageCannonPosReset, which waits resetCannonPosTimer seconds and
    /// then lowers the cannon.
    /// </summary>
    private bool resetingCannonPos;
    private float resetCannonPosTimer;

    public override void Initialize()
    {
        if (this.initialized)
        {
            return;
        }
        base.Initialize();
        this.linePositions = new Vector3[this.lineResolution];
        this.textureOffset = Vector2.zero;
        // Assumes the first shot prefab has a Rigidbody2D; world gravity times its gravityScale is
        // the acceleration used in the preview.
        this.gValue = Physics2D.gravity * this.shotPrefabs[0].GetComponent<Rigidbody2D>().gravityScale;
        this.dragValue = this.shotPrefabs[0].GetComponent<Rigidbody2D>().drag;
        this.rotationQuat = this.cannonTrf.rotation;
        this.ClearFlareFX();
        this.groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
        // Adds the "MapObjects" layer so the barrel overlap test also hits map objects, not only
        // ground.
        this.groundLayerMask |= 1 << LayerMask.NameToLayer("MapObjects");
        this.ResetShot();
        this.ResetCannonPosition();
    }

    protected override void Update()
    {
        // Reads the pause flag straight from the level manager because this Update does not run
        // base.Update.
        this.isPaused = GameState.instance.levelManager.isPaused;
        if (this.isDropping || this.isPaused)
        {
            return;
        }
        // Also copied here because base.Update is skipped; SetCurrentAnimation then reacts to
        // facing changes.
        this.lookDirection = this.character.lookDirection;
        this.SetCurrentAnimation();
        if (this.lookDirection == Global.eDirection.LEFT || this.lookDirection == Global.eDirection.RIGHT)
        {
            if (this.isShooting)
            {
                // With no ammo, holding fire does nothing except play the empty sound once,
                // guarded by firstShot.
                if (this.character.currentStatus.mineLauncherAmmo < 1)
                {
                    if (this.firstShot)
                    {
                        this.myAudioSource.PlayOneShot(this.noAmmoSound, SoundManager.instance.fxMasterVolume);
                        this.firstShot = false;
                    }
                    return;
                }
                // Charging only advances once the cooldown has passed. The charge sound plays on
                // the first charging frame, when readyToFire is still false.
                if (Time.time >= this.nextShotTimer)
                {
                    if (!this.readyToFire)
                    {
                        this.myAudioSource.PlayOneShot(this.chargeSound, this.chargeSoundVolume * SoundManager.instance.fxMasterVolume);
                    }
                    this.CalculateShotVelocity();
                    this.PreviewShotTrajectory();
                    this.readyToFire = true;
                }
            }
            else if (this.readyToFire)
            {
                // Release branch: runs on the first frame fire is no longer held after a charge.
                this.Shoot();
                this.character.currentStatus.DecreaseMineLauncherAmmo();
                this.readyToFire = false;
                // Cooldown is the base fire rate scaled by the player's level bonus multiplier.
                this.nextShotTimer = Time.time + this.currentProperties.fireRate * this.playerLevelBonusValues.fireRateMultiplier;
                this.StartCannonPosReset();
            }
        }
        // Flare effects are cleared once their animation ends, independent of facing or shooting.
        if (this.flareFXVisible && !this.flareAnim.Playing)
        {
            this.ClearFlareFX();
        }
        if (this.resetingCannonPos)
        {
            this.ManageCannonPosReset();
        }
    }

    protected override void Shoot()
    {
        // If ground or map objects overlap the weapon origin, the mine spawns at the weapon itself
        // rather than at the muzzle.
        if (!this.CheckWallOverWeapon())
        {
            this.shotSourcePosition = this.firePosition.position;
        }
        else
        {
            this.shotSourcePosition = base.transform.position;
        }
        // Nudges the spawn depth by 0.002 along z.
        this.shotSourcePosition.z = this.shotSourcePosition.z + 0.002f;
        this.go = UnityEngine.Object.Instantiate<GameObject>(this.shotPrefabs[0], this.shotSourcePosition, this.shotPrefabs[0].transform.rotation, SceneContainer.instance.transform);
        this.shot = this.go.GetComponent<BaseShot>();
        this.shot.playerId = this.character.currentStatus.playerId;
        this.shot.damage = this.GetCurrentShotDamage();
        this.shot.range = this.currentProperties.range;
        // Uses the vector from the last CalculateShotVelocity call. For example, shotSpeed 10 at
        // half charge gives a speed of 5 along the half-elevation direction.
        this.shot.velocity = this.shotInitialAngle * this.shotInitialVel;
        // Stops whatever the source is playing before the shot sound starts.
        if (this.myAudioSource.isPlaying)
        {
            this.myAudioSource.Stop();
        }
        this.myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);
        this.flareFXRenderer.enabled = true;
        this.flareFXLight.enabled = true;
        this.flareAnim.Play();
        this.flareFXVisible = true;
    }

    protected override void SetCurrentAnimation()
    {
        if (this.lookDirection != this.lastLookDirection)
        {
            this.lastLookDirection = this.lookDirection;
            switch (this.lookDirection)
            {
                case Global.eDirection.RIGHT:
                    this.spriteAnim.Play("MineLauncher");
                    base.transform.localScale = Vector3.one;
                    this.cannonTrf.gameObject.SetActive(true);
                    break;
                case Global.eDirection.LEFT:
                    this.spriteAnim.Play("MineLauncher");
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    this.cannonTrf.gameObject.SetActive(true);
                    break;
                case Global.eDirection.FRONT:
                    this.spriteAnim.Play("MineLauncher_front");
                    base.transform.localScale = Vector3.one;
                    this.cannonTrf.gameObject.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Tests a 0.05-radius circle at the weapon origin against the ground and map-object layers.
    /// </summary>
    private bool CheckWallOverWeapon()
    {
        return Physics2D.OverlapCircle(base.transform.position, 0.05f, this.groundLayerMask) != null;
    }

    /// <summary>
    /// Adds shotIncreaseSpeed per second to the charge, capped at 1; at shotIncreaseSpeed 0.5 a
    /// full charge takes 2 seconds. Speed and angle both scale with the charge. For example,
    /// shotMaxAngle 60 at charge 0.5 gives 30 degrees facing right or 150 facing left, at half of
    /// shotSpeed.
    /// </summary>
    private void CalculateShotVelocity()
    {
        this.shotIncrFactor += this.shotIncreaseSpeed * Time.deltaTime;
        if (this.shotIncrFactor > 1f)
        {
            this.shotIncrFactor = 1f;
        }
        this.shotInitialVel = this.currentProperties.shotSpeed * this.shotIncrFactor;
        // FRONT leaves the previous launch vector unchanged; Update only reaches this method while
        // facing left or right.
        switch (this.lookDirection)
        {
            case Global.eDirection.RIGHT:
                this.shotInitialAngle = Global.GetVectorForAngle(this.shotMaxAngle * this.shotIncrFactor);
                break;
            case Global.eDirection.LEFT:
                this.shotInitialAngle = Global.GetVectorForAngle(180f - this.shotMaxAngle * this.shotIncrFactor);
                break;
        }
    }

    /// <summary>
    /// Simulates the mine's flight in dt steps starting from the origin. It feeds the points to the
    /// line renderer placed at firePosition, scrolls the line texture and tilts the cannon to the
    /// current elevation.
    /// </summary>
    private void PreviewShotTrajectory()
    {
        // Truncates toward zero: charge 0.5 gives 10 points, and any charge below 0.05 gives none,
        // so the line only appears after a short charge.
        int pointCount = (int)((float)this.lineResolution * this.shotIncrFactor);
        Vector2 velocity = this.shotInitialAngle * this.shotInitialVel;
        Vector2 point = Vector2.zero;
        for (int i = 0; i < pointCount; i++)
        {
            this.linePositions[i] = point;
            // Position step with constant acceleration over dt: p += v·dt + ½·g·dt².
            point += velocity * this.dt + 0.5f * this.gValue * this.dt * this.dt;
            // Velocity gains gravity for the step, then is reduced by the factor (1 − drag·dt);
            // drag 0.5 with dt 0.1 keeps 95% each step.
            velocity = (velocity + this.gValue * this.dt) * (1f - this.dragValue * this.dt);
        }
        this.myLineRenderer.positionCount = pointCount;
        this.myLineRenderer.SetPositions(this.linePositions);
        switch (this.lookDirection)
        {
            case Global.eDirection.RIGHT:
                this.myLineRenderer.transform.localScale = Vector3.one;
                break;
            case Global.eDirection.LEFT:
                this.myLineRenderer.transform.localScale = new Vector3(-1f, 1f, 1f);
                break;
        }
        this.myLineRenderer.transform.position = this.firePosition.position;
        // Scrolls the line texture by 4 units per second.
        this.textureOffset.x = this.textureOffset.x - 4f * Time.deltaTime;
        this.myLineRenderer.material.mainTextureOffset = this.textureOffset;
        switch (this.lookDirection)
        {
            case Global.eDirection.RIGHT:
                // Cannon tilt matches the charge angle: positive z rotation when facing right,
                // negative when facing left.
                this.rotationQuat.eulerAngles = new Vector3(0f, 0f, this.shotMaxAngle * this.shotIncrFactor);
                break;
            case Global.eDirection.LEFT:
                this.rotationQuat.eulerAngles = new Vector3(0f, 0f, -this.shotMaxAngle * this.shotIncrFactor);
                break;
        }
        this.cannonTrf.rotation = this.rotationQuat;
    }

    /// <summary>
    /// Returns the charge to zero, hides the preview line and drops readiness, so the next charge
    /// starts from nothing.
    /// </summary>
    private void ResetShot()
    {
        this.shotIncrFactor = 0f;
        this.shotInitialAngle = Vector2.zero;
        this.shotInitialVel = 0f;
        this.myLineRenderer.positionCount = 0;
        this.textureOffset.x = 0f;
        this.readyToFire = false;
    }

    /// <summary>
    /// Keeps the charge reached at release so the cannon winds down from its current elevation,
    /// after a 0.5-second hold.
    /// </summary>
    private void StartCannonPosReset()
    {
        float incrFactor = this.shotIncrFactor;
        this.ResetShot();
        this.shotIncrFactor = incrFactor;
        this.resetingCannonPos = true;
        this.resetCannonPosTimer = 0.5f;
    }

    /// <summary>
    /// After the hold, lowers the charge at twice the charging rate, re-aiming the launch vector
    /// and the cannon each frame. At shotIncreaseSpeed 0.5, a full charge returns to level in 1
    /// second. Reaching zero ends the reset.
    /// </summary>
    private void ManageCannonPosReset()
    {
        this.resetCannonPosTimer -= Time.deltaTime;
        if (this.resetCannonPosTimer < 0f)
        {
            this.shotIncrFactor -= this.shotIncreaseSpeed * 2f * Time.deltaTime;
            if (this.shotIncrFactor < 0f)
            {
                this.shotIncrFactor = 0f;
            }
            switch (this.lookDirection)
            {
                case Global.eDirection.RIGHT:
                    this.shotInitialAngle = Global.GetVectorForAngle(this.shotMaxAngle * this.shotIncrFactor);
                    this.rotationQuat.eulerAngles = new Vector3(0f, 0f, this.shotMaxAngle * this.shotIncrFactor);
                    break;
                case Global.eDirection.LEFT:
                    this.shotInitialAngle = Global.GetVectorForAngle(180f - this.shotMaxAngle * this.shotIncrFactor);
                    this.rotationQuat.eulerAngles = new Vector3(0f, 0f, -this.shotMaxAngle * this.shotIncrFactor);
                    break;
            }
            this.cannonTrf.rotation = this.rotationQuat;
            if (this.shotIncrFactor <= 0f)
            {
                this.ResetCannonPosition();
            }
        }
    }

    /// <summary>
    /// Clears the reset flag and sets the cannon to zero rotation.
    /// </summary>
    private void ResetCannonPosition()
    {
        this.resetingCannonPos = false;
        this.rotationQuat.eulerAngles = Vector3.zero;
        this.cannonTrf.rotation = this.rotationQuat;
    }

    /// <summary>
    /// Also hides the trajectory line along with the flare renderer and light.
    /// </summary>
    protected override void ClearFlareFX()
    {
        this.myLineRenderer.positionCount = 0;
        this.flareFXRenderer.enabled = false;
        this.flareFXLight.enabled = false;
        this.flareFXVisible = false;
    }

    /// <summary>
    /// Re-enabling discards any partial charge and levels the cannon.
    /// </summary>
    private void OnEnable()
    {
        this.ResetShot();
        this.ResetCannonPosition();
    }
}
