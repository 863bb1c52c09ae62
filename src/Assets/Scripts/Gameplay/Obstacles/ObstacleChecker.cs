/*
 * Tests whether anything other than the object's own colliders overlaps a rectangle on one side of
 * it. Each AreaSet holds four rectangles (left, up, right, down) given as a centre offset and
 * size. Awake turns these into corner offsets once, and each CheckObtacle call adds the current
 * reference position to get world corners in shared fields before the physics query.
 * InitializeStaticData builds the layer mask and must run before checks use it.
 */
using UnityEngine;

public class ObstacleChecker : MonoBehaviour {

  [System.Serializable]
  public struct Area
  {
    public Vector2 size;
    public Vector2 position;
    /// <summary>
    /// When set, the area follows this transform instead of the object's own.
    /// </summary>
    public Transform trfPosition;
    [HideInInspector]
    public Vector2 areaPointA;
    [HideInInspector]
    public Vector2 areaPointB;
  }

  [System.Serializable]
  public struct AreaSet {
    public Area areaLeft;
    public Area areaUp;
    public Area areaRight;
    public Area areaDown;
  }

  // STATIC DATA

  private static int checkLayersMask;

  // CONFIG DATA

  public Collider2D   myCollider1;
  /// <summary>
  /// Optional second own collider; when empty only myCollider1 is excluded.
  /// </summary>
  public Collider2D   myCollider2;
  
  // DATA

  private Collider2D[] checkResults;
  private int          resultsCount;
  
  // The check area and auxiliar calculations
  
  public AreaSet[]     areaSets;
  
  /// <summary>
  /// Scratch corners shared by UpdateWorldAreaPoints and CheckObtacle; only valid right after the
  /// update.
  /// </summary>
  private Vector2      finalAreaPointA = Vector2.zero;
  private Vector2      finalAreaPointB = Vector2.zero;

  //
  // PUBLIC
  //
  
  public static void InitializeStaticData() {
    // Combines the Ground, Enemies, MapObjects and QuestItems layers; anything else is ignored by
    // the check.
    checkLayersMask = 1 << LayerMask.NameToLayer("Ground");
    checkLayersMask |= 1 << LayerMask.NameToLayer("Enemies");
    checkLayersMask |= 1 << LayerMask.NameToLayer("MapObjects");
    checkLayersMask |= 1 << LayerMask.NameToLayer("QuestItems");
  }

  void Awake() {
    checkResults = new Collider2D[3];
    
    for (int i = 0 ; i < areaSets.Length ; i++) {
      CalculateAreaRelativePoints(ref areaSets[i].areaLeft);
      CalculateAreaRelativePoints(ref areaSets[i].areaUp);
      CalculateAreaRelativePoints(ref areaSets[i].areaRight);
      CalculateAreaRelativePoints(ref areaSets[i].areaDown);
    }
  }
  
  /// <summary>
  /// Example: position (1, 0) and size (2, 4) give A = (0, 2) and B = (2, -2).
  /// </summary>
  private void CalculateAreaRelativePoints(ref Area area) {
    area.areaPointA = new Vector2(area.position.x - (area.size.x / 2), area.position.y + (area.size.y / 2));
    area.areaPointB = new Vector2(area.position.x + (area.size.x / 2), area.position.y - (area.size.y / 2));
  }
  
  /// <summary>
  /// setID selects the area set; a value outside areaSets throws IndexOutOfRangeException.
  /// </summary>
  public bool CheckObtacle(Global.eDirection direction, int setID = 0) {
    switch (direction) {
      case Global.eDirection.LEFT:
        UpdateWorldAreaPoints(ref areaSets[setID].areaLeft);
        break;
      case Global.eDirection.RIGHT:
        UpdateWorldAreaPoints(ref areaSets[setID].areaRight);
        break;
      case Global.eDirection.UP:
        UpdateWorldAreaPoints(ref areaSets[setID].areaUp);
        break;
      case Global.eDirection.DOWN:
        UpdateWorldAreaPoints(ref areaSets[setID].areaDown);
        break;
    }
    
    resultsCount = Physics2D.OverlapAreaNonAlloc(finalAreaPointA, finalAreaPointB, checkResults, checkLayersMask);
    for (int i = 0 ; i < resultsCount ; i++) {
      if (myCollider2) {
        // The first hit that is not one of the object's own colliders counts as an obstacle.
        if (checkResults[i] != myCollider1 && checkResults[i] != myCollider2) {
          return true;
        }
      } else {
        if (checkResults[i] != myCollider1) {
          return true;
        }
      }
    }
    
    return false;
  }
  
  private void UpdateWorldAreaPoints(ref Area area) {
    Vector2 activeReference = area.trfPosition ? (Vector2)area.trfPosition.position : (Vector2)transform.position;
    
    finalAreaPointA.x = activeReference.x + area.areaPointA.x;
    finalAreaPointA.y = activeReference.y + area.areaPointA.y;
    
    finalAreaPointB.x = activeReference.x + area.areaPointB.x;
    finalAreaPointB.y = activeReference.y + area.areaPointB.y;
  }
  
  /// <summary>
  /// Draws each area centred on the same reference position the check uses, so the gizmos match the
  /// tested rectangles.
  /// </summary>
  void OnDrawGizmos() {
    Vector3 pos, size;
    Color oldC = Gizmos.color;

    Gizmos.color = Color.yellow;

    foreach (var set in areaSets) {
      if (set.areaLeft.trfPosition) {
        pos = set.areaLeft.trfPosition.position + (Vector3)set.areaLeft.position;
      } else {
        pos = transform.position + (Vector3)set.areaLeft.position;
      }
      size = set.areaLeft.size;
      Gizmos.DrawWireCube(pos, size);
  
      if (set.areaUp.trfPosition) {
        pos = set.areaUp.trfPosition.position + (Vector3)set.areaUp.position;
      } else {
        pos = transform.position + (Vector3)set.areaUp.position;
      }
      size = set.areaUp.size;
      Gizmos.DrawWireCube(pos, size);
  
      if (set.areaRight.trfPosition) {
        pos = set.areaRight.trfPosition.position + (Vector3)set.areaRight.position;
      } else {
        pos = transform.position + (Vector3)set.areaRight.position;
      }
      size = set.areaRight.size;
      Gizmos.DrawWireCube(pos, size);
  
      if (set.areaDown.trfPosition) {
        pos = set.areaDown.trfPosition.position + (Vector3)set.areaDown.position;
      } else {
        pos = transform.position + (Vector3)set.areaDown.position;
      }
      size = set.areaDown.size;
      Gizmos.DrawWireCube(pos, size);
    }
    
    Gizmos.color = oldC;
  }

}
