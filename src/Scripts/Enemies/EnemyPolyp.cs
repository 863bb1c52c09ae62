using UnityEngine;

public class EnemyPolyp : Enemy
{
	public GameObject shotPrefab;
	public float shootRate;
	private float nextShotTimer;
	public Global.eDirection shotDirection;
	public float bubbleLifeTime;
	public float minStartVelocity;
	public float maxStartVelocity;
	private Transform leftHole;
	private Transform centerHole;
	private Transform rightHole;
	private int currentHoleIdx;
	
	private Vector3 shotPos = Vector3.zero;


	protected override void Start()
	{
		// Primero llamamos al metodo de la clase base.
		base.Start();

		leftHole = transform.Find("LeftHole");
		centerHole = transform.Find("CenterHole");
		rightHole = transform.Find("RightHole");
	}


	protected override void Update()
	{
		// Acciones cuando esta en pausa.
		if (isPaused)
		{
			return;
		}

		// Llamamos al metodo de la clase base para controlar efecto de parpadeo.
		base.Update();

		if (currentState != eState.DYING && currentState != eState.DEAD)
		{
			ManageShoot();
		}
	}


	private void ManageShoot()
	{
		// SHOOT
		nextShotTimer -= Time.deltaTime;
		if (nextShotTimer <= 0f)
		{
			// nextShotTimer starts at 0, so the first bubble leaves on the first update. After
			// that, one bubble leaves every shootRate seconds.
			nextShotTimer = shootRate;
			switch (currentHoleIdx)
			{
				case 0: shotPos = leftHole.position; break;
				case 1: shotPos = centerHole.position; break;
				case 2: shotPos = rightHole.position; break;
			}

			// The holes fire in turn: left, center, right, then left again.
			currentHoleIdx = (currentHoleIdx + 1) % 3;
			
			// Calculamos la fuerza inicial del disparo.
			Vector2 startVelocity = transform.up.normalized * Random.Range(minStartVelocity, maxStartVelocity);
			
			// Instanciamos la burbuja.
			GameObject newShotGO = (GameObject)Instantiate(shotPrefab, shotPos, transform.rotation);
			// The bubble is parented to the scene container, not the polyp, so destroying the
			// polyp leaves its bubbles alive.
			newShotGO.transform.parent = SceneContainer.instance.transform;
			EnemyPolypBubble newBubble = newShotGO.GetComponent<EnemyPolypBubble>();
			
			// Inicializamos la burbuja.
			newBubble.mainDirection = shotDirection;
			newBubble.startVelocity = startVelocity;
			newBubble.maxLifeTime = bubbleLifeTime;

			// Creamos un efecto de burbujas al disparar.
			FXManager.SpawnFX(FXManager.eFXType.BUBBLES_BURST_GREEN, shotPos);

			// Activamos un breve efecto de flasheo para indicar que ha disparado.
			StartFlashFX(0.2f);
		}
	}


	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		// The state is set to DEAD first so that Update stops shooting from here on.
		currentState = eState.DEAD;

		// Activamos los eventos asociados a la muerte del enemigo.
		SendDeathEvents();

		// Miramos si tiene que soltar algun item al morir.
		GenerateLoot();

		// Informamos a PlayersManager de los puntos obtenidos al matar a este enemigo.
		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);

		// Emitimos el sonido de la muerte.
		if (soundDeath != null)
		{
			SoundManager.instance.PlaySoundAtPosition(soundDeath, this.transform.position, mapZoneID, 1f, 1f);
		}

		if (myRenderer.isVisible)
		{
			// Lanzamos el efecto de explosion.
			Vector3 deathPos = this.transform.position;
			// The red burst sits 0.2 below the center. The two deathFX land at (-0.15, +0.2) and
			// (+0.2, +0.1) from the center.
			deathPos.y -= 0.2f;
			FXManager.SpawnFX(FXManager.eFXType.BUBBLES_BURST_RED, deathPos);
			deathPos.y += 0.4f;
			deathPos.x -= 0.15f;
			FXManager.SpawnFX(deathFX, deathPos);
			deathPos.y -= 0.1f;
			deathPos.x += 0.35f;
			FXManager.SpawnFX(deathFX, deathPos);
		}

		// Eliminamos el enemigo.
		Destroy(gameObject);
	}

}
