/*
 * On shot death, marks the shot dead, spawns its impact effect slightly in front of it and
 * destroys it at once.
 */
using UnityEngine;

public class FloaterShot : BaseShot 
{
	//-- StartShotDeath -------------------------------------
	protected override void StartShotDeath()
	{
		currentShotState = eState.DEAD;
		
		Vector3 fxPosition = transform.position;
		fxPosition.z -= 0.01f;
		
		FXManager.SpawnFX(impactFX, fxPosition);
		
		Destroy(gameObject);
	}
}
