/*
 * Ties an object to a per-map state slot and can remove it on load when that slot says it is gone.
 */
using UnityEngine;

public class PersistentState : MonoBehaviour {

  // CONFIG DATA
  
  public int               objectID;
  public Global.eItemState stateValue;
  public bool              autodestroyByState;

  //
  // PUBLC
  //

	void Start() {
    if (autodestroyByState) {
      UpdatePersistentState();
      if (stateValue == Global.eItemState.DESTROYED || stateValue == Global.eItemState.COLLECTED) {
        Destroy(gameObject);
      }
    }
	}

  public void UpdatePersistentState() {
    // objectID indexes the current map's persistentStates, so it must be unique and in range for
    // that map.
    stateValue = GameState.instance.currentMapProps.persistentStates[objectID];
  }

  public void SetPersistentState(Global.eItemState newState) {
    stateValue = newState;
    GameState.instance.currentMapProps.persistentStates[objectID] = newState;
  }

}
