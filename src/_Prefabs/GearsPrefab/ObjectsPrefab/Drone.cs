/*
 * Drives the companion drone: each frame it follows a wobbling point behind player one, and while
 * a fire button is held it fires at the nearest enemy in range. Targeting is refreshed on a timer
 * rather than every frame. Levels 0 and 1 fire pulse projectiles in bursts, while higher levels
 * fire instant laser beams. GearsManager sets its level and snaps it into place, and pause and
 * sequence messages freeze Update.
 */
using UnityEngine;

public class Drone : BaseGear {
	public GameObject[] shotPrefabs;

	public float rotationSpeed;
	public Vector2 offsetFromChar;
	public Vector2 maxWaveOffset;

	public AudioClip pulseShotSound;
	public AudioClip laserShotSound;
	public float shotVolume;

	public Transform bodyTrf;
	public tk2dSprite haloSpr;
	public Renderer flareRenderer;

	private bool haloSprSwap = false;
	private float flareTimer = 0;
	private float flareFlashTime = 0;

	private Character character;

	private Vector3 targetPos;
	private Vector3 dampVel;
	private float rotX = 0;
	private float rotY = 0;
	private float shotTimer;
	private GameObject go;
	private BaseShot shot;

	private Quaternion rotationQuat;

	private bool isShooting;

	private int burstShotCount;
	public int shotsPerBurst;
	public float burstPauseTime;

	private ContactFilter2D contactFilter;
	private RaycastHit2D[] raycastResults;

	private Transform targetEnemyTrf;
    public AudioSource myAudioSource = null;

	private bool isPaused = false;
	private bool isInSequence;

	private void Start () {
		// Preparing the contact filter
		string[] myLayers = {
			"Enemies",
			"Enemies2",
			"Ground",
			"MapObjects",
			"QuestItems"
		};
		// Raycasts register only these layers and ignore trigger colliders, and the one-slot
		// buffer keeps just the first hit.
		LayerMask layersToRegisterCollisions = new LayerMask();
		layersToRegisterCollisions.value = LayerMask.GetMask(myLayers);
		contactFilter.SetLayerMask(layersToRegisterCollisions);
		contactFilter.useTriggers = false;

		raycastResults = new RaycastHit2D[1];
		
		// Setting flare
		flareTimer = 0.0f;
		flareFlashTime = 0.12f;

		character = PlayersManager.instance.character1;

		targetPos = transform.position;
		dampVel = Vector3.zero;
		rotX = rotY = 0;
		shotTimer = 0;

		// The target search runs every 0.25s, starting 0.1s in, so targetEnemyTrf can be that old.
		InvokeRepeating("UpdateTargetEnemy", 0.1f, 0.25f);
	}


	private void Update() {
		if(isPaused || isInSequence)
			return;
		
		bodyTrf.Rotate(0, 0, (-rotationSpeed) * Time.deltaTime);

		UpdateDestPosition();
		MoveToDestPos();
		ManageInput();
		ManageShooting();
		ManageFlareFX();
	}

	void ManageInput () {
		isShooting = GameInputManager.instance.GetButton(GameInputManager.eButtonType.FIRE1) || 
					 GameInputManager.instance.GetButton(GameInputManager.eButtonType.FIRE2);
	}

	private void ManageShooting() {
		if (isShooting) {
			shotTimer -= Time.deltaTime;
			if (shotTimer <= 0.0f) {
				Shoot();
				
				burstShotCount++;
				// Levels 0 and 1 fire shotsPerBurst shots at fireRate and then wait
				// burstPauseTime; higher levels fire steadily at fireRate.
				if (currentLevel < 2) {
					if (burstShotCount >= shotsPerBurst) {
						burstShotCount = 0;
						shotTimer = burstPauseTime;
					} else
						shotTimer = currentProperties.fireRate;
				} else 
					shotTimer = currentProperties.fireRate;
			}
		}
	}

	private void Shoot () {

		// With no enemy in range there is no shot and no flare.
		if (targetEnemyTrf == null)
			return;

		if (currentLevel < 2) {
			ShootPulse();
		} else {
			ShootLaser();
		}
		StartFlare();
	}
	

	private void StartFlare () {
		flareTimer = flareFlashTime;
		// Alternates between two halo sprites on each shot; the flare renderer stays on for 0.12s.
		haloSprSwap = !haloSprSwap;
		haloSpr.SetSprite((haloSprSwap)?"Drone/Flare 1":"Drone/Flare 2");
		flareRenderer.enabled = true;
	}


