using UnityEngine;

/// <summary>
/// The enemy slides along rail tiles 0.4 units wide. The cannon turns with the rail and fires along
/// lookDirection.
/// </summary>
public class EnemyRailGun : Enemy
{
	public Global.eDirection moveDirection;
	public Global.eDirection lookDirection;
	private Global.eDirection lastLookDirection;
	public float speed;
	public float shootRate; 
	public float shotSpeed;
	public bool isShielded;
	public GameObject shotPrefab;
	private Vector3 nextMoveTargetPoint;
	public Transform cannonTrf;
	private Quaternion rotationQuat;
	public Transform firePoint;
	private float nextShotTimer;
	public Renderer cannonRenderer;
	public Collider2D gunCollider;
	/// <summary>
	/// Both counters are static and shared by every rail gun instance.
	/// </summary>
	private static float shotSoundTimer;	// This way sounds from multiple enemies can be combined.
	private static int shotSoundsCount;


	protected override void Start()
	{
		//First we call the base class method.
		base.Start();

		// Desactivamos el mecanismo de disparo mientras estamos protegidos por el escudo.
		if (isShielded == true)
		{
			// While shielded, the gun collider stays off and the gun cannot be hit.
			gunCollider.enabled = false;
		}

		// Iniciamos el contador de disparo.
		nextShotTimer = shootRate;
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
			case eState.ACTIVE:
				// AI
				ManageAI();

				// Graphics
				SetCurrentAnimation();

				// SHOOT
				ManageShot();
				break;
			// While flashing, the enemy keeps moving and firing.
			case eState.HIT:
				// AI
				ManageAI();

				// Graphics
				SetCurrentAnimation();

				// SHOOT
				ManageShot();

				// Check flash FX.
				if (isFlashing == false)
				{
					currentState = eState.ACTIVE;
				}
				break;
			// Snapping to the tile and setting the target to the current position makes the first
			// move start from the tile under the enemy. It turns ACTIVE in the same frame.
			case eState.SPAWNING:
				CenterAtCurrentTile();
				nextMoveTargetPoint = transform.position;
				SetupNextMovement();
				currentState = eState.ACTIVE;
				break;
		}
	}


	protected override void LateUpdate()
	{
		// Accions cuando esta en pausa.
		if (isPaused)
		{
			return;
		}

		// Gestionamos el efecto blanco de recibir impacto.
		if (isFlashing == true)
		{
			// The flash fades linearly to zero over FLASH_FX_TIME. Body and cannon share the same
			// value so that both flash together.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			cannonRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			flashTimer -= Time.deltaTime;
			if (flashTimer <= 0f)
			{
				isFlashing = false;
			}
		}
	}


	private void ManageAI()
	{
		// Movemos el enemigo en la direccion correcta.
		transform.position = Vector3.MoveTowards(transform.position, nextMoveTargetPoint, speed * Time.deltaTime);

		// Ya hemos llegado al siguiente punto?
		if (transform.position == nextMoveTargetPoint)
		{
			// Centramos en el tile en el que estamos.
			CenterAtCurrentTile();

			// Calculamos el siguiente target.
			SetupNextMovement();
		}
	}


	private void ManageShot()
	{
		// SHOOT
		nextShotTimer -= Time.deltaTime;
		if (nextShotTimer <= 0f)
		{
			// Reiniciamos el timer.
			nextShotTimer = shootRate;

			// Instanciamos el disparo del enemigo.
			GameObject newShotGO = (GameObject)Instantiate(shotPrefab, firePoint.position, Quaternion.identity, SceneContainer.instance.transform);

			// Movemos la bala en la direccion correcta.
			BaseShot currentShot = newShotGO.GetComponent<BaseShot>();

			// Asignamos el danyo.
			currentShot.damage = currentStatus.shootDamage;

			// Asignamos su rango.
			currentShot.range = 10f;

			// Asignamos como disparo de Enemigo.
			currentShot.playerId = Global.ePlayerId.ENEMY;

			Vector2 moveDirection = Vector2.zero;
			switch (lookDirection)
			{
				case Global.eDirection.UP:
					moveDirection.y = shotSpeed;
					break;
				case Global.eDirection.DOWN:
					moveDirection.y = -shotSpeed;
					break;
				case Global.eDirection.LEFT:
					moveDirection.x = -shotSpeed;
					break;
				case Global.eDirection.RIGHT:
					moveDirection.x = shotSpeed;
					break;
			}

			// The velocity is along one axis with magnitude shotSpeed. A lookDirection outside the
			// four cases leaves it at zero.
			currentShot.velocity = moveDirection;

			// Emitmos el sonido del disparo?
			if (mapZoneID == GameState.instance.tilemapManager.currentZoneInfo.index)
			{
				// Compartimos el sonido con todas las instancias que puedan existir de este enemigo.
				if (shotSoundTimer < Time.time)
				{
					shotSoundTimer = Time.time + 0.06f;
					shotSoundsCount = 0;
				}

				if (shotSoundsCount < 2)
				{
					myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume * 0.35f);
					shotSoundsCount++;
				}
			}
		}
	}


	private void SetCurrentAnimation()
	{
		// The transform is only rewritten when lookDirection has changed since the last call.
		if (lastLookDirection == lookDirection)
		{
			return;
		}

		lastLookDirection = lookDirection;
		switch (lookDirection)
		{
			case Global.eDirection.RIGHT:
				// The angles run counter-clockwise about Z, with RIGHT at 0 degrees.
				rotationQuat = Quaternion.AngleAxis(0, Vector3.forward);
				break;
			case Global.eDirection.UP:
				rotationQuat = Quaternion.AngleAxis(90, Vector3.forward);
				break;
			case Global.eDirection.LEFT:
				rotationQuat = Quaternion.AngleAxis(180, Vector3.forward);
				break;
			case Global.eDirection.DOWN:
				rotationQuat = Quaternion.AngleAxis(270, Vector3.forward);
				break;
		}

		// Cambiamos la rotacion del cannon.
		cannonTrf.rotation = rotationQuat;
	}


	private void CenterAtCurrentTile()
	{
		TileMapManager tileMapManager = GameState.instance.tilemapManager;
		TileMapManager.tileCoord tileCoord = tileMapManager.GetTileCoordAtPosition(transform.position);
		Vector3 newPos = transform.position;
		// Tiles are 0.4 units from the tile map origin. Tile (3, 2) maps to origin + (1.2, 0.8).
		newPos.x = (tileMapManager.transform.position.x + tileCoord.x * 0.4f);
		newPos.y = (tileMapManager.transform.position.y + tileCoord.y * 0.4f);
		transform.position = newPos;
	}


	private void SetupNextMovement()
	{
		// Obtenemos el Tile en el que estamos ahora.
		TileMapManager.eRailTile currentTileType = GameState.instance.tilemapManager.GetRailTileAtPosition(transform.position);

		// Miramos hacia que direccion debemos cambiar.
		Global.eDirection newDirection = Global.eDirection.NONE;

		// A corner tile turns the enemy and an end tile reverses it. The other listed tiles keep
		// its heading. Any other tile logs an error and leaves newDirection as NONE.
		if (moveDirection == Global.eDirection.UP)
		{
			switch (currentTileType)
			{
				case TileMapManager.eRailTile.CORNER_UP_LEFT:  //Sale por la izquierda
					newDirection = Global.eDirection.RIGHT;
					break;
				case TileMapManager.eRailTile.CORNER_UP_RIGHT: //Sale por la derecha
					newDirection = Global.eDirection.LEFT;
					break;
				case TileMapManager.eRailTile.END_UP:		//Ya no puede girar mas, se queda al alcanzar su destino desde abajo
					newDirection = Global.eDirection.DOWN;
					break;
				case TileMapManager.eRailTile.VERTICAL:				//En la via recta sigue hacia delante.
				case TileMapManager.eRailTile.CORNER_DOWN_LEFT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.CORNER_DOWN_RIGHT:	//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.END_DOWN:				//No circulable en andaderas inferiores.
					newDirection = Global.eDirection.UP;
					break;
				default:
					Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***");
					break;
			}
		}
		else if (moveDirection == Global.eDirection.DOWN)
		{
			switch (currentTileType)
			{
				case TileMapManager.eRailTile.CORNER_DOWN_LEFT:  //Sale por la izquierda
					newDirection = Global.eDirection.RIGHT;
					break;
				case TileMapManager.eRailTile.CORNER_DOWN_RIGHT: //Sale por la derecha
					newDirection = Global.eDirection.LEFT;
					break;
				case TileMapManager.eRailTile.END_DOWN: 	//Ya no puede girar mas, se queda al alcanzar su destino desde arriba
					newDirection = Global.eDirection.UP;
					break;
				case TileMapManager.eRailTile.VERTICAL:				//En la via recta sigue hacia delante.
				case TileMapManager.eRailTile.CORNER_UP_LEFT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.CORNER_UP_RIGHT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.END_UP:				//No circulable en andaderas inferiores.
					newDirection = Global.eDirection.DOWN;
					break;
				default:
					Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***");
					break;
			}
		}
		else if (moveDirection == Global.eDirection.LEFT)
		{
			switch (currentTileType)
			{
				case TileMapManager.eRailTile.CORNER_UP_LEFT:  //Sale por arriba
					newDirection = Global.eDirection.DOWN;
					break;
				case TileMapManager.eRailTile.CORNER_DOWN_LEFT: //Sale por abajo
					newDirection = Global.eDirection.UP;
					break;
				case TileMapManager.eRailTile.END_LEFT: 	//Ya no puede girar mas, se queda al alcanzar su destino desde la derecha
					newDirection = Global.eDirection.RIGHT;
					break;
				case TileMapManager.eRailTile.HORIZONTAL:			//En la via recta sigue hacia delante.
				case TileMapManager.eRailTile.CORNER_UP_RIGHT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.CORNER_DOWN_RIGHT:	//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.END_RIGHT:			//No circulable en andaderas inferiores.
					newDirection = Global.eDirection.LEFT;
					break;
				default:
					Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***");
					break;
			}
		}
		else if (moveDirection == Global.eDirection.RIGHT)
		{
			switch (currentTileType)
			{
				case TileMapManager.eRailTile.CORNER_UP_RIGHT:  //Sale por arriba
					newDirection = Global.eDirection.DOWN;
					break;
				case TileMapManager.eRailTile.CORNER_DOWN_RIGHT: //Sale por abajo
					newDirection = Global.eDirection.UP;
					break;
				case TileMapManager.eRailTile.END_RIGHT: 	//Ya no puede girar mas, se queda al alcanzar su destino desde la izquierda
					newDirection = Global.eDirection.LEFT;
					break;
				case TileMapManager.eRailTile.HORIZONTAL:			//En la via recta sigue hacia delante.
				case TileMapManager.eRailTile.CORNER_UP_LEFT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.CORNER_DOWN_LEFT:		//No circulable en tiles inferiores.
				case TileMapManager.eRailTile.END_LEFT:				//No circulable en andaderas inferiores.
					newDirection = Global.eDirection.RIGHT;
					break;
				default:
					Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***");
					break;
			}
		}

		// Comprobamos si tenemos que rotar la direccion del cannon.
		if (newDirection != Global.eDirection.NONE)
		{
			// The cannon is rotated before moveDirection is overwritten, because the rotation
			// needs the previous heading.
			CalculateCannonRotationDirection(moveDirection, newDirection);
			moveDirection = newDirection;

			// Calculamos la coordenada de llegada.
			CalculateNextTargetPoint(newDirection);
		}
	}


	private void CalculateNextTargetPoint(Global.eDirection direction)
	{
		// Obtenemos el TileMapManager.
		TileMapManager tileMapManager = GameState.instance.tilemapManager;

		// Tile que vamos encontrando en la busqueda.
		TileMapManager.eRailTile newTile;

		// Esta variable es una punta de flecha que guia la busqueda de coordenadas.
		Vector3 testCoordFront = transform.position;

		// Flag para salir del bucle cuando acabe de buscar la coordenada.
		bool targetCoordFound = false;

		// Seleccionamos la direccion de calculo para buscar la coordenada de llegada.
		if (direction == Global.eDirection.UP)
		{
			// The loop stops only on a stop tile or on the error case. Straight track keeps it
			// going. On error, nextMoveTargetPoint is left unchanged.
			while (targetCoordFound == false)
			{
				// The probe starts on the current tile, so the first tile checked is the
				// neighbour. Three VERTICAL tiles and then END_UP give a target 1.6 above.
				testCoordFront.y += 0.4f; // Avanzamos una posicion en la direccion indicada.
				newTile = tileMapManager.GetRailTileAtPosition(testCoordFront);
				switch (newTile)
				{
					case TileMapManager.eRailTile.CORNER_UP_LEFT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.CORNER_UP_RIGHT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.END_UP:			// Si encuentra final de via indica esta coordenada como objetivo de llegada.
						nextMoveTargetPoint = testCoordFront;  //.. esta es la proxima coordenada a alcanzar.
						targetCoordFound = true;
						break;
					case TileMapManager.eRailTile.VERTICAL:
						// Seguimos buscando...
						break;
					default:
						Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***"); //El camino no tiene sentido. NUNCA DEBERIA LLEGAR AQUI.
						targetCoordFound = true;
						break;
				}
			}
		}
		else if (direction == Global.eDirection.DOWN)
		{
			while (targetCoordFound == false)
			{
				testCoordFront.y -= 0.4f; // Avanzamos una posicion en la direccion indicada.
				newTile = tileMapManager.GetRailTileAtPosition(testCoordFront);
				switch (newTile)
				{
					case TileMapManager.eRailTile.CORNER_DOWN_LEFT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.CORNER_DOWN_RIGHT:// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.END_DOWN:			// Si encuentra final de via indica esta coordenada como objetivo de llegada.
						nextMoveTargetPoint = testCoordFront;  //.. esta es la proxima coordenada a alcanzar.
						targetCoordFound = true;
						break;
					case TileMapManager.eRailTile.VERTICAL:
						// Seguimos buscando...
						break;
					default:
						Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***"); //El camino no tiene sentido. NUNCA DEBERIA LLEGAR AQUI.
						targetCoordFound = true;
						break;
				}
			}
		}
		else if (direction == Global.eDirection.LEFT) 
		{
			while (targetCoordFound == false) 
			{
				testCoordFront.x -= 0.4f; // Avanzamos una posicion en la direccion indicada.
				newTile = tileMapManager.GetRailTileAtPosition(testCoordFront);
				switch (newTile)
				{
					case TileMapManager.eRailTile.CORNER_UP_LEFT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.CORNER_DOWN_LEFT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.END_LEFT:			// Si encuentra final de via indica esta coordenada como objetivo de llegada.
						nextMoveTargetPoint = testCoordFront;  //.. esta es la proxima coordenada a alcanzar.
						targetCoordFound = true;
						break;
					case TileMapManager.eRailTile.HORIZONTAL:
						// Seguimos buscando...
						break;
					default:
						Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***"); //El camino no tiene sentido. NUNCA DEBERIA LLEGAR AQUI.
						targetCoordFound = true;
						break;
				}
			}
		}
		else if (direction == Global.eDirection.RIGHT)
		{
			while (targetCoordFound == false) 
			{
				testCoordFront.x += 0.4f; // Avanzamos una posicion en la direccion indicada.
				newTile = tileMapManager.GetRailTileAtPosition(testCoordFront);
				switch (newTile) 
				{
					case TileMapManager.eRailTile.CORNER_UP_RIGHT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.CORNER_DOWN_RIGHT:	// Si encuentra una punta de via que gire indica esta coordenada como objetivo de llegada.
					case TileMapManager.eRailTile.END_RIGHT:			// Si encuentra final de via indica esta coordenada como objetivo de llegada.
						nextMoveTargetPoint = testCoordFront;  //.. esta es la proxima coordenada a alcanzar.
						targetCoordFound = true;
						break;
					case TileMapManager.eRailTile.HORIZONTAL:
						// Seguimos buscando...
						break;
					default:
						Debug.LogError("*** ENEMIGO RAILGUN: ERROR EN CAMINO! ***"); //El camino no tiene sentido. NUNCA DEBERIA LLEGAR AQUI.
						targetCoordFound = true;
						break;
				}
			}
		}
	}


	/// <summary>
	/// Relative to the heading, RIGHT means a clockwise turn and LEFT a counter-clockwise one. For
	/// example, heading DOWN and turning to RIGHT is counter-clockwise. A reversal gives NONE, and
	/// the cannon keeps its direction.
	/// </summary>
	private void CalculateCannonRotationDirection(Global.eDirection prevDir, Global.eDirection newDir)
	{
		Global.eDirection rotationDirection = Global.eDirection.NONE;

		// Le decimos en que direccion de giro se tiene que mover la posicion de los cañones.
		if (prevDir == Global.eDirection.UP)
		{
			switch (newDir)
			{
				case Global.eDirection.RIGHT:
					rotationDirection = Global.eDirection.RIGHT;
					break;
				case Global.eDirection.LEFT:
					rotationDirection = Global.eDirection.LEFT;
					break;
			}
		}
		else if (prevDir == Global.eDirection.DOWN)
		{
			switch (newDir)
			{
				case Global.eDirection.RIGHT:
					rotationDirection = Global.eDirection.LEFT;
					break;
				case Global.eDirection.LEFT:
					rotationDirection = Global.eDirection.RIGHT;
					break;
			}
		}
		else if (prevDir == Global.eDirection.LEFT)
		{
			switch (newDir)
			{
				case Global.eDirection.UP:
					rotationDirection = Global.eDirection.RIGHT;
					break;
				case Global.eDirection.DOWN:
					rotationDirection = Global.eDirection.LEFT;
					break;
			}
		}
		else if (prevDir == Global.eDirection.RIGHT)
		{
			switch (newDir)
			{
				case Global.eDirection.UP:
					rotationDirection = Global.eDirection.LEFT;
					break;
				case Global.eDirection.DOWN:
					rotationDirection = Global.eDirection.RIGHT;
					break;
			}
		}

		RotateCannon(rotationDirection);
	}


	/// <summary>
	/// The cannon turns the same way as the rail, so it keeps its angle to the heading. For
	/// example, heading UP with the cannon LEFT, a clockwise turn points the cannon UP.
	/// </summary>
	private void RotateCannon(Global.eDirection rotationDir)
	{
		if (lookDirection == Global.eDirection.UP)
		{
			switch (rotationDir)
			{
				case Global.eDirection.RIGHT:
					lookDirection = Global.eDirection.RIGHT;
					break;
				case Global.eDirection.LEFT:
					lookDirection = Global.eDirection.LEFT;
					break;
			}
		}
		else if (lookDirection == Global.eDirection.DOWN)
		{
			switch (rotationDir) 
			{
				case Global.eDirection.RIGHT:
					lookDirection = Global.eDirection.LEFT;
					break;
				case Global.eDirection.LEFT:
					lookDirection = Global.eDirection.RIGHT;
					break;
			}
		}
		else if (lookDirection == Global.eDirection.LEFT)
		{
			switch (rotationDir) 
			{
				case Global.eDirection.RIGHT:
					lookDirection = Global.eDirection.UP;
					break;
				case Global.eDirection.LEFT:
					lookDirection = Global.eDirection.DOWN;
					break;
			}
		}
		else if (lookDirection == Global.eDirection.RIGHT)
		{
			switch (rotationDir) 
			{
				case Global.eDirection.RIGHT:
					lookDirection = Global.eDirection.DOWN;
					break;
				case Global.eDirection.LEFT:
					lookDirection = Global.eDirection.UP;
					break;
			}
		}
	}
	
	
	// Se lanza cuando el Shield que protege el Gun finaliza.
	private void NotifyShieldDestroyed()
	{
		// Activamos el mecanismo de disparo.
		gunCollider.enabled = true;
	}
}
