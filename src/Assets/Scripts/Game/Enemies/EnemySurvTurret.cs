/*
 * Drives a fixed turret that watches along a laser line and fires bursts at characters it sees.
 * Each frame Update runs ManageActiveAI, which raycasts the laser through CheckLaserTouch and
 * steps through sleeping, opening, shooting, pausing and closing. SetCurrentAction resets the
 * timers that each step reads. Update also pulses the alpha of the laser sprites and hides the
 * muzzle flash when its timer runs out, while LateUpdate fades the hit flash on the body and head
 * together.
 */
using UnityEngine;
using Rewired;

public class EnemySurvTurret : Enemy {
	
	[System.Serializable]
	public class SurvTurretModifiers {
		public float detectDistance;
		public float fireRate;
		public float shotRange;
		public int shotsInBurst;
		public float burstPauseTime;
	}

	//--------------------------------------------------------------------------
	public GameObject shotPrefab;
	public SurvTurretModifiers turretMods;

	Transform laserTrf;
	int raycastLayerMask;
	Vector2 baseRaycastDir;

	int shotsCount;
	float shotTimer;
	Transform firePoint;

	Vector3 headOpenLocalPos = new Vector3(0, 0.26f, 0.001f);
	Vector3 headClosedLocalPos = new Vector3(0, 0.13f, 0.001f);
	tk2dSprite laserPointSpr;
	tk2dSprite laserBeamSpr;
	Color laserColor;
	Global.eDirection laserFadeDirection;
	Transform laserTouchTrf;
	Renderer shotFireRenderer;
	float shotFireTimer;

	Transform headTrf;
	Renderer headRenderer;
	float headTimer;

	public AudioClip soundMotor;

	float currentStepTimer;
	//--------------------------------------------------------------------------
	protected override void Start() {
		base.Start();

		laserTrf = transform.Find("Laser_beam");
		Vector3 laserScale = Vector3.one;
		laserScale.x = turretMods.detectDistance;
		laserTrf.localScale = laserScale;
		// Bit mask of the four layers the laser and shots can hit; colliders on any other layer
		// are passed through.
		raycastLayerMask = (1 << LayerMask.NameToLayer("CharacterBody")) + (1 << LayerMask.NameToLayer("Ground")) + (1 << LayerMask.NameToLayer("MapObjects")) + (1 << LayerMask.NameToLayer("QuestItems"));

		// Aim is fixed here from the sign of the x scale, so a turret mirrored with a negative x
		// scale looks left. Flipping it after Start does not change the aim.
		baseRaycastDir = (transform.localScale.x > 0) ? transform.right : -transform.right;

		laserPointSpr = transform.Find("Laser_point").GetComponent<tk2dSprite>();
		laserBeamSpr = laserTrf.GetComponent<tk2dSprite>();
		laserTouchTrf = transform.Find("Laser_touch");
		laserColor = Color.white;
		laserFadeDirection = Global.eDirection.DOWN;

		headTrf = transform.Find("Head");
		headRenderer = headTrf.GetComponent<Renderer>();
		firePoint = headTrf.Find("FirePoint");
		shotFireRenderer = headTrf.Find("ShotFire").GetComponent<Renderer>();
		shotFireRenderer.enabled = false;
		shotFireTimer = 0;

		SetCurrentAction(eAction.SLEEPING);
	}

