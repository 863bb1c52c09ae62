/*
 * A boss centipede. The head follows paths through a PathFollower and drags a chain of separately
 * spawned body segments along a recorded trail of its own positions. Behaviour cycles through
 * currentAction: STARTING plays the awaken animation, SLEEPING waits sleepingTime and then picks
 * the next path, MOVING follows that path and may begin an attack, and WAITING lasts until every
 * segment has caught up with the head. Attacks alternate between bubble volleys and rings of acid
 * shots, fired through InvokeRepeating callbacks. Segments forward damage and death through the
 * OnChildDamaged and OnChildDead messages, and on death the segments are removed tail first before
 * the head dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scolopendra : Enemy {
	public ParticleSystem attackWarmingFX;
	public GameObject shot1Prefab;
	public GameObject shot2Prefab;
	public float attackRate;
	public int rainBurstsNumber;
	public float rainBurstsRate;
	public int bubblesNumber;
	public float bubblesRate;
	
	public GameObject bodyPrefab;
	public GameObject tailPrefab;
	public int bodyPartsNumber;
	public float moveResolution;

	public float sleepingTime;
	public PathNode[] pathStartNodes;

	/// <summary>
	/// Segments ordered from head to tail. Entry i follows trail point i*5.
	/// </summary>
	private List<Scolopendra_body> bodyPartsList;
	/// <summary>
	/// Head positions sampled every moveResolution seconds, newest first. The list holds
	/// maxPositions = bodyPartsNumber*5 entries, so the last segment's index (bodyPartsNumber-1)*5
	/// always falls inside it.
	/// </summary>
	private List<Vector2> partsPositionsTrail;
	private int maxPositions;
	private PathFollower myPathFollower;
	private float moveResTimer;
	private Vector3 bodyEulerAngles;

	private Global.ePlayerId killerPlayer;
	private enum eAttackType { BUBBLES, ACID_RAIN }
	private eAttackType currentAttackType;
	private Transform firePoint;
	private float nextAttackTimer;
	/// <summary>
	/// Index of the path just taken. Starting at 3 makes the first path either pathStartNodes[4] or
	/// pathStartNodes[5].
	/// </summary>
	private int lastPathIndex = 3;
	public Collider2D shotAreaCollider;
	private Collider2D myCollider;
	private int burstsCount;
	private Animation myAnimation;
	/// <summary>
	/// Set by OnChildDamaged so the damage number for a hit forwarded from a segment is skipped
	/// once.
	/// </summary>
	private bool forceHideDamageText;
	/// <summary>
	/// Cleared by OnChildDamaged so a forwarded hit does not flash the head. The next StartEnemyHit
	/// sets it back.
	/// </summary>
	private bool showHitFlash = true;
	public AudioClip soundStartAnimCry;

	/// <summary>
	/// Shared countdown reused for warming (1 s), sleeping (sleepingTime) and dying (0.5 s, then
	/// 0.2 s per segment). Update decrements it only while it is above zero.
	/// </summary>
	private float currentStepTimer;

	
	protected override void Awake() {
		base.Awake();
		myPathFollower = GetComponent<PathFollower>();
		bodyEulerAngles = Vector3.zero;
		firePoint = transform.Find("FirePoint");
		myCollider = GetComponent<Collider2D>();
		myAnimation = GetComponent<Animation>();
	}
	
	protected override void Start() {
		base.Start();

		Scolopendra_body scolopendraBodyRef;
		GameObject bodyGO;
		int i;
		Vector3 pos = transform.position;
		
		bodyPartsList = new List<Scolopendra_body>();
		// The last iteration spawns the tail. Parts are parented beside the head rather than under
		// it, so the head's rotation does not carry them.
		for(i=0; i<bodyPartsNumber; i++) {
			if(i == bodyPartsNumber - 1)
				bodyGO = (GameObject) GameObject.Instantiate(tailPrefab);
			else
				bodyGO = (GameObject) GameObject.Instantiate(bodyPrefab);

			bodyGO.transform.parent = transform.parent;
			pos.z += 0.001f;//each part has to be in front of the one before
			bodyGO.transform.position = pos;
			
			scolopendraBodyRef = bodyGO.GetComponent<Scolopendra_body>();
			scolopendraBodyRef.partID = i;
			scolopendraBodyRef.generator = gameObject;
			scolopendraBodyRef.mapZoneID = mapZoneID;
			// Segments split two thirds of the head's maximum health equally. For example,
			// healthMax 300 with 10 parts gives each segment 300*0.666/10 = 19.98.
			scolopendraBodyRef.currentStatus.health = scolopendraBodyRef.currentStatus.healthMax = (currentStatus.healthMax * 0.666f) / bodyPartsNumber;

			bodyPartsList.Add(scolopendraBodyRef);
		}

		// Fills the trail with the starting position so every segment index is valid before any
		// movement.
		maxPositions = bodyPartsNumber * 5;
		partsPositionsTrail = new List<Vector2>();
		for (i = 0; i < maxPositions; i++) {
			partsPositionsTrail.Add(transform.position);
		}

		// The first attack can begin only after a full attackRate of movement.
		nextAttackTimer = attackRate;
	}

	protected override void Update() {
		if(isPaused) return;

		if(currentStepTimer > 0) {
			currentStepTimer -= Time.deltaTime;
		}
		
		switch(currentState) {
		case eState.ACTIVE:
			ManageAI();
			SetCurrentAnimation();
			break;

		case eState.HIT:
			ManageAI();
			SetCurrentAnimation();
			
			// The head returns to ACTIVE once the hit flash has ended.
			if(isFlashing == false)
				currentState = eState.ACTIVE;
			break;

		case eState.DYING:
			ManageDying();
			break;
		}
	}

	private void ManageAI() {
		switch(currentAction) {
		case eAction.MOVING:
			ManageMovement();
			ManageShooting();
			break;
			
		case eAction.SHOOT_WARMING:
			ManageShotWarming();
			ManageMovement();
			break;
			
		case eAction.WAITING:
			ManageWaiting();
			break;
			
		case eAction.SLEEPING:
			ManageSleeping();
			break;

		case eAction.STARTING:
			// Waits for the awaken clip to finish before firing the scene event and going to
			// sleep.
			if (myAnimation.isPlaying == false) {
				GameState.instance.levelManager.sceneControl.OnSceneEvent("SCOLOPENDRA_AWAKEN");
				bodyAni.Play("Scolopendra_head");
				StartSleeping();//back to sleeping after finished awakening animation
			}
			break;
		}
	}

	private void ManageMovement() {
		UpdateBodyPartsPositions();

		//moving ahead?
		if(myPathFollower.isObjectMoving == false) {
			// The head has reached the path's end while segments may still be travelling, so
			// WAITING lets them catch up.
			currentAction = eAction.WAITING;
			return;
		}
	}

	private void ManageWaiting() {
		UpdateBodyPartsPositions();

		//still waiting?

		Vector2 dif;
		Vector2 currentPos = transform.position;
		bool isWaiting = true;

		for(int i=0; i<bodyPartsList.Count; ++i) {
			dif = (Vector2)bodyPartsList[i].transform.position - currentPos;
			// Sleep starts only when every segment is within 0.02 of the head's 2D position.
			if(dif.magnitude > 0.02f) {
				isWaiting = false;
				break;
			}
		}

		//just finished moving
		if(isWaiting) {
			StartSleeping();
		}
	}
	
	private void ManageSleeping() {
		// Paths come in pairs: {0,1}, {2,3} and {4,5}. After path 2 or 5 the next is 0 or 1, after
		// 0 or 4 it is 2 or 3, and after 1 or 3 it is 4 or 5. So pathStartNodes needs at least six
		// entries.
		if(currentStepTimer <= 0) {
			int index = 0;
			switch (lastPathIndex) {
			case 2:
			case 5:
				index = UnityEngine.Random.Range(0, 2);
				break;
			case 0:
			case 4:
				index = 2 + UnityEngine.Random.Range(0, 2);
				break;
			case 1:
			case 3:
				index = 4 + UnityEngine.Random.Range(0, 2);
				break;
			}
			lastPathIndex = index;

			myPathFollower.startNode = pathStartNodes[index];
			StartMoving();
		}
	}

	private void ManageShooting() {
		nextAttackTimer -= Time.deltaTime;

		// The timer keeps running below zero while the head is outside shotAreaCollider, so the
		// attack begins as soon as the head touches that area.
		if(nextAttackTimer < 0 && CanShootNow()) {//spit is on screen?
			nextAttackTimer = attackRate;
			currentAction = eAction.SHOOT_WARMING;
			attackWarmingFX.Play();
			// Gives one second of warming before the volley starts.
			currentStepTimer = 1.0f;
		}
	}

	private void ManageShotWarming() {
		if(isFlashing == false)
			StartFlashFX(0.5f);

		//go!
		if(currentStepTimer < 0) {
			// Returns to MOVING first. The repeating callbacks stop themselves once currentAction
			// leaves MOVING, for example when the path ends.
			currentAction = eAction.MOVING;

			switch(currentAttackType) {
			case eAttackType.BUBBLES:
				burstsCount = 0;
				ShootBubbleStartBurst();
				// Fires five random bubbles now, then one aimed bubble every bubblesRate seconds
				// until bubblesNumber have been fired.
				InvokeRepeating("ManageBubblesRain", 0.0f, bubblesRate);
				break;

			case eAttackType.ACID_RAIN:
				burstsCount = 0;
				InvokeRepeating("ManageAcidRain", 0.0f, rainBurstsRate);
				break;
			}
		}
	}

	private bool CanShootNow() {
		// Shooting is allowed only while the head's collider touches shotAreaCollider.
		return myCollider.IsTouching(shotAreaCollider);
	}

	private void ShootBubbleStartBurst() {
		if(CanShootNow() == false) return;

		GameObject go;
		Scolopendra_bubble bubble;

		for (int i = 0; i < 5; i++) {
			go = (GameObject) GameObject.Instantiate(shot1Prefab, firePoint.position, shot1Prefab.transform.rotation, SceneContainer.instance.transform);
			bubble = go.GetComponent<Scolopendra_bubble>();
			bubble.mapZoneID = mapZoneID;
			bubble.currentStatus.shootDamage = currentStatus.shootDamage;
			bubble.startDirection = Global.GetVectorForAngle(UnityEngine.Random.Range(0, 360.0f));
		}

		StartFlashFX(0.5f);
	}

	private void ShootBubble() {
		//update target character
		UpdateTargetCharacter();
		if(targetCharacter == null || CanShootNow() == false) return;

		float shootAngle = Global.Angle360(targetCharacterVector);

		GameObject go = (GameObject) GameObject.Instantiate(shot1Prefab, firePoint.position, shot1Prefab.transform.rotation, SceneContainer.instance.transform);
		Scolopendra_bubble bubble = go.GetComponent<Scolopendra_bubble>();
		bubble.mapZoneID = mapZoneID;
		bubble.currentStatus.shootDamage = currentStatus.shootDamage;
		// Aims at the target with a random spread of up to 20 degrees either side.
		bubble.startDirection = Global.GetVectorForAngle(shootAngle + UnityEngine.Random.Range(-20.0f, 20.0f));

		StartFlashFX(0.5f);
		myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
	}

	private void ShootAcidRain() {
		if(CanShootNow() == false) return;

		float currentAngle = 0.0f;
		float angleStep = 30.0f;//360 / 12
		for(int j=0; j<12; ++j) {
			GameObject go = (GameObject) GameObject.Instantiate(shot2Prefab, firePoint.position, shot2Prefab.transform.rotation, SceneContainer.instance.transform);
			BaseShot shot = go.GetComponent<BaseShot>();
			//attack power
			shot.damage = currentStatus.shootDamage;
			shot.playerId = Global.ePlayerId.ENEMY;

			//range
			shot.range = 8;

			//velocity
			shot.velocity = Global.GetVectorForAngle(currentAngle) * 2.2f;//relative speed
			// Produces shots at 0, 30, … 330 degrees, each with velocity 2.2 times the unit
			// direction and range 8.
			currentAngle += angleStep;
		}

		StartFlashFX(0.5f);
		myAudioSource.PlayOneShot(soundShoot, SoundManager.instance.fxMasterVolume);
	}

	private void ManageAcidRain() {
		// InvokeRepeating keeps calling while the game is paused. Paused ticks are skipped without
		// counting as bursts.
		if(isPaused) return;

		ShootAcidRain();
		burstsCount ++;

		// The warming effect and the repeat stop together, either after the set number of bursts
		// or when movement ends.
		if(burstsCount >= rainBurstsNumber || currentAction != eAction.MOVING) {
			attackWarmingFX.Stop();
			CancelInvoke("ManageAcidRain");
		}
	}

	private void ManageBubblesRain() {
		if(isPaused) return;

		ShootBubble();
		burstsCount ++;
		
		if(burstsCount >= bubblesNumber || currentAction != eAction.MOVING) {
			attackWarmingFX.Stop();
			CancelInvoke("ManageBubblesRain");
		}
	}
	
	private void UpdateBodyPartsPositions() {
		// Example: with moveResolution 0.05 and 4 parts the trail holds 20 points, so while
		// moving, segment 2 aims at trail[10], the head's position about 0.5 s earlier. The list
		// drops its oldest point only when full, so its length stays at maxPositions.
		moveResTimer -= Time.deltaTime;
		if(moveResTimer <= 0) {
			moveResTimer = moveResolution;
			
			if(partsPositionsTrail.Count >= maxPositions) {
				partsPositionsTrail.RemoveAt(maxPositions - 1);
			}
			partsPositionsTrail.Insert(0, transform.position);
			
			for(int i=0; i<bodyPartsList.Count; ++i) {
				bodyPartsList[i].SetTargetPosition(partsPositionsTrail[i * 5]);
			}
		}
	}
	
	private void StartMoving() {
		currentAction = eAction.MOVING;
		myPathFollower.StartMoving();
		moveResTimer = 0.0f;
		// Segments jump to the new path's start node and the trail is refilled with the head
		// position. This stops them tracing a line from the previous path's end.
		ResetPositionsTrail();

		for(int i=0; i<bodyPartsList.Count; ++i) {
			bodyPartsList[i].SetCurrentPosition(myPathFollower.startNode.transform.position);
			bodyPartsList[i].StartMoving();
		}
	}

	private void StopMoving() {
		myPathFollower.StopMoving();
		// Segments are stopped too, which also halts their walking animation.
		currentAction = eAction.STANDING;

		for(int i=0; i<bodyPartsList.Count; ++i) {
			bodyPartsList[i].StopMoving();
		}
	}
	
	private void ResetPositionsTrail() {
		for (int i = 0; i < maxPositions; i++) {
			partsPositionsTrail[i] = transform.position;
		}
	}

	private void StartEnemyAwake() {
		currentState = eState.ACTIVE;
		currentAction = eAction.STARTING;
		myAnimation.Play("Scolopendra_Awake");
		bodyAni.Play("Scolopendra_head_awake");
	}

	private void StartSleeping() {
		currentAction = eAction.SLEEPING;
		currentStepTimer = sleepingTime;
		
		// Switching the attack on each sleep makes bubble and acid attacks alternate from path to
		// path.
		currentAttackType = currentAttackType == eAttackType.ACID_RAIN ? eAttackType.BUBBLES : eAttackType.ACID_RAIN;//change attack
	}

	protected override void StartEnemyDying(Global.ePlayerId playerId) {
		// Leaving ACTIVE and HIT makes ManageDamage ignore further hits while dying.
		currentState = eState.DYING;
		currentAction = eAction.NONE;
		killerPlayer = playerId;
		currentStepTimer = 0.5f;

		StopMoving();

		for(int i=0; i<bodyPartsList.Count; ++i) {
			// Segments become unbreakable so their own damage handling cannot interfere with the
			// tail-first removal.
			bodyPartsList[i].SetupForDying();
		}

		GameState.instance.levelManager.sceneControl.OnSceneEvent("SCOLOPENDRA_DYING");

		bodyAni.Play("Scolopendra_head_dying");
		InvokeRepeating("CastDeathExplosion", 0.0f, 0.2f);
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId) {
		if(showBossDisplay)
			HUDManager.instance.HideBossDisplay();

		QuestNotifier qn = GetComponent<QuestNotifier>();
		if(qn) qn.NotifyQuestItemAction(Global.eItemState.NONE);

		FXManager.SpawnFX(deathFX, firePoint.position);

		base.StartEnemyDeath(playerId);
	}

	private void ManageDying() {
		// After 0.5 s, one segment is removed from the tail every 0.2 s. With 8 segments, removals
		// happen from 0.5 s to 1.9 s and the head dies at about 2.1 s.
		if(currentStepTimer < 0) {
			currentStepTimer = 0.2f;
			if(bodyPartsList.Count > 0) {
				bodyPartsList[bodyPartsList.Count-1].AutodestroyEnemy();
				bodyPartsList.RemoveAt(bodyPartsList.Count-1);
			} else {
				StartEnemyDeath(killerPlayer);
			}
		}
	}

	private void CastDeathExplosion() {
		Vector3 pos = transform.position + (Vector3) Random.insideUnitCircle * 0.6f;
		pos.z -= 0.1f;
		
		//add fx
		FXManager.SpawnFX(spawnFX, pos);
		
		//explotion sound
		if(currentState == eState.DYING)
			myAudioSource.PlayOneShot(soundHit, 0.7f * SoundManager.instance.fxMasterVolume);
	}

	private void SetCurrentAnimation() {
		if(currentAction != eAction.STARTING) {
			// The head faces the path follower's current direction. This is skipped during
			// STARTING so the awaken animation keeps control of its rotation.
			bodyEulerAngles.z = Global.Angle360(myPathFollower.currentDirection);
			transform.localEulerAngles = bodyEulerAngles;
		}
	}
	
	protected override void StartEnemyHit() {
		if(showHitFlash){
			StartFlashFX(1.0f);
			currentState = eState.HIT;
		} else {
			showHitFlash = true;
		}
	}

	protected override void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId) {
		//ignore this hit?
		if(isPaused || (currentState != eState.ACTIVE && currentState != eState.HIT) || movementType == eMovementType.WAIT_FOR_ACTION) {
			return;
		}
		
		//armor
		if(currentStatus.unbreakable || damageValue == 0) {
			if(shot) shot.ManageHit(0.0f, true);
			return;
		}
		
		//stuff
		float enemyHealth = currentStatus.health;
		PlayHitSound();
		ApplyDamage(damageValue, shot ? shot.playerId : Global.ePlayerId.NONE);
		
		//manage hit response
		if(currentState != eState.DEAD && currentState != eState.DYING) {
			StartEnemyHit();
		}
		
		//manage shot
		if(shot) shot.ManageHit(enemyHealth, currentStatus.unbreakable);
	}


	protected void ApplyDamage(float damageValue, Global.ePlayerId playerId) {
		currentStatus.DecreaseHealth(damageValue);

		// A forwarded segment hit hides its damage number once and then clears the flag.
		if(forceHideDamageText) forceHideDamageText = false;
		else if(showDamagePoints) ShowDamagePointsText(damageValue);

		//check for death
		if(currentStatus.health <= 0) {
			StartEnemyDying(playerId);
		}
	}

	/// <summary>
	/// A segment forwards its damage here, so hits on segments drain the head's health. The two
	/// flags suppress the head's flash and damage number for that single hit.
	/// </summary>
	private void OnChildDamaged(float damageValue) {
		showHitFlash = false;
		forceHideDamageText = true;
		ManageDamage(damageValue, Global.eDamageType.GENERIC, null, Global.ePlayerId.PLAYER1);
	}

	/// <summary>
	/// When a segment dies, each segment behind it snaps to the position of the one in front,
	/// closing the gap. All remaining segments are then retargeted to trail points 0, 5, 10 and so
	/// on for their new indices.
	/// </summary>
	private void OnChildDead(int childID) {
		//search dead part
		int startID = -1;
		for(int i=0; i<bodyPartsList.Count; ++i) {
			if(bodyPartsList[i].partID == childID)
				startID = i;
		}

		//found
		if(startID > -1) {
			//move parts
			for(int i=bodyPartsList.Count-1; i>startID; --i) {
				bodyPartsList[i].SetCurrentPosition(bodyPartsList[i-1].transform.position);
			}

			//remove part
			bodyPartsList.RemoveAt(startID);
		}

		//move parts to right positions
		for(int i=0; i<bodyPartsList.Count; ++i) {
			bodyPartsList[i].SetTargetPosition(partsPositionsTrail[i * 5]);
		}
	}

	private void OnActivatorEvent() {
		// The activator message starts the awaken sequence and, when showBossDisplay is set, the
		// boss health display.
		StartEnemyAwake();

		//enemy starting displaying
		if(showBossDisplay)
			HUDManager.instance.StartBossDisplay(currentStatus, displayName);
	}

	private void OnStartAnimCry() {
		myAudioSource.PlayOneShot(soundStartAnimCry, SoundManager.instance.fxMasterVolume);
	}
}
