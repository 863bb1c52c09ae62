/*
 * Rebinds player 0's joystick buttons through Rewired's InputMapper. CreateActionsList builds
 * eleven entries (action, axis direction, game button) that match the rebind rows options[6] to
 * options[16]. RebindBtn starts a mapping session for the focused row and turns off game input
 * while it runs. The mapped, stopped and timed-out events all lead to ClearScanningState, which
 * turns input back on after a short delay. A conflict is answered with Replace or Add based on
 * GameInputManager's check. Connect, disconnect and default-reset events re-read the controller
 * map and relabel the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ScreenOptions_Gamepad : MenuScreen
{
  /// <summary>
  /// True from the start of a mapping session until 0.1 s after it ends. While it is true,
  /// ManageInput and RebindBtn ignore input.
  /// </summary>
  private bool isScanning;
  /// <summary>
  /// Row index 0 to 10 into actionsList for the current or last mapping session. The conflict
  /// handler reads it.
  /// </summary>
  private int currRemapBtnIndex;

  //---------------------------------
  public GameObject pressButtonMsg;
  public GameObject alreadyUsedMsg;
  public GameObject warningSignal;

  //---------------------------
  private Rewired.Player rePlayer;
  private InputMapper inputMapper;

  //---------------------------
  private bool actionsListCreated;
  /// <summary>
  /// Built only once per screen instance. Entry i is shown on options[i + 6].
  /// </summary>
  private List<GameInputManager.ActionData> actionsList = new List<GameInputManager.ActionData>(); 

  //--------------------------------------------
  protected override void Start()
  {
    base.Start();

    isScanning = false;

    // set item callbacks
    options[0].menuItemClickedDelegate = TabGame_Clicked;
    options[1].menuItemClickedDelegate = TabControls_Clicked;
    options[2].menuItemClickedDelegate = TabVideo_Clicked;
    options[3].menuItemClickedDelegate = TabLanguage_Clicked;
    options[4].menuItemClickedDelegate = TabKeyboard_Clicked;
    // Item 5 is this screen's own tab, so clicking it does nothing.
    options[5].menuItemClickedDelegate = null;

    for(int i = 6; i < 17; i++) // the 11 buttons
    {
      options[i].menuItemClickedDelegate = RebindBtn;
    }

    options[17].menuItemClickedDelegate = DefaultConfigClicked;
    options[18].menuItemClickedDelegate = CalibrationClicked;
    options[19].menuItemClickedDelegate = BackClicked;
  }

  //---------------------------------------
  private void CreateActionsList()
  {
    // OnScreenEnter calls this method every time. Without the guard, entries would be added again
    // and the list would grow past the eleven rows.
    if(actionsListCreated)
      return;

    actionsListCreated = true;

    // These three arrays are read in parallel by index and must stay the same length. For example,
    // action 0 with Positive is UP, and action 0 with Negative is DOWN.
    int[] actionIds = new int[]{ 0, 0, 1, 1, 12, 2, 3, 4, 5, 6, 7 };

    AxisRange[] ranges = new AxisRange[]{ AxisRange.Positive, AxisRange.Negative, AxisRange.Negative, AxisRange.Positive, AxisRange.Positive, 
      AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive, AxisRange.Positive };

    GameInputManager.eButtonType[] gameButtons = new GameInputManager.eButtonType[]
    { 
      GameInputManager.eButtonType.UP, GameInputManager.eButtonType.DOWN, GameInputManager.eButtonType.LEFT, GameInputManager.eButtonType.RIGHT,
      GameInputManager.eButtonType.JUMP, GameInputManager.eButtonType.JETPACK, GameInputManager.eButtonType.FIRE1, GameInputManager.eButtonType.FIRE2, 
      GameInputManager.eButtonType.ACTION, GameInputManager.eButtonType.MAP, GameInputManager.eButtonType.PAUSE
    };

    GameInputManager.ActionData actionData;
    for(int i = 0; i < actionIds.Length; i++)
    {
      actionData = new GameInputManager.ActionData();
      actionData.action = ReInput.mapping.GetAction(actionIds[i]);
      actionData.actionRange = ranges[i];
      actionData.elementName = "";
      // -1 marks an entry as having no element map until UpdateActionsListElementsData finds one.
      actionData.actionElementMapID = -1;
      actionData.gameButton = gameButtons[i];
      
      actionsList.Add(actionData);
    }

    UpdateActionsListElementsData();
  }

  //---------------------------------------
  private void SetupRewiredObjects()
  {
    rePlayer = ReInput.players.GetPlayer( 0 );

    inputMapper = Rewired.InputMapper.Default;
    // A session with no input ends after 3 seconds through the timed-out event. Conflict checking
    // makes Rewired call OnInputMapperConflict.
    inputMapper.options.timeout = 3f;
    inputMapper.options.ignoreMouseXAxis = true;
    inputMapper.options.ignoreMouseYAxis = true;
    inputMapper.options.checkForConflicts = true;
    // Only joystick elements can be captured, so keyboard and mouse presses are not bound here.
    inputMapper.options.isElementAllowedCallback = OnIsElementAllowed;
  }

  //-------------------------------
  private void UpdateActionsListElementsData()
  {
    if(GameInputManager.instance.GetCurrJoystickControllerMap() == null)
    {
      // With no joystick map, every row is marked unbound with the "..." text that
      // RefreshBtnValues looks for.
      foreach(GameInputManager.ActionData actionData in actionsList)
      {
        actionData.elementName = "...";
        actionData.actionElementMapID = -1;
      }

      return;
    }

    ActionElementMap elementMap;

    foreach(GameInputManager.ActionData actionData in actionsList)
    {
      // Action and axis direction together pick the map, because UP and DOWN share one action.
      elementMap = GetElementMapForAction(actionData.action.id, actionData.actionRange); 

      if(elementMap != null)
      {
        actionData.elementName = elementMap.elementIdentifierName;
        actionData.actionElementMapID = elementMap.id;
      }
      else
      {
        actionData.elementName = "...";
        actionData.actionElementMapID = -1;
      }
    }
  }

  //----------------------------------------
  private ActionElementMap GetElementMapForAction(int actionId, AxisRange actionRange)
  {
    IList<ActionElementMap> elementMaps = GameInputManager.instance.GetCurrJoystickControllerMap().ElementMapsWithAction(actionId);
    
    foreach(ActionElementMap elementMap in elementMaps)
    {
      // Returns the first element map that ShowInField accepts for the given direction, or null if
      // none does.
      if(elementMap.ShowInField(actionRange))
      {
        return elementMap;
      }
    }

    return null;
  }

  //--------------------------------------------
  // return true if we did something
  protected override bool ManageInput()
  {
    // Also blocks input while scanning, so the button being captured does not also move focus or
    // trigger a click.
    if(isScanning || isControlClicking)
      return false;

    bool result = base.ManageInput();
    if(!result)
    {
      if(myFocusManager.cancelButtonDown)
      {
        BackClicked();
        result = true;
      }
    }

    return result;
  }

  //--------------------------------------------
  private void RefreshBtnValues()
  {
    UpdateActionsListElementsData();

    for(int i = 0; i < actionsList.Count; i++)
    {
      tk2dTextMesh tm = options[i + 6].transform.Find("Text").GetComponent<tk2dTextMesh>();
      tm.text = actionsList[i].elementName;
      // The "..." placeholder marks an unbound row, and a warning sprite is placed 0.001 off the
      // label on z.
      if(tm.text == "...")
      {
        Vector3 warningPos = tm.transform.position;
        warningPos.z += 0.001f;
        GameObject.Instantiate(warningSignal, warningPos, warningSignal.transform.rotation, SceneContainer.instance.transform);
      }
    }
  }

  //--------------------------------------------
  protected override void OnScreenEnter()
  {
    base.OnScreenEnter();

    SetupRewiredObjects();
    CreateActionsList();

    // Keeps focus on the same item that was current when the screen was entered.
    myFocusManager.SetFocusedItem(options[myFocusManager.currentMenuItem.menuUIItemInfo.index], false);
    RefreshBtnValues();

    // add event listeners
    inputMapper.InputMappedEvent += OnInputMappedEvent;
    inputMapper.ConflictFoundEvent += OnInputMapperConflict;
    inputMapper.TimedOutEvent += OnInputMapperTimeOut;
    inputMapper.StoppedEvent += OnInputMapperStopped;

    GameInputManager.instance.controllerConnectedEvent += OnGamepadConnected;
    GameInputManager.instance.controllerDisconnectedEvent += OnGamepadDisconnected;
  }

  //--------------------------------------------
  protected override void OnScreenExit()
  {
    base.OnScreenExit();

    // Stops any running session and removes all mapper listeners, including those added in
    // OnScreenEnter.
    inputMapper.Stop();
    inputMapper.RemoveAllEventListeners();
    
    GameInputManager.instance.controllerConnectedEvent -= OnGamepadConnected;
    GameInputManager.instance.controllerDisconnectedEvent -= OnGamepadDisconnected;
  }

  //-------------------------------
  private void RebindBtn()
  {
    if(isScanning)
    {
      return;
    }

    currRemapBtnIndex = myFocusManager.currentMenuItem.menuUIItemInfo.index - 6;
    // Only the eleven rebind rows, 0 to 10, can start a session.
    if(currRemapBtnIndex < 0 || currRemapBtnIndex > 10)
    {
      return;
    }

    ControllerMap controllerMap = GameInputManager.instance.GetCurrJoystickControllerMap();
    if(controllerMap == null)
      return;

    isScanning = true;
    // Game input is turned off before the session starts, and ClearScanningStateNextFrame turns it
    // back on.
    GameInputManager.instance.SetEnabled(false);

    //------------------
    pressButtonMsg.SetActive(true);
    HideAlreadyUsedMsg();
    
    GameInputManager.ActionData actionData = actionsList[currRemapBtnIndex];
    InputMapper.Context context = new InputMapper.Context()
    {
      actionId = actionData.action.id,
      controllerMap = controllerMap,
      actionRange = actionData.actionRange,
      actionElementMapToReplace = controllerMap.GetElementMap(actionData.actionElementMapID)
    };

    inputMapper.Start(context);
  }

  #region InputMapperEvents

  //----------------------------
  private void OnInputMappedEvent(InputMapper.InputMappedEventData data)
  {
    ClearScanningState();
    // After a mapping succeeds, the labels are rebuilt from the updated controller map.
    RefreshBtnValues();
  }

  //----------------------------
  private void OnInputMapperStopped(InputMapper.StoppedEventData data)
  {
    ClearScanningState();
  }

  //-----------------------------
  private void OnInputMapperTimeOut(InputMapper.TimedOutEventData data)
  {
    ClearScanningState();
  }

  private bool OnIsElementAllowed(ControllerPollingInfo info)
  {
    if(info.controllerType != ControllerType.Joystick)
      return false;

    return true;
  }

  //-----------------------------
  private void OnInputMapperConflict(InputMapper.ConflictFoundEventData data)
  {
    GameInputManager.eButtonType currBtn = actionsList[currRemapBtnIndex].gameButton;
    bool hasConflict = false;
    foreach(ElementAssignmentConflictInfo conflict in data.conflicts)
    {
      // Replace is chosen if any conflicting element map is flagged for this row's game button.
      // Otherwise the new binding is added next to the existing one.
      if(GameInputManager.instance.CheckActionsConflicts(currBtn, conflict.elementMap))
      {
        hasConflict = true;
        break;
      }
    }

    if(hasConflict)
    {
      data.responseCallback(InputMapper.ConflictResponse.Replace);
    }
    else
    {
      data.responseCallback(InputMapper.ConflictResponse.Add);
    }

    // The mapping session ends right after answering the conflict.
    inputMapper.Stop();
  }

  #endregion

  //-------------------------------
  private void OnGamepadConnected()
  {
    RefreshBtnValues();
  }

  //-------------------------------
  private void OnGamepadDisconnected()
  {
    RefreshBtnValues();
  }

  //-------------------------------
  private void ClearScanningState()
  {
    pressButtonMsg.SetActive(false);
    HideAlreadyUsedMsg();

    // The coroutine is started by name, so its name must match the method below.
    StartCoroutine("ClearScanningStateNextFrame");
  }

  //-------------------------------
  private IEnumerator ClearScanningStateNextFrame()
  {
    // Waits 0.1 s instead of a single frame. Until then, input stays off and ManageInput keeps
    // ignoring presses.
    yield return new WaitForSeconds(0.1f);

    GameInputManager.instance.SetEnabled(true);
    isScanning = false;
  }

  //------------------------
  private IEnumerator ShowAlreadyUsedMsg()
  {
    alreadyUsedMsg.SetActive(true);
    yield return new WaitForSeconds(1.5f);

    HideAlreadyUsedMsg();
  }

  //------------------------
  private void HideAlreadyUsedMsg()
  {
    alreadyUsedMsg.SetActive(false);
  }

  //------------------------------
  private void DefaultConfigClicked()
  {
    // Reloads player 0's default joystick maps, then re-reads them into the row labels.
    rePlayer.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);

    RefreshBtnValues();
  }

  //------------------------
  private void CalibrationClicked()
  {
    // Opens the axis calibration screen.
    myMenuManager.GoToScreen(MenuManager.eMenuScreenType.OPTIONS_CALIBRATION);
  }

  //--------------------------------------
  private void BackClicked()
  {
    myMenuManager.SaveAndGoToHome();
  }

} // end class
