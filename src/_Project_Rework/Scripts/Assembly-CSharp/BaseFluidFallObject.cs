/*
 * Drives a falling fluid object through a state machine borrowed from Enemy.eState. In SPAWNING it
 * grows from zero height. In ACTIVE it hurts or drags characters it touches. In DYING it shrinks
 * and fades out after entering a fluid or touching a FluidBlocker. It is destroyed once DEAD.
 * Update runs the handler for the current state, and SetObjectState applies each state's physics
 * and collider setup when the state changes. Pausing freezes the rigidbody and keeps its earlier
 * settings for resume.
 */
using System;
using UnityEngine;

public class BaseFluidFallObject : MonoBehaviour
{
	public float damage;
	public Global.eDamageType damageType;
	public bool instantKill;
	public TileMapManager.eFluidType objectFluidType;
	public Vector2 dragForce;

	public bool isTailObject;
	[HideInInspector]
	public bool isForeground;

	public tk2dSprite mySprite;
	public Renderer myRenderer;
	public CircleCollider2D myCollider;
	public Rigidbody2D myRigidbody;

	public ParticleSystem myParticles;

	public FluidCheckerObject fluidChecker;
	public bool disableFluidChecker;
	TileMapManager.eFluidType lastFluidType;

	private Color currColor = Color.white;
	private float alpha = 1f;

	public Enemy.eState currentState;

	public FXManager.eFXType splashFX;

	Vector3 myLocalScale;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 currentPosition;

	int spawnStep;
	float currentStepTimer;

	//PAUSE DATA
	protected bool isPaused;
	Global.BasicRigidbodyBackup rigidbodyBackup;

	void Awake()
	{
		// Height starts at 0 so the object grows in during SPAWNING.
		myLocalScale = new Vector3(1, 0, 1);

		// The object's own fluid type is the baseline, so only a change in what the checker
		// reports can count as entering a fluid.
		lastFluidType = objectFluidType;
	}

	void Start()
	{
		startPosition = transform.position;

		if (isForeground)
		{
			myRenderer.sortingLayerName = "Front";
			if (isTailObject)
				myParticles.GetComponent<Renderer>().sortingLayerName = "Front";
		}

		if (disableFluidChecker)
			fluidChecker.enabled = false;

		// Runs the entry setup for whatever state was set in the Inspector. SPAWNING seeds
		// currentPosition from the start point here.
		SetObjectState(currentState);
	}

	void Update()
	{
		if (isPaused)
			return;

		switch (currentState) {
		case Enemy.eState.SPAWNING:
			ManageSpawningState ();
			break;

		case Enemy.eState.ACTIVE:
			ManageActiveState ();
			break;

		case Enemy.eState.DYING:
			ManageDyingState ();
			break;

		case Enemy.eState.DEAD:
			Destroy (gameObject);
			break;

		case Enemy.eState.HIT:
			break;
		}
	}

	void ManageSpawningState()
	{
		// Grows at 1.5 per second, so full height takes about 0.67 s. Clamped at 1.
		myLocalScale.y += Time.deltaTime * 1.5f;
		if (myLocalScale.y > 1)
			myLocalScale.y = 1;

		transform.localScale = myLocalScale;

		switch (spawnStep) {
		case 0:
			// Step 0 pins the object below its start point by half its current height. At height
			// 0.4 it sits 0.2 below the start.
			currentPosition.y = startPosition.y - myLocalScale.y * 0.5f;
			transform.position = currentPosition;

			// Past 0.7 height (about 0.47 s) physics takes over, and the position is no longer
			// written each frame.
			if (myLocalScale.y >= 0.7f)
			{
				spawnStep = 1;
				myRigidbody.isKinematic = false;
			}
			break;

		case 1:
			if (myLocalScale.y >= 1) {
				spawnStep = 2;
				// Once full height is reached, waits 0.2 s more before becoming ACTIVE.
				currentStepTimer = 0.2f;
			}
			break;

		case 2:
			currentStepTimer -= Time.deltaTime;
			if (currentStepTimer <= 0)
				SetObjectState (Enemy.eState.ACTIVE);
			break;
		}

		// A fluid entry during any spawn step cuts straight to dying.
		if (CheckEnteredFluid ()) {
			StartDeathAnim ();
			SetObjectState (Enemy.eState.DYING);
		}
	}

