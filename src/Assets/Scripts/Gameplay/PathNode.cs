/*
 * One node of a doubly linked path that PathFollower walks; the gizmo draws the link to the next
 * node.
 */
using UnityEngine;

public class PathNode : MonoBehaviour {

  public PathNode previous;
  public PathNode next;
  
  void OnDrawGizmos() {
    if (next != null) {
      Gizmos.DrawLine(transform.position, next.transform.position);
    }
    
    Gizmos.DrawIcon(transform.position, "PathNode");
  }

}
