/*
 * Draws a cyan 0.8-wide editor box on the object's position, as tall as start lifetime times start
 * speed: 2 s at 1.5 gives 3 units.
 */
using UnityEngine;

public class BubblesGenerator : MonoBehaviour {

	void OnDrawGizmos() {
		ParticleSystem ps = GetComponent<ParticleSystem>();
		
		Vector3 size = new Vector3(0.8f, 0, 0);
		Vector3 pos = transform.position;

		if (ps != null) {
			size.y = ps.main.startLifetime.constant * ps.main.startSpeed.constant;
			pos.y += size.y / 2;

			Gizmos.color = Color.cyan;
			Gizmos.DrawWireCube(pos, size);
		}
	}
}
