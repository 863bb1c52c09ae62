/*
 * Runs a jetpack as a state machine driven by the jetpack button, the character's state and a fuel
 * value held in playerStatus. Update moves between waiting, inactive, active, cooldown and
 * reloading, draining fuel while active and refilling it while reloading. FixedUpdate computes
 * currentForce, which starts with an extra boost that fades over half a second. Trail particles
 * and the loop sound switch with the fluid reported by fluidChecker, and burst effects fire as
 * fuel runs low. playerStatus and character must be assigned before Update leaves its first
 * waiting state, and the pause and resume listeners freeze and rebuild the effects.
 */
using UnityEngine;

public class JetpackController : MonoBehaviour
{
    private enum eJetpackState
    {
        FIRST_UPDATE_WAIT,
        INACTIVE,
        ACTIVE,
        COOLDOWN,
        RELOADING
    }
    
    private eJetpackState currentState;

    public ParticleSystem smokeTrail;
    public ParticleSystem sparkTrail;
    public ParticleSystem bubbleTrail;
    public AudioSource myAudioSource;
    public FluidCheckerPlayer fluidChecker;
    public AudioClip jetLoopSound;
    public AudioClip jetBubblesLoopSound;
    public AudioClip jetBurstSound;
    public AudioClip jetBurstBubblesSound;
    public float jetpackVolume;
    
    public float jetpackForce;
    public float jetpackStartExtraForce;
    /// <summary>
    /// Counts down from 0.5 seconds after activation; while it is positive it adds a fading boost
    /// to currentForce.
    /// </summary>
    private float jetpackStartTimer;
    public float cooldownTime;
    public float reloadSpeed;
    public float reloadSpeedFactor;
    private float currentStepTimer;

    const float TIME_TO_OUT_FX = 2f;
    /// <summary>
    /// Fuel levels in descending order at which a burst effect plays while the fuel runs out; the
    /// first entry equals TIME_TO_OUT_FX.
    /// </summary>
    private float[] jetBurstTimes = { TIME_TO_OUT_FX, 1.6f, 1.2f, 1.1f, 0.95f, 0.75f, 0.5f, 0.3f };
    /// <summary>
    /// Index of the next entry in jetBurstTimes still to trigger; it is reset to 0 on each
    /// activation.
    /// </summary>
    private int jetBurstIndex;
    private bool jetParticlesActive;

    private TileMapManager.eFluidType lastFluidType;
    private bool isUnderwater;

    [HideInInspector]
    public Player.StatusData playerStatus;
    [HideInInspector]
    public Character character;

    public bool isStarted { get { return currentState == eJetpackState.ACTIVE; } }
    public float currentForce { get; private set; }

    // Pausa
    private bool isPaused;

    public void ResetData()
    {
        reloadSpeedFactor = 1f;
    }

    private void Awake()
    {
        currentState = eJetpackState.FIRST_UPDATE_WAIT;
        jetpackStartTimer = 0f;
    }

