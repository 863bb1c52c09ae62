/*
 * Drives a flamethrower weapon. Shoot spawns one flame shot per call at a slightly randomized
 * upward angle. It refuses to fire when the weapon faces front, when the fluid checker reports any
 * fluid, or when ground overlaps the barrel. Each Update runs SetupShootingState, which compares
 * isShooting and the fluid type with the values remembered from the previous frame. From that it
 * switches the looping audio between the flame and bubbles clips, starts or stops the bubbles
 * particles and toggles the flame light. While firing, the light flickers between two intensities,
 * and CheckSoundPaused pauses or resumes the audio only when the pause flag changes.
 */
using System;
using UnityEngine;

public class WeaponFlamer : BaseWeapon
{
    /// <summary>
    /// Depth offset added to the fire point. Shoot lowers it a little on every shot and wraps it
    /// back to zero, so consecutive flames spawn at slightly different z values.
    /// </summary>
    private Vector3 firePointZOffset = Vector3.zero;
    public AudioClip bubblesSound;
    private GameObject go;
    private BaseShot shot;
    public Transform firePoint;
    private Quaternion rotationQuat;
    private bool lastIsShooting;
    public ParticleSystem flameStarter;
    public Renderer flameStarterRenderer;
    public ParticleSystem bubbles;
    public Light flameLight;
    private float flameLightTimer;
    private bool flameLightSwitcher;
    public FluidCheckerObject myFluidChecker;
    /// <summary>
    /// Fluid type seen on the last frame while shooting. SetupShootingState compares against it to
    /// detect entering or leaving fluid mid-burst.
    /// </summary>
    private TileMapManager.eFluidType lastFluidType;
    private int groundLayerMask;
    /// <summary>
    /// Reused one-slot buffer for the barrel linecast; CheckWallOverWeapon only needs to know
    /// whether at least one hit exists.
    /// </summary>
    private RaycastHit2D[] linecastResult;
    private Vector2 linecastStart;
    private Vector2 linecastEnd;
    /// <summary>
    /// Pause flag seen on the previous Update, so the audio source is paused or resumed once per
    /// change rather than every frame.
    /// </summary>
    private bool lastIsPaused;

    public override void Initialize()
    {
        if (this.initialized)
        {
            return;
        }
        base.Initialize();
        this.lastFluidType = TileMapManager.eFluidType.NONE;
        this.lastIsShooting = false;
        // Bit mask holding only the "Ground" layer, used to limit the barrel linecast.
        this.groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
        this.linecastResult = new RaycastHit2D[1];
        this.linecastStart = Vector2.zero;
        this.linecastEnd = Vector2.zero;
    }

    protected override void Update()
    {
        base.Update();
        // Runs before the dropping/paused early return, so the audio still gets paused when the
        // game pauses.
        if (this.isPaused != this.lastIsPaused)
        {
            this.CheckSoundPaused();
        }
        if (this.isDropping || this.isPaused)
        {
            return;
        }
        this.SetupShootingState();
        if (this.isShooting)
        {
            this.flameLightTimer += Time.deltaTime;
            // Every 0.1 s of firing the light alternates between intensity 8 and 4, giving a
            // flicker of about five full cycles per second.
            if (this.flameLightTimer > 0.1f)
            {
                this.flameLightTimer = 0f;
                this.flameLightSwitcher = !this.flameLightSwitcher;
                this.flameLight.intensity = ((!this.flameLightSwitcher) ? 4f : 8f);
            }
        }
    }

    protected override void Shoot()
    {
        if (this.lookDirection != Global.eDirection.LEFT && this.lookDirection != Global.eDirection.RIGHT)
        {
            return;
        }
        if (this.myFluidChecker.fluidType != TileMapManager.eFluidType.NONE)
        {
            return;
        }
        if (this.CheckWallOverWeapon())
        {
            return;
        }
        // Steps of 0.0001 reach -0.01 after about a hundred shots; the next shot then goes below
        // the limit and the offset restarts at 0.
        this.firePointZOffset.z = this.firePointZOffset.z - 0.0001f;
        if (this.firePointZOffset.z < -0.01f)
        {
            this.firePointZOffset.z = 0f;
        }
        this.shotSourcePosition = this.firePoint.position + this.firePointZOffset;
        if (this.lookDirection == Global.eDirection.LEFT)
        {
            // Left range 162–182 degrees mirrors the right range −2–18 degrees about the vertical.
            // Both are centred 8 degrees above horizontal, so flames rise slightly.
            this.rotationQuat = Quaternion.AngleAxis(UnityEngine.Random.Range(162f, 182f), Vector3.forward);
        }
        else
        {
            this.rotationQuat = Quaternion.AngleAxis(UnityEngine.Random.Range(-2f, 18f), Vector3.forward);
        }
        this.go = UnityEngine.Object.Instantiate<GameObject>(this.shotPrefabs[0], this.shotSourcePosition, this.rotationQuat, SceneContainer.instance.transform);
        this.shot = this.go.GetComponent<BaseShot>();
        this.shot.playerId = this.character.currentStatus.playerId;
        this.shot.damage = this.GetCurrentShotDamage();
        this.shot.range = this.currentProperties.range;
        // Rotates the unit right vector by the chosen angle and scales it. For example, 10 degrees
        // at shotSpeed 5 gives a velocity of about (4.92, 0.87).
        this.shot.velocity = this.rotationQuat * Vector2.right.normalized * this.currentProperties.shotSpeed;
    }