	//--------------------------------------------------------------------------
	protected override void Update() {
		if(isPaused) {
			return;
		}

		base.Update();

		switch(currentState) {
			case eState.ACTIVE:
				ManageActiveAI();
				break;
			// A hit turret keeps fighting while it flashes, and it returns to ACTIVE once
			// LateUpdate clears isFlashing.
			case eState.HIT:
				ManageActiveAI();
				if(!isFlashing) {	// end flash 
					currentState = eState.ACTIVE;
				}
				break;
			case eState.DEAD:

				break;
		}

		// laser
		switch(laserFadeDirection) {
			case Global.eDirection.UP:
				laserColor.a += Time.deltaTime;
				if(laserColor.a >= 0.8f){
					laserColor.a = 0.8f;
					laserFadeDirection = Global.eDirection.DOWN;
				}
				break;
			case Global.eDirection.DOWN:
				laserColor.a -= Time.deltaTime;
				if(laserColor.a <= FLASH_FX_TIME){
					laserColor.a = FLASH_FX_TIME;
					laserFadeDirection = Global.eDirection.UP;
				}
				break;
		}
		laserPointSpr.color = laserColor;
		laserBeamSpr.color = laserColor;

		// shot fire
		if(shotFireTimer > 0) {
			shotFireTimer -= Time.deltaTime;
		} else {
			shotFireRenderer.enabled = false;
		}
	}

