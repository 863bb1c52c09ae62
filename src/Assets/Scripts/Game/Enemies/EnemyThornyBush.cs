/*
 * Runs a static thorny bush enemy that pulses a flash overlay on its thorns while alive and burns
 * out when killed, instead of vanishing at once. StartEnemyDeath switches it to DYING, starts the
 * flames and burn audio, and marks it destroyed. Update then darkens the body over totalBurnTime
 * and calls EndEnemyDeath, which spawns a smoke cloud and destroys the object 1.3 s later. The
 * pause handlers stop and restart the burn audio.
 */
using UnityEngine;

public class EnemyThornyBush : Enemy {

	public Global.eSize objectSize;
	public float totalBurnTime; // fx time, enemy must be destroyed, but persists for all the fx
	public float burnSoundVolume;
	public tk2dSprite bodyFlashSpr;
	public ParticleSystem toxicParticles;
	public ParticleSystem flameParticles;
	private float burnTimer;
	private float normTimer;
	private Color startColor = Color.white;
	private Color endColor = Color.black;

	// thorny flash
	public AnimationCurve thornFlashCurve;
	private Color thornFlashColor = Color.white;
	private float thornFlashTimer;
	private float flashStartDelay;

	//----------------------------------------------
	protected override void Start () {
		base.Start ();

		// A random delay of 0 to 1 s keeps several bushes from flashing in unison.
		flashStartDelay = Random.Range(0f, 1f);
	}

	//----------------------------------------------
	protected override void Update () {
		if(isPaused) {
			return;
		}

		switch(currentState) {
			case eState.DYING:
				burnTimer -= Time.deltaTime;
				if(burnTimer <= 0) {
					burnTimer = 0;
					EndEnemyDeath();
				}
				// normTimer runs from 0 to 1 over the burn. With totalBurnTime 2 and 0.5 s left it
				// is 0.75, so the body is three quarters of the way from white to black.
				normTimer = 1 - (burnTimer/totalBurnTime);
				bodySpr.color = Color.Lerp(startColor, endColor, normTimer);
				break;
			case eState.DEAD:

				break;
			default:
				ManageThornFlash();
				break;
		}
	}

	//---------------------------------------------
	void ManageThornFlash() {
		if(flashStartDelay > 0) {
			flashStartDelay -= Time.deltaTime;
			return;
		}
		
		thornFlashTimer += Time.deltaTime;
		// The flash loops every 2 s, so thornFlashCurve is sampled over 0 to 2.
		if(thornFlashTimer >= 2) {
			thornFlashTimer = 0;
		}
		thornFlashColor.a = thornFlashCurve.Evaluate(thornFlashTimer);
		bodyFlashSpr.color = thornFlashColor;
		
	}

	//---------------------------------------------
	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		currentState = eState.DYING;
		burnTimer = totalBurnTime;
		flameParticles.Play();
		toxicParticles.Stop();
		myAudioSource.volume = burnSoundVolume * SoundManager.instance.fxMasterVolume;
		myAudioSource.Play();
		// Hides the thorn flash for good, because ManageThornFlash no longer runs in DYING.
		bodyFlashSpr.color = Color.clear;
		if(myPersistentState) {
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}
	}

	//---------------------------------------------
	// end
	void EndEnemyDeath() {
		currentState = eState.DEAD;

		flameParticles.Stop();
		
		Vector3 position = transform.position;
		position.y -= 0.2f;
		position.z -= 0.1f;
		// SMALL and MEDIUM both use the medium smoke cloud.
		switch(objectSize) {
			case Global.eSize.SMALL:
        		FXManager.SpawnFX(FXManager.eFXType.SMOKE_CLOUD_MEDIUM, position);
				break;
			case Global.eSize.MEDIUM:
        		FXManager.SpawnFX(FXManager.eFXType.SMOKE_CLOUD_MEDIUM, position);
				break;
			case Global.eSize.BIG:
        		FXManager.SpawnFX(FXManager.eFXType.SMOKE_CLOUD_BIG, position);
				break;
		}
		
		Invoke("DestroyEnemy", 1.3f);
	}

	//---------------------------------------------
	void DestroyEnemy() {
		Destroy(gameObject);
	}

	#region PAUSE
	//----------------------------------------------
	protected override void OnPauseGame() {
		if(isPaused) {
			return;
		}
		base.OnPauseGame();
		if(currentState == eState.DYING) {
			myAudioSource.Pause();
		}
	}

	//----------------------------------------------
	protected override void OnResumeGame() {
		if(!isPaused) {
			return; 
		}

		base.OnResumeGame();
		if(currentState == eState.DYING) {
			// Volume is reapplied so that a master volume change made during the pause takes
			// effect.
			myAudioSource.volume = burnSoundVolume * SoundManager.instance.fxMasterVolume;
			myAudioSource.UnPause();
		}
	}
	#endregion
}
