using UnityEngine;

public class MiniNuke : BaseShot
{
	private const float THRUST = 4.0f;			// Lo que tarda en alcanzar la velocidad del disparo
	private const float EXPLOSION_RANGE = 0.6f;
	private const float EXPLOSION_RANGE_PER_LEVEL = 0.25f;

	[HideInInspector]
	public int explosionLevel;

	[HideInInspector]
	public float startXVelocity;

	private float targetXVelocity;

	protected override void Start()
	{
		base.Start();

		// Sale con la velocidad del personaje y el cohete la lleva hasta la del disparo
		targetXVelocity = velocity.x;
		velocity.x = startXVelocity;
	}

	protected override void Update()
	{
		base.Update();

		if (isPaused || currentShotState != eState.ACTIVE)
			return;

		velocity.x = Mathf.Lerp(velocity.x, targetXVelocity, THRUST * Time.deltaTime);

		if (myRigidbody)
			myRigidbody.velocity = velocity;
	}

	// Explota al tocar algo (el daño lo hace la explosión)
	protected override void OnTriggerEnter2D(Collider2D collider)
	{
		if (isPaused || currentShotState != eState.ACTIVE)
			return;

		if (collider.tag != "Shot")
			StartShotDeath();
	}

	protected override void StartShotDeath()
	{
		if (currentShotState == eState.DEAD)
			return;

		currentShotState = eState.DEAD;

		if (myCollider)
			myCollider.enabled = false;
		velocity = Vector2.zero;
		if (myRigidbody)
			myRigidbody.velocity = Vector2.zero;

		ExplosionCaster.CastExplosion(transform.position, EXPLOSION_RANGE + EXPLOSION_RANGE_PER_LEVEL * explosionLevel, damage,
			playerId, ExplosionCaster.eExplosionLayer.CHARACTER_SHOT);

		Destroy(gameObject);
	}
}
