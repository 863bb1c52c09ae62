/*
 * Runs a repeating falling star in the menu background. WAITING holds the star above the top bound
 * for a random 5 to 20 s. FALLING starts the particles and the drift velocity, shrinking the
 * particle size as it falls. Below the bottom it stops and enters DYING. Update has no DYING case,
 * so the star waits there until SetupStartPosition runs 2 s later and returns it to WAITING.
 */
using UnityEngine;

public class MainMenuBGFallingStar : MonoBehaviour
{
	const float MIN_COOLDOWN_TIME = 5f;
	const float MAX_COOLDOWN_TIME = 20f;

	enum eFStarState
	{
		WAITING,
		FALLING,
		DYING
	}

	eFStarState currentState;
	float cooldownTimer;

	ParticleSystem particles;
	ParticleSystem.MainModule particlesMain;

	Rigidbody2D starRigidbody;
	Vector2 fallVelocity;

	float upLimit;
	float downLimit;
	float startParticleSize;

	void Awake()
	{
		particles = GetComponent<ParticleSystem> ();
		particlesMain = particles.main;
		starRigidbody = GetComponent<Rigidbody2D> ();
	}

	void Start()
	{
		upLimit = MenuBGManager.instance.topBound;
		// The bottom limit is 1 below the background manager's position.
		downLimit = MenuBGManager.instance.transform.position.y - 1;

		// The starting size is read as a constant, and every later size is a fraction of it.
		startParticleSize = particlesMain.startSize.constant;

		SetupStartPosition ();
	}

	void Update()
	{
		switch (currentState) {
		case eFStarState.WAITING:
			if (cooldownTimer < Time.time) {
				particles.Play ();
				starRigidbody.velocity = fallVelocity;
				currentState = eFStarState.FALLING;
			}
			break;

		case eFStarState.FALLING:
			SetCurrentParticleSize ();
			if (transform.position.y < (downLimit - 0.5f)) {
				particles.Stop ();
				Invoke ("SetupStartPosition", 2f);
				currentState = eFStarState.DYING;
			}
			break;
		}
	}

	void SetCurrentParticleSize()
	{
		float currY = transform.position.y;
		if (currY > upLimit)
			currY = upLimit;
		else if (currY < downLimit)
			currY = downLimit;

		// Gives 1 at the top and 0 at the bottom: with top 5 and bottom -1, y 2 gives 0.5.
		float ratio = (currY - downLimit) / (upLimit - downLimit);

		particlesMain.startSize = startParticleSize * ratio;
	}

	void SetupStartPosition()
	{
		Vector3 pos = transform.position;
		pos.x = Random.Range (MenuBGManager.instance.leftBound+1f, MenuBGManager.instance.rightBound-1f);
		pos.y = upLimit + 0.5f;

		// Drifts up to 0.3 to either side and falls at 0.2 to 0.3 units per second.
		fallVelocity = new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, -0.2f));

		transform.position = pos;
		starRigidbody.velocity = Vector2.zero;
		particles.Stop ();

		cooldownTimer = Time.time + Random.Range (MIN_COOLDOWN_TIME, MAX_COOLDOWN_TIME);
		currentState = eFStarState.WAITING;
	}
}
