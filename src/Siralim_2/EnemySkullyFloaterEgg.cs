/*
 * An egg enemy that counts down maxLifeTime and then hatches its content prefab in place, handing
 * on its own generator. Killing it first destroys it with the death effect and no hatch.
 */
using UnityEngine;

public class EnemySkullyFloaterEgg : Enemy
{
	public GameObject content;

	public Color flashColor;

	// Update is called once per frame
	protected override void Update()
	{
		if(isPaused)
		{
			return;
		}

		// maxLifeTime is used as a countdown. Since base.Update is not called, the countdown is
		// the egg's only per-frame work.
		maxLifeTime -= Time.deltaTime;
		if(maxLifeTime <= 0f)
		{
			Open();
		}
	}

	protected override void LateUpdate()
	{
		if(isPaused)
		{
			return;
		}
		
		if(isFlashing)
		{

			myRenderer.material.SetFloat("_FlashAmount", (flashTimer / FLASH_FX_TIME) * flashAmount);
			// The flash uses the egg's own flashColor, set on every frame of the flash.
			myRenderer.material.SetColor("_FlashColor", flashColor);
			flashTimer -= Time.deltaTime;
			if(flashTimer <= 0f)
			{
				isFlashing = false;
			}
		}
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		currentState = eState.DEAD;

		FXManager.SpawnFX(deathFX, transform.position);
		SoundManager.instance.PlaySoundAtPosition(soundDeath, this.transform.position, mapZoneID, 1f, 1f);

		GameObject.Destroy(this.gameObject);
	}

	void Open()
	{
		currentState = eState.DEAD;

		GameObject enemy = Instantiate(content, transform.position, content.transform.rotation, SceneContainer.instance.transform) as GameObject;
		// The hatched enemy gets this egg's generator rather than the egg, so it counts as a child
		// of whatever laid the egg.
		enemy.GetComponent<Enemy>().generator = this.generator;
		SoundManager.instance.PlaySoundAtPosition(soundDeath, this.transform.position, mapZoneID, 1f, 1f);

		GameObject.Destroy(this.gameObject);
	}

}
