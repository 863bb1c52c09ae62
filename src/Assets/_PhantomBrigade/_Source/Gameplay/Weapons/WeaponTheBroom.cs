/*
 * Drives a melee broom weapon. Shoot swings only when facing left or right: it picks a clip by the
 * character's stance and skin, hides the glow sprite, plays a pitched sound and sets
 * isPlayingShotAnim, which blocks further shots and the idle animation logic. The animator's event
 * callback spawns the hit prefab and starts the flare light, which Update fades along a curve. The
 * completion callback and OnDisable both run ResetAnimState to restore the idle clip, facing, glow
 * and character flag. Any collider tagged Enemy that touches its trigger takes the current damage.
 */
using UnityEngine;

public class WeaponTheBroom : BaseWeapon
{
    public tk2dSprite glowSprite;
    public Renderer glowSprRenderer;
    public Gradient glowGradient;
    /// <summary>
    /// Runs from 0 to 1 and wraps, picking the point on glowGradient.
    /// </summary>
    float glowTimer;

    public Light flareLight;
    public AnimationCurve flareIntensity;
    public float flareDuration;
    float flareTimer;
    /// <summary>
    /// Captured once in Initialize; the curve scales it.
    /// </summary>
    float flareBaseIntensity;
    bool isFlareActive;
    /// <summary>
    /// True from Shoot until the swing clip completes or the object is disabled.
    /// </summary>
    bool isPlayingShotAnim;

    public override void Initialize()
    {
        if (initialized)
        {
            return;
        }

        base.Initialize();

        // Subscribe to Tk2DSprite animEvent
        spriteAnim.AnimationEventTriggered = OnAnimationEvent;
        spriteAnim.AnimationCompleted = OnAnimationCompleted;

        // Read here because StartFlareLight zeroes the intensity, so a later read could capture a
        // faded value.
        flareBaseIntensity = flareLight.intensity;
    }

    protected override void Update()
    {
        base.Update();

        if (isFlareActive)
        {
            ManageFlareLight();
        }
    }


    void StartFlareLight()
    {
        isFlareActive = true;
        flareLight.enabled = true;
        flareLight.intensity = 0;
        flareTimer = 0;
    }

    void ManageFlareLight()
    {
        // Example: with flareDuration 0.5 and flareTimer 0.25, the curve is sampled at 0.5.
        float percent = flareTimer / flareDuration;
        flareLight.intensity = flareBaseIntensity * flareIntensity.Evaluate(percent);

        // The timer advances after sampling, so the first frame samples the curve at 0.
        flareTimer += Time.deltaTime;

        // On the frame the duration is passed, the light is switched off and the flare stops
        // updating.
        if (flareTimer >= flareDuration)
        {
            flareTimer = flareDuration;
            isFlareActive = false;
            flareLight.enabled = false;
        }
    }

    protected override void Shoot()
    {
        // Return if pointing up or down
        if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
        {
            return;
        }

        // Return if playing the animation
        if (isPlayingShotAnim)
        {
            return;
        }

        // Flagged before the clip starts so the character knows the broom swing is in progress.
        character.SetTheBroomAnimActive(true);

        // Play the respective animation dependending of the player state
        switch (character.currentAction)
        {
            case Character.eActionType.CROUCHING:
                if (character.characterSkin == Character.eCharacterSkin.BAT_WILLY)
                    spriteAnim.Play("TheBroom_shoot_crouch_BatWilly");
                else
                    spriteAnim.Play("TheBroom_shoot_crouch");
                break;
            case Character.eActionType.FLYING:
            case Character.eActionType.JUMPING:
            case Character.eActionType.FALLING:
                if (character.characterSkin == Character.eCharacterSkin.BAT_WILLY)
                    spriteAnim.Play("TheBroom_shoot_fly_BatWilly");
                else
                    spriteAnim.Play("TheBroom_shoot_fly");
                break;
            case Character.eActionType.STANDING:
            case Character.eActionType.WALKING:
                if (character.characterSkin == Character.eCharacterSkin.BAT_WILLY)
                    spriteAnim.Play("TheBroom_shoot_stand_BatWilly");
                else
                    spriteAnim.Play("TheBroom_shoot_stand");
                break;
        }

        // Deactivate
        glowSprRenderer.enabled = false;

        // Pitch varies between 1 and 1.2 per swing and stays on the source afterwards.
        myAudioSource.pitch = UnityEngine.Random.Range(1f, 1.2f);
        myAudioSource.PlayOneShot(this.shotSound, this.shotVolume * SoundManager.instance.fxMasterVolume);

        // Blocks repeat swings and makes SetCurrentAnimation skip until OnAnimationCompleted
        // resets it.
        isPlayingShotAnim = true;
    }

