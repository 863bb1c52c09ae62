/*
 * An enemy that moves horizontally, pushed by a constant force while under its speed cap, and
 * turns around when the obstacle checker reports an obstacle ahead. Update handles the spawn delay
 * and the direction changes, and FixedUpdate applies the force. The crossTrf child is set to
 * identity rotation every frame, whatever the body's rotation.
 */
using UnityEngine;

public class EnemySpinner : Enemy
{
	[System.Serializable]
	public class SpinnerMovementModifiers
	{
		public float speed;

		public bool HInvert;
	}

	private Global.eDirection movementDirection;

	public Transform crossTrf;

	private Quaternion crossQuat;

	public SpinnerMovementModifiers movementMods;

	private float currentStepTimer;

	private Vector2 appliedForce;

	// Start is called before the first frame update
	protected override void Start()
	{
		base.Start();
		crossQuat = Quaternion.identity;
		currentStepTimer = 0.15f;
		myRenderer.enabled = false;
		Vector3 pos = transform.position;
		pos.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, pos);
		SetupMovement();
	}

	// Update is called once per frame
	protected override void Update()
	{
		if(isPaused)
		{
			return;
		}
		base.Update();
		if(currentState == eState.DEAD)
		{
			return;
		}

		switch(currentState)
		{
			case eState.ACTIVE:
				ManageAI();			
			break;
			case eState.HIT:
				ManageAI();
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
			break;
			case eState.SPAWNING:
				currentStepTimer -= Time.deltaTime;
				if(currentStepTimer <= 0f)
				{
					myRenderer.enabled = true;
					currentState = eState.ACTIVE;
				}
				break;
		}

		// This runs on every non-paused frame while the enemy is not DEAD, including while
		// spawning.
		crossTrf.rotation = crossQuat;

	}

	private void FixedUpdate()
	{
		if(isPaused)
		{
			return;
		}
		// FixedUpdate does not check currentState, so the force is also applied while spawning or
		// hit. It is applied only while the velocity is below the cap in the travel direction.
		switch(movementDirection)
		{
			case Global.eDirection.RIGHT:
				if(myRigidbody.velocity.x < movementMods.speed)
				{
					myRigidbody.AddForce(appliedForce);
				}
			break;

			case Global.eDirection.LEFT:
				if(myRigidbody.velocity.x > -movementMods.speed)
				{
					myRigidbody.AddForce(appliedForce);
				}
			break;
		}
	}

	private void ManageAI()
	{
		switch(movementDirection)
		{
			case Global.eDirection.RIGHT:
				if(myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT, 0))
				{
					// Negating the force together with the direction keeps FixedUpdate pushing the
					// way the enemy now faces.
					appliedForce.x = -appliedForce.x;
					movementDirection = Global.eDirection.LEFT;

					PlayMovementChangeSound();
				}
			break;

			case Global.eDirection.LEFT:
				if(myObstacleChecker.CheckObtacle(Global.eDirection.LEFT, 0))
				{
					appliedForce.x = -appliedForce.x;
					movementDirection = Global.eDirection.RIGHT;

					PlayMovementChangeSound();
				}
			break;
		}
	}

	private void SetupMovement()
	{
		// The force is mass × speed × 3, so the acceleration is 3·speed whatever the mass. For
		// example, mass 2 and speed 1.5 give a force of 9 and an acceleration of 4.5.
		appliedForce = new Vector2(myRigidbody.mass * movementMods.speed * 3f, 0f);
		if(movementMods.HInvert)
		{
			appliedForce.x = -appliedForce.x;
		}
		movementDirection = (movementMods.HInvert ? Global.eDirection.LEFT : Global.eDirection.RIGHT);
	}

	private void PlayMovementChangeSound()
	{
		// The turn sound plays only when this enemy's map zone is the tilemap manager's current
		// zone.
		if(this.mapZoneID == GameState.instance.tilemapManager.currentZoneInfo.index)
		{
			myAudioSource.PlayOneShot(soundAttack, 0.5f * SoundManager.instance.fxMasterVolume);
		}
	}
}
