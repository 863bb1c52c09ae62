/*
 * Moves an object along a chain of PathNodes at a constant speed, either once or back and forth.
 * The object never heads straight for a node: it chases a target point, and once it is within
 * pathSmoothness of that point the point itself starts sliding along the path, so corners are cut
 * into curves. MoveTargetPoint advances the point and SelectNexTargetNode picks the following
 * node; MoveObject moves the object and stops it when the final point is reached. Pause and resume
 * messages from the level freeze it.
 */
using UnityEngine;

public class PathFollower : MonoBehaviour {

  public enum ePathWrapMode {
    SINGLE, PING_PONG
  }
  
  // CONFIG DATA

  public ePathWrapMode      wrapMode;
  public PathNode           startNode;
  /// <summary>
  /// Distance at which the target point starts leading the object; larger values round corners
  /// more.
  /// </summary>
  public float              pathSmoothness;
  public float              speed;
  
  // DATA

  private Vector3           targetPoint;
  private PathNode 	        targetNode;
  private bool              isGoingBack;
  /// <summary>
  /// Set when SINGLE mode reaches the last node; the object then stops once it reaches the target
  /// point.
  /// </summary>
  private bool              targetPointEnd;
  private bool		          targetPointStarted;
  private bool              isPaused;

  // PROPERTIES
  
  public Global.eDirection lookDirectionX { get; private set; }
  public Global.eDirection lookDirectionY { get; private set; }
  
  public bool isObjectMoving {
    get;
    private set;
  }

  public Vector2 currentDirection {
    get;
    private set;
  }

  //
  // PUBLIC
  //
  
  void Start() {
    currentDirection = Vector2.zero;
  }
  
  void Update() {
    if (isPaused || !isObjectMoving) {
      return;
    }
    
    // This logic will make the target point follow behind the character, creating
    // a straight path between the current character position and the target point
    // until the target node is reached.
    // This is done to avoid overshooting with bigger speed values...

    if (!targetPointStarted && IsBelowSmoothnessDistance()) {
      targetPointStarted = true;
    }

    if (targetPointStarted && !targetPointEnd) {
      MoveTargetPoint();
      // Moving the point a second step lets it pull ahead again, so the object, moving at the same
      // speed, keeps trailing instead of reaching it.
      if (IsBelowSmoothnessDistance()) {
        MoveTargetPoint();
      }
    }
    
    MoveObject();
  }

  /// <summary>
  /// Snaps the object to startNode and aims at startNode.next, which must be set.
  /// </summary>
  public void StartMoving() {
    transform.position = startNode.transform.position;
  
    targetNode         = startNode.next;
    targetPoint        = targetNode.transform.position;
    targetPointStarted = false;
    targetPointEnd     = false;
    
    isObjectMoving     = true;
  }

  public void StopMoving() {
    isObjectMoving = false;
  }

  private bool IsBelowSmoothnessDistance() {
    return Vector2.Distance((Vector2)transform.position, (Vector2)targetPoint) <= pathSmoothness;
  }

  private void MoveTargetPoint() {
	  if (targetPointEnd) {
      return;
    }
    
    // Example: speed 4 and a 0.25 s frame move the point at most 1 unit this frame.
    var deltaSpeed = speed * Time.deltaTime;
    
    targetPoint = Vector3.MoveTowards(targetPoint, targetNode.transform.position, deltaSpeed);
    if (targetPoint == targetNode.transform.position) {
      // Adjust the final point to have the EXACT same position
      targetPoint = targetNode.transform.position;
      SelectNexTargetNode();
    }
  }
  
  private void SelectNexTargetNode() {
    switch(wrapMode) {
      case ePathWrapMode.SINGLE:
        if (targetNode.next != null) {
          targetNode = targetNode.next;
        } else {
          targetPointEnd = true;
        }
        break;
        
      case ePathWrapMode.PING_PONG:
        if (!isGoingBack) {
          if (targetNode.next != null) {
            targetNode = targetNode.next;
          } else {
            // PING_PONG reverses at either end by turning to the neighbour on the other side.
            targetNode = targetNode.previous;
            isGoingBack = true;
          }
        } else {
          if (targetNode.previous != null) {
            targetNode = targetNode.previous;
          } else {
            targetNode = targetNode.next;
            isGoingBack = false;
          }
        }
        break;
    }
  }
  
  private void MoveObject() {
    UpdateLookDirections();

    // Kept unnormalised, so its length is the remaining distance to the target point.
    currentDirection = (targetPoint - transform.position);
    
    var deltaSpeed = speed * Time.deltaTime;
    
    transform.position = Vector3.MoveTowards(transform.position, targetPoint, deltaSpeed);
    if (transform.position == targetPoint) {
      // Adjust the final point to have the EXACT same position
      transform.position = targetPoint;
      if (targetPointEnd) {
        isObjectMoving = false;
      }
    }
  }

  private void UpdateLookDirections() {
    // When the positions are equal on an axis the previous look direction is kept.
    if (transform.position.x < targetPoint.x) {
      lookDirectionX = Global.eDirection.RIGHT;
    } else if (transform.position.x > targetPoint.x) {
      lookDirectionX = Global.eDirection.LEFT;
    }
    if (transform.position.y < targetPoint.y) {
      lookDirectionY = Global.eDirection.UP;
    } else if (transform.position.y > targetPoint.y) {
      lookDirectionY = Global.eDirection.DOWN;
    }
  }

  /// <summary>
  /// Receives the OnPauseGame and OnResumeGame broadcasts sent by LevelManager.SetLevelPaused.
  /// </summary>
  private void OnPauseGame() {
    isPaused = true;
  }

  private void OnResumeGame() {
    isPaused = false;
  }
  
  void OnDrawGizmos() {
    Gizmos.DrawSphere(targetPoint, 0.1F);
  }

}
