/*
 * Plays the spawn sound at half volume and rises 0.5 units over moveTime seconds. It then sends
 * NotifyEvent to its notifier, spawns FX, plays the collect sound and destroys itself.
 */
using UnityEngine;

public class Idol_Gold_Deliver_Item : MonoBehaviour {

	public FXManager.eFXType collectFX;
	public AudioClip spawnSound;
	public AudioClip collectSound;
	
	public float moveTime;
	private float moveTimer;
	private Vector3 startPos;
	private Vector3 destPos;

    public EventNotifier myEventNotifier;

	//==========================================================
	void Start()
	{
		startPos = transform.position;
		destPos = startPos;
		destPos.y += 0.5f;
		moveTimer = 0.0f;
		SoundManager.instance.PlaySoundAtPosition(spawnSound, transform.position, -1, 0.5f, 1.0f);
	}

	//-------------------------------------
	void Update()
	{
		// Normalized progress. Example: with moveTime 2, it grows 0.5 per second.
		moveTimer += (Time.deltaTime * (1.0f / moveTime));

		// Vector3.Lerp clamps progress at 1, so the item stops at destPos.
		transform.position = Vector3.Lerp(startPos, destPos, moveTimer);

		if(moveTimer >= 1.0f)
		{
			SetItemCollected();
		}
	}

	//--------------------------------------
	void SetItemCollected()
	{
        // Default SendMessage options require a receiver.
        myEventNotifier.SendMessage("NotifyEvent");

		FXManager.SpawnFX(collectFX, transform.position);
		SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, 1.0f, 1.0f);
		Destroy(gameObject);
	}
}
