/*
 * A gem pickup with a random sprite. Its size sets the scale and the collect sound's pitch and
 * volume. Collecting it plays a throttled sound, spawns FX, floats its value as text and destroys
 * it, with no quest notification.
 */
using UnityEngine;

public class Gem : BaseItem 
{
	//==========================================
	public enum eGemSize {SMALL=0, MEDIUM, BIG, BIGGEST};
	/// <summary>
	/// Static, so shared by all gems: at most one gem sound per 0.08 s, however many are picked at
	/// once.
	/// </summary>
	private static float collectSoundTimer;
	private float collectSoundPitch = 1.1f;
	private float collectSoundVolume = 0.85f;
	private static string[] spriteNames = {"Gem/A_blue", "Gem/A_red", 
											  "Gem/B_blue", "Gem/B_red",
											  "Gem/C_blue", "Gem/C_red"};

	

	//=========================================================================
	public void SetupGemItem(eGemSize size, int value)
	{
		// Chooses one of the six sprites at random.
		mySprite.SetSprite(spriteNames[UnityEngine.Random.Range(0, spriteNames.Length)]);

		switch (size)
		{
			case eGemSize.SMALL:
				transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);
				collectSoundPitch = 1.2f;
				collectSoundVolume = 0.7f;
				break;

			case eGemSize.MEDIUM:
				transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
				collectSoundPitch = 1.1f;
				collectSoundVolume = 0.85f;
				break;

			case eGemSize.BIG:
				transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
				collectSoundPitch = 1.0f;
				collectSoundVolume = 1.0f;
				break;

			// BIGGEST keeps the prefab's own scale.
			case eGemSize.BIGGEST:
				collectSoundPitch = 0.9f;
				collectSoundVolume = 1.0f;
				break;
		}

		itemInfo.intValue = value;
	}

	//---------------------------------
	protected override void StartItemCollected()
	{
		if(collectSoundTimer < Time.time)
		{
			collectSoundTimer = (Time.time + 0.08f);
			SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, collectSoundVolume, collectSoundPitch);
		}

		FXManager.SpawnFX(collectFX, transform.position);

		// Shows intValue, set from the value argument.
		FXManager.SpawnTextUP(itemInfo.intValue.ToString("0"), transform.position, Color.white, 2.0f);

		Destroy(gameObject);
	}
}
