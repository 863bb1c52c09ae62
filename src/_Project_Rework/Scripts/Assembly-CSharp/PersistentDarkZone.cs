/*
 * Runs a timed dark zone. While ACTIVE, lifeTime counts down. Then the zone turns off its
 * collider, stops its particles and lingers 1 s in DYING before it is destroyed. A character
 * entering the trigger starts the game camera's automatic fade in and out with argument 4, at most
 * once per 0.5 s.
 */
using UnityEngine;

public class PersistentDarkZone : MonoBehaviour
{
	//STATES
	enum eEffectState
	{
		ACTIVE,
		DYING,
		DEAD
	}
	eEffectState currentState;

	public ParticleSystem myParticles;
	public CircleCollider2D myCollider;

	public float lifeTime;
	public float darknessFXDuration;
	float triggerEventTimer;

	//PAUSE DATA
	bool isPaused;

	void Start()
	{
		currentState = eEffectState.ACTIVE;
	}

	void Update()
	{
		if (isPaused)
			return;
		
		switch (currentState) {
		case eEffectState.ACTIVE:
			lifeTime -= Time.deltaTime;
			if (lifeTime <= 0)
				StartEffectDeath ();
			break;

		case eEffectState.DYING:
			lifeTime -= Time.deltaTime;
			if (lifeTime <= 0)
				currentState = eEffectState.DEAD;
			break;

		case eEffectState.DEAD:
			Destroy (gameObject);
			break;
		}
	}

	void StartEffectDeath()
	{
		myCollider.enabled = false;
		myParticles.Stop ();
		// lifeTime is reused as the 1 s grace period so the particles can stop before the object
		// is destroyed.
		lifeTime = 1;
		currentState = eEffectState.DYING;
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// triggerEventTimer holds the earliest time of the next allowed trigger. Entries by any
		// collider inside 0.5 s are ignored, and the cooldown is reset even for non-character
		// colliders.
		if (triggerEventTimer <= Time.time) {
			triggerEventTimer = Time.time + 0.5f;

			if (collider.tag.StartsWith ("Character")) {
				GameCameraControl.instance.myGameFader.StartAutoFadeInOut (4f);
			}
		}
	}

	void OnPauseGame()
	{
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}
}
