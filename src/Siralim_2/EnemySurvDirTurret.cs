/*
 * A stationary turret that sleeps until its AreaDetector reports a player. It then turns its
 * cannon toward character1 and fires bursts of shotsPerBurst shots, pausing burstPauseTime between
 * bursts. ManageActiveAI runs the cycle SLEEPING → STARTING → SHOOTING → PAUSE → SHOOTING, and
 * returns to SLEEPING if the player is gone when a start or pause ends. SetCurrentAction is where
 * each action's timer and counter are reset. A hit flash is applied to both the base and the
 * cannon renderers.
 */
using UnityEngine;

public class EnemySurvDirTurret : Enemy
{

	[System.Serializable]
	public class SurvDirTurretModifiers
	{
		public float fireRate;

		public int shotsPerBurst;

		public float burstPauseTime;

		public float shotSpeed;

		public float rotationSpeed;
	}

	public GameObject shotPrefab;

	public SurvDirTurretModifiers turretMods;

	private AreaDetector areaDetector;


	private Transform characterTrf;

	private Transform cannonTrf;

	private float cannonAngle;

	private Vector3 cannonEulerAngles;

	private Transform firePointTrf;


	private float nextShotTimer;

	private int burstShotsCount;

	private Renderer cannonRenderer;

	private Renderer shotFireRenderer;

	private float fireVisibleTimer;

	private float currentStepTimer;

	// Start is called before the first frame update
	protected override void Start()
	{
		areaDetector = this.GetComponent<AreaDetector>();
		// The cannon aims at character1's transform, cached here once.
		characterTrf = PlayersManager.instance.character1.transform;
		cannonTrf = this.transform.Find("Cannon");
		cannonAngle = cannonTrf.eulerAngles.z;
		cannonEulerAngles = Vector3.zero;
		firePointTrf = cannonTrf.Find("FirePoint");
		cannonRenderer = cannonTrf.GetComponent<Renderer>();
		shotFireRenderer = cannonTrf.Find("ShotFire").GetComponent<Renderer>();
		shotFireRenderer.enabled = false;
		SetCurrentAction(eAction.SLEEPING);
	}

	// Update is called once per frame
	protected override void Update()
	{
		if(isPaused)
		{
			return;
		}
		// No SPAWNING branch exists and base.Update is not called, so the turret acts on its own
		// states only.
		switch(currentState)
		{
			case eState.ACTIVE:
				ManageActiveAI();
			break;
			case eState.HIT:
				ManageActiveAI();
				if(!isFlashing)
				{
					currentState = eState.ACTIVE;
				}
			break;
		}
	}

	protected override void LateUpdate()
	{
		if(isPaused)
		{
			return;
		}
		if(isFlashing)
		{
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			cannonRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			flashTimer -= Time.deltaTime;
			if(flashTimer <= 0f)
			{
				isFlashing = false;
			}
		}
	}



	private void ManageActiveAI()
	{
		if(currentStepTimer > 0f)
		{
			currentStepTimer -= Time.deltaTime;
		}

		bool playerInArea = areaDetector.IsPlayerInArea();
		
		if(playerInArea)
		{
			// The cannon turns only while the player is in the area; otherwise it holds its angle,
			// even mid-burst.
			ManageCannonRotation();
		}

		if(fireVisibleTimer > 0f)
		{
			// The muzzle flash stays visible for 0.1 s after each shot.
			fireVisibleTimer -= Time.deltaTime;
			if(fireVisibleTimer <= 0f)
			{
				shotFireRenderer.enabled = false;
			}
		}

		switch(currentAction)
		{
			case eAction.SLEEPING:
				if(playerInArea)
				{
					SetCurrentAction(eAction.STARTING);
				}
			break;

			case eAction.STARTING:
			case eAction.PAUSE:
				if(currentStepTimer <= 0f)
				{
					if(playerInArea)
					{
						SetCurrentAction(eAction.SHOOTING);
					}
					else
					{
						SetCurrentAction(eAction.SLEEPING);
					}
				}
			break;

			case eAction.SHOOTING:
				// The pause starts once ManageShooting reports the last shot of the burst. A
				// player leaving mid-burst does not cut the burst short.
				if(ManageShooting())
				{
					SetCurrentAction(eAction.PAUSE);
				}
			break;
		}
	}

	private void ManageCannonRotation()
	{
		float targetAngle = Global.Angle360((Vector2) (characterTrf.position - this.transform.position));
		// DeltaAngle gives the signed shortest turn in -180 to 180, so the cannon never turns the
		// long way round. From 350 to 10 it turns +20.
		float deltaAngle = Mathf.DeltaAngle(cannonAngle, targetAngle);

		// Each frame closes rotationSpeed·deltaTime of the remaining gap, so the turn slows as it
		// nears the target. For example, rotationSpeed 5 at 60 fps closes about 8% per frame.
		cannonAngle += deltaAngle * turretMods.rotationSpeed * Time.deltaTime;

		cannonEulerAngles.z = cannonAngle;
		cannonTrf.eulerAngles = cannonEulerAngles;
	}

	private bool ManageShooting()
	{
		nextShotTimer -= Time.deltaTime;
		if(nextShotTimer <= 0f)
		{
			// SHOOTING sets nextShotTimer to 0, so the first shot fires on the first frame and the
			// rest follow every fireRate.
			nextShotTimer = turretMods.fireRate;
			Shoot();
			burstShotsCount++;
			if(burstShotsCount >= turretMods.shotsPerBurst)
			{
				return true;
			}
		}
		return false;
	}

	private void Shoot()
	{

		GameObject shotGO = GameObject.Instantiate(shotPrefab, firePointTrf.position, Quaternion.identity, SceneContainer.instance.transform) as GameObject;
		BaseShot shot = shotGO.GetComponent<BaseShot>();
		shot.damage = currentStatus.shootDamage;
		shot.range = 10f;
		shot.playerId = Global.ePlayerId.ENEMY;
		// The shot flies along the fire point's local x axis, which turns with the cannon.
		shot.velocity = (Vector2) (firePointTrf.right * turretMods.shotSpeed);

		if(this.mapZoneID == GameState.instance.tilemapManager.currentZoneInfo.index)
		{
			myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
		}

		fireVisibleTimer = 0.1f;
		shotFireRenderer.enabled = true;
	}

	private void SetCurrentAction(eAction action)
	{
		currentAction = action;
		switch(action)
		{
			case eAction.STARTING:
				// STARTING and PAUSE both wait burstPauseTime; STARTING also plays the wake-up
				// sound.
				currentStepTimer = turretMods.burstPauseTime;
				myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
			break;

			case eAction.PAUSE:
				currentStepTimer = turretMods.burstPauseTime;
			break;

			case eAction.SHOOTING:
				// The shot counter is cleared on each entry to SHOOTING, so every burst counts
				// from zero.
				nextShotTimer = 0f;
				burstShotsCount = 0;
			break;
		}
	}

}
