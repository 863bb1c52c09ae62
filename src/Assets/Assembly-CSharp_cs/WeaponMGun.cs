/*
 * Implements a machine gun. Each Shoot call while facing left or right spawns one bullet from
 * shotStartPoint with up to 3 degrees of random spread, choosing the bullet prefab from the weapon
 * level. It also plays the shot sound and shows a muzzle flash. The flash alternates between two
 * sprite frames and light intensities on successive shots. Update hides it through ClearFlareFX
 * once its 0.1-second deadline passes, unless the weapon is dropping or paused.
 */
using System;
using UnityEngine;

public class WeaponMGun : BaseWeapon
{
    public tk2dSprite fireFxSprite;
    public Renderer fireFXRenderer;
    public Light fireFXLight;
    /// <summary>
    /// True while the muzzle flash is shown; fireFXTimer holds the Time.time at which Update should
    /// hide it.
    /// </summary>
    private bool fireFxVisible;
    private float fireFXTimer;
    private bool fireSprImage;
    public Transform shotStartPoint;
    private GameObject go;
    private BaseShot shot;
    private Quaternion rotationQuat;

    public override void Initialize()
    {
        if (this.initialized)
        {
            return;
        }
        base.Initialize();
        this.ClearFlareFX();
        this.fireSprImage = false;
    }

    protected override void Update()
    {
        base.Update();
        if (this.isDropping || this.isPaused)
        {
            return;
        }
        if (this.fireFxVisible && this.fireFXTimer <= Time.time)
        {
            this.ClearFlareFX();
        }
    }

    protected override void Shoot()
    {
        if (this.lookDirection != Global.eDirection.LEFT && this.lookDirection != Global.eDirection.RIGHT)
        {
            return;
        }
        this.shotSourcePosition = this.shotStartPoint.position;
        if (this.lookDirection == Global.eDirection.LEFT)
        {
            // Adds a random spread of ±3 degrees around the facing direction: 177–183 degrees for
            // left, −3–3 degrees for right.
            this.rotationQuat = Quaternion.AngleAxis(180f + UnityEngine.Random.Range(-3f, 3f), Vector3.forward);
        }
        else
        {
            this.rotationQuat = Quaternion.AngleAxis(UnityEngine.Random.Range(-3f, 3f), Vector3.forward);
        }
        // Integer division pairs up levels: levels 0–1 use prefab 0, levels 2–3 prefab 1, levels
        // 4–5 prefab 2.
        int prefabIndex = this.currentLevel / 2;
        this.go = UnityEngine.Object.Instantiate<GameObject>(this.shotPrefabs[prefabIndex], this.shotSourcePosition, this.rotationQuat, SceneContainer.instance.transform);
        this.shot = this.go.GetComponent<BaseShot>();
        this.shot.playerId = this.character.currentStatus.playerId;
        this.shot.damage = this.GetCurrentShotDamage();
        this.shot.range = this.currentProperties.range;
        this.shot.velocity = this.rotationQuat * Vector2.right.normalized * this.currentProperties.shotSpeed;
        this.myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);
        // The flash stays visible for 0.1 s after the most recent shot; each new shot pushes the
        // deadline forward.
        this.fireFXTimer = Time.time + 0.1f;
        this.fireFXRenderer.enabled = true;
        this.fireFXLight.enabled = true;
        this.fireFxVisible = true;
        // Toggling before choosing means the first shot after Initialize shows frame 0 at
        // intensity 8, the next frame 1 at intensity 4, and so on.
        this.fireSprImage = !this.fireSprImage;
        if (this.fireSprImage)
        {
            this.fireFxSprite.SetSprite("MGun_fire/0");
            this.fireFXLight.intensity = 8f;
        }
        else
        {
            this.fireFxSprite.SetSprite("MGun_fire/1");
            this.fireFXLight.intensity = 4f;
        }
    }

    protected override void SetCurrentAnimation()
    {
        if (this.lookDirection != this.lastLookDirection)
        {
            this.lastLookDirection = this.lookDirection;
            switch (this.lookDirection)
            {
                case Global.eDirection.RIGHT:
                    this.spriteAnim.Play("MGun");
                    base.transform.localScale = Vector3.one;
                    break;
                case Global.eDirection.LEFT:
                    this.spriteAnim.Play("MGun");
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    break;
                // FRONT and FRONTLEFT share the front animation and reset the scale to unmirrored.
                case Global.eDirection.FRONT:
                case Global.eDirection.FRONTLEFT:
                    this.spriteAnim.Play("MGun_front");
                    base.transform.localScale = Vector3.one;
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the flash sprite and light and clears the visibility flag so Update stops checking the
    /// timer.
    /// </summary>
    protected override void ClearFlareFX()
    {
        this.fireFXRenderer.enabled = false;
        this.fireFXLight.enabled = false;
        this.fireFxVisible = false;
    }
}