    private void Update()
    {
        if (isPaused)
        {
            return;
        }

        switch (currentState)
        {
            // Waits until playerStatus and character are assigned. It then starts at once if the
            // button is already held with fuel, or otherwise drops into cooldown through
            // StopJetpack, which also stops every effect.
            case eJetpackState.FIRST_UPDATE_WAIT:
                if (playerStatus != null && character != null)
                {
                    if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.JETPACK) && playerStatus.jetpack > 0f && character.currentState == Character.eCharacterState.ACTIVE)
                    {
                        SetJetpackState(eJetpackState.ACTIVE);
                    }
                    else
                    {
                        StopJetpack(); // Esto es un hack pq no consigo gestionar cuando termino el cooldownTime
                    }
                }
                break;
            case eJetpackState.INACTIVE:
                // No fuel check is made here, because in this class INACTIVE is only entered after
                // reloading to full.
                if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.JETPACK) && character.currentState == Character.eCharacterState.ACTIVE)
                {
                    StartJetpack();
                }
                break;
            case eJetpackState.ACTIVE:
                playerStatus.DecreaseJetpack(Time.deltaTime);
                ManageFluidState();
                if (playerStatus.jetpack <= TIME_TO_OUT_FX)
                {
                    ManageJetpackOutFX();
                }
                // Releasing the button, running out of fuel or the character leaving ACTIVE all
                // end the thrust and enter cooldown.
                if ((playerStatus.jetpack <= 0f || !GameInputManager.instance.GetButton(GameInputManager.eButtonType.JETPACK) || character.currentState != Character.eCharacterState.ACTIVE))
                {
                    StopJetpack();
                }
                break;
            case eJetpackState.COOLDOWN:
                currentStepTimer -= Time.deltaTime;
                if (currentStepTimer <= 0f)
                {
                    currentState = eJetpackState.RELOADING;
                }
                // Cooldown still allows a restart while some fuel remains; this check also runs on
                // the frame the state has just become RELOADING.
                if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.JETPACK) && playerStatus.jetpack > 0f && character.currentState == Character.eCharacterState.ACTIVE)
                {
                    StartJetpack();
                }
                break;
            case eJetpackState.RELOADING:
                // Example: reloadSpeed 2 with factor 1 refills 2 units per second. The clamp to
                // jetpackMax is skipped on a frame where the button restarts the jetpack.
                playerStatus.jetpack += Time.deltaTime * reloadSpeed * reloadSpeedFactor;
                if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.JETPACK) && character.currentState == Character.eCharacterState.ACTIVE)
                {
                    StartJetpack();
                }
                else if (playerStatus.jetpack >= playerStatus.jetpackMax)
                {
                    playerStatus.jetpack = playerStatus.jetpackMax;
                    currentState = eJetpackState.INACTIVE;
                }
                break;
        }
    }

    private void FixedUpdate()
    {
        if (isPaused)
        {
            return;
        }

        if (isStarted) 
        {
            // Example: with jetpackForce 10, extra force 6 and 0.25 seconds left on the start
            // timer, the force is 10 + 6 * 0.5 = 13, and the boost reaches zero when the timer
            // does.
            currentForce = jetpackForce;
            if (jetpackStartTimer > 0f)
            {
                jetpackStartTimer -= Time.deltaTime;

                currentForce += jetpackStartExtraForce * (jetpackStartTimer / 0.5f);
            }
        }
    }
    
    private void SetJetpackState(eJetpackState state)
    {
        // Re-entering the current state is ignored, so the activation setup below runs once per
        // start.
        if (currentState == state)
        {
            return;
        }

        currentState = state;

        if (state == eJetpackState.ACTIVE)
        {
            // Forcing the fluid refresh restarts particles and the loop sound even when the fluid
            // type has not changed since the last activation.
            ManageFluidState(true);

            jetpackStartTimer = 0.5f;
            currentForce = jetpackForce + jetpackStartExtraForce;
            jetBurstIndex = 0;
            jetParticlesActive = true;
        }
    }

    private void ManageJetpackOutFX()
    {
        // The continuous trails and loop sound are cut once fuel drops below 1.6 (80% of
        // TIME_TO_OUT_FX), while the sparks keep running.
        if (jetParticlesActive && playerStatus.jetpack < TIME_TO_OUT_FX * 0.8f)
        {
            myAudioSource.Stop();

            smokeTrail.Stop();
            bubbleTrail.Stop();

            jetParticlesActive = false;
        }

        if (jetBurstIndex < jetBurstTimes.Length)
        {
            // Example: at fuel 1.15 with index 0, one burst plays, then 1.6 and 1.2 are skipped so
            // the index lands on 1.1. A large drop in a single frame therefore yields one burst,
            // not several.
            if (jetBurstTimes[jetBurstIndex] >= playerStatus.jetpack)
            {
                StartBurstFX();

                jetBurstIndex++;
                while (jetBurstIndex < jetBurstTimes.Length && jetBurstTimes[jetBurstIndex] >= playerStatus.jetpack)
                {
                    jetBurstIndex++;
                }
            }
        }
    }

    private void StartJetpack()
    {
        // Prevents an already active jetpack from spawning the burst effect again.
        if (currentState == eJetpackState.ACTIVE)
        {
            return;
        }

        // The burst plays before the state change, while jetpackStartTimer still holds its old
        // value, and that value decides whether the burst sound plays.
        StartBurstFX();

        SetJetpackState(eJetpackState.ACTIVE);
    }

    public void StopJetpack()
    {
        myAudioSource.Stop();

        smokeTrail.Stop();
        sparkTrail.Stop();
        bubbleTrail.Stop();

        jetpackStartTimer = 0f;
        currentForce = 0f;

        // Always enters COOLDOWN whatever the current state, and resets the timer, so repeated
        // calls restart the cooldown.
        currentStepTimer = cooldownTime;
        currentState = eJetpackState.COOLDOWN;
    }

    private void StartBurstFX()
    {
        if (isUnderwater)
        {
            FXManager.SpawnFXWithParent(FXManager.eFXType.JETPACK_BURST_BUBBLES, smokeTrail.transform.position, transform);

            // No burst sound plays while the start timer is still at 0.4 or above, which is the
            // first 0.1 seconds after activation.
            if (jetpackStartTimer < 0.4f)
            {
                SoundManager.instance.PlaySoundAtPosition(jetBurstBubblesSound, transform.position, -1, jetpackVolume);
            }
            
        }
        else
        {
            FXManager.SpawnFXWithParent(FXManager.eFXType.JETPACK_BURST, smokeTrail.transform.position, transform);

            if (jetpackStartTimer < 0.4f)
            {
                SoundManager.instance.PlaySoundAtPosition(jetBurstSound, transform.position, -1, jetpackVolume);
            }
        }
    }

    private void ManageFluidState(bool forceUpdate = false)
    {
        // Without forceUpdate, effects are only rebuilt when the fluid type differs from the one
        // seen last time.
        if (!forceUpdate && lastFluidType == fluidChecker.fluidType) 
        {
            return;
        }

        lastFluidType = fluidChecker.fluidType;

        // NONE means outside any fluid, so smoke and sparks run and bubbles stop; any other fluid
        // switches to bubbles only.
        if (fluidChecker.fluidType == TileMapManager.eFluidType.NONE)
        {
            isUnderwater = false;

            smokeTrail.Play();
            sparkTrail.Play();
            bubbleTrail.Stop();

            StartJetLoopSound();
        }
        else
        {
            isUnderwater = true;

            smokeTrail.Stop();
            sparkTrail.Stop();
            bubbleTrail.Play();

            StartJetLoopSound();
        }
    }

    private void StartJetLoopSound()
    {
        // Volume is recomputed on every call, so it picks up the current master FX volume.
        myAudioSource.volume = jetpackVolume * SoundManager.instance.fxMasterVolume;

        if (isUnderwater)
        {
            myAudioSource.clip = jetBubblesLoopSound;
        }
        else
        {
            myAudioSource.clip = jetLoopSound;
        }

        // At or below the low-fuel threshold the loop stays silent, matching ManageJetpackOutFX
        // having stopped it.
        if (playerStatus.jetpack > TIME_TO_OUT_FX)
        {
            myAudioSource.Play();
        }
        else
        {
            myAudioSource.Stop();
        }
    }

    // --------------------------------------------------------
    //  EVENT LISTENERS
    // --------------------------------------------------------

    private void OnPauseGame()
    {
        isPaused = true;

        // Only an active jetpack has running effects to pause.
        if (currentState == eJetpackState.ACTIVE)
        {
            smokeTrail.Pause();
            sparkTrail.Pause();
            bubbleTrail.Pause();

            myAudioSource.Pause();
        }
    }

    private void OnResumeGame()
    {
        isPaused = false;

        if (currentState == eJetpackState.ACTIVE)
        {
            // Resuming rebuilds the effects from the current fluid instead of unpausing them, so a
            // fluid change during the pause is picked up.
            ManageFluidState(true);
        }
    }
}
