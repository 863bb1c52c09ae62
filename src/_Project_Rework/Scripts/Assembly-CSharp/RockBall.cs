/*
 * Manages a rolling rock's sounds and its pause and carry behavior. A looping rumble plays while
 * the rock is on screen and spinning fast. Hit sounds play on hard impacts. Carry messages from
 * PortableObject silence the rock and rebind its Rigidbody2D. Pausing saves and restores the
 * body's motion.
 */
using UnityEngine;

public class RockBall : MonoBehaviour
{
	[HideInInspector]
	public int mapZoneID;

	public float damage;

	public AudioClip soundHit1;
	public AudioClip soundHit2;

	bool playingRumble;

	public Rigidbody2D myRigidbody;
	public Renderer myRenderer;
	public AudioSource myAudio;
	public FluidCheckerObject myFluidChecker;

	//PAUSE DATA
	bool isPaused;
	Global.BasicRigidbodyBackup rigidbodyBackup;

	bool isCarrying;

	void Update()
	{
		if (isCarrying)
			return;

		// Rumble starts when the absolute angular velocity goes above 50 degrees per second while
		// visible. It stops below 50 or when off screen. Exactly 50 leaves it as it is.
		if (myRenderer.isVisible) {
			if (Mathf.Abs (myRigidbody.angularVelocity) > 50 && !playingRumble) {
				myAudio.Play ();
				playingRumble = true;
			} else if (Mathf.Abs (myRigidbody.angularVelocity) < 50 && playingRumble) {
				myAudio.Stop ();
				playingRumble = false;
			}
		} else {
			if (playingRumble) {
				myAudio.Stop ();
				playingRumble = false;
			}
		
		}	
	}

	void OnPauseGame()
	{
		if (isPaused)
			return;

		isPaused = true;

		// If the body is missing, for example while carried, only the flag changes and no backup
		// is taken.
		if (myRigidbody == null)
			return;

		//save rigidbody data
		rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
		rigidbodyBackup.velocity = myRigidbody.velocity;
		rigidbodyBackup.angularVelocity = myRigidbody.angularVelocity;

		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		myRigidbody.angularVelocity = 0;
	}

	void OnResumeGame()
	{
		if (!isPaused)
			return;

		isPaused = false;

		if (myRigidbody == null)
			return;

		//restore rigidbody data
		myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
		myRigidbody.velocity = rigidbodyBackup.velocity;
		myRigidbody.angularVelocity = rigidbodyBackup.angularVelocity;
	}

	void OnStartCarrying()
	{
		isCarrying = true;

		myAudio.Stop ();
		playingRumble = false;
	}

	void OnStopCarrying()
	{
		isCarrying = false;

		// PortableObject builds a new Rigidbody2D on drop, so the reference must be fetched again.
		// Only then does the fluid checker get RestoreRigidbodyValues.
		myRigidbody = GetComponent<Rigidbody2D> ();
		if (myFluidChecker)
			myFluidChecker.RestoreRigidbodyValues ();
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (isCarrying)
			return;
		
		string tag = collision.collider.tag;
		// Contacts with characters, enemies and shots make no hit sound.
		if (tag == "CharacterBody" || tag == "EnemyBody" || tag == "PlayerShot")
			return;
		
		// Needs the rock moving faster than 0.5 and an impact above 1, on screen. It then picks
		// one of two clips at random.
		if (myRigidbody.velocity.magnitude > 0.5f && collision.relativeVelocity.magnitude > 1f && myRenderer.isVisible) {
			SoundManager.instance.PlaySoundAtPosition (Random.value > 0.5f ? soundHit1 : soundHit2, transform.position, mapZoneID, 1, 1);				
		}
	}
}
