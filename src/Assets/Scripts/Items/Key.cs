/*
 * A key that can appear after a delay. StartSpawning hides it, makes it kinematic and activates
 * it; the spawn FX fires 0.3 s before the delay ends, and then the key becomes visible and
 * physical. On collection it floats 1.8 units up, sends the KEY_COLLECTED scene event and finally
 * runs the base collect flow. Start sets up only the flash, so drop, lifetime and hover are not
 * used.
 */
using UnityEngine;

public class Key : BaseItem {

	//ENUMERATIONS MEMBERS
	//----------------------
	public Global.eItemState currentState;
	public FXManager.eFXType spawningFX;
	public float spawnDelay;
	public AudioClip startCollectSound;

	//PRIVATE MEMBERS
	//-------------------------
	private float currentStepTimer;
	private bool spawnFXStarted;
	private Vector3 targetPos;
	private Vector3 dampVel = Vector3.zero;

	//===============================================
	protected override void Start()
	{
		if(showFlashFX)
		{
			InvokeRepeating("StartFlashFX", 0.5f, flashPeriod);
		}
	}

	//===================================
	protected override void Update()
	{
		// Counts down in every state and is only read while SPAWNING.
		currentStepTimer -= Time.deltaTime;
		
		switch (currentState)
		{
			case Global.eItemState.COLLECTED: ManageCollectedAnim();
				break;

			case Global.eItemState.SPAWNING:
				// Example: with spawnDelay 1, the FX fires at 0.7 s and the key appears at 1.0 s.
				if(!spawnFXStarted && currentStepTimer <= 0.3f)
				{
					spawnFXStarted = true;
					FXManager.SpawnFX(spawningFX, transform.position);
				}
				if(currentStepTimer <= 0.0f)
				{
					StartActive();
				}
				break;
		}
	}

	//----------------------------
	public void StartSpawning()
	{
		myRenderer.enabled = false;
		myRigidbody.isKinematic = true;
		currentState = Global.eItemState.SPAWNING;
		currentStepTimer = spawnDelay;
		gameObject.SetActive(true);
	}

	//--------------------------
	private void StartActive()
	{
		currentState = Global.eItemState.ACTIVE;
		myRenderer.enabled = true;
		myRigidbody.isKinematic = false;
	}

	//-----------------------------
	private void ManageCollectedAnim()
	{
		// Eases toward the target with a 0.35 s smoothing time.
		transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref dampVel, 0.35f);
		
		// Finishes once within 0.02 vertically of the target.
		if(Mathf.Abs(targetPos.y - transform.position.y) < 0.02f)
		{
			SetItemCollected();
		}
	}

	protected override void StartItemCollected()
	{
		currentState = Global.eItemState.COLLECTED;
		targetPos = transform.position;
		targetPos.y += 1.8f;
		// The body is made kinematic and stopped, and the collider disabled, so physics cannot
		// disturb the rise.
		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		GetComponent<Collider2D>().enabled = false;
		
		SoundManager.instance.PlaySoundAtPosition(startCollectSound, transform.position, -1, 1.0f, 1.0f);
	}

	//-------------------------
	private void SetItemCollected()
	{
		GameState.instance.levelManager.sceneControl.OnSceneEvent("KEY_COLLECTED", "");
		// The base flow plays the feedback and destroys the key.
		base.StartItemCollected();
	}
}
