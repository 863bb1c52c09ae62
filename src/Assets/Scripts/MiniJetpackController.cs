/*
 * Provides vertical thrust for the mini menu character. StartJetpack starts the sound and both
 * particle trails and switches to ACTIVE. After that, FixedUpdate pushes the owner-assigned
 * Rigidbody2D with jetpackForce plus a start boost that fades over half a second. StopJetpack
 * undoes all of this. myRigidbody must be set before the first start, as MiniJetman does in its
 * Awake.
 */
using UnityEngine;

public class MiniJetpackController : MonoBehaviour
{
    // Enumeraciones
    enum eJetpackState
    {
        INACTIVE,
        ACTIVE
    }

    // Variables privadas
    [HideInInspector]
    public Rigidbody2D myRigidbody;

    eJetpackState currentState = eJetpackState.INACTIVE;

    ParticleSystem smokeTrail = null;
    ParticleSystem sparkTrail = null;
    AudioSource myAudioSource = null;
    
    public float jetpackVolume;

    Vector2 currentForce = Vector2.zero;
    public float jetpackForce;
    public float jetpackStartExtraForce;
    float jetpackStartTimer = 0;

    
    // ----------------------------------------
    // Awake
    // ----------------------------------------
    void Awake()
    {
        // Expects child objects named Particle_smoke and Particle_sparks, and an AudioSource on
        // this object.
        smokeTrail = transform.Find("Particle_smoke").GetComponent<ParticleSystem>();
        sparkTrail = transform.Find("Particle_sparks").GetComponent<ParticleSystem>();
        myAudioSource = GetComponent<AudioSource>();
        currentState = eJetpackState.INACTIVE;

        jetpackStartTimer = 0;

        currentForce = Vector2.zero;
    }

    // ----------------------------------------
    // FixedUpdate
    // ----------------------------------------
    void FixedUpdate()
    {
        if(currentState != eJetpackState.ACTIVE)
        {
            return;
        }

        currentForce.y = jetpackForce;

        // While the timer is positive, the boost scales with the time left out of 0.5 s. For
        // example, with jetpackStartExtraForce 20 and 0.25 s left, 10 is added. The timer is
        // decremented before use, so even the first step gets slightly less than the full boost.
        if(jetpackStartTimer > 0)
        {
            jetpackStartTimer -= Time.deltaTime;
            currentForce.y += (jetpackStartExtraForce * (jetpackStartTimer / 0.5f));
        }

        myRigidbody.AddForce(currentForce);
    }

    // ----------------------------------------
    // StartJetpack
    // ----------------------------------------
    public void StartJetpack()
    {
        // Volume is recalculated from the global effects volume at each start, so a master volume
        // change takes effect from the next start.
        myAudioSource.volume = jetpackVolume * SoundManager.instance.fxMasterVolume;
        myAudioSource.Play();

        smokeTrail.Play();
        sparkTrail.Play();

        jetpackStartTimer = 0.5f;
        currentForce.y = jetpackForce + jetpackStartExtraForce;

        currentState = eJetpackState.ACTIVE;
    }

    // ----------------------------------------
    // StopJetpack
    // ----------------------------------------
    public void StopJetpack()
    {
        myAudioSource.Stop();

        smokeTrail.Stop();
        sparkTrail.Stop();

        jetpackStartTimer = 0;
        currentForce.y = 0;

        currentState = eJetpackState.INACTIVE;
    }
}
