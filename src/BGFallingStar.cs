/*
 * Runs a repeating shooting star. It waits a random 5 to 20 seconds just above the top bound, then
 * falls while emitting particles that shrink toward the bottom. Below the bottom it stops emitting
 * and resets after 2 seconds. The fall range comes from BGManager's bounds as they are at Start.
 */
using UnityEngine;

public class BGFallingStar : MonoBehaviour {
	private enum eFStarState { 
		WAITING,
		FALLING,
		DYING
	}
	private const float MIN_COOLDOWN_TIME = 5.0f;
	private const float MAX_COOLDOWN_TIME = 20.0f;
	/// <summary>
	/// DYING has no Update case, so the star stays idle there until the invoked SetupStartPosition
	/// puts it back in WAITING.
	/// </summary>
	private eFStarState currentState;
	private float cooldownTimer;
	private ParticleSystem particles;
	private ParticleSystem.MainModule particlesMain;
	private Rigidbody2D starRigidbody;
	private Vector2 fallVelocity;
	private float upLimit;
	private float downLimit;
	private float startParticleSize;

	private void Awake() {
		this.particles = this.GetComponent<ParticleSystem>();
		this.particlesMain = this.particles.main;
		this.starRigidbody = this.GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	void Start () {
		this.upLimit = BGManager.instance.topBound;
		this.downLimit = BGManager.instance.transform.position.y - 1.0f;
		// Saved once so that each frame scales from the original size, not from the last scaled
		// size.
		this.startParticleSize = this.particlesMain.startSize.constant;
		this.SetupStartPosition();
	}
	
	// Update is called once per frame
	void Update () {
		switch(this.currentState) {
		case eFStarState.WAITING:
			if(this.cooldownTimer < Time.time) {
				this.particles.Play();
				this.starRigidbody.velocity = this.fallVelocity;
				this.currentState = eFStarState.FALLING;
			}
			break;
		case eFStarState.FALLING:
			this.SetCurrentParticleSize();
			if(this.transform.position.y < this.downLimit - 0.5f) {
				this.particles.Stop();
				this.Invoke("SetupStartPosition", 2.0f);
				this.currentState = eFStarState.DYING;
			}
			break;
		}
	}

	private void SetCurrentParticleSize() {
		float curY = this.transform.position.y;
		if(curY > this.upLimit) {
			curY = this.upLimit;
		} else if(curY < this.downLimit) {
			curY = this.downLimit;
		}
		// The ratio runs from 1 at upLimit to 0 at downLimit. With upLimit 5.4 and downLimit -1, a
		// y of 2.2 gives 3.2/6.4 = 0.5, which halves the size.
		float ratio = (curY - this.downLimit) / (this.upLimit - this.downLimit);
		this.particlesMain.startSize = this.startParticleSize * ratio;
	}

	private void SetupStartPosition() {
		Vector3 pos = this.transform.position;
		pos.x = Random.Range(
			BGManager.instance.leftBound + 1.0f, 
			BGManager.instance.rightBound - 1.0f);
		pos.y = this.upLimit + 0.5f;
		
		// The y speed is always negative, so the star always falls, drifting sideways by up to
		// 0.3.
		this.fallVelocity = new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, -0.2f));

		this.transform.position = pos;
		this.starRigidbody.velocity = Vector2.zero;
		this.particles.Stop();
		this.cooldownTimer = Time.time + Random.Range(MIN_COOLDOWN_TIME, MAX_COOLDOWN_TIME);
		this.currentState = eFStarState.WAITING;
	}
}
