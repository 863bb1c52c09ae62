/*
 * A homing shot: for its first 0.15 s of active flight it keeps its launch velocity, then it picks
 * the nearest hittable collider within the inherited range and steers toward it at up to 300
 * degrees per second, always at chaseSpeed. On touching anything not tagged "Shot" it explodes
 * through ExplosionCaster, with a radius and effect size that grow with explosionLevel, and
 * destroys itself. All Tracker instances share one static overlap buffer.
 */
using UnityEngine;

public class Tracker : BaseShot
{
	private const float START_CHASE_TIME = 0.15f;	// Primero sale en su dirección del abanico
	private const float TURN_SPEED = 300.0f;		// Grados por segundo
	private const float EXPLOSION_RANGE = 0.3f;
	private const float EXPLOSION_RANGE_PER_LEVEL = 0.1f;

	[HideInInspector]
	public int explosionLevel;

	[HideInInspector]
	public float chaseSpeed;

	private Transform target;
	private float chaseTimer;
	/// <summary>
	/// Shared by every Tracker; at most 16 overlaps are read per search, so a crowded area may
	/// leave some colliders unconsidered.
	/// </summary>
	private static Collider2D[] targetsFound = new Collider2D[16];

	protected override void Update()
	{
		base.Update();

		if (isPaused || currentShotState != eState.ACTIVE)
			return;

		chaseTimer += Time.deltaTime;
		// Before START_CHASE_TIME the velocity set at launch is left untouched, so a fan of shots
		// spreads out first.
		if (chaseTimer < START_CHASE_TIME)
			return;

		// Retargets when the target was destroyed (Unity null) or deactivated; with no enemy in
		// range the shot keeps its current velocity.
		if (target == null || !target.gameObject.activeInHierarchy)
		{
			target = FindNearestEnemy();
			if (target == null)
				return;
		}

		// Gira hacia el enemigo a velocidad de persecución
		Vector2 toTarget = (Vector2)target.position - (Vector2)transform.position;
		float currentAngle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
		float targetAngle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
		// MoveTowardsAngle caps the turn per frame and handles wrap-around: at 60 fps the heading
		// moves at most 300/60 = 5 degrees.
		float angle = Mathf.MoveTowardsAngle(currentAngle, targetAngle, TURN_SPEED * Time.deltaTime);

		velocity = Global.GetVectorForAngle(angle) * chaseSpeed;
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

		if (myRigidbody)
			myRigidbody.velocity = velocity;
	}

	private Transform FindNearestEnemy()
	{
		Transform nearest = null;
		float nearestDistance = float.MaxValue;

		int count = Physics2D.OverlapCircleNonAlloc(transform.position, range, targetsFound, enemiesLayerMask);
		for (int i = 0; i < count; i++)
		{
			Collider2D found = targetsFound[i];
			// Slots are cleared as they are read so the shared buffer holds no stale collider
			// references.
			targetsFound[i] = null;
			if (found.GetComponentInParent<HitInterface>() == null)
				continue;

			float distance = Vector2.Distance(found.transform.position, transform.position);
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearest = found.transform;
			}
		}

		return nearest;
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
		// Keeps a second trigger contact in the same frame from exploding the shot twice.
		if (currentShotState == eState.DEAD)
			return;

		currentShotState = eState.DEAD;

		if (myCollider)
			myCollider.enabled = false;
		velocity = Vector2.zero;
		if (myRigidbody)
			myRigidbody.velocity = Vector2.zero;

		// Radius 0.3 + 0.1 per level: level 0 gives 0.3, level 2 gives 0.5; effect size is 12
		// below level 2 and 24 from level 2.
		ExplosionCaster.CastExplosion_Blue(transform.position, EXPLOSION_RANGE + EXPLOSION_RANGE_PER_LEVEL * explosionLevel, damage,
			(explosionLevel < 2) ? 12 : 24, playerId, ExplosionCaster.eExplosionLayer.CHARACTER_SHOT);

		Destroy(gameObject);
	}
}
