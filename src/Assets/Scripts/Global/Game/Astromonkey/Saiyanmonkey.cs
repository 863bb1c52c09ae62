/*
 * Plays the Saiyanmonkey's arrival: it appears with particles, a super aura and a looping aura
 * sound, floats down 1.5 units, lands with an impact effect and then sends SAIYANMONKEY_READY.
 * SetupForFirstShow starts the arrival and schedules StartLevitationDown two seconds later. Update
 * advances the descent while isLevitatinActive is set and runs Npc AI while ACTIVE. Start sets
 * started, startPosition and a default target itself instead of calling base.Start.
 */
using UnityEngine;

public class Saiyanmonkey : Npc
{
    public ParticleSystem spawnParticles;
    public ParticleSystem auraNormal;
    public ParticleSystem auraSuper;

    public AudioClip soundSpawn;
    public AudioClip soundImpact;
    public AudioSource auraAudioSource;

    public AnimationCurve levitationCurve;
    private Vector3 levStartPos, levDestPos;
    private float levTimer;
    private bool isLevitatinActive;

    protected override void Start()
    {
        if (started) return;
        // Must be set here because base.Start is not called.
        started = true;

        startPosition = transform.position;

        // With no target assigned, the monkey targets player 1's character.
        if (targetCharacter == null)
            targetCharacter = PlayersManager.instance.character1.gameObject;
    }

    void Update()
    {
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

    //Begin levitation down animation
    void StartLevitationDown()
    {
        myRigidbody.isKinematic = true;

        levStartPos = transform.position;
        levDestPos = transform.position;
        levDestPos.y -= 1.5f;
        // Both ends are pinned to z = -0.05, so the lerp moves only y, and z snaps to -0.05 on the
        // first frame.
        levStartPos.z = levDestPos.z = -0.05f;
        levTimer = 0;
        isLevitatinActive = true;
    }

    //Manages the levitation down animation
    void ManageLevitationAnim()
    {
        // Same timing as the Astromonkey lift: 0.3 per second gives about 3.33 s to land.
        levTimer += 0.3f * Time.deltaTime;

        transform.position = Vector3.Lerp(levStartPos, levDestPos, levitationCurve.Evaluate(levTimer));

        if (levTimer >= 1f)
        {
            isLevitatinActive = false;
            // Physics returns on landing, and the aura switches from super back to normal.
            myRigidbody.isKinematic = false;

            auraNormal.Play();
            auraSuper.Stop();

            //impact vfx
            Vector3 fxPos = transform.position;
            fxPos.y -= 0.1f;
            fxPos.z -= 0.1f;
            FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_YELLOW_BIG, fxPos);

            myAudioSource.PlayOneShot(soundImpact, SoundManager.instance.fxMasterVolume);
            auraAudioSource.Stop();

            // Invoke resolves the method by name, and the scene hears READY 1.5 s after the
            // impact.
            Invoke("SendMonkeyReadyMessage", 1.5f);
        }
    }

    void SendMonkeyReadyMessage()
    {
        GameState.instance.levelManager.sceneControl.OnSceneEvent("SAIYANMONKEY_READY", "");
    }

    //Setup for first show
    void SetupForFirstShow()
    {
        spawnParticles.Play();

        auraNormal.Stop();
        auraSuper.Play();

        // Multiplies the current volume, so repeated calls compound. For example, 0.8 with a
        // master volume of 0.5 gives 0.4, and a second call gives 0.2.
        auraAudioSource.volume *= SoundManager.instance.fxMasterVolume;
        auraAudioSource.Play();

        SoundManager.instance.PlaySoundAtPosition(soundSpawn, transform.position, -1, 1f, 1f);

        // Invoke resolves StartLevitationDown by name two seconds after the spawn effects begin.
        Invoke("StartLevitationDown", 2f);
    }
}