    /// <summary>
    /// Keeps audio, bubbles and light in step with firing. On release it stops everything once.
    /// While firing and the fluid type changes, it swaps to the flame clip with light or to the
    /// bubbles clip with particles. On the first firing frame otherwise, it starts the clip
    /// matching the current fluid. Volume is recomputed from shotVolume and the master effects
    /// volume each time a clip starts.
    /// </summary>
    private void SetupShootingState()
    {
        if (!this.isShooting)
        {
            if (this.lastIsShooting)
            {
                this.lastIsShooting = false;
                this.myAudioSource.Stop();
                this.bubbles.Stop();
                this.flameLight.enabled = false;
            }
        }
        else if (this.myFluidChecker.fluidType != this.lastFluidType)
        {
            // This branch leaves lastIsShooting unchanged, so it takes priority over the
            // start-of-burst branch whenever the fluid type differs from the remembered one.
            this.lastFluidType = this.myFluidChecker.fluidType;
            this.myAudioSource.volume = this.shotVolume * SoundManager.instance.fxMasterVolume;
            if (this.myFluidChecker.fluidType == TileMapManager.eFluidType.NONE)
            {
                this.myAudioSource.clip = this.shotSound;
                this.myAudioSource.Play();
                this.bubbles.Stop();
                this.flameLight.enabled = true;
            }
            else
            {
                this.myAudioSource.clip = this.bubblesSound;
                this.myAudioSource.Play();
                this.bubbles.Play();
                this.flameLight.enabled = false;
            }
        }
        else if (!this.lastIsShooting)
        {
            // Reached only on a firing frame where the fluid type matches the remembered one and
            // the burst has not been marked as started.
            this.lastIsShooting = true;
            if (this.myFluidChecker.fluidType == TileMapManager.eFluidType.NONE)
            {
                this.myAudioSource.volume = this.shotVolume * SoundManager.instance.fxMasterVolume;
                this.myAudioSource.clip = this.shotSound;
                this.myAudioSource.Play();
                this.flameLight.enabled = true;
            }
            else
            {
                this.myAudioSource.volume = this.shotVolume * SoundManager.instance.fxMasterVolume;
                this.myAudioSource.clip = this.bubblesSound;
                this.myAudioSource.Play();
                this.bubbles.Play();
                this.flameLight.enabled = false;
            }
        }
    }

    /// <summary>
    /// Only swaps animation and mirroring when the facing changes: a −1 x scale flips the sprite
    /// for LEFT, and FRONT uses the front animation. The pilot flame is re-evaluated every call.
    /// </summary>
    protected override void SetCurrentAnimation()
    {
        if (this.lookDirection != this.lastLookDirection)
        {
            this.lastLookDirection = this.lookDirection;
            switch (this.lookDirection)
            {
                case Global.eDirection.RIGHT:
                    this.spriteAnim.Play("Flamer");
                    base.transform.localScale = Vector3.one;
                    break;
                case Global.eDirection.LEFT:
                    this.spriteAnim.Play("Flamer");
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    break;
                case Global.eDirection.FRONT:
                    this.spriteAnim.Play("Flamer_front");
                    base.transform.localScale = Vector3.one;
                    break;
            }
        }
        // The flameStarter particles run only while idle, facing sideways and out of fluid. They
        // are stopped while firing, facing front or submerged.
        if ((this.lookDirection == Global.eDirection.LEFT || this.lookDirection == Global.eDirection.RIGHT) && this.myFluidChecker.fluidType == TileMapManager.eFluidType.NONE && !this.isShooting)
        {
            if (!this.flameStarter.isPlaying)
            {
                this.flameStarter.Play();
            }
        }
        else if (this.flameStarter.isPlaying)
        {
            this.flameStarter.Stop();
        }
    }

    /// <summary>
    /// Casts a short horizontal line along the barrel, from 0.05 behind the weapon origin to 0.23
    /// ahead of it in the facing direction. It reports true when any Ground collider lies on it.
    /// </summary>
    private bool CheckWallOverWeapon()
    {
        if (this.lookDirection == Global.eDirection.RIGHT)
        {
            this.linecastStart.Set(base.transform.position.x - 0.05f, base.transform.position.y);
            this.linecastEnd.Set(base.transform.position.x + 0.23f, base.transform.position.y);
        }
        else
        {
            this.linecastStart.Set(base.transform.position.x + 0.05f, base.transform.position.y);
            this.linecastEnd.Set(base.transform.position.x - 0.23f, base.transform.position.y);
        }
        return Physics2D.LinecastNonAlloc(this.linecastStart, this.linecastEnd, this.linecastResult, this.groundLayerMask) > 0;
    }

    /// <summary>
    /// Clears both shooting flags so that the next firing frame after re-enabling goes through the
    /// start-of-burst path and restarts the sound.
    /// </summary>
    private void OnEnable()
    {
        this.isShooting = false;
        this.lastIsShooting = false;
        // Invokes any OnResumeGame method on the fluid checker's GameObject via Unity's
        // SendMessage.
        this.myFluidChecker.SendMessage("OnResumeGame");
    }

    /// <summary>
    /// Called from Update only when isPaused differs from lastIsPaused; it records the new value
    /// first so the next frame sees no change.
    /// </summary>
    private void CheckSoundPaused()
    {
        this.lastIsPaused = this.isPaused;
        if (this.isPaused)
        {
            this.myAudioSource.Pause();
        }
        else
        {
            this.myAudioSource.UnPause();
        }
    }
}