	void ManageActiveState()
	{
		if (CheckEnteredFluid ()) {
			StartDeathAnim ();
			SetObjectState (Enemy.eState.DYING);
		}
	}

	void ManageDyingState()
	{
		// Shrinks at 3 per second, about 0.33 s from full height. The frame that reaches 0
		// switches to DEAD without writing the scale, and the next Update destroys the object.
		myLocalScale.y -= Time.deltaTime * 3f;
		if (myLocalScale.y <= 0)
			SetObjectState (Enemy.eState.DEAD);
		else
			transform.localScale = myLocalScale;

		// Moves down as it shrinks: at height 0.6 it sits 0.2 below the point where dying began.
		currentPosition.y = endPosition.y - (1f-myLocalScale.y)*0.5f;
		transform.position = currentPosition;

		// Alpha falls at 2 per second and is held at 0.
		alpha -= Time.deltaTime * 2f;
		if (alpha <= 0)
			alpha = 0;
		currColor.a = alpha;
		mySprite.color = currColor;
	}

	/// <summary>
	/// Returns true only on the frame the checker's fluid type changes to something other than
	/// NONE. A change to NONE updates the baseline without triggering.
	/// </summary>
	bool CheckEnteredFluid()
	{
		if (disableFluidChecker)
			return false;

		if (lastFluidType != fluidChecker.fluidType) {
			lastFluidType = fluidChecker.fluidType;

			if (lastFluidType != TileMapManager.eFluidType.NONE)
				return true;
		}

		return false;
	}

	protected void SetObjectState (Enemy.eState state)
	{
		currentState = state;

		switch (currentState) {
		case Enemy.eState.SPAWNING:
			currentPosition = startPosition;
			break;

		case Enemy.eState.ACTIVE:
			myLocalScale.y = 1;
			transform.localScale = myLocalScale;
			myCollider.enabled = true;
			myRigidbody.isKinematic = false;
			break;

		case Enemy.eState.DYING:
			// Collider off and body kinematic and still, so the shrink animation moves the object
			// without physics or further hits. The current position becomes the anchor for
			// ManageDyingState.
			myCollider.enabled = false;
			myRigidbody.isKinematic = true;
			myRigidbody.velocity = Vector2.zero;
			currentPosition = transform.position;
			endPosition = transform.position;
			break;

		case Enemy.eState.HIT:
			break;
		}
	}

	protected void StartDeathAnim()
	{
		// The splash is placed at the checker's detect point, shifted 0.1 toward negative z. It is
		// only spawned if the object is on screen.
		Vector3 pos = fluidChecker.worldDetectPoint;
		pos.z -= 0.1f;

		if (myRenderer.isVisible)
			FXManager.SpawnFX (splashFX, pos);

		if (isTailObject)
			myParticles.Stop ();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// Matches any tag beginning with "Character".
		if (collider.tag.StartsWith ("Character")) {
			if (damage > 0 || instantKill)
			{
				HitInterface h = collider.GetComponentInParent<HitInterface> ();
				if (h) {
					// Instant kill uses the target's kill delegate when it has one. Otherwise it
					// falls back to SendDamage with the damage value, which may be 0 when only
					// instantKill is set.
					if (instantKill && h.sendInstantKillDelegate != null)
						h.sendInstantKillDelegate ();
					else
						h.SendDamage (damage, damageType, null, Global.ePlayerId.NONE);
				}
			}

			// The drag force is applied to any DraggablePlayer touched, even when no damage is
			// dealt.
			DraggablePlayer dp = collider.GetComponent<DraggablePlayer> ();
			if (dp != null)
				dp.SetPullForce (dragForce);
		} else if (collider.tag == "FluidBlocker")
		{
			StartDeathAnim ();
			SetObjectState (Enemy.eState.DYING);
		}
	}

	void OnPauseGame()
	{
		// The guard keeps a second pause from overwriting the backup with the zeroed, kinematic
		// values.
		if (isPaused)
			return;

		isPaused = true;

		//save rigidbody data
		rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
		rigidbodyBackup.velocity = myRigidbody.velocity;

		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
	}

	void OnResumeGame()
	{
		if (!isPaused)
			return;

		isPaused = false;

		//restore rigidbody data
		myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
		myRigidbody.velocity = rigidbodyBackup.velocity;
	}
}
