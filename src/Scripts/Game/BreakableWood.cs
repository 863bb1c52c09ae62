/*
 * Wood variant of the breakable base. Hits flash and spawn particles when visible, without a hit
 * sound. Breaking disables hit detection, plays its sound with an extra 0.5 argument, spawns one
 * particle burst, rolls loot and destroys the object without saving any state.
 */
using UnityEngine;

public class BreakableWood : BreakableObject {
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
			SoundManager.instance.PlaySoundAtPosition(breakSound, transform.position, mapZoneID, 0.5f);
		}
		
		if (myRenderer.isVisible) {
			FXManager.SpawnFX(breakParticles, fxPos);
		}
		
		GenerateLoot();
		
		Destroy(gameObject);
	}
}