	private void ShootPulse() {
		// Setting rotation
		float angle = Global.Angle360(targetEnemyTrf.position - transform.position);
		rotationQuat = Quaternion.AngleAxis(angle, Vector3.forward);

		// Instantiating the shot
		int lvlIndex = currentLevel;
		// The prefab index equals the level, so the pulse prefabs sit at indices 0 and 1.
		go = Instantiate(
			shotPrefabs[lvlIndex],
			transform.position,
			rotationQuat,
			SceneContainer.instance.transform);

		// Setting up shot
		shot = go.GetComponent<BaseShot>();
		shot.playerId = character.currentStatus.playerId;
		shot.damage = currentProperties.capacity;
		shot.range = currentProperties.range;
		// A fixed speed of 9 along the aim direction.
		shot.velocity = (rotationQuat * Vector3.right).normalized * 9.0f;
		myAudioSource.PlayOneShot(pulseShotSound, shotVolume * SoundManager.instance.fxMasterVolume);

	}


	private void ShootLaser() {

		// Setting up shot
		Vector2 directionToEnemy = targetEnemyTrf.position - transform.position;
		// The ray stops at the enemy's distance; the first hit on a filtered layer, such as
		// Ground, ends the beam there, and otherwise the beam reaches the enemy.
		int hits = Physics2D.Raycast(transform.position, directionToEnemy, contactFilter, raycastResults, directionToEnemy.magnitude);
		
		// Instantiating the shot
		go = Instantiate(
			shotPrefabs[2],
			transform.position,
			shotPrefabs[2].transform.rotation,
			SceneContainer.instance.transform);

		InstantShot iShot = go.GetComponent<InstantShot>();
		iShot.damage = currentProperties.capacity;
		iShot.playerId = character.currentStatus.playerId;
		if (hits > 0) {
			iShot.finalPosition = raycastResults[0].point;
		} else {
			iShot.finalPosition = targetEnemyTrf.position;
		}
		iShot.beamDuration = .4f;
		// Level 2 beams are 5 thick and later levels 7.
		iShot.beamThickness = (currentLevel == 2) ? 5 : 7;
		myAudioSource.PlayOneShot(laserShotSound, shotVolume * SoundManager.instance.fxMasterVolume);

	}



	private void UpdateDestPosition() {

		if (character == null) {
			return;
		}
		
		rotX += 0.75f * Time.deltaTime;
		rotY += 2.0f * Time.deltaTime;
		
		// The drone trails on the side opposite the facing direction: facing right puts it
		// offsetFromChar.x to the left.
		if (character.lookDirection == Global.eDirection.RIGHT) {
			targetPos.x = character.transform.position.x - offsetFromChar.x;
		} else {
			targetPos.x = character.transform.position.x + offsetFromChar.x;
		}
		// Different phase speeds, 0.75 and 2 radians per second, give a looping wobble of up to
		// maxWaveOffset.
		targetPos.x += Mathf.Sin(rotX) * maxWaveOffset.x;
		targetPos.y = character.transform.position.y + offsetFromChar.y;
		targetPos.y += Mathf.Sin(rotY) * maxWaveOffset.y;
	}

	private void MoveToDestPos() {
		// Eases toward the target over roughly 0.5 seconds.
		transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref dampVel, 0.5f);	
	}

	/// <summary>
	/// Snaps straight to the follow point without smoothing; GearsManager calls it by message on
	/// activation.
	/// </summary>
	private void SetInstantPosition() {
		character = PlayersManager.instance.character1;
		targetPos = transform.position;
		UpdateDestPosition();
		transform.position = targetPos;
	}

	private void ManageFlareFX () {
		if (flareTimer > 0.0f) {
			flareTimer -= Time.deltaTime;
			if (flareTimer < 0.0f) {
				flareRenderer.enabled = false;
			}
		}
	}


	private void UpdateTargetEnemy()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

		float currentDistance;
		float minDistance = float.PositiveInfinity;
		targetEnemyTrf = null;

		for (int i = 0; i < enemies.Length; i++)
		{
			currentDistance = Vector3.Distance(enemies[i].transform.position, transform.position);
			// Picks the closest Enemy-tagged object within range; with none in range the target
			// stays null.
			if (currentDistance <= currentProperties.range && currentDistance < minDistance)
			{
				minDistance = currentDistance;
				targetEnemyTrf = enemies[i].transform;
			}
		}
	}

	private void OnActiveZoneChanged() {
		// The broadcast also reaches this component's own OnResumeGame, so a zone change unpauses
		// the drone before snapping it into place.
		gameObject.BroadcastMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
		SetInstantPosition();
	}

	private void OnSequenceStart() {
		isInSequence = true;
	}

	private void OnSequenceEnd() {
		isInSequence = false;
	}

	private void OnPauseGame() {
		isPaused = true;
	}

	private void OnResumeGame() {
		isPaused = false;
	}
}