    void OnAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameIndex)
    {
        // The tk2dSprite event is only setted only for the hit attack
        if (frameIndex == 1)
        {
            // The hit uses the prefab's own rotation; the scene container is its parent.
            GameObject go = Instantiate(shotPrefabs[0], transform.position, shotPrefabs[0].transform.rotation, SceneContainer.instance.transform);

            // This reads the character's facing rather than the weapon's, and mirrors the hit on X
            // when facing left.
            if (character.lookDirection == Global.eDirection.LEFT)
            {
                go.transform.localScale = new Vector3(-1, 1, 1);
            }

            StartFlareLight();
        }
    }

    void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        // Only a finished swing resets state, so idle clips completing do nothing here.
        if (isPlayingShotAnim)
            ResetAnimState();
    }

    protected override void SetCurrentAnimation()
    {
        if (isPlayingShotAnim)
        {
            return;
        }

        // Clip, scale and glow sprite are only changed when the facing changes.
        if (lastLookDirection != lookDirection)
        {
            lastLookDirection = lookDirection;

            switch (lookDirection)
            {
                case Global.eDirection.RIGHT:
                    spriteAnim.Play("TheBroom");
                    transform.localScale = Vector3.one;
                    glowSprite.SetSprite("The_Broom_light");
                    break;
                case Global.eDirection.LEFT:
                    spriteAnim.Play("TheBroom");
                    transform.localScale = new Vector3(-1, 1, 1);
                    glowSprite.SetSprite("The_Broom_light");
                    break;
                default:
                    // The front view leaves localScale as it was.
                    spriteAnim.Play("TheBroom_front");
                    glowSprite.SetSprite("The_Broom_front_light");
                    break;
            }
        }

        // Glow color lerp
        glowTimer += Time.deltaTime * 0.5f;

        if (glowTimer >= 1)
        {
            glowTimer = 0;
        }

        glowSprite.color = glowGradient.Evaluate(glowTimer);
    }

    void ResetAnimState()
    {
        isPlayingShotAnim = false;

        // Unlike SetCurrentAnimation, this always reapplies the facing and also resets scale for
        // the front view.
        switch (lookDirection)
        {
            case Global.eDirection.RIGHT:
                spriteAnim.Play("TheBroom");
                transform.localScale = Vector3.one;
                glowSprite.SetSprite("The_Broom_light");
                break;
            case Global.eDirection.LEFT:
                spriteAnim.Play("TheBroom");
                transform.localScale = new Vector3(-1, 1, 1);
                glowSprite.SetSprite("The_Broom_light");
                break;
            default:
                spriteAnim.Play("TheBroom_front");
                transform.localScale = Vector3.one;
                glowSprite.SetSprite("The_Broom_front_light");
                break;
        }

        glowSprRenderer.enabled = true;

        // Unity's null check covers a character already destroyed when OnDisable runs.
        if (character)
            character.SetTheBroomAnimActive(false);

        // ManageFlareLight only changes intensity, so a cut flare stays dark until the next
        // StartFlareLight.
        flareLight.enabled = false;
    }

    void OnDisable()
    {
        ResetAnimState();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Enemy")
        {
            HitInterface hitScript = collider.GetComponentInParent<HitInterface>();
            if (hitScript)
            {
                // Damage is generic, has no source object and is credited to PLAYER1.
                hitScript.SendDamage(currentProperties.damage, Global.eDamageType.GENERIC, null, Global.ePlayerId.PLAYER1);
            }
        }
    }
}
