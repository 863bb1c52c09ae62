/*
 * Spawns a random cloud prefab every rate seconds at a random point inside areaSize, centred on
 * this object. Each cloud gets a random velocity, a random scale and the shared maxDistance. No
 * clouds spawn while paused.
 */
using UnityEngine;

public class BGCloudGenerator : MonoBehaviour {
	private float nextCloudTimer;
	private bool isPaused;

	public GameObject[] clouds;
	public float rate;
	public Vector2 areaSize;
	public float maxDistance;
	public Vector2 minVelocity;
	public Vector2 maxVelocity;
	public float minScale;
	public float maxScale;

	private void Update() {
		if(this.isPaused) return;

		// nextCloudTimer starts at 0, so the first cloud appears on the first unpaused frame.
		this.nextCloudTimer -= Time.deltaTime;
		if(this.nextCloudTimer <= 0.0f) {
			this.nextCloudTimer = this.rate;
			this.GenerateCloud();
		}
	}

	private void GenerateCloud() {
		GameObject go = Instantiate(clouds[Random.Range(0, clouds.Length)],
			SceneContainer.instance.transform);
		
		Vector3 pos = go.transform.position;
		// Offsets span half the area each way, so with areaSize.x at 4 the x offset falls between
		// -2 and 2.
		pos.x = this.transform.position.x + Random.Range(-this.areaSize.x/2.0f, +this.areaSize.x/2.0f);
		pos.y = this.transform.position.y + Random.Range(-this.areaSize.y/2.0f, +this.areaSize.y/2.0f);
		go.transform.position = pos;

		// These fields are set right after Instantiate, before the cloud's Start reads them.
		BGCloud cloud = go.GetComponent<BGCloud>();
		cloud.maxDistance = this.maxDistance;
		Vector2 velocity;
		velocity.x = Random.Range(this.minVelocity.x, this.maxVelocity.x);
		velocity.y = Random.Range(this.minVelocity.y, this.maxVelocity.y);
		cloud.velocity = velocity;
		cloud.scale = Random.Range(minScale, maxScale);
	}

	private void OnPauseGame() {
		this.isPaused = true;
	}

	private void OnResumeGame() {
		this.isPaused = false;
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireCube(this.transform.position, this.areaSize);
		Gizmos.DrawIcon(this.transform.position, "Cloud.png", true);
	}
}
