/*
 * Collecting plays the sound and FX, floats intValue as text and destroys the object. This
 * replaces the base collect flow, so no quest notifications are sent.
 */
using UnityEngine;

public class GemsBunch : BaseItem 
{
	//BaseItem virtual method
	//-----------------------------------
	protected override void StartItemCollected()
	{
		SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, 1.0f, 1.0f);

		FXManager.SpawnFX(collectFX, transform.position);

		FXManager.SpawnTextUP(itemInfo.intValue.ToString("0"), transform.position, Color.white, 2.0f);

		Destroy(gameObject);
	}
}
