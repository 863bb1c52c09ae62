/*
 * Sends a scene event when a character enters this trigger, optionally only once.
 */
using UnityEngine;

public class SceneEventTrigger : MonoBehaviour {

  // CONFIG DATA

  public string eventTag;
  public bool   onlyOnce;

  // DATA

  private PersistentState myPersistentState;

  private bool			        alreadyUsed;

  //
  // PUBLIC
  //

  void Start() {
    myPersistentState = GetComponent<PersistentState>();
  }

  void SendEvent() {
    if (alreadyUsed) {
      return;
    }

    // The event goes to the current level's SceneControl with an empty second argument.
    GameState.instance.levelManager.sceneControl.OnSceneEvent(eventTag, "");
    
    if (onlyOnce) {
      alreadyUsed = true;
      // Saving DESTROYED lets a PersistentState with autodestroyByState remove this trigger the
      // next time the map loads.
      if (myPersistentState) {
        myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
      }
    }
  }

  void OnTriggerEnter2D(Collider2D collider) {
    if (alreadyUsed) {
      return;
    }

    // Only colliders whose tag begins with "Character" fire the event.
    if (!collider.tag.StartsWith("Character")) {
      return;
    }

    SendEvent();
  }
  
  void OnDrawGizmos() {
    Gizmos.DrawIcon(transform.position, "Event");
  }

}
