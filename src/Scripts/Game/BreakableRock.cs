/*
 * Rock variant of the breakable base. A hit flashes and, when on screen, spawns hit particles at
 * the shot or at the rock, with no hit sound. Breaking repeats the base sequence but spreads break
 * particles according to rock size, saves DESTROYED in an optional PersistentState found in Awake,
 * and destroys the GameObject.
 */
using UnityEngine;

public class BreakableRock : BreakableObject {
	
	public enum eRockSize {
		SIZE_1X1 = 0,
		SIZE_2X2,
		SIZE_3X2,
	};
	public eRockSize rockSize;

	private PersistentState myPersistentState;
	//----------------------------------------------------------------

	#region PUBLIC-METHODS
	protected override void Awake() {
		// Base Awake runs first so the damage callback is wired.
		base.Awake();
		myPersistentState = GetComponent<PersistentState>();
	}
	#endregion
	
	#region PRIVATE-METHODS
	protected override void StartObjectHit(GameObject shot) {
		StartFlashFX();
		if (myRenderer.isVisible) {
			FXManager.SpawnFX(hitParticles, shot ? shot.transform.position : transform.position);
		}
	}
	
	protected override void StartObjectBroken() {
		if (currentState != eObjectState.ALIVE) {
			return;
		}
		
		currentState = eObjectState.BREAKING;
		
		// Desactivamos el collider
		myHitInterface.SetObjectDestroyed(true);
		
		// Lanzamos las particulas
		Vector3 fxPos = transform.position;
		
		// Play Sound
		if (breakSound) {
			SoundManager.instance.PlaySoundAtPosition(breakSound, transform.position, mapZoneID);
		}
		
		switch (rockSize) {
			case eRockSize.SIZE_1X1:
				if (myRenderer.isVisible) {
					FXManager.SpawnFX(breakParticles, fxPos);
				}
				break;
				
			// Two bursts at x-0.2 and x+0.2, because the second step adds 0.4 to the already
			// shifted x.
			case eRockSize.SIZE_2X2:
				if (myRenderer.isVisible) {
					fxPos.x -= 0.2f;
					FXManager.SpawnFX(breakParticles, fxPos);
					
					fxPos.x += 0.4f;
					FXManager.SpawnFX(breakParticles, fxPos);
				}
				break;
				
			// Three bursts: at x-0.4, at the unshifted centre, and at x+0.4 after adding 0.8.
			case eRockSize.SIZE_3X2:
				if (myRenderer.isVisible) {
					fxPos.x -= 0.4f;
					FXManager.SpawnFX(breakParticles, fxPos);

					FXManager.SpawnFX(breakParticles, transform.position);
					
					fxPos.x += 0.8f;
					FXManager.SpawnFX(breakParticles, fxPos);
				}
				break;
		}
		
		GenerateLoot();
		
		// Guardamos
		if (myPersistentState) {
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}

		Destroy(gameObject);
	}
	#endregion
}
