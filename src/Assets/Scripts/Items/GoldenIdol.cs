/*
 * Floats a translated "GOLDEN IDOL!" text, then runs the base collect flow, which adds its own
 * text and destroys the item.
 */
using UnityEngine;

public class GoldenIdol : BaseItem 
{
	protected override void StartItemCollected()
	{
		FXManager.SpawnTextUP(Langs._tr("GOLDEN IDOL!"), transform.position, Color.white, 2.0f);

		base.StartItemCollected();
	}

}
