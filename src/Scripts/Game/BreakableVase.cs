/*
 * Vase variant: base breaking, plus break particles when visible, then the GameObject is
 * destroyed.
 */
using UnityEngine;

public class BreakableVase : BreakableObject {
	protected override void StartObjectBroken() {
		base.StartObjectBroken();
		
		// Lanzamos las particulas
		if (myRenderer.isVisible) {
			FXManager.SpawnFX(breakParticles, transform.position);
		}
		
		Destroy(gameObject);
	}
}
