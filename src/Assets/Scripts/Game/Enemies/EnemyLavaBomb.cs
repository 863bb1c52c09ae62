using UnityEngine;

/// <summary>
/// EnemyLavaBomb class: bola de lava que sale disparada de la lava con startForce, cae y se destruye al volver
/// a la lava, al chocar con el suelo o con el jugador (al que hace contactDamage), o al acabar su maxLifeTime.
/// </summary>
public class EnemyLavaBomb : Enemy
{
	[HideInInspector]
	public Vector2 startForce;

	private bool hasLeftFluid;

	//------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		if(currentState == eState.NONE || currentState == eState.SPAWNING)
		{
			currentState = eState.ACTIVE;
		}

		lifeTime = 0.0f;
		hasLeftFluid = (myFluidChecker == null);
		myRigidbody.AddForce(startForce, ForceMode2D.Impulse);
	}

	//-----------------------
	protected override void Update()
	{
		if(isPaused) return;
		base.Update();

		switch(currentState)
		{
			case eState.ACTIVE:
				ManageFlight();
				break;
			case eState.HIT:
				ManageFlight();
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
				break;
		}
	}

	//------------------------
	void ManageFlight()
	{
		// Vuelta a la lava cayendo
		if(myFluidChecker != null && myFluidChecker.fluidProperties != null)
		{
			if(myFluidChecker.fluidType == TileMapManager.eFluidType.NONE)
			{
				hasLeftFluid = true;
			}
			else if(hasLeftFluid && myRigidbody.velocity.y <= 0.0f)
			{
				FXManager.SpawnFX(FXManager.eFXType.SPLASH_LAVA, transform.position);
				ExplodeBomb();
				return;
			}
		}

		if(maxLifeTime > 0.0f)
		{
			lifeTime += Time.deltaTime;
			if(lifeTime >= maxLifeTime)
			{
				ExplodeBomb();
			}
		}
	}

	//------------------------
	void ExplodeBomb()
	{
		currentState = eState.DEAD;
		if(soundDeath) SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID);
		AutodestroyEnemy();
	}

	//------------------------
	void ManageContact(Collider2D other)
	{
		if(isPaused || (currentState != eState.ACTIVE && currentState != eState.HIT)) return;

		if(other.tag.StartsWith("Character"))
		{
			if(currentStatus.contactDamage > 0.0f)
			{
				HitInterface hit = other.GetComponentInParent<HitInterface>();
				if(hit)
				{
					hit.SendDamage(currentStatus.contactDamage, Global.eDamageType.GENERIC, null, Global.ePlayerId.NONE);
				}
			}
			ExplodeBomb();
		}
		else if(!other.isTrigger && hasLeftFluid)
		{
			// Choque con el suelo
			ExplodeBomb();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		ManageContact(collision.collider);
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		ManageContact(collider);
	}
}
