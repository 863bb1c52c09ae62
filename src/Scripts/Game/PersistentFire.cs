/*
 * Timed fire: lifeTime counts down while it burns. Then the collider is disabled and emission
 * stops, a fixed 0.8 s fade follows, and the object destroys itself. Pausing freezes both
 * countdowns.
 */
using UnityEngine;

public class PersistentFire : MonoBehaviour {
	enum eFireState {
		ACTIVE = 0,
		DYING,
		DEAD
	};
	private eFireState currentFireState;

	public ParticleSystem myParticles;
	public CircleCollider2D myCollider;
	public float lifeTime;  // SOLO PARA DEBUG (X ALGO:D)
	private bool isPaused;

	void Start () {
		currentFireState = eFireState.ACTIVE;
	}
	
	void Update () {
		if (isPaused)
			return;

		// FIRE UPDATE
		switch(currentFireState) {
			case eFireState.ACTIVE:	// SOLO PARA DEBUG
				lifeTime -= Time.deltaTime;
				if (lifeTime <= 0) {
					StartFireDeath();
				}
				break;

			case eFireState.DYING:
				lifeTime -= Time.deltaTime;
				if (lifeTime <= 0) {
					currentFireState = eFireState.DEAD;
				}
				break;

			case eFireState.DEAD:
				Destroy(gameObject);
				break;
		}
	}

	void StartFireDeath() {
		myCollider.enabled = false;
		myParticles.Stop();

		// lifeTime is reused as the fade timer.
		lifeTime = 0.8f;
		currentFireState = eFireState.DYING;
	}

	void OnPauseGame() {
		isPaused = true;
	}

	void OnResumeGame() {
		isPaused = false;
	}
}
