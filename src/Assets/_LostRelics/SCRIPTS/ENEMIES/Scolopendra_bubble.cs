/*
 * A bubble projectile handled as an enemy. It launches along startDirection at startSpeed, grows
 * from 0.4 to full scale, and FixedUpdate keeps its speed from dropping below minSpeed. Touching a
 * character-tagged collider detonates it at once. Running past maxLifeTime or hitting a QuestItem
 * starts a one-second blinking countdown before detonation. Detonation casts an explosion using
 * shootDamage and plays the death sound, and the next Update destroys the object.
 */
using UnityEngine;

public class Scolopendra_bubble : Enemy {
	[HideInInspector]
	public Vector2 startDirection;
	
	public float startSpeed;
	public float minSpeed;
	
	private Animation myAnimation;
	
	private float spawnScale;
	private Vector3 scale = Vector3.one;
	private float blinkTimer;
	private float currentStepTimer;
	
	
	protected override void Awake() {
		base.Awake();
		
		myAnimation = GetComponent<Animation>();
		// Growing at 0.8 per second from 0.4, the bubble reaches full size after 0.75 s.
		spawnScale = 0.4f;
	}
	
	protected override void Start() {
		startPosition = transform.position;
		
		// Normalized here so that only the angle of the direction passed in matters.
		startDirection.Normalize();
		myRigidbody.velocity = startDirection * startSpeed;
		currentState = eState.SPAWNING;
	}
	
	protected override void Update() {
		if(isPaused) return;
		
		switch(currentState) {
		case eState.SPAWNING:
			spawnScale += Time.deltaTime * 0.8f;
			scale.x = scale.y = spawnScale;
			transform.localScale = scale;
			
			if(spawnScale >= 1.0f) {
				myAnimation.Play ();
				currentState = eState.ACTIVE;
			}
			break;
			
		case eState.HIT:
			if(isFlashing == false)
				currentState = eState.ACTIVE;
			break;
			
		case eState.DYING:
			currentStepTimer -= Time.deltaTime;
			if(currentStepTimer > 0) {
				blinkTimer -= Time.deltaTime;
				if(blinkTimer <= 0) {
					// Toggles the renderer every 0.1 s, about ten times over the one-second
					// countdown.
					blinkTimer = 0.1f;
					myRenderer.enabled = !myRenderer.enabled;
				}
			}
			else
				StartDetonation();
			break;
			
		case eState.DEAD:
			Destroy(gameObject);
			break;
		}
		
		if(currentState != eState.DYING && currentState != eState.DEAD && maxLifeTime > 0.0f) {
			lifeTime += Time.deltaTime;
			if(lifeTime > maxLifeTime)
				StartEnemyDeath(Global.ePlayerId.NONE);
		}
	}
	
	private void FixedUpdate() {
		if(isPaused) return;
		
		if(currentState == eState.ACTIVE || currentState == eState.SPAWNING) {
			if(myRigidbody.velocity.magnitude < minSpeed)
				myRigidbody.velocity = startDirection * minSpeed;
		}
	}
	
	protected override void StartEnemyDeath(Global.ePlayerId playerId) {
		currentState = eState.DYING;
		currentStepTimer = 1.0f;
		blinkTimer = 0.1f;
	}

	private void StartDetonation() {
		currentState = eState.DEAD;
	
		// Freezing the body and disabling the collider keeps the detonated bubble from moving or
		// colliding until it is destroyed.
		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		GetComponent<CircleCollider2D>().enabled = false;
		
		ExplosionCaster.CastExplosion_GreenStar(transform.position, 1.3f, currentStatus.shootDamage, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.ENEMY_SHOT);
		SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID, 0.5f, 1.0f);
	}
	
	private void OnCollisionEnter2D(Collision2D collision) {
		if(currentState == eState.DYING || currentState == eState.DEAD) return;
		
		if(collision.collider.tag.StartsWith("Character")) {
			StartDetonation();
		} else if(collision.collider.tag == "QuestItem") {
			StartEnemyDeath(Global.ePlayerId.NONE);
		}
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		if(currentState == eState.DYING || currentState == eState.DEAD) return;
		
		if(collider.tag.StartsWith("Character")) {
			StartDetonation();
		}
	}
}
