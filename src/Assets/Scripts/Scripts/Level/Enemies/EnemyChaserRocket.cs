/*
 * Flies a rocket forward along its facing, at a speed shaped by an acceleration curve, and after
 * chaseDelay steers it toward the target character. It dies on any collision while ACTIVE or when
 * an optional lifetime runs out, and it flashes during its last two seconds. Dying explodes the
 * rocket and hides it at once; one second later StartEnemyDeath destroys the object.
 */
using System;
using UnityEngine;

public class EnemyChaserRocket : Enemy
{
	[Serializable]
	public class ChaserRocketMovementModifiers
	{
		public float speed;
		public float rotationSpeed;
		public AnimationCurve accelCurve;
		public float accelTime;
		/// <summary>
		/// Seconds after Start before the rocket begins turning toward its target.
		/// </summary>
		public float chaseDelay;
	}

	public EnemyChaserRocket.ChaserRocketMovementModifiers movementMods;
	private float currAngle;
	private Vector3 currEulerAngles;
	private float accelTimer;
	private bool lifeTimeActive;
	private float currentStepTimer;

	protected override void Start()
	{
		base.Start();
		this.currAngle = base.transform.eulerAngles.z;
		this.currEulerAngles = Vector3.zero;
		this.currentStepTimer = this.movementMods.chaseDelay;
		// A maxLifeTime of zero or less means the rocket never expires on its own.
		if (this.maxLifeTime > 0f)
		{
			this.lifeTime = this.maxLifeTime;
			this.lifeTimeActive = true;
		}
	}

	protected override void Update()
	{
		if (this.isPaused)
		{
			return;
		}
		base.Update();
		switch (this.currentState)
		{
		case Enemy.eState.ACTIVE:
			this.ManageActiveAI();
			break;
		case Enemy.eState.DYING:
			this.currentStepTimer -= Time.deltaTime;
			if (this.currentStepTimer < 0f)
			{
				this.StartEnemyDeath(Global.ePlayerId.NONE);
			}
			break;
		}
	}

	private void FixedUpdate()
	{
		if (this.isPaused)
		{
			return;
		}
		this.accelTimer += Time.deltaTime;
		// Speed scale read from the curve at normalised time; for example, with accelTime 0.5,
		// after 0.25 seconds the curve is read at 0.5.
		float accelFactor = this.movementMods.accelCurve.Evaluate(this.accelTimer / this.movementMods.accelTime);
		this.myRigidbody.velocity = base.transform.right * this.movementMods.speed * accelFactor;
	}

	private void ManageActiveAI()
	{
		if (this.currentStepTimer > 0f)
		{
			this.currentStepTimer -= Time.deltaTime;
		}
		else if (this.targetCharacter != null)
		{
			this.ManageRotation();
		}
		if (this.lifeTimeActive)
		{
			this.lifeTime -= Time.deltaTime;
			if (this.lifeTime <= 0f)
			{
				this.StartEnemyDying(Global.ePlayerId.NONE);
                return;
            }
			if (this.lifeTime < 2f && !this.isFlashing)
			{
				this.StartFlashFX(1f);
			}
		}
	}

	private void ManageRotation()
	{
		float targetAngle = Global.Angle360(this.targetCharacterVector);
		float angleDelta = Mathf.DeltaAngle(this.currAngle, targetAngle);
		// Eases toward the target by a fraction of the shortest angular gap each frame, the same
		// rule the tank cannon uses.
		this.currAngle += angleDelta * this.movementMods.rotationSpeed * Time.deltaTime;
		this.currEulerAngles.z = this.currAngle;
		base.transform.eulerAngles = this.currEulerAngles;
	}

	protected override void StartEnemyDying(Global.ePlayerId playerId)
	{
		this.currentState = Enemy.eState.DYING;
		// The object stays alive, hidden and without a collider, for one second, which Update's
		// DYING branch counts down before destroying it.
		this.currentStepTimer = 1f;
		SoundManager.instance.PlaySoundAtPosition(this.soundDeath, base.transform.position, this.mapZoneID, 1f, 1f);
		ExplosionCaster.CastExplosion(base.transform.position, 1f, this.currentStatus.shootDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.COMMON_SHOT, 0.7f);
		FXManager.SpawnFX(this.deathFX, base.transform.position);
		base.transform.Find("FireParticles").GetComponent<ParticleSystem>().Stop();
		base.transform.Find("Smoke").GetComponent<ParticleSystem>().Stop();
		this.myRenderer.enabled = false;
		base.GetComponent<Collider2D>().enabled = false;
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (this.isPaused)
		{
			return;
		}
		// Only an ACTIVE rocket reacts, so a collision while DYING cannot set off a second
		// explosion.
		if (this.currentState != Enemy.eState.ACTIVE)
		{
			return;
		}
		this.StartEnemyDying(Global.ePlayerId.NONE);
	}

	private void OnCollisionStay2D(Collision2D collision)
	{
	}
}