	//----------------------------------------------
	protected override void LateUpdate() {
		if(isPaused) {
			return;
		}

		if(isFlashing) {
			// Both renderers get the same flash amount, scaled linearly by the time left: with
			// half of FLASH_FX_TIME remaining, the shader gets half of flashAmount.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) *flashAmount);
			headRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME) * flashAmount);
			flashTimer -= Time.deltaTime;
			if(flashTimer <= 0){
				isFlashing = false;
			}
		}
	}

	//--------------------------------------------------------------------------
	void ManageActiveAI() {
		// Shared countdown for the opening, pause and closing steps. SetCurrentAction loads it
		// when each step begins.
		if(currentStepTimer > 0) {
			currentStepTimer -= Time.deltaTime;
		}

		// The raycast runs on every active frame, whatever the action, so the beam sprite keeps
		// tracking obstacles.
		bool character_touch = CheckLaserTouch();

		switch(currentAction) {
			case eAction.SLEEPING:
				if(character_touch) {
					SetCurrentAction(eAction.OPENING);
				}
				break;
			case eAction.OPENING:
				if(ManageOpeningAction()) {
					SetCurrentAction(eAction.SHOOTING);
				}
				break;
			case eAction.SHOOTING:
				if(ManageShotBurst()) {
					SetCurrentAction(eAction.PAUSE);
				}
				break;
			// After the pause, a character still touching the beam triggers another burst without
			// reopening the head; otherwise the head closes.
			case eAction.PAUSE:
				if(currentStepTimer <= 0) {
					if(character_touch) {
						SetCurrentAction(eAction.SHOOTING);
					} else {
						SetCurrentAction(eAction.CLOSING);
					}
				}
				break;
			case eAction.CLOSING:
				if(ManageClosingAction()) {
					SetCurrentAction(eAction.SLEEPING);
				}
				break;
		}
	}

	bool CheckLaserTouch() {
		Vector3 laserScale = Vector3.one;
		Vector3 point;

		// Ground, map objects and quest items also stop the ray, so a character behind them is not
		// detected.
		RaycastHit2D hit = Physics2D.Raycast(laserTrf.position, baseRaycastDir, turretMods.detectDistance, raycastLayerMask);
		if(hit.collider) {
			
			// The beam's x scale serves as its length, so it is cut to the hit distance. The touch
			// sprite sits at the contact point, nudged 0.01 toward the camera.
			laserScale.x = hit.distance;
			laserTrf.localScale = laserScale;

			point = hit.point;
			point.z -= 0.01f;
			laserTouchTrf.position = point;

			// Only colliders whose tag starts with Character count as a detection; anything else
			// just blocks the beam.
			return(hit.collider.tag.StartsWith("Character"));
		} 

		laserScale.x = turretMods.detectDistance;
		laserTrf.localScale = laserScale;

		point = laserTrf.position+(Vector3)(baseRaycastDir*turretMods.detectDistance);
		point.z -= 0.01f;
		laserTouchTrf.position = point;

		return(false);
	}

	bool ManageOpeningAction() {
		// headTimer rises at 2 per second, so the head slides fully open in 0.5 s while the step
		// lasts the 1 s set in SetCurrentAction.
		headTimer += Time.deltaTime * 2;
		if(headTimer> 1.0f){
			headTimer = 1.0f;
		}
		headTrf.localPosition = Vector3.Lerp(headClosedLocalPos, headOpenLocalPos, headTimer);

		return(currentStepTimer <= 0);
	}

	bool ManageClosingAction() {
		// Same slide in reverse: the head is fully closed after 0.5 s of the 0.75 s closing step.
		headTimer += Time.deltaTime * 2;
		if(headTimer> 1.0f){
			headTimer = 1.0f;
		}
		headTrf.localPosition = Vector3.Lerp(headOpenLocalPos, headClosedLocalPos, headTimer);

		return(currentStepTimer <= 0);
	}

	bool ManageShotBurst() {
		shotTimer -= Time.deltaTime;
		// shotTimer is 0 on entering SHOOTING, so the first shot fires at once. With fireRate 0.2
		// and shotsInBurst 3, shots come at about 0, 0.2 and 0.4 s, and then the burst ends.
		if(shotTimer <= 0) {
			shotTimer = turretMods.fireRate;
			Shoot();
			shotsCount++;
		}
		return(shotsCount >= turretMods.shotsInBurst);
	}

	void Shoot() {
		// Each shot is spread by a random angle of up to 3 degrees either side of the laser
		// direction.
		Vector2 point = Quaternion.AngleAxis(Random.Range(-3f, 3f), Vector3.forward)*baseRaycastDir;
		RaycastHit2D hit = Physics2D.Raycast(firePoint.position, point, turretMods.detectDistance, raycastLayerMask);

		InstantShot instantShot = (Instantiate(shotPrefab, firePoint.position, transform.rotation, SceneContainer.instance.transform) as GameObject).GetComponent<InstantShot>();
		instantShot.damage = currentStatus.shootDamage;
		instantShot.playerId = Global.ePlayerId.ENEMY;
		if(hit.collider) {
			instantShot.finalPosition = hit.point;
		} else {
			// When nothing is hit, the shot ends shotRange along its direction from the fire
			// point.
			instantShot.finalPosition = (Vector2)firePoint.position + (point.normalized * turretMods.shotRange);
		}

		shotFireRenderer.enabled = true;
		// The muzzle flash stays visible for 0.1 s, and Update hides it when the timer runs out.
		shotFireTimer = 0.10f;
		
		myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
	}

	void SetCurrentAction(eAction action) {
		currentAction = action;
		switch(currentAction) {
			case eAction.SLEEPING:
				// Sleeping snaps the head closed, even if the closing step ended before the slide
				// finished.
				headTrf.localPosition = headClosedLocalPos;
				break;
			case eAction.OPENING:
				headTimer = 0;
				currentStepTimer = 1;
				myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
				myAudioSource.PlayOneShot(soundMotor, 0.65f*SoundManager.instance.fxMasterVolume);
				break;
			case eAction.SHOOTING:
				shotsCount = 0;
				// Resetting these starts each burst fresh, with an immediate first shot.
				shotTimer = 0;
				headTrf.localPosition = headOpenLocalPos;
				break;
			case eAction.PAUSE:
				currentStepTimer = turretMods.burstPauseTime;
				break;
			case eAction.CLOSING:
				headTimer = 0;
				currentStepTimer = 0.75f;
				myAudioSource.PlayOneShot(soundMotor, 0.65f*SoundManager.instance.fxMasterVolume);
				break;
		}
	}

	//--------------------------------------------------------------------------
	protected override void StartEnemyDeath(Global.ePlayerId playerId) {
		// Records the turret as destroyed in its persistent state before the shared death handling
		// runs.
		if(myPersistentState) {
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}
		base.StartEnemyDeath(playerId);
	}

	#region DEBUG
	//------------------------------------------------------------------------------------
	void OnDrawGizmos() {
		// Stretches the beam to detectDistance whenever gizmos are drawn, so its reach is visible
		// in the scene view.
		Vector3 laserScale = Vector3.one;
		laserScale.x = turretMods.detectDistance;
		transform.Find("Laser_beam").transform.localScale = laserScale;
	}
	#endregion
}
