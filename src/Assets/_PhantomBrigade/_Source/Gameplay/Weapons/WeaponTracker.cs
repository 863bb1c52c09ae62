/*
 * Drives a spread-shot weapon. When facing left or right, Shoot spawns 2 to 5 Tracker projectiles
 * depending on currentLevel, fanned at fixed angle offsets around 0 or 180 degrees from
 * shotStartPos. Each projectile is given its owner, damage, range, velocity, explosion level and
 * chase speed. Shoot also plays a sound and smoke and lights fireFXLight, which Update clears with
 * ClearFlareFX once its deadline passes. SetCurrentAnimation flips the sprite, trail and smoke
 * angle only when the facing changes.
 */
using UnityEngine;

public class WeaponTracker : BaseWeapon
{
    public Light fireFXLight;
    bool fireFxVisible;
    /// <summary>
    /// An absolute Time.time deadline for the flare light.
    /// </summary>
    float fireFXTimer;

    // Particles
    public ParticleSystem myWeaponTrail;
    public ParticleSystem smokeParticles;
    Quaternion smokeRotationR;
    Quaternion smokeRotationL;

    /// <summary>
    /// Reused for each spawn, so after Shoot these hold only the last projectile.
    /// </summary>
    GameObject go;
    Tracker shot;

    public Transform shotStartPos;

    Quaternion rotationQuat;

    /// <summary>
    /// Offsets in degrees from the aim direction, symmetric around it; each table's length matches
    /// its shot count.
    /// </summary>
    static float[] shotAngles2 = new float[] { 17f, -17f };
    static float[] shotAngles3 = new float[] { 20f, 0, -20f };
    static float[] shotAngles4 = new float[] { 20f, 6.66f, -6.66f, -20f };
    static float[] shotAngles5 = new float[] { 26f, 13f, 0, -13, -26 };

    public override void Initialize()
    {
        if (initialized)
        {
            return;
        }

        base.Initialize();

        // Mirror rotations for the smoke: -45 degrees when facing right, -135 when facing left.
        smokeRotationR = smokeRotationL = Quaternion.identity;
        smokeRotationR.eulerAngles = new Vector3(0, 0, -45);
        smokeRotationL.eulerAngles = new Vector3(0, 0, -135);
    }

    protected override void Update()
    {
        base.Update();

        // While dropping or paused the deadline is not checked, so the light stays on until play
        // resumes.
        if (isDropping || isPaused)
        {
            return;
        }

        if (fireFxVisible && fireFXTimer <= Time.time)
        {
            ClearFlareFX();
        }
    }

    protected override void Shoot()
    {
        // Return if pointing up or down
        if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
        {
            return;
        }

        shotSourcePosition = shotStartPos.position;

        // Facing left aims at 180 degrees, so the fan mirrors around the horizontal.
        float baseAngle = lookDirection == Global.eDirection.LEFT ? 180 : 0;

        float[] shotAngles = null;
        int shotAmount = 0;

        // reassign shotPrefabs index
        int index = 0;

        // Any other level leaves shotAmount at 0: no projectiles spawn, but the sound, smoke and
        // flare still run.
        switch (currentLevel)
        {
            case 0:
                shotAmount = 2;
                shotAngles = shotAngles2;
                index = 0;
                break;
            case 1:
                shotAmount = 3;
                shotAngles = shotAngles3;
                index = 0;
                break;
            case 2:
                shotAmount = 4;
                shotAngles = shotAngles4;
                // Levels 2 and 3 switch to the second prefab.
                index = 1;
                break;
            case 3:
                shotAmount = 5;
                shotAngles = shotAngles5;
                index = 1;
                break;
        }

        // Example: level 1 facing left gives angles of 200, 180 and 160 degrees.
        for (int i = 0; i < shotAmount; i++)
        {
            // Each tracker has its own target direction
            rotationQuat = Quaternion.AngleAxis(baseAngle + shotAngles[i], Vector3.forward);

            // Parent change
            go = Instantiate(shotPrefabs[index], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
            shot = go.GetComponent<Tracker>();

            shot.playerId = character.currentStatus.playerId;
            shot.damage = GetCurrentShotDamage();
            shot.range = currentProperties.range;
            // Rotating Vector2.right by the shot's rotation gives its heading, which is scaled by
            // shotSpeed.
            shot.velocity = ((Vector2)(rotationQuat * Vector2.right).normalized) * currentProperties.shotSpeed;

            shot.explosionLevel = currentLevel;

            shot.chaseSpeed = currentProperties.shotSpeed;
        }

        myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);

        smokeParticles.Play();

        // Activate flare FX
        fireFXTimer = Time.time + 0.12f;
        fireFXLight.enabled = true;
        fireFxVisible = true;
    }

    protected override void SetCurrentAnimation()
    {
        if (lookDirection == lastLookDirection)
        {
            return;
        }

        lastLookDirection = lookDirection;

        switch (lookDirection)
        {
            case Global.eDirection.RIGHT:
                transform.localScale = Vector3.one;

                spriteAnim.Play("Tracker");
                myWeaponTrail.Play();

                smokeParticles.transform.localRotation = smokeRotationR;
                break;
            case Global.eDirection.LEFT:
                transform.localScale = new Vector3(-1, 1, 1);

                spriteAnim.Play("Tracker");
                myWeaponTrail.Play();

                smokeParticles.transform.localRotation = smokeRotationL;
                break;

            // Down facings play the front clip and stop the trail, keeping the previous scale and
            // smoke rotation; other facings change nothing beyond lastLookDirection.
            case Global.eDirection.DOWN_RIGHT:
            case Global.eDirection.DOWN_LEFT:
                spriteAnim.Play("Tracker_front");
                myWeaponTrail.Stop();
                break;
        }
    }
}
