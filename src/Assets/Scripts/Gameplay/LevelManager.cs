/*
 * Drives a level's lifecycle as a per-frame state machine and acts as the hub through which
 * gameplay objects learn about level-wide events. Awake registers the manager with GameState,
 * collects the quest items shown on the radar and queues a first-frame wait. Update then polls for
 * conditions (scene ready, fade finished) and calls SetLevelState, which runs each state's entry
 * actions once. Door and map transitions share the global fader: a fade-in hides the switch and,
 * for doors, a fade-out reveals the new zone. Pause, VS-Genki, sequence, zone, dialog and
 * controller changes reach every active GameObject through SendMessage broadcasts.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

  /// <summary>
  /// Radar entry for one quest item; active turns false once the item is reported removed.
  /// </summary>
  public class QuestItemMapInfo {
    public GameObject item;
    public Renderer itemRenderer;
    public bool active;
  }

  private enum eLevelState {
    FIRST_UPDATE_WAIT, STARTING_LEVEL, IN_PROGRESS,
    DOOR_TRANSITION_IN, DOOR_TRANSITION_OUT, MAP_TRANSITION_IN, MAIN_MENU
  }

  // ATTRIBUTES

  private eLevelState currentState;

  // CONFIG DATA

  public int mapID;
  public string mapName;
  public SoundManager.eMusicID mainMusic;
  public BGManager.eBGType background;
  /// <summary>
  /// Filled from this object's SceneControl in Awake rather than set in the inspector.
  /// </summary>
  [HideInInspector]
  public SceneControl sceneControl;
  /// <summary>
  /// Rebuilt in Awake from the quest items in the scene, so any inspector contents are replaced.
  /// </summary>
  public QuestItemMapInfo[] mapQuestItems;

  // DATA

  private GameObject currentDoorGO;
  /// <summary>
  /// Counts outstanding pause requests so nested pauses need a matching number of resumes.
  /// </summary>
  private int pausedStatesCount;

  // PROPERTIES

  public bool isPaused { get; private set; }
  public bool isVSGenki { get; private set; }

  //
  // PUBLIC
  //

  void Awake() {
    GameState.instance.levelManager = this;
    sceneControl = GetComponent<SceneControl>();

    // Prepare quest items info

    var items = FindObjectsOfType<BaseQuestItem>();
    // Two passes are used: the first counts visible items to size the array exactly, the second
    // fills it.
    int idx = 0;

    for(int a = 0; a < items.Length; a++) {
      if (!items[a].hideInRadar) {
        idx++;
      }
    }

    mapQuestItems = new QuestItemMapInfo[idx];
    idx = 0;
    for(int a = 0; a < items.Length; a++) {
      if (!items[a].hideInRadar) {
        mapQuestItems[idx] = new QuestItemMapInfo();
        mapQuestItems[idx].item = items[a].gameObject;
        // Each listed item needs a child named "Body" with a Renderer; a missing one makes the
        // chained call throw.
        mapQuestItems[idx].itemRenderer = items[a].transform.Find("Body").GetComponent<Renderer>();
        mapQuestItems[idx].active = true;
        idx++;
     }
    }
    
    currentState = eLevelState.FIRST_UPDATE_WAIT;
    BGManager.instance.ShowBackground(background);
  }
  
	void Update () {
    switch(currentState) {
      // Waiting one frame before choosing a state lets other objects finish their own Awake and
      // Start first; map ID 0 is treated as the main menu.
      case eLevelState.FIRST_UPDATE_WAIT:
        if (mapID == 0) {
          SetLevelState(eLevelState.MAIN_MENU);
        } else {
          SetLevelState(eLevelState.STARTING_LEVEL);
        }
        break;
      
      case eLevelState.STARTING_LEVEL:
        if (sceneControl.sceneReady) {
          SetLevelState(eLevelState.IN_PROGRESS);
        }
        break;

      case eLevelState.DOOR_TRANSITION_IN:
        // The character is moved only after the fade-in completes, so the jump happens while the
        // screen is covered.
        if (GlobalFader.instance.isFadeActive == false) {
          var destinationDoor = currentDoorGO.GetComponent<Door>().linkedDoor.GetComponent<Door>();
          var chracterGO = PlayersManager.instance.character1.gameObject;
          var chracterPos = chracterGO.transform.position;
          
          // Move the character
          if (destinationDoor.enterPoint != null) {
            chracterPos.x = destinationDoor.enterPoint.transform.position.x;
            // Only x and y are copied, so the character keeps its current z.
            chracterPos.y = destinationDoor.enterPoint.transform.position.y;
          } else {
            chracterPos.x = destinationDoor.transform.position.x;
            chracterPos.y = destinationDoor.transform.position.y;
          }
          
          chracterGO.transform.position = chracterPos;
          
          // Save some state
          var character = PlayersManager.instance.character1;
          
          character.currentMapZoneID = destinationDoor.mapZoneID;
          character.SetCharacterState(Character.eCharacterState.ACTIVE);
          
          // Set the tilmap zone visibility
          GameState.instance.tilemapManager.SetActiveZone(destinationDoor.mapZoneID);
          
          // Teleport the camera to the destination
          // ..update world limits
          GameCameraControl.instance.RefreshWorldLimits();
          // ...locate the camera
          GameCameraControl.instance.InstantTargetLocation();
          
          // Set the destination map music
          SoundManager.instance.PlayMusic(destinationDoor.musicData);
          
          // Notify the map objects
          BroadcastZoneChangedMessage();
          
          // Change state
          SetLevelState(eLevelState.DOOR_TRANSITION_OUT);
        }
        break;

      case eLevelState.DOOR_TRANSITION_OUT:
        if (GlobalFader.instance.isFadeActive == false) {
          SetLevelState(eLevelState.IN_PROGRESS);
        }
        break;
      
      case eLevelState.MAP_TRANSITION_IN: {
        if (GlobalFader.instance.isFadeActive == false) {
          GameState.instance.LoadTransitDestinationMap();
        }
        break;
      }
    }
	}
  
  /// <summary>
  /// Requests for the current state are ignored, so each state's entry actions run once per change.
  /// </summary>
  private void SetLevelState(eLevelState state) {
    if (currentState == state) {
      return;
    }
    currentState = state;
    
    switch (state) {
      case eLevelState.STARTING_LEVEL:
        sceneControl.StartScene();
        // Starting a playable level marks its map as discovered.
        GameState.instance.currentMapProps.discovered = true;
        break;
      case eLevelState.IN_PROGRESS:
        // Releases one pause request; starting from an unpaused level with no requests this
        // changes nothing.
        SetLevelPaused(false);
        break;
      case eLevelState.DOOR_TRANSITION_IN:
        GlobalFader.instance.StartFadeIn(0.25f);
        break;
      case eLevelState.DOOR_TRANSITION_OUT:
        GlobalFader.instance.StartFadeOut(0.25f);
        break;
      case eLevelState.MAP_TRANSITION_IN:
        // The level stays paused because the map load follows the fade instead of a return to
        // IN_PROGRESS.
        SetLevelPaused(true);
        PlayersManager.instance.character1.SetCharacterState(Character.eCharacterState.IN_TRANSIT_POINT);
        GlobalFader.instance.StartFadeIn(0.25f);
        break;
      case eLevelState.MAIN_MENU:
        sceneControl.StartScene();
        break;
    }
  }
  
  /// <summary>
  /// Entries stay in the array and are only flagged, so GetActiveQuestItemsCount drops by one per
  /// matched item; unknown objects are ignored.
  /// </summary>
  public void NotifyQuestItemRemoved(GameObject itemObj) {
    for(int a = 0; a < mapQuestItems.Length; a++) {
      if (mapQuestItems[a].item.gameObject == itemObj) {
        mapQuestItems[a].active = false;
      }
    }
  }

  public int GetActiveQuestItemsCount() {
    int count = 0;

    for(int a = 0; a < mapQuestItems.Length; a++) {
      if (mapQuestItems[a].active) {
        count++;
      }
    }

    return count;
  }
  
  /// <summary>
  /// Doors can be used only while the level is running, not during start-up, the menu or another
  /// transition.
  /// </summary>
  public bool CanEnterDoor() {
    return currentState == eLevelState.IN_PROGRESS;
  }

  /// <summary>
  /// Does not check CanEnterDoor itself, so callers are expected to ask first.
  /// </summary>
  public void EnterDoor(GameObject doorGO) {
    currentDoorGO = doorGO;
    SetLevelState(eLevelState.DOOR_TRANSITION_IN);
  }

  public void StartMapTransit(MapTransit.MapTransitData mapTransitData) {
    GameState.instance.currentMapTransitData = mapTransitData;
    SetLevelState(eLevelState.MAP_TRANSITION_IN);
  }

  /// <summary>
  /// Example: pause, pause, resume leaves the count at 1 and the level paused; a second resume
  /// reaches 0 and broadcasts OnResumeGame. Extra resumes clamp at 0.
  /// </summary>
  public void SetLevelPaused(bool state) {
    pausedStatesCount += state ? 1 : -1;
    if (pausedStatesCount < 0) {
      pausedStatesCount = 0;
    }
    
    // Unpausing an unpaused level sends nothing.
    if (isPaused == false && state == false) {
      return;
    }
    
    // Further pause requests, or resumes that leave requests outstanding, change nothing.
    if (isPaused == true && pausedStatesCount > 0) {
      return;
    }
    
    isPaused = pausedStatesCount > 0;
    
    // SendMessage is a bit ugly as hell, maybe the observer pattern would be simplest..
    
    var objects = FindObjectsOfType(typeof(GameObject));
    
    if (isPaused) {
      foreach (var obj in objects) {
        ( (GameObject)obj ).SendMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
      }
    } else {
      foreach (var obj in objects) {
        ( (GameObject)obj ).SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
      }
    }
  }
  
  public void SetLevelVSGenki(bool state) {
    var objects = FindObjectsOfType(typeof(GameObject));
    
    // Repeated calls with the same value send nothing. OnStartVSGenki goes out before the flag is
    // set and OnStopVSGenki after it is cleared, so receivers see isVSGenki false in both.
    if (state) {
      if (isVSGenki == false) {
        foreach (var obj in objects) {
          ( (GameObject)obj ).SendMessage("OnStartVSGenki", SendMessageOptions.DontRequireReceiver);
        }
        isVSGenki = true;
      }
    } else {
      if (isVSGenki == true) {
        isVSGenki = false;
        foreach (var obj in objects) {
          ( (GameObject)obj ).SendMessage("OnStopVSGenki", SendMessageOptions.DontRequireReceiver);
        }
      }
    }
  }
  
  /// <summary>
  /// Unlike pause and VS-Genki there is no guard, so every call broadcasts.
  /// </summary>
  public void SetLevelInSequence(bool state) {
    var objects = FindObjectsOfType(typeof(GameObject));
    
    if (state) {
      foreach (var obj in objects) {
        ( (GameObject)obj ).SendMessage("OnSequenceStart", SendMessageOptions.DontRequireReceiver);
      }
    } else {
      foreach (var obj in objects) {
        ( (GameObject)obj ).SendMessage("OnSequenceEnd", SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  /// <summary>
  /// DontRequireReceiver lets objects without the handler be skipped without an error; the other
  /// broadcasts work the same way.
  /// </summary>
  public void BroadcastZoneChangedMessage() {
    var objects = FindObjectsOfType(typeof(GameObject));

    foreach (var obj in objects) {
      ( (GameObject)obj ).SendMessage("OnActiveZoneChanged", SendMessageOptions.DontRequireReceiver);
    }
  }

  public void BroadcastDialogFinishedMessage() {
    var objects = FindObjectsOfType(typeof(GameObject));

    foreach (var obj in objects) {
      ( (GameObject)obj ).SendMessage("OnDialogFinished", SendMessageOptions.DontRequireReceiver);
    }
  }

  public void BroadcastControllerChangedMessage() {
    var objects = FindObjectsOfType(typeof(GameObject));

    foreach (var obj in objects) {
      ( (GameObject)obj ).SendMessage("OnControllerChanged", SendMessageOptions.DontRequireReceiver);
    }
  }

}
