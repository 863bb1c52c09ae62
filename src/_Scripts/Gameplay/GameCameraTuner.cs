/*
 * While a collider whose tag starts with "Character" stays in this trigger, hands this object's
 * offset and zoom factor to the shared camera control.
 */
using System;
using UnityEngine;

public class GameCameraTuner : MonoBehaviour
{
	public Vector2 cameraOffset;

	public float cameraZoomFactor;

	private float nextEventTime;

	private void OnTriggerStay2D(Collider2D collider)
	{
		if (collider.tag.StartsWith("Character") && Time.time > nextEventTime)
		{
			// Limits the hand-off to once every 0.2 seconds.
			nextEventTime = Time.time + 0.2f;
			GameCameraControl.instance.SetCameraTunerValues(cameraOffset, cameraZoomFactor);
		}
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(base.transform.position, "CameraTuner.png", true);
	}
}
