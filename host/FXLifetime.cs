// The engine's part of an FX prefab: in Unity a particle burst ends and its stop action destroys the object;
// the stand-in's ParticleSystem has no stop action, so this removes the FX once it has played.
using UnityEngine;

public class FXLifetime : MonoBehaviour {
	public float seconds = 1f;

	float timer;

	void Update() {
		timer += Time.deltaTime;
		if (timer >= seconds) Destroy(gameObject);
	}
}
