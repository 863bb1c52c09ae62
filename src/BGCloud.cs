/*
 * Moves a cloud at a fixed velocity and destroys it once it is maxDistance from where it started.
 * Pausing stops its body and resuming restores the stored velocity.
 */
using UnityEngine;

public class BGCloud : MonoBehaviour {

	public float maxDistance;
	public Vector2 velocity;
	public float scale;
	public Rigidbody2D myRigidbody;

	private Vector3 startPos;

	private bool isPaused;

	// Use this for initialization
	void Start () {
		// Start applies scale and velocity, so whoever spawns the cloud must set these fields
		// before Start runs.
		this.startPos = transform.position;
		this.transform.localScale = new Vector3(this.scale, this.scale, 1.0f);
		this.myRigidbody.velocity = this.velocity;
	}
	
	// Update is called once per frame
	void Update () {
		if(this.isPaused) return;

		Vector3 curPos = this.transform.position;
		Vector3 dist = curPos - this.startPos;
		if(dist.magnitude >= this.maxDistance) {
			Destroy(this.gameObject);
		}
	}

	private void OnPauseGame() {
		this.isPaused = true;
		this.myRigidbody.velocity = Vector2.zero;
	}

	private void OnResumeGame() {
		this.isPaused = false;
		this.myRigidbody.velocity = this.velocity;
	}
}
