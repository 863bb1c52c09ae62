/*
 * Runs a timed, two-step calibration of one axis on the assigned joystick and shows the results as
 * they come in. Clicking one of the six axis rows starts a 5-second step that records the lowest
 * and highest raw values. A 4-second step follows that records the rest (zero) value. Update
 * drives this state machine every frame. The calibration is written to the axis only if the run
 * ends without being cancelled. A CANCEL press or a gamepad disconnect aborts the run. Connect and
 * disconnect events relabel the axis rows while the screen is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ScreenOptions_Calibration : MenuScreen
{
  /// <summary>
  /// NONE means normal menu navigation. The two scanning states each run for a fixed time that
  /// SetCurrentState sets (5 s for movement, 4 s for zero).
  /// </summary>
  private enum eScanningState
  {
    NONE,
    SCANNING_MOVEMENT,
    SCANNING_ZERO
  }

  private Rewired.Player rePlayer;
  private CalibrationMap calibMap;
  /// <summary>
  /// The live calibration object for the axis being scanned. It is set in StartCalibration and
  /// cleared to null in StopCalibration.
  /// </summary>
  private AxisCalibration axisCalibration;
  /// <summary>
  /// Working copy filled while scanning. It reaches the axis only through SetData in
  /// StopCalibration or ResetAllAxes.
  /// </summary>
  private AxisCalibrationData calibrationData;

  //--------------------------------
  public tk2dTextMesh txtGamepadName;
  public tk2dTextMesh txtMin;
  public tk2dTextMesh txtMax;
  public tk2dTextMesh txtZero;
  public tk2dTextMesh txtInfo;
  public tk2dTextMesh txtTimer;
  public tk2dSpriteAnimator joystickAnim;
  /// <summary>
  /// Seconds left in the current scan step. SetCurrentState sets it and Update counts it down.
  /// </summary>
  private float currStepTimer;
  //--------------------------------

  private IList<ControllerElementIdentifier> axisIdentifiers;
  private bool cancelCalibration;

  /// <summary>
  /// Zero-based axis row: the focused item index minus 6, so item 8 selects axis 2.
  /// </summary>
  private int selectedAxisIndex;
  private eScanningState currentState;

  //-----------------------------------------
  protected override void Start()
  {
    base.Start();

    selectedAxisIndex = 0;

    SetCurrentState(eScanningState.NONE);

    // set item callbacks
    options[0].menuItemClickedDelegate = TabGame_Clicked;
    options[1].menuItemClickedDelegate = TabControls_Clicked;
    options[2].menuItemClickedDelegate = TabVideo_Clicked;
    options[3].menuItemClickedDelegate = TabLanguage_Clicked;
    options[4].menuItemClickedDelegate = TabKeyboard_Clicked;
    options[5].menuItemClickedDelegate = TabGamepad_Clicked;

    for(int i = 6; i < 12; i++)
    {
      // Items 6 to 11 are the six axis rows, and each one starts a scan of its own axis.
      options[i].menuItemClickedDelegate = StartCalibration;
    }

    options[12].menuItemClickedDelegate = DefaultConfigClicked;
    options[13].menuItemClickedDelegate = BackClicked;
  }

  private void SetupRewiredObjects()
  {
    rePlayer = ReInput.players.GetPlayer( 0 );
  }

  //-----------------------------------------
  protected override void Update()
  {
    if(!screenActive)
      return;

    // The timer only counts down. It may go slightly negative, which the <= 0 checks below allow
    // for.
    if(currStepTimer > 0f)
      currStepTimer -= Time.deltaTime;

    switch(currentState)
    {
      case eScanningState.NONE:
        // Only the idle state runs the base menu update. While scanning, menu navigation is
        // skipped and only ManageInput's cancel check runs.
        base.Update();
        break;

      case eScanningState.SCANNING_MOVEMENT:
        ManageInput();
        UpdateMinMaxValues();

        // The timer is checked before the cancel flag. If both happen in the same frame, the state
        // first moves to SCANNING_ZERO and then StopCalibration discards the run.
        if(currStepTimer <= 0f)
        {
          SetCurrentState(eScanningState.SCANNING_ZERO);
        }

        if(cancelCalibration)
        {
          StopCalibration();
          return;
        }

        break;

      case eScanningState.SCANNING_ZERO:
        ManageInput();
        
        UpdateZeroValue();

        // The zero step ends either when its time runs out (data is saved) or when it is cancelled
        // (data is discarded).
        if(currStepTimer <= 0f || cancelCalibration)
        {
          StopCalibration();
        }

        break;
    }    
  }

  //-----------------------------------------
  protected override bool ManageInput()
  {
    // While scanning, a CANCEL press only raises a flag for Update to act on. The method returns
    // false so nothing else reacts to the press.
    if(currentState != eScanningState.NONE)
    {
      if(GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL))
      {
        cancelCalibration = true;
      }
    
      return false;
    }

    if(isControlClicking)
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
  private void StartCalibration()
  {
    calibMap = GameInputManager.instance.GetCurrJoystickCalibrationMap();
    // With no calibration map, the click does nothing and the state stays NONE.
    if(calibMap == null)
      return;

    selectedAxisIndex = myFocusManager.currentMenuItem.menuUIItemInfo.index - 6;
    // A row with no matching axis does nothing. For example, on a 4-axis pad, rows 10 and 11 are
    // ignored.
    if(axisIdentifiers == null || selectedAxisIndex >= axisIdentifiers.Count)
      return;

    SetCurrentState(eScanningState.SCANNING_MOVEMENT);
    cancelCalibration = false;
    
    // The axis is looked up by its position in the list. Reset clears it before scanning starts,
    // and a cancelled run writes nothing back.
    axisCalibration = calibMap.GetAxis(selectedAxisIndex);
    axisCalibration.Reset();
    calibrationData = AxisCalibrationData.Default;
    // Min and max both start at 0 and only widen. If the samples range from 0.2 to 0.9, min stays
    // 0 and max ends at 0.9.
    calibrationData.min = 0f;
    calibrationData.max = 0f;
    calibrationData.zero = 0f;
    calibrationData.deadZone = 0.3f;
  }

  //--------------------------------------------
  private void StopCalibration()
  {
    // A cancelled run skips SetData. Clearing the flag and references here gets ready for the next
    // scan.
    if(!cancelCalibration)
    {
      axisCalibration.SetData(calibrationData);
    }
    
    cancelCalibration = false;
    calibMap = null;
    axisCalibration = null;

    SetCurrentState(eScanningState.NONE);
  }

  //--------------------------------------------
  private void UpdateMinMaxValues()
  {
    // Reads the raw, uncalibrated value, so earlier calibration does not affect the sampled range.
    float value = ((ControllerWithAxes) GameInputManager.instance.assignedJoystick).GetAxisRawById(axisIdentifiers[selectedAxisIndex].id);

    if(value < calibrationData.min)
    {
      calibrationData.min = value; 
    }

    if(value > calibrationData.max)
    {
      calibrationData.max = value; 
    }

    txtMin.text = calibrationData.min.ToString("0.00");
    txtMax.text = calibrationData.max.ToString("0.00");
    txtTimer.text = currStepTimer.ToString("0");
  }

  //--------------------------------------------
  private void UpdateZeroValue()
  {
    float value = ((ControllerWithAxes) GameInputManager.instance.assignedJoystick).GetAxisRawById(axisIdentifiers[selectedAxisIndex].id);

    // Overwritten every frame, so the saved zero is the last sample taken before the 4-second step
    // ends.
    calibrationData.zero = value; 

    txtZero.text = calibrationData.zero.ToString("0.00");
    txtTimer.text = currStepTimer.ToString("0");
  }

  //--------------------------------------------
  private void UpdateInfo()
  {
    Joystick controller = GameInputManager.instance.assignedJoystick;
    if(controller != null)
    {
      txtGamepadName.text = controller.name;

      axisIdentifiers = controller.AxisElementIdentifiers;
      for(int i = 0; i < axisIdentifiers.Count; i++)
      {
        // Only the first six axes get rows. If there are fewer than six, the leftover rows keep
        // their previous text.
        if(i >= 6)
        {
          break;
        }

        options[i + 6].transform.Find("Text").GetComponent<tk2dTextMesh>().text = axisIdentifiers[i].name;
      }
    }
    else
    {
      // With no joystick, the list is set to null, so StartCalibration ignores every axis row.
      txtGamepadName.text = "???";

      axisIdentifiers = null;
      for(int i = 0; i < 6; i++)
      {
        options[i + 6].transform.Find("Text").GetComponent<tk2dTextMesh>().text = "...";
      }
    }
  }

  //-----------------------------------------
  private void ResetAllAxes()
  {
    calibMap = GameInputManager.instance.GetCurrJoystickCalibrationMap();
    if(calibMap == null)
      return;

    // Default data with a 0.3 dead zone is written to every known axis, looked up here by element
    // id.
    calibrationData = AxisCalibrationData.Default;
    calibrationData.deadZone = 0.3f;

    foreach(ControllerElementIdentifier identifier in axisIdentifiers)
    {
      axisCalibration = calibMap.GetAxis(identifier.id);
      axisCalibration.SetData(calibrationData);
    }
  }

  //-----------------------------------------
  private void SetCurrentState(eScanningState state)
  {
    currentState = state;

    switch(currentState)
    {
      case eScanningState.NONE:
        txtInfo.text = "";
        txtTimer.gameObject.SetActive(false);
        joystickAnim.Play("Joystick_Idle");
        break;

      case eScanningState.SCANNING_MOVEMENT:
        txtMin.text = "MIN";
        txtMax.text = "MAX";
        txtZero.text = "<->";
        txtInfo.text = Langs._tr("Move joystick UP/DOWN or LEFT/RIGHT to get MIN and MAX values.");
        txtTimer.gameObject.SetActive(true);
        joystickAnim.Play("Joystick_Move");
        // Entering the movement step also resets the MIN, MAX and zero labels so values from the
        // previous scan are not shown.
        currStepTimer = 5f;
        break;

      case eScanningState.SCANNING_ZERO:
        txtInfo.text = Langs._tr("Release joystick to the CENTER position.");
        txtTimer.gameObject.SetActive(true);
        joystickAnim.Play("Joystick_Idle");
        currStepTimer = 4f;
        break;
    }
  }

  //-----------------------------------------
  protected override void OnScreenEnter()
  {
    base.OnScreenEnter();

    SetupRewiredObjects();

    // Focus starts on the first axis row, and the labels are rebuilt for whatever pad is assigned
    // now.
    myFocusManager.SetFocusedItem(options[6], false);
    UpdateInfo();

    // add events Listeners
    GameInputManager.instance.controllerConnectedEvent += OnGamepadConnected;
    // These handlers are removed in OnScreenExit, so events only reach this screen while it is
    // showing.
    GameInputManager.instance.controllerDisconnectedEvent += OnGamepadDisconnected;
  }

  //-----------------------------------------
  protected override void OnScreenExit()
  {
    base.OnScreenExit();

    // remove events Listeners
    GameInputManager.instance.controllerConnectedEvent -= OnGamepadConnected;
    GameInputManager.instance.controllerDisconnectedEvent -= OnGamepadDisconnected;
  }

  //-----------------------------------------
  private void OnGamepadConnected()
  {
    UpdateInfo();
  }

  //-----------------------------------------
  private void OnGamepadDisconnected()
  {
    // Setting the flag before stopping makes StopCalibration discard the partial data instead of
    // writing it.
    if(currentState != eScanningState.NONE)
    {
      cancelCalibration = true;
      StopCalibration();
    }

    UpdateInfo();
  }

  //-----------------------------------------
  private void DefaultConfigClicked()
  {
    ResetAllAxes();
  }

  //-----------------------------------------
  private void BackClicked()
  {
    // Leaving also runs the menu manager's save before returning home.
    myMenuManager.SaveAndGoToHome();
  }
} // end class
