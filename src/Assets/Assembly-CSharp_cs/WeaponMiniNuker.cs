/*
 * Implements a rocket-style weapon. Shoot, only when facing left or right, spawns a MiniNuke from
 * shotStartPos with the configured horizontal speed, a random vertical speed whose spread grows
 * with the weapon level, and a starting horizontal speed taken from the character's own motion.
 * Each shot also plays the sound, fires the smoke particles and lights a smoke light that Update
 * switches off 0.12 seconds later. SetCurrentAnimation mirrors the weapon and turns the smoke
 * emitter between two fixed rotations when the facing changes.
 */
using System;
using UnityEngine;

public class WeaponMiniNuker : BaseWeapon
{
    public Transform shotStartPos;
    private GameObject go;
    private MiniNuke shot;
    public ParticleSystem smokeParticles;
    public Light smokeLight;
    /// <summary>
    /// Seconds left before the smoke light turns off; Update only counts it down while it is
    /// positive.
    /// </summary>
    private float smokeLightTimer;
    private Quaternion smokeRotationR;
    private Quaternion smokeRotationL;

    public override void Initialize()
    {
        if (this.initialized)
        {
            return;
        }
        base.Initialize();
        // Both start as identity before their z angles are set: −45 degrees for right and −135 for
        // left.
        this.smokeRotationR = (this.smokeRotationL = Quaternion.identity);
        this.smokeRotationR.eulerAngles = new Vector3(0f, 0f, -45f);
        this.smokeRotationL.eulerAngles = new Vector3(0f, 0f, -135f);
    }

    protected override void Update()
    {
        base.Update();
        if (this.smokeLightTimer > 0f)
        {
            this.smokeLightTimer -= Time.deltaTime;
            if (this.smokeLightTimer <= 0f)
            {
                this.smokeLight.enabled = false;
            }
        }
    }

    protected override void Shoot()
    {
        if (this.lookDirection != Global.eDirection.LEFT && this.lookDirection != Global.eDirection.RIGHT)
        {
            return;
        }
        this.shotSourcePosition = this.shotStartPos.position;
        float verticalSpeed = 0f;
        // Vertical spread is ±3 at level 0, ±4.5 at level 1 and ±6 at any other level.
        switch (this.currentLevel)
        {
            case 0:
                verticalSpeed = UnityEngine.Random.Range(-3f, 3f);
                break;
            case 1:
                verticalSpeed = UnityEngine.Random.Range(-4.5f, 4.5f);
                break;
            default:
                verticalSpeed = UnityEngine.Random.Range(-6f, 6f);
                break;
        }
        // Levels 0–1 use prefab 0, 2–3 prefab 1, 4–5 prefab 2; the MiniNuke component must exist
        // on the chosen prefab.
        int prefabIndex = this.currentLevel / 2;
        this.go = UnityEngine.Object.Instantiate<GameObject>(this.shotPrefabs[prefabIndex], this.shotSourcePosition, this.shotPrefabs[prefabIndex].transform.rotation, SceneContainer.instance.transform);
        this.shot = this.go.GetComponent<MiniNuke>();
        this.shot.playerId = this.character.currentStatus.playerId;
        this.shot.damage = this.GetCurrentShotDamage();
        this.shot.range = this.currentProperties.range;
        // Passes the raw weapon level to the shot as its explosion level.
        this.shot.explosionLevel = this.currentLevel;
        if (this.lookDirection == Global.eDirection.LEFT)
        {
            this.shot.velocity = new Vector2(-this.currentProperties.shotSpeed, verticalSpeed);
            // Adds 1.2 in the facing direction to the character's horizontal speed. For example, a
            // character moving right at 3 fires with startXVelocity 4.2, and one moving left at −3
            // fires with −4.2.
            this.shot.startXVelocity = this.characterRigidbody.velocity.x - 1.2f;
        }
        else
        {
            this.shot.velocity = new Vector2(this.currentProperties.shotSpeed, verticalSpeed);
            this.shot.startXVelocity = this.characterRigidbody.velocity.x + 1.2f;
        }
        this.myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);
        this.smokeParticles.Play();
        this.smokeLight.enabled = true;
        this.smokeLightTimer = 0.12f;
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
                    this.spriteAnim.Play("Mini Nuker");
                    this.smokeParticles.transform.localRotation = this.smokeRotationR;
                    break;
                case Global.eDirection.LEFT:
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    this.spriteAnim.Play("Mini Nuker");
                    this.smokeParticles.transform.localRotation = this.smokeRotationL;
                    break;
                // Front-facing only changes the animation; scale and smoke rotation keep their
                // last sideways values.
                case Global.eDirection.FRONT:
                case Global.eDirection.FRONTLEFT:
                    this.spriteAnim.Play("Mini Nuker_front");
                    break;
            }
        }
    }
}
