/*
 * A small enemy that moves in impulse bursts. ManageAI alternates WAITING and MOVING. After
 * waitTime it pushes toward the target if it is within maxChaseDistance, or in a random direction
 * otherwise. It waits again once its speed falls below lowSpeedThreshold. SetupMovement picks
 * RANDOM or CHASER before each push. For random pushes, ManageOutOfLimitsAI turns force components
 * that head further past maxDistance back toward startPosition.
 */
using UnityEngine;

public class EnemySkullyFloaterMini : Enemy
{

	[System.Serializable]
	public class SkullyFloaterMiniMovementModifiers
	{
		public float moveForce;

		public float waitTime;

		public float lowSpeedThreshold;

		public float maxDistance;

		public float maxChaseDistance;
	}

	public SkullyFloaterMiniMovementModifiers movementMods;

	private Vector2 appliedForce;

	private float currentStepTimer;

	protected override void Awake()
	{
		base.Awake();
		appliedForce = Vector2.zero;
		lastAction = eAction.NONE;
	}

	protected override void Start()
	{
		base.Start();
		SetupMovement(movementType);
		// StartWait sets the action to WAITING, then the spawn countdown overwrites the same timer
		// with 0.15 s. As a result, the first push happens on the first frame the enemy is ACTIVE.
		StartWait();
		currentStepTimer = 0.15f;
		myRenderer.enabled = false;
		Vector3 pos = transform.position;
		pos.z -= 0.05f;
		FXManager.SpawnFX(spawnFX, pos);
	}

	// Update is called once per frame
	protected override void Update()
	{
		if(isPaused)
		{
			return;
		}
		base.Update();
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
					transform.Find("TrailParticles").GetComponent<ParticleSystem>().Play();
				}
				break;
		}
	}

	private void ManageAI()
	{
		if(currentStepTimer > 0f)
		{
			currentStepTimer -= Time.deltaTime;
		}

		switch(currentAction)
		{
			case eAction.WAITING:
				if(currentStepTimer <= 0f)
				{
					UpdateTargetCharacter();
					// The enemy chases only when a target exists and is within maxChaseDistance.
					// For example, with maxChaseDistance 5, a target 6 away gives a random push.
					if(targetCharacter == null || targetCharacterDistance > movementMods.maxChaseDistance)
					{
						SetupMovement(eMovementType.RANDOM);
					}
					else
					{
						SetupMovement(eMovementType.CHASER);
					}
					StartNewMove();
				}
			break;

			case eAction.MOVING:
				// A move ends once the body's speed drops below lowSpeedThreshold.
				if(myRigidbody.velocity.magnitude < movementMods.lowSpeedThreshold)
				{
					StartWait();
				}
			break;
		}
	}

	private void StartNewMove()
	{
		if(movementType == eMovementType.CHASER)
		{
			// The raw offset to the target is normalized below, so the distance does not change
			// the push strength.
			appliedForce = (Vector2) (targetCharacter.transform.position - this.transform.position);
		}
		else
		{
			appliedForce.Set(UnityEngine.Random.Range(-1f,1f), UnityEngine.Random.Range(-1f,1f));
			ManageOutOfLimitsAI();
		}

		// Every push, chase or random, is scaled to magnitude moveForce and applied as a single
		// impulse.
		appliedForce.Normalize();
		appliedForce *= movementMods.moveForce;
		myRigidbody.AddForce(appliedForce, ForceMode2D.Impulse);

		currentAction = eAction.MOVING;
	}

	private void StartWait()
	{
		currentStepTimer = movementMods.waitTime;
		currentAction = eAction.WAITING;
	}

	private void ManageOutOfLimitsAI()
	{
		// A component is replaced only if it points further past startPosition ± maxDistance; the
		// new value points back with magnitude 0.1 to 1. With start x 0, maxDistance 2, x at 3 and
		// a positive x force, x becomes a value in [-1, -0.1].
		if(appliedForce.x > 0f)
		{
			if(this.transform.position.x > startPosition.x + movementMods.maxDistance)
			{
				appliedForce.x = UnityEngine.Random.Range(-1f, -0.1f);
			}
		}
		if(appliedForce.x < 0f)
		{
			if(this.transform.position.x < startPosition.x - movementMods.maxDistance)
			{
				appliedForce.x = UnityEngine.Random.Range(0.1f, 1f);
			}
		}
		if(appliedForce.y > 0f)
		{
			if(this.transform.position.y > startPosition.y + movementMods.maxDistance)
			{
				appliedForce.y = UnityEngine.Random.Range(-1f, -0.1f);
			}
		}
		if(appliedForce.y < 0f)
		{
			if(this.transform.position.y < startPosition.y - movementMods.maxDistance)
			{
				appliedForce.y = UnityEngine.Random.Range(0.1f, 1f);
			}
		}

	}

	private void SetupMovement(Enemy.eMovementType _movementType)
	{

		movementType = _movementType;
		switch(movementType)
		{
			case eMovementType.RANDOM:
				// Choosing RANDOM re-anchors startPosition to the current position each time.
				startPosition = this.transform.position;
			break;
		}	
	}
}
