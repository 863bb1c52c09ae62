using UnityEngine;

/// <summary>
/// EnemyJellySquid class: calamar que nada a impulsos, hacia el jugador si está dentro de su zona
/// (maxDistance desde su posición inicial) o al azar alrededor de ella. Fuera del agua cae y muere pasado lifeTimeOnAir.
/// </summary>
public class EnemyJellySquid : Enemy
{
	[System.Serializable]
	public class JellySquidMovementModifiers
	{
		public float moveForce;			// Fuerza continua en la dirección de nado
		public float impulseForce;		// Impulso de cada brazada
		public float impulseTime;		// Tiempo entre brazadas
		public float maxDistance;		// Distancia máxima a la posición inicial
		public float lifeTimeOnAir;		// Tiempo que sobrevive fuera del agua
	}
	public JellySquidMovementModifiers movementMods = new JellySquidMovementModifiers();

	private Vector2 moveDirection = Vector2.zero;
	private float currentStepTimer = 0.0f;
	private float airTimer = 0.0f;
	private bool isInWater = true;

	//------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		if(currentState == eState.SPAWNING)
		{
			FXManager.SpawnFX(spawnFX, transform.position);
			currentState = eState.ACTIVE;
		}

		currentStepTimer = Random.Range(0.0f, movementMods.impulseTime);
	}

	//-----------------------
	protected override void Update()
	{
		if(isPaused) return;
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
		}
	}

	//-----------------------
	void FixedUpdate()
	{
		if(isPaused) return;

		if((currentState == eState.ACTIVE || currentState == eState.HIT) && isInWater)
		{
			myRigidbody.AddForce(moveDirection * movementMods.moveForce);
		}
	}

	//------------------------
	void ManageAI()
	{
		isInWater = (myFluidChecker == null || myFluidChecker.fluidProperties == null || myFluidChecker.fluidType != TileMapManager.eFluidType.NONE);

		if(isInWater)
		{
			myRigidbody.gravityScale = 0.0f;
			airTimer = 0.0f;

			currentStepTimer -= Time.deltaTime;
			if(currentStepTimer <= 0.0f)
			{
				StartImpulse();
			}
		}
		else
		{
			// Fuera del agua cae y se ahoga
			myRigidbody.gravityScale = 1.0f;
			airTimer += Time.deltaTime;

			if(movementMods.lifeTimeOnAir > 0.0f && airTimer >= movementMods.lifeTimeOnAir)
			{
				currentState = eState.DEAD;
				SendDeathEvents();
				AutodestroyEnemy();
			}
		}
	}

	//----------------------------------
	void StartImpulse()
	{
		currentStepTimer = movementMods.impulseTime;

		if(!autoUpdateTargetCharacter) UpdateTargetCharacter();

		Vector2 toStart = (Vector2)(startPosition - transform.position);
		bool limitedArea = movementMods.maxDistance > 0.0f;

		if(targetCharacter != null && (!limitedArea || Vector2.Distance(targetCharacter.transform.position, startPosition) <= movementMods.maxDistance))
		{
			// Hacia el jugador
			moveDirection = targetCharacterVector.normalized;
		}
		else if(limitedArea && toStart.magnitude > movementMods.maxDistance * 0.5f)
		{
			// Vuelta hacia la posición inicial
			moveDirection = (toStart.normalized + Random.insideUnitCircle * 0.5f).normalized;
		}
		else
		{
			// Al azar alrededor
			moveDirection = Random.insideUnitCircle.normalized;
		}

		// Fuera de la zona frena y vuelve hacia dentro
		if(limitedArea && toStart.magnitude > movementMods.maxDistance)
		{
			myRigidbody.velocity = Vector2.zero;
			if((moveDirection.x * toStart.x + moveDirection.y * toStart.y) < 0.0f)
			{
				moveDirection = toStart.normalized;
			}
		}

		myRigidbody.AddForce(moveDirection * movementMods.impulseForce, ForceMode2D.Impulse);
	}
}
