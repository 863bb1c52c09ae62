/*
 * When an activator reports the DESTROYED state, it records that state as persistent, spawns
 * fifteen death effects scattered inside a unit circle around itself, then destroys itself.
 */
using UnityEngine;

public class WormSlime : MonoBehaviour
{
	public FXManager.eFXType deathFX;

	private void StartDeath()
	{
		GetComponent<PersistentState>().SetPersistentState(Global.eItemState.DESTROYED);
		for (int i = 0; i < 15; i++)
		{
			Vector3 pos = transform.position + (Vector3)Random.insideUnitCircle;
			FXManager.SpawnFX(deathFX, pos);
		}

		Destroy(gameObject);
	}

	private void OnActivatorEvent(Global.eItemState state)
	{
		if (state == Global.eItemState.DESTROYED) StartDeath();
	}
}
