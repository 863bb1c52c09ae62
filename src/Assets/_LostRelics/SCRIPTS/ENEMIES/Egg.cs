/*
 * A dormant enemy spawner. It shows a closed sprite until a target character comes within
 * detectDistance. It then opens and keeps instantiating childPrefab enemies under the scene
 * container. Update runs a small state machine over currObjectState: CLOSED polls the target
 * distance, OPEN runs the spawn timer, and DESTROYED does nothing further. Each spawned child gets
 * this object as its generator, and an OnChildDead message frees a slot for the next spawn. When a
 * PersistentState component is present and its stored state is DESTROYED, the egg starts already
 * broken.
 */
using UnityEngine;

public class Egg : Enemy {
	public GameObject childPrefab;
	public float spawnRate;
	public int numberOfObjects;
	public float detectDistance;
	public int maxTotalObjects;

	/// <summary>
	/// Counts down by frame time. Because Start sets it to 0, the first child appears on the first
	/// frame the egg is OPEN.
	/// </summary>
	private float nextSpawnTimer;
	/// <summary>
	/// Number of children currently alive, capped by numberOfObjects. It rises with each spawn and
	/// falls with each OnChildDead message.
	/// </summary>
	private int currObjCount;
	/// <summary>
	/// Number of children ever spawned, compared with maxTotalObjects. A maxTotalObjects of 0 or
	/// less means there is no lifetime limit.
	/// </summary>
	private int totalObjCount;
	/// <summary>
	/// Spawner state, kept apart from the base currentState. SetObjectState handles only CLOSED,
	/// OPEN and DESTROYED.
	/// </summary>
	private Global.eItemState currObjectState;
	public Transform spawnPos;
	public Transform childStartPos;
	
	
	protected override void Awake() {
		base.Awake();
		
		myPersistentState = GetComponent<PersistentState>();
	}
	
	protected override void Start() {
		base.Start();
		
		//spawn process
		nextSpawnTimer = 0;
		currObjCount = 0;
		totalObjCount = 0;

		//start closed
		SetObjectState(Global.eItemState.CLOSED);
		
		//check persistent values and handle any existing persistent state info
		if(myPersistentState != null) {
			// Refreshes stateValue so the check below reads the stored state.
			myPersistentState.UpdatePersistentState();
			if(myPersistentState.stateValue == Global.eItemState.DESTROYED)
				SetObjectState(Global.eItemState.DESTROYED);
		}
	}

	protected override void Update() {
		if(isPaused) return;
		base.Update();

		//handle the spawner state
		switch(currObjectState) {
		//still closed and inactive
		case Global.eItemState.CLOSED:
			//if the player gets within distance, open
			UpdateTargetCharacter();
			// Opening happens only while a target exists, so with no characters around the egg
			// stays closed.
			if(targetCharacter != null && targetCharacterDistance <= detectDistance) {
				SetObjectState(Global.eItemState.OPEN);
			}
			break;
			
		//open and active
		case Global.eItemState.OPEN:
			ManageSpawning();
			break;
		}
	}
	
	/// <summary>
	/// Example: with spawnRate 2 and numberOfObjects 1, a child spawns at once. After that the
	/// timer fires every 2 seconds, but a new child spawns only once OnChildDead has lowered
	/// currObjCount. The timer resets even when nothing spawns, so a freed slot can wait up to one
	/// full spawnRate.
	/// </summary>
	private void ManageSpawning() {
		//limited number of spawns
		if(maxTotalObjects > 0 && totalObjCount >= maxTotalObjects)
			return;
		
		//manage spawning while the gate is open
		nextSpawnTimer -= Time.deltaTime;
		if(nextSpawnTimer <= 0) {
			nextSpawnTimer = spawnRate;
			
			//stop spawning if we have a child on screen alive
			if(currObjCount < numberOfObjects) {
				currObjCount ++;
				totalObjCount ++;
				
				CreateNewChild();
				StartFlashFX(0.2f);
			}
		}
	}
	
	private void CreateNewChild() {
		// Uses the prefab's own rotation here; the final facing is set at the end of this method.
		GameObject go = (GameObject) Instantiate(childPrefab, spawnPos.position, childPrefab.transform.rotation);
		go.transform.parent = SceneContainer.instance.transform;
		
		Enemy enemy = go.GetComponent<Enemy>();
		// Setting generator is what lets the child's messages reach this egg.
		enemy.generator = gameObject;
		enemy.mapZoneID = mapZoneID;
		enemy.SetStartPosition(childStartPos.position);
		
		//rotation
		Vector3 angles = transform.eulerAngles;
		// Each child faces 90 degrees further around z than the egg's own facing.
		angles.z += 90.0f;
		go.transform.eulerAngles = angles;
	}

	
	//messages ---------------------------------------
	private void OnChildDead() {
		// Frees one slot so ManageSpawning can spawn again the next time its timer expires.
		currObjCount --;
	}
	
	
	//overrides ---------------------------------------
	protected override void StartEnemyDeath(Global.ePlayerId playerId) {
		// Marks the egg dead and sends death events, loot, points and sound. It then switches to
		// the broken sprite; the object itself is not destroyed here.
		currentState = eState.DEAD;
		SendDeathEvents();
		GenerateLoot();

		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);

		if(soundDeath) {
			SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, mapZoneID);
		}
		
		//set persistent state - only do this BEFORE setting the destroyed state
		if(myPersistentState != null) {
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}
		
		//start looted state
		SetObjectState(Global.eItemState.DESTROYED);
	}
	
	
	//manage ---------------------------------------
	private void SetObjectState(Global.eItemState state) {
		currObjectState = state;
		switch(state) {
		case Global.eItemState.CLOSED:
			bodySpr.SetSprite("Egg/0");
			break;
		case Global.eItemState.OPEN:
			bodySpr.SetSprite("Egg/1");
			if(myRenderer.isVisible) {
				Vector3 pos = transform.position + transform.up*0.45f;
				pos.z -= 0.1f;
				FXManager.SpawnFX(FXManager.eFXType.SHELL_BURST_MEDIUM, pos);
			}
			break;
		case Global.eItemState.DESTROYED:
			bodySpr.SetSprite("Egg/2");
			// The broken shell stops colliding and loses its tag.
			GetComponent<Collider2D>().enabled = false;
			gameObject.tag = "Untagged";
			// The particle burst plays only when the egg is on screen, as does the shell burst on
			// opening.
			if(myRenderer.isVisible)
				transform.Find("BreakParticles").GetComponent<ParticleSystem>().Play();
			break;
		}
	}
	
	
	//activator usage -----------------------------------
	private void OnActivatorEvent(Global.eItemState state) {
		// Lets an activator message open the egg without a character coming close, or destroy it.
		// The DEAD check prevents a second death.
		switch(state) {
		case Global.eItemState.OPEN:
			currentState = eState.ACTIVE;
			SetObjectState(Global.eItemState.OPEN);
			break;
		case Global.eItemState.DESTROYED:
			if (currentState != eState.DEAD) {
				StartEnemyDeath(Global.ePlayerId.PLAYER1);
			}
			break;
		}
	}
	
	private void OnDrawGizmos() {
		// Shows the detection radius in the editor.
		Gizmos.DrawWireSphere(transform.position, detectDistance);
	}
}
