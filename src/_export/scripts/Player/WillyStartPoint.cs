/*
 * Draws a gizmo icon at this object's position in the editor.
 */
using UnityEngine;

public class WillyStartPoint:MonoBehaviour
{
	private void OnDrawGizmos() {
			Gizmos.DrawIcon(transform.position, "WillyStartPoint.png", true);
		}

}
