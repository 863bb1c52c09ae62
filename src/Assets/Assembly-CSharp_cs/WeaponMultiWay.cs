/*
 * Implements a spread gun that fires a fan of shots in one Shoot call. The weapon level picks the
 * shot count, the angle table and the prefab. Each table angle is added to 0 degrees when facing
 * right or 180 when facing left, and every shot gets the same damage, range and speed. After the
 * volley it plays one sound and shows a muzzle flash whose sprite frame and light intensity
 * alternate between volleys; Update hides the flash after 0.1 seconds. The trail particles and
 * spawn-point transforms are looked up by child name in Initialize.
 */
using System;
using UnityEngine;

public class WeaponMultiWay : BaseWeapon
{
    /// <summary>
    /// Offsets in degrees from the facing direction, listed from upper to lower; the 3-, 4- and
    /// 5-shot fans all span −20 to 20 degrees.
    /// </summary>
    private static float[] shotAngles3 = new float[]
    {
        20f,
        0f,
        -20f
    };
    private static float[] shotAngles4 = new float[]
    {
        20f,
        6.66f,
        -6.66f,
        -20f
    };
    private static float[] shotAngles5 = new float[]
    {
        20f,
        10f,
        0f,
        -10f,
        -20f
    };
    /// <summary>
    /// The sixth entry, 180, points straight behind the facing direction and is spawned from the
    /// second start position.
    /// </summary>
    private static float[] shotAngles6 = new float[]
    {
        20f,
        10f,
        0f,
        -10f,
        -20f,
        180f
    };
    public tk2dSprite fireFxSpr;
    public Renderer fireFXRenderer;
    public Light fireFXLight;
    private bool fireFxVisible;
    private float fireFXTimer;
    private bool fireSprImage;
    /// <summary>
    /// Looked up in Initialize by child name, so the prefab needs children named "WeaponTrail",
    /// "ShotStartPos1" and "ShotStartPos2".
    /// </summary>
    private ParticleSystem weaponTrail;
    private GameObject go;
    private BaseShot shot;
    private Transform shotStartPos1;
    private Transform shotStartPos2;
    private Quaternion rotationQuat;

    public override void Initialize()
    {
        if (this.initialized)
        {
            return;
        }
        base.Initialize();
        this.weaponTrail = base.transform.Find("WeaponTrail").GetComponent<ParticleSystem>();
        this.ClearFlareFX();
        this.fireSprImage = false;
        this.shotStartPos1 = base.transform.Find("ShotStartPos1");
        this.shotStartPos2 = base.transform.Find("ShotStartPos2");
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
        this.shotSourcePosition = this.shotStartPos1.position;
        // Base direction: 0 degrees facing right, 180 facing left. For example, level 4 facing
        // left fires at 200, 190, 180, 170 and 160 degrees.
        float baseAngle = (this.lookDirection != Global.eDirection.LEFT) ? 0f : 180f;
        float[] shotAngles = null;
        int shotCount = 0;
        int prefabIndex = 0;
        // Levels 0–1 fire 3 shots with prefab 0; 2–3 fire 4 with prefab 1; 4 fires 5 with prefab
        // 1; 5 fires 5 with prefab 2; 6 fires 6 with prefab 2.
        switch (this.currentLevel)
        {
            case 0:
            case 1:
                {
                    shotCount = 3;
                    shotAngles = WeaponMultiWay.shotAngles3;
                    prefabIndex = 0;
                    break;
                }
            case 2:
            case 3:
                {
                    shotCount = 4;
                    shotAngles = WeaponMultiWay.shotAngles4;
                    prefabIndex = 1;
                    break;
                }
            case 4:
                {
                    shotCount = 5;
                    shotAngles = WeaponMultiWay.shotAngles5;
                    prefabIndex = 1;
                    break;
                }
            case 5:
                {
                    shotCount = 5;
                    shotAngles = WeaponMultiWay.shotAngles5;
                    prefabIndex = 2;
                    break;
                }
            case 6:
                {
                    shotCount = 6;
                    shotAngles = WeaponMultiWay.shotAngles6;
                    prefabIndex = 2;
                    break;
                }
        }
        for (int i = 0; i < shotCount; i++)
        {
            this.rotationQuat = Quaternion.AngleAxis(baseAngle + shotAngles[i], Vector3.forward);
            // Only the 6-entry table reaches index 5, so only level 6 moves the source position,
            // for its backward shot.
            if (i == 5)
            {
                this.shotSourcePosition = this.shotStartPos2.position;
            }
            this.go = UnityEngine.Object.Instantiate<GameObject>(this.shotPrefabs[prefabIndex], this.shotSourcePosition, this.rotationQuat, SceneContainer.instance.transform);
            this.shot = this.go.GetComponent<BaseShot>();
            this.shot.playerId = this.character.currentStatus.playerId;
            this.shot.damage = this.GetCurrentShotDamage();
            this.shot.range = this.currentProperties.range;
            // Each shot's velocity is the right vector rotated by its angle and scaled by
            // shotSpeed.
            this.shot.velocity = this.rotationQuat * Vector2.right.normalized * this.currentProperties.shotSpeed;
        }
        this.myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);
        // Level 6 uses flash frames 2 and 3; other levels use frames 0 and 1. The toggle happens
        // after choosing, so the first volley uses the even frame at intensity 4.
        if (this.currentLevel == 6)
        {
            if (this.fireSprImage)
            {
                this.fireFxSpr.SetSprite("Multi Way_fire/3");
                this.fireFXLight.intensity = 8f;
            }
            else
            {
                this.fireFxSpr.SetSprite("Multi Way_fire/2");
                this.fireFXLight.intensity = 4f;
            }
        }
        else if (this.fireSprImage)
        {
            this.fireFxSpr.SetSprite("Multi Way_fire/1");
            this.fireFXLight.intensity = 8f;
        }
        else
        {
            this.fireFxSpr.SetSprite("Multi Way_fire/0");
            this.fireFXLight.intensity = 4f;
        }
        this.fireFXTimer = Time.time + 0.1f;
        this.fireFXRenderer.enabled = true;
        this.fireFXLight.enabled = true;
        this.fireFxVisible = true;
        // The flash stays for 0.1 s after the latest volley, and the frame choice flips for the
        // next one.
        this.fireSprImage = !this.fireSprImage;
    }

    protected override void SetCurrentAnimation()
    {
        if (this.lookDirection != this.lastLookDirection)
        {
            this.lastLookDirection = this.lookDirection;
            switch (this.lookDirection)
            {
                case Global.eDirection.RIGHT:
                    base.transform.localScale = Vector3.one;
                    this.spriteAnim.Play("Multi Way");
                    this.weaponTrail.Play();
                    break;
                case Global.eDirection.LEFT:
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    this.spriteAnim.Play("Multi Way");
                    this.weaponTrail.Play();
                    break;
                // Front-facing stops the trail particles and keeps the previous scale; turning
                // sideways again restarts the trail.
                case Global.eDirection.FRONT:
                case Global.eDirection.FRONTLEFT:
                    this.spriteAnim.Play("Multi Way_front");
                    this.weaponTrail.Stop();
                    break;
            }
        }
    }

    protected override void ClearFlareFX()
    {
        this.fireFXRenderer.enabled = false;
        this.fireFXLight.enabled = false;
        this.fireFxVisible = false;
    }
}
