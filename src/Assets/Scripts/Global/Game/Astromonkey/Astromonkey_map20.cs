/*
 * Drives the map 20 Astromonkey sequence of smash, cry, transformation and levitation, ending in a
 * hand-off to the Saiyanmonkey. Start routes the body animator's frame events to OnAnimTrigger.
 * Update runs normal Npc AI while ACTIVE and advances the levitation whenever it is active. The
 * smash, cry, slowdown and transform steps switch the rigidbody between kinematic and dynamic and
 * play clips. Named frame events play sounds, float reward text and send scene events.
 * START_LEVITATION lifts the monkey 1.5 units, and the end of the lift sends SHOW_SAIYANMONKEY.
 */
using UnityEngine;

public class Astromonkey_map20 : Astromonkey
{
    public Animation myAnimation;
    public ParticleSystem myTransParticles;

    public AudioClip soundSlowDown;
    public AudioClip soundBigCry;
    public AudioClip soundHammerHit;
    public AudioClip soundCredit;
    public AudioClip soundPowerUp;
    public AudioClip soundBeginTransform;

    public AnimationCurve levitationCurve;
    private Vector3 levStartPos, levDestPos;
    private float levTimer;
    /// <summary>
    /// True from StartLevitation until levTimer reaches 1; Update checks it independently of
    /// currentState.
    /// </summary>
    private bool isLevitatinActive;

    protected override void Start()
    {
        // Returns early when started is already set, so a repeated Start does not register the
        // frame-event callback again.
        if (started) return;

        base.Start();

        // Plain assignment replaces any callback the animator already held.
        myBodyAnim.AnimationEventTriggered = OnAnimTrigger;
    }

    void Update()
    {
        // While paused, both the AI and the levitation freeze, so a lift resumes where it stopped.
        if (isPaused)
            return;

        //Both Behaviours works the same...
        switch (currentState)
        {
            case eState.ACTIVE:

                ManageAI();
                SetCurrentAnimation();
                break;
        }

        if (isLevitatinActive)
            ManageLevitationAnim();
    }

    //Animation events
    void StartSmashAnim()
    {
        // A kinematic body is not moved by physics, so gravity and collisions cannot disturb the
        // smash animation.
        myRigidbody.isKinematic = true;
        myAnimation.Play("Astromonkey_Smash");
        myBodyAnim.Play("Smash 1");
    }
    void EndSmashAnim()
    {
        myBodyAnim.Play("Smash 2");
    }

    //Play big cry sound, and silence music...
    void PlayBigCry()
    {
        // Switches the music to SILENCE before the cry so the cry plays without music behind it.
        SoundManager.instance.PlayMusic(SoundManager.eMusicID.SILENCE, 1);
        SoundManager.instance.PlaySound(soundBigCry, 1);
    }

    //Play slowDown sound
    void StartSlowdownFX()
    {
        SoundManager.instance.PlaySound(soundSlowDown, 1);
    }

    //Start transform sequence...
    void StartTransformSequence()
    {
        // Turns physics back on so the monkey settles under gravity in its stand-for-transform
        // pose.
        myRigidbody.isKinematic = false;
        myBodyAnim.Play("StandForTransform");
    }

    //Begin transformation sequence -> Here, while the Astromonkey is levitating, a switch to the character Saiyanmonkey is made (Creating particles and sounds between transition)
    void StartLevitation()
    {
        // Kinematic again so gravity does not fight the position that ManageLevitationAnim sets
        // every frame.
        myRigidbody.isKinematic = true;
        myTransParticles.Play();
        myAudioSource.PlayOneShot(soundBeginTransform, SoundManager.instance.fxMasterVolume);

        // Start and destination share x and z, and only y rises. For example, a monkey at y = 2
        // ends at y = 3.5.
        levStartPos = transform.position;
        levDestPos = transform.position;
        levDestPos.y += 1.5f;
        levTimer = 0;
        isLevitatinActive = true;
    }


    //Event trigger for different animations
    void OnAnimTrigger(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
    {
        // Dispatches on the event string attached to the firing frame; frames with any other
        // string do nothing here.
        switch (clip.frames[frame].eventInfo)
        {
            case "HIT_SOUND":
                myAudioSource.PlayOneShot(soundHammerHit, SoundManager.instance.fxMasterVolume);
                break;

            case "FUSIONBOT_HIT":
                GameState.instance.levelManager.sceneControl.OnSceneEvent("FUSIONBOT_BLOWUP_START", "");
                break;

            case "SHOW_CREDIT":
                FXManager.SpawnTextUP("+1000000", transform.position, Color.white, 3);
                myAudioSource.PlayOneShot(soundCredit, SoundManager.instance.fxMasterVolume);
                break;

            case "SHOW_EXP":
                FXManager.SpawnTextUP("+1000000 XP", transform.position, Color.white, 3);
                
                myAudioSource.PlayOneShot(soundPowerUp, SoundManager.instance.fxMasterVolume);
                // Invoke looks the method up by name, so renaming ShowSuperLevelUp silently stops
                // the second pop-up one second later.
                Invoke("ShowSuperLevelUp", 1f);
                break;

            case "START_LEVITATION":
                StartLevitation();
                break;
        }
    }

    void ShowSuperLevelUp()
    {
        FXManager.SpawnTextUP(Langs._tr("SUPER\nLEVEL UP!"), transform.position, Color.white, 3);
        myAudioSource.PlayOneShot(soundPowerUp, SoundManager.instance.fxMasterVolume);

        //Also spawn an FX
        Vector3 fxPos = transform.position;
        fxPos.z -= 0.1f;

        FXManager.SpawnFXWithParent(FXManager.eFXType.LEVEL_UP_AURA, fxPos, transform);
    }

    //Manages levitation animation (Astromonkey to Saiyanmonkey)
    void ManageLevitationAnim()
    {
        // At 0.3 per second, levTimer reaches 1 after about 3.33 s. For example, at 1.67 s
        // levTimer is 0.5, and the curve's value at 0.5 gives the fraction of the 1.5-unit rise.
        levTimer += 0.3f * Time.deltaTime;

        transform.position = Vector3.Lerp(levStartPos, levDestPos, levitationCurve.Evaluate(levTimer));

        // Clearing the flag makes SHOW_SAIYANMONKEY fire once. The rigidbody stays kinematic, so
        // the monkey holds the raised position.
        if (levTimer >= 1f)
        {
            isLevitatinActive = false;

            GameState.instance.levelManager.sceneControl.OnSceneEvent("SHOW_SAIYANMONKEY", "");
        }
    }
}
