using UnityEngine;

/// <summary>
/// The bubble grows from 0.4 to full size, drifts with a side-to-side push, and when its life ends
/// it blinks for a second before exploding.
/// </summary>
public class EnemyPolypBubble : Enemy
{
	public Global.eDirection mainDirection;
	public Animation myAnimation;
	[HideInInspector] public Vector2 startVelocity;

	private Vector3 scale = Vector3.one;
	private Vector2 mainDirForce = Vector2.zero;
	private Vector2 sinForce = Vector2.zero;
	private Vector2 appliedForce = Vector2.zero;
	private float spawnScale;
	private float sinTimer;
	private float blinkTimer;
	private float currentStepTimer;


	protected override void Awake()
	{
		// Primero llamamos al metodo de la clase base.
		base.Awake();

		// Calculamos la escala inicial.
		spawnScale = 0.4f;

		// Timer de movimiento de seno.
		sinTimer = 2f;
	}


	// Use this for initialization
	protected override void Start()
	{
		// Guardamos la posicion inicial de esta bala.
		startPosition = transform.position;

		// Asignamos la velocidad inicial a la particula.
		myRigidbody.velocity = startVelocity;

		// Configuramos los ejes principales del movimiento.
		SetupMainForces();
	}


	protected override void Update()
	{ 
		// Accions cuando esta en pausa.
		if (isPaused)
		{
			return;
		}

		switch (currentState)
		{
			case eState.SPAWNING:
				// Hacemos crecer la particula hasta su escala final.
				spawnScale += Time.deltaTime * 0.8f;
				// Only x and y grow, at 0.8 per second from 0.4, so full size is reached after
				// about 0.75 s.
				scale.x = scale.y = spawnScale;
				transform.localScale = scale;

				// Aprovechamos para calcular el movimiento de seno.
				ManageSinMovement();

				// Comprobamos si ya se ha completado el scale.
				if (spawnScale >= 1f)
				{
					myAnimation.Play();
					currentState = eState.ACTIVE;
				}
				break;
			case eState.ACTIVE:
				// Movimiento de seno.
				ManageSinMovement();
				break;
			case eState.HIT:
				// Movimiento de seno.
				ManageSinMovement();

				// Cancelamos el flasheo cuando acaba el timer.
				if (isFlashing == false)
				{
					currentState = eState.ACTIVE;
				}
				break;
			case eState.DYING:
				// DYING lasts 1 s, and the renderer toggles every 0.1 s, about ten times in all.
				currentStepTimer -= Time.deltaTime;
				if (currentStepTimer > 0f)
				{
					// Controlamos el efecto de blink.
					blinkTimer -= Time.deltaTime;
					if (blinkTimer <= 0f)
					{
						blinkTimer = 0.1f;
						myRenderer.enabled = !myRenderer.enabled;
					}
				}
				else
				{
					// Iniciamos la detonacion de la bomba.
					StartDetonation();
				}
				break;
			case eState.DEAD:
				// The explosion was already cast in StartDetonation. This only removes the object
				// on a later frame.
				Destroy(gameObject);
				break;
		}

		// Controlamos su tiempo de vida (si le corresponde).
		if (currentState != eState.DYING && currentState != eState.DEAD && maxLifeTime > 0f)
		{
			lifeTime += Time.deltaTime;
			if (lifeTime > maxLifeTime)
			{
				// Expiry goes through the blinking countdown, not straight to detonation.
				StartEnemyDeath(Global.ePlayerId.NONE);
			}
		}
	}


	private void FixedUpdate()
	{
		// Modificamos su velocidad?
		if (currentState == eState.ACTIVE || currentState == eState.SPAWNING)
		{
			// Calculamos la fuerza aplicada.
			appliedForce = mainDirForce + sinForce;

			// Aplicamos la fuerza actual a las particulas.
			myRigidbody.AddForce(appliedForce);
		}
	}


	private void SetupMainForces()
	{
		// Configuramos la direccion principal, en funcion de la direccion del disparo.
		mainDirForce = Global.GetVectorForDirection(mainDirection) * FLASH_FX_TIME;

		// Configuramos la direccion del sin, en funcion de la direccion del disparo.
		switch (mainDirection)
		{
			case Global.eDirection.RIGHT:
			case Global.eDirection.LEFT:
				// eulerAngles.z lies in [0, 360). For 0 to 180 the side push starts upward.
				if (transform.rotation.eulerAngles.z >= 0f && transform.rotation.eulerAngles.z <= 180f)
				{
					// Movimiento para arriba y abajo.
					sinForce = Vector2.up * 0.15f;
				}
				else
				{
					// Movimiento para abajo y arriba.
					sinForce = -Vector2.up * 0.15f;
				}
				break;
			case Global.eDirection.UP:
			case Global.eDirection.DOWN:
				// For 90 to 270 the side push starts toward the left.
				if (transform.rotation.eulerAngles.z >= 90f && transform.rotation.eulerAngles.z <= 270f)
				{
					// Movimiento para arriba y abajo.
					sinForce = -Vector2.right * 0.15f;
				}
				else
				{
					// Movimiento para abajo y arriba.
					sinForce = Vector2.right * 0.15f;
				}
				break;
		}
	}


	private void ManageSinMovement()
	{
		// Calculamos el cambio de direccion del seno.
		sinTimer -= Time.deltaTime;
		if (sinTimer <= 0f)
		{
			// Reiniciamos el timer.
			sinTimer = 2f;

			// Cambiamos la direccion del seno.
			sinForce *= -1f;
		}
	}


	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		currentState = eState.DYING;
		currentStepTimer = 1f;
		blinkTimer = 0.1f;
	}


	private void StartDetonation()
	{
		currentState = eState.DEAD;

		// Desactivamos su RigidBody y su Collider.
		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		GetComponent<CircleCollider2D>().enabled = false;

		// Lanzamos el ataque.
		ExplosionCaster.CastExplosion_GreenStar(transform.position, 1.3f, currentStatus.shootDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.ENEMY_SHOT);
		
		// Emitimos el sonido de la muerte.
		SoundManager.instance.PlaySoundAtPosition(soundDeath, this.transform.position, mapZoneID, 0.5f, 1f);
	}


	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Si ya se ha iniciado el proceso de destruccion no hacemos caso a mas impactos.
		if (currentState == eState.DYING || currentState == eState.DEAD)
		{
			return;
		}

		// Miramos si hemos colisionado con el jugador.
		if (collision.collider.tag.StartsWith("Character") == true)
		{
			// Touching a character detonates at once and skips the blinking countdown.
			StartDetonation();
			return;
		}

		// Miramos si hemos colisionado con un QuestItem.
		if (collision.collider.tag == "QuestItem")
		{
			// A QuestItem only starts the countdown, so the explosion comes one second later.
			StartEnemyDeath(Global.ePlayerId.NONE);
			return;
		}
	}


	/// <summary>
	/// Triggers react only to characters, unlike collisions.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collider)
	{
		// Si ya se ha iniciado el proceso de destruccion no hacemos caso a mas impactos.
		if (currentState == eState.DYING || currentState == eState.DEAD)
		{
			return;
		}

		// Miramos si hemos colisionado con el jugador.
		if (collider.tag.StartsWith("Character") == true)
		{
			StartDetonation();
			return;
		}
	}
}
