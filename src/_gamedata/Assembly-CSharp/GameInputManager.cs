/*
 * A lazily created singleton that turns Rewired input for player 0 and the system player into
 * per-frame button states. Initialize must run before Update does anything. Each frame, Update
 * copies the current set into the last set, reads new current states, and derives a
 * pressed-this-frame set and a released-this-frame set. After that it updates auto-repeat for menu
 * directions. Axis directions become buttons by their sign, and their edges come from comparing
 * with the previous frame; ordinary buttons take Rewired's own down/up flags. The class also
 * resolves glyphs, checks binding conflicts, exposes joystick maps and drives vibration. Connect
 * and disconnect handlers keep the first joystick shared with the system player and raise the two
 * public events.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

public class GameInputManager : MonoBehaviour 
{
    public event System.Action controllerConnectedEvent;
	public event System.Action controllerDisconnectedEvent;

	/// <summary>
	/// First joystick of player 0, or null when none is attached; refreshed on connect and
	/// disconnect.
	/// </summary>
	public Joystick assignedJoystick { get; private set; }

	private bool isEnabled = true;
	private bool isShootingEnabled = true;

	/// <summary>
	/// Order matters: actionIDs is indexed by (int)eButtonType.
	/// </summary>
	public enum eButtonType
	{
		NONE,
		UP, 
		DOWN, 
		LEFT, 
		RIGHT, 

		MENU_UP,
		MENU_DOWN,
		MENU_LEFT,
		MENU_RIGHT,

		JUMP, 
		JETPACK, 
		FIRE1,
		FIRE2,
		ACTION,
		MAP,
		PAUSE,
		ACCEPT,
		CANCEL
	}

	/// <summary>
	/// One flag per button; the four instances below hold held, previous-frame, pressed-this-frame
	/// and released-this-frame states.
	/// </summary>
	private struct GameButtons
	{
		public bool up, down, left, right;
		public bool menu_up, menu_down, menu_left, menu_right;
		public bool jump, jetpack, fire1, fire2, action, map;
		public bool pause, accept, cancel;

		public void Reset()
		{
			up = down = left = right = false;
			menu_up = menu_down = menu_left = menu_right = false;
			jump = jetpack = fire1 = fire2 = action = map = false;
			pause = accept = cancel = false;
		}
	}

	private GameButtons currButtons;
	private GameButtons lastButtons;
	private GameButtons buttonsDown;
	private GameButtons buttonsUp;

	private Rewired.Player rePlayer;
	private Rewired.Player reSysPlayer;

	public float hAxisValue = 0f;
	public float vAxisValue = 0f;
	private float hMenuAxisValue = 0f;
	private float vMenuAxisValue = 0f;

	/// <summary>
	/// Seconds left before fire input is read again.
	/// </summary>
	private float shootingDisabledTimer = 0f;

	/// <summary>
	/// Slots 0–3 are MENU_UP, MENU_DOWN, MENU_LEFT and MENU_RIGHT.
	/// </summary>
	private float[] btnRepeatTimers = new float[4];
	private bool[] btnRepeatStates = new bool[4];
	public float buttonRepeatDelay;
	public float buttonRepeatRate;

	public class ActionData
	{
		public InputAction action;
		public AxisRange actionRange;
		public string elementName;
		public int actionElementMapID;
		public eButtonType gameButton;
		
	}

	[System.Serializable]
	public class GameButtonConflictsData
	{
		public eButtonType button;
		public eButtonType[] conflicts;
	}
	
	/// <summary>
	/// Inspector-set table: for each button, the buttons whose bindings count as conflicting.
	/// </summary>
	public GameButtonConflictsData[] buttonsConflicts;
	
	// indexed by eButtonType
	private int[] actionIDs = new int[] { 
		0,
		(int)Global.GAMEPLAY_AXIS.VERTICAL,
		(int)Global.GAMEPLAY_AXIS.VERTICAL,
		(int)Global.GAMEPLAY_AXIS.HORIZONTAL,
		(int)Global.GAMEPLAY_AXIS.HORIZONTAL,
		(int)Global.MENU_AXIS.VERTICAL,
		(int)Global.MENU_AXIS.VERTICAL,
		(int)Global.MENU_AXIS.HORIZONTAL,
		(int)Global.MENU_AXIS.HORIZONTAL,
		(int)Global.ACTION_ID.JUMP,
		(int)Global.ACTION_ID.JETPACK,
		(int)Global.ACTION_ID.FIRE1,
		(int)Global.ACTION_ID.FIRE2,
		(int)Global.ACTION_ID.ACTION,
		(int)Global.ACTION_ID.MAP,
		(int)Global.ACTION_ID.PAUSE,
		(int)Global.ACTION_ID.ACCEPT,
		(int)Global.ACTION_ID.CANCEL,
	};

	private static bool initialized = false;
	private static bool initializingAsync = false;
	private static GameInputManager _instance;
	
	public static GameInputManager instance
	{
		get
		{
			// First access instantiates the prefab from Resources and keeps it across scene loads;
			// the prefab must carry a GameInputManager.
			if (_instance == null)
			{
				GameObject inputManagerObject = Instantiate( Resources.Load("Rewired Input Manager") as GameObject );
				DontDestroyOnLoad(inputManagerObject);
				_instance = inputManagerObject.GetComponent<GameInputManager>();
			}
			return _instance;
		}
	}

	public void Initialize()
	{
		// Guards against subscribing the controller handlers twice.
		if (initialized || initializingAsync)
			return;

		initializingAsync = true;

		rePlayer = ReInput.players.GetPlayer(0); // Player 1
		reSysPlayer = ReInput.players.GetSystemPlayer();
		
		rePlayer.controllers.AddLastActiveControllerChangedDelegate(OnActiveControllerChanged);
		ReInput.ControllerConnectedEvent += OnGamepadConnected;
		ReInput.ControllerDisconnectedEvent += OnGamepadDisconnected;
		
		// The system player gets the joystick before the assigned joystick is read.
		AssignJoystickToSystemPlayer();
		UpdateAssignedGamepad();

		ResetGameButtons();

		initialized = true;
    }
    
    void Update()
    {
		if (!isEnabled || !initialized) return;

		if (!isShootingEnabled)
		{
			// Counts down in frame time; fire input resumes on the frame it reaches zero.
			shootingDisabledTimer -= Time.deltaTime;
			if (shootingDisabledTimer <= 0f)
				isShootingEnabled = true;
		}

		// Must precede GetCurrentStates so that axis edges compare against the previous frame.
		lastButtons = currButtons;

		GetCurrentStates();
		GetDownStates();
		GetUpStates();

	    UpdateButtonRepeatingStates();
    }

    private void GetCurrentStates()
    {
		hAxisValue = rePlayer.GetAxis((int)Global.GAMEPLAY_AXIS.HORIZONTAL); 
		vAxisValue = rePlayer.GetAxis((int)Global.GAMEPLAY_AXIS.VERTICAL);

		// Any nonzero axis value counts as held; no extra threshold is applied here.
		currButtons.left  = hAxisValue < 0f;
        currButtons.right = hAxisValue > 0f;
        currButtons.up    = vAxisValue > 0f;
        currButtons.down  = vAxisValue < 0f;

		currButtons.jump     = rePlayer.GetButton((int)Global.ACTION_ID.JUMP);
		currButtons.jetpack  = rePlayer.GetButton((int)Global.ACTION_ID.JETPACK);
		currButtons.action   = rePlayer.GetButton((int)Global.ACTION_ID.ACTION);
		currButtons.map      = rePlayer.GetButton((int)Global.ACTION_ID.MAP);
		// Pause is read from both players, so a joystick shared with the system player can pause.
		currButtons.pause    = rePlayer.GetButton((int)Global.ACTION_ID.PAUSE) || reSysPlayer.GetButton((int)Global.ACTION_ID.PAUSE);

		// While shooting is disabled, the fire flags keep the false values DisableShooting wrote.
		if (isShootingEnabled)
		{
			currButtons.fire1  = rePlayer.GetButton((int)Global.ACTION_ID.FIRE1);
			currButtons.fire2  = rePlayer.GetButton((int)Global.ACTION_ID.FIRE2);
		}

		// Menu axes come only from the system player.
		hMenuAxisValue = reSysPlayer.GetAxis((int)Global.MENU_AXIS.HORIZONTAL);
		vMenuAxisValue = reSysPlayer.GetAxis((int)Global.MENU_AXIS.VERTICAL);

		currButtons.menu_left  = hMenuAxisValue < 0f;
        currButtons.menu_right = hMenuAxisValue > 0f;
        currButtons.menu_up    = vMenuAxisValue > 0f;
        currButtons.menu_down  = vMenuAxisValue < 0f;

        currButtons.accept     = reSysPlayer.GetButton((int)Global.ACTION_ID.ACCEPT);
        currButtons.cancel     = reSysPlayer.GetButton((int)Global.ACTION_ID.CANCEL);
    }

    /// <summary>
    /// Axis edges are derived here: holding right gives down true on the first frame (current true,
    /// last false) and false on later frames.
    /// </summary>
    private void GetDownStates()
    {
		buttonsDown.left  = currButtons.left  && !lastButtons.left;
        buttonsDown.right = currButtons.right && !lastButtons.right;
        buttonsDown.up    = currButtons.up    && !lastButtons.up;
        buttonsDown.down  = currButtons.down  && !lastButtons.down;

		buttonsDown.jump     = rePlayer.GetButtonDown((int)Global.ACTION_ID.JUMP);
		buttonsDown.jetpack  = rePlayer.GetButtonDown((int)Global.ACTION_ID.JETPACK);
		buttonsDown.action   = rePlayer.GetButtonDown((int)Global.ACTION_ID.ACTION);
		buttonsDown.map      = rePlayer.GetButtonDown((int)Global.ACTION_ID.MAP);
		buttonsDown.pause    = rePlayer.GetButtonDown((int)Global.ACTION_ID.PAUSE) || reSysPlayer.GetButtonDown((int)Global.ACTION_ID.PAUSE);

		if (isShootingEnabled)
		{
			buttonsDown.fire1  = rePlayer.GetButtonDown((int)Global.ACTION_ID.FIRE1);
			buttonsDown.fire2  = rePlayer.GetButtonDown((int)Global.ACTION_ID.FIRE2);
		}

		buttonsDown.menu_left  = currButtons.menu_left  && !lastButtons.menu_left;
        buttonsDown.menu_right = currButtons.menu_right && !lastButtons.menu_right;
        buttonsDown.menu_up    = currButtons.menu_up    && !lastButtons.menu_up;
        buttonsDown.menu_down  = currButtons.menu_down  && !lastButtons.menu_down;

        buttonsDown.accept     = reSysPlayer.GetButtonDown((int)Global.ACTION_ID.ACCEPT);
        buttonsDown.cancel     = reSysPlayer.GetButtonDown((int)Global.ACTION_ID.CANCEL);
    }

    private void GetUpStates()
    {
		buttonsUp.left  = !currButtons.left  && lastButtons.left;
        buttonsUp.right = !currButtons.right && lastButtons.right;
        buttonsUp.up    = !currButtons.up    && lastButtons.up;
        buttonsUp.down  = !currButtons.down  && lastButtons.down;

		buttonsUp.jump     = rePlayer.GetButtonUp((int)Global.ACTION_ID.JUMP);
		buttonsUp.jetpack  = rePlayer.GetButtonUp((int)Global.ACTION_ID.JETPACK);
		buttonsUp.action   = rePlayer.GetButtonUp((int)Global.ACTION_ID.ACTION);
		buttonsUp.map      = rePlayer.GetButtonUp((int)Global.ACTION_ID.MAP);
		buttonsUp.pause    = rePlayer.GetButtonUp((int)Global.ACTION_ID.PAUSE) || reSysPlayer.GetButtonUp((int)Global.ACTION_ID.PAUSE);
		
		if (isShootingEnabled)
		{
			buttonsUp.fire1 = rePlayer.GetButtonUp((int)Global.ACTION_ID.FIRE1);
			buttonsUp.fire2 = rePlayer.GetButtonUp((int)Global.ACTION_ID.FIRE2);
		}

		buttonsUp.menu_left  = !currButtons.menu_left  && lastButtons.menu_left;
        buttonsUp.menu_right = !currButtons.menu_right && lastButtons.menu_right;
        buttonsUp.menu_up    = !currButtons.menu_up    && lastButtons.menu_up;
        buttonsUp.menu_down  = !currButtons.menu_down  && lastButtons.menu_down;

        buttonsUp.accept     = reSysPlayer.GetButtonUp((int)Global.ACTION_ID.ACCEPT);
        buttonsUp.cancel     = reSysPlayer.GetButtonUp((int)Global.ACTION_ID.CANCEL);
    }

    /// <summary>
    /// Menu directions also accept gameplay directions, so either mapping navigates menus; NONE and
    /// unlisted values return false.
    /// </summary>
    public bool GetButton(eButtonType buttonType)
    {
		switch (buttonType)
		{
		case eButtonType.UP:    return currButtons.up;
		case eButtonType.DOWN:  return currButtons.down;
		case eButtonType.LEFT:  return currButtons.left;
		case eButtonType.RIGHT: return currButtons.right;

		case eButtonType.JUMP:    return currButtons.jump;
		case eButtonType.JETPACK: return currButtons.jetpack;
		case eButtonType.FIRE1:   return currButtons.fire1;
		case eButtonType.FIRE2:   return currButtons.fire2;
		case eButtonType.ACTION:  return currButtons.action;
		case eButtonType.MAP:     return currButtons.map;

		case eButtonType.MENU_UP:    return currButtons.menu_up    || currButtons.up;
		case eButtonType.MENU_DOWN:  return currButtons.menu_down  || currButtons.down;
		case eButtonType.MENU_LEFT:  return currButtons.menu_left  || currButtons.left;
		case eButtonType.MENU_RIGHT: return currButtons.menu_right || currButtons.right;

		case eButtonType.PAUSE:  return currButtons.pause;
		case eButtonType.ACCEPT: return currButtons.accept;
		case eButtonType.CANCEL: return currButtons.cancel;
		}
		return false;
	}

	public bool GetButtonDown(eButtonType buttonType)
    {
		switch (buttonType)
		{
		case eButtonType.UP:    return buttonsDown.up;
		case eButtonType.DOWN:  return buttonsDown.down;
		case eButtonType.LEFT:  return buttonsDown.left;
		case eButtonType.RIGHT: return buttonsDown.right;
		
		case eButtonType.JUMP:     return buttonsDown.jump;
		case eButtonType.JETPACK:  return buttonsDown.jetpack;
		case eButtonType.FIRE1:    return buttonsDown.fire1;
		case eButtonType.FIRE2:    return buttonsDown.fire2;
		case eButtonType.ACTION:   return buttonsDown.action;
		case eButtonType.MAP:      return buttonsDown.map;
		
		case eButtonType.MENU_UP:    return buttonsDown.menu_up    || buttonsDown.up;
		case eButtonType.MENU_DOWN:  return buttonsDown.menu_down  || buttonsDown.down;
		case eButtonType.MENU_LEFT:  return buttonsDown.menu_left  || buttonsDown.left;
		case eButtonType.MENU_RIGHT: return buttonsDown.menu_right || buttonsDown.right;
		
		case eButtonType.PAUSE:  return buttonsDown.pause;
		case eButtonType.ACCEPT: return buttonsDown.accept;
		case eButtonType.CANCEL: return buttonsDown.cancel;
		}
		return false;
	}

	public bool GetButtonUp(eButtonType buttonType)
    {
		switch (buttonType)
		{
		case eButtonType.UP:    return buttonsUp.up;
		case eButtonType.DOWN:  return buttonsUp.down;
		case eButtonType.LEFT:  return buttonsUp.left;
		case eButtonType.RIGHT: return buttonsUp.right;
		
		case eButtonType.JUMP:    return buttonsUp.jump;
		case eButtonType.JETPACK: return buttonsUp.jetpack;
		case eButtonType.FIRE1:   return buttonsUp.fire1;
		case eButtonType.FIRE2:   return buttonsUp.fire2;
		case eButtonType.ACTION:  return buttonsUp.action;
		case eButtonType.MAP:     return buttonsUp.map;
		
		case eButtonType.MENU_UP:    return buttonsUp.menu_up    || buttonsUp.up;
		case eButtonType.MENU_DOWN:  return buttonsUp.menu_down  || buttonsUp.down;
		case eButtonType.MENU_LEFT:  return buttonsUp.menu_left  || buttonsUp.left;
		case eButtonType.MENU_RIGHT: return buttonsUp.menu_right || buttonsUp.right;
		
		case eButtonType.PAUSE:  return buttonsUp.pause;
		case eButtonType.ACCEPT: return buttonsUp.accept;
		case eButtonType.CANCEL: return buttonsUp.cancel;
		}
		return false;
	}

	/// <summary>
	/// Only the four menu directions repeat; every other type returns false.
	/// </summary>
	public bool GetButtonRepeating(eButtonType type)
	{
		switch (type)
		{
		case eButtonType.MENU_UP:    return btnRepeatStates[0];
		case eButtonType.MENU_DOWN:  return btnRepeatStates[1];
		case eButtonType.MENU_LEFT:  return btnRepeatStates[2];
		case eButtonType.MENU_RIGHT: return btnRepeatStates[3];
		}
		return false;
	}

	/// <summary>
	/// Relies on this frame's current and down states, so it must run after GetDownStates.
	/// </summary>
	private void UpdateButtonRepeatingStates()
	{
		// handle MENU_UP
        if (GetButton(eButtonType.MENU_UP))
        {
            // On the press frame GetButtonDown short-circuits, so the timer only starts
            // accumulating on the next frame.
            btnRepeatStates[0] = GetButtonDown(eButtonType.MENU_UP) || EvaluateButtonRepeating(0);
        }
        else ResetButtonRepeating(0);
		
		// handle MENU_DOWN
        if (GetButton(eButtonType.MENU_DOWN))
        {
            btnRepeatStates[1] = GetButtonDown(eButtonType.MENU_DOWN) || EvaluateButtonRepeating(1);
        }
        else ResetButtonRepeating(1);
		
		// handle MENU_LEFT
        if (GetButton(eButtonType.MENU_LEFT))
        {
            btnRepeatStates[2] = GetButtonDown(eButtonType.MENU_LEFT) || EvaluateButtonRepeating(2);
        }
        else ResetButtonRepeating(2);
		
		// handle MENU_RIGHT
		if (GetButton(eButtonType.MENU_RIGHT))
        {
            btnRepeatStates[3] = GetButtonDown(eButtonType.MENU_RIGHT) || EvaluateButtonRepeating(3);
        }
        else ResetButtonRepeating(3);
	}
	
	/// <summary>
	/// With delay 0.5 and rate 0.1, the first repeat fires once 0.5 s has accumulated. The timer is
	/// then set to 0.4, so later repeats fire every 0.1 s while the button stays held.
	/// </summary>
	private bool EvaluateButtonRepeating(int index)
	{
		btnRepeatTimers[index] += Time.deltaTime;
        if (btnRepeatTimers[index] >= buttonRepeatDelay)
        {
            btnRepeatTimers[index] = buttonRepeatDelay - buttonRepeatRate;
            return true;
        }
        return false;
	}
	
	/// <summary>
	/// Runs every frame a direction is released, so the next press starts a full delay again.
	/// </summary>
	private void ResetButtonRepeating(int index)
	{
		btnRepeatTimers[index] = 0f;
        btnRepeatStates[index] = false;
	}

	/// <summary>
	/// Clears gameplay axes and all four flag sets; menu axes and repeat timers are left unchanged.
	/// </summary>
	public void ResetGameButtons()
    {
		hAxisValue = 0f;
		vAxisValue = 0f;

		currButtons.Reset();
		lastButtons.Reset();
		buttonsDown.Reset();
		buttonsUp.Reset();
    }

	public void SetEnabled(bool state)
	{
		// Once disabled, Update returns early, so the cleared flags stay cleared until re-enabled.
		isEnabled = state;
		if (!state)
			ResetGameButtons();
	}

	/// <summary>
	/// Clears fire flags in all four sets so that no press or edge already read survives the
	/// lockout; the default lockout is 0.4 s.
	/// </summary>
	public void DisableShooting(float time = 0.4f)
	{
		isShootingEnabled = false;
		shootingDisabledTimer = time;

		currButtons.fire1 = currButtons.fire2 = false;
		lastButtons.fire1 = lastButtons.fire2 = false;
		buttonsDown.fire1 = buttonsDown.fire2 = false;
		buttonsUp.fire1 = buttonsUp.fire2 = false;
	}

	// Glyphs
	public ControllerGlyphs.GlyphInfo GetGlyphInfo(eButtonType buttonType)
	{
		Controller controller = rePlayer.controllers.GetLastActiveController();
		// Falls back to the keyboard when player 0 has no last active controller.
		if (controller == null) // no last active controller
			controller = rePlayer.controllers.Keyboard;

		ActionElementMap aem = null;
		switch (buttonType)
		{
		case eButtonType.LEFT:
		case eButtonType.RIGHT:
		case eButtonType.UP:
		case eButtonType.DOWN:
			// Opposite directions share one axis action ID, so the matching binding is picked by
			// its descriptive name.
			aem = GetAEMForMovementAxis(controller, buttonType);
			break;
		case eButtonType.ACCEPT:
		case eButtonType.CANCEL:
			// Accept and cancel are mapped on the system player, so its maps are searched.
			aem = reSysPlayer.controllers.maps.GetFirstElementMapWithAction(controller, actionIDs[(int)buttonType], true);
			break;
		default:
			aem = rePlayer.controllers.maps.GetFirstElementMapWithAction(controller, actionIDs[(int)buttonType], true);
			break;
		}

		if (aem == null) return null;

		ControllerGlyphs.GlyphInfo glyphInfo;
		// Joystick glyphs are looked up by hardware type plus element id; other controllers by key
		// code.
		if (controller.type == ControllerType.Joystick)
		{
			// join glyph with the AEM elementIdentifierId and joystick hardwareTypeGuid
			glyphInfo = ControllerGlyphs.instance.GetJoystickGlyphInfo(controller.hardwareTypeGuid, aem.elementIdentifierId);
		}
		else
		{
			// join glyph with the AEM keyCode
			glyphInfo = ControllerGlyphs.instance.GetKeyboardGlyphInfo(aem.keyCode);
		}
		return glyphInfo;
	}

	/// <summary>
	/// Returns the first binding of the axis action whose descriptive name matches the direction,
	/// or null.
	/// </summary>
	private ActionElementMap GetAEMForMovementAxis(Controller controller, eButtonType buttonType)
	{
		List<ActionElementMap> aems = new List<ActionElementMap>();
		rePlayer.controllers.maps.GetElementMapsWithAction(controller, actionIDs[(int)buttonType], true, aems);

		foreach (ActionElementMap aem in aems)
		{
			switch (buttonType)
			{
			case eButtonType.LEFT:
				if (aem.actionDescriptiveName == "Move Left")
					return aem;
				break;
			case eButtonType.RIGHT:
				if (aem.actionDescriptiveName == "Move Right")
					return aem;
				break;
			case eButtonType.UP:
				if (aem.actionDescriptiveName == "Move Up")
					return aem;
				break;
			case eButtonType.DOWN:
				if (aem.actionDescriptiveName == "Move Down")
					return aem;
				break;
			}
		}
		return null;
	}
	
	#region Controller Events

	private void OnActiveControllerChanged(Rewired.Player player, Controller controller)
	{
		// Broadcast only when a level manager exists.
		if (GameState.instance.levelManager != null)
			GameState.instance.levelManager.BroadcastControllerChangedMessage();
	}

    void OnGamepadConnected(ControllerStatusChangedEventArgs args)
	{
		// Shares the new joystick with the system player, refreshes assignedJoystick, then
		// notifies listeners.
		AssignJoystickToSystemPlayer();
		UpdateAssignedGamepad();

		if (controllerConnectedEvent != null)
	        controllerConnectedEvent();
	}

	void OnGamepadDisconnected(ControllerStatusChangedEventArgs args)
	{
		// Disconnect only refreshes assignedJoystick; no system-player assignment is changed.
		UpdateAssignedGamepad();

		if (controllerDisconnectedEvent != null)
	        controllerDisconnectedEvent();
	}

	void UpdateAssignedGamepad()
	{
		if (rePlayer.controllers.joystickCount > 0)
		{
			assignedJoystick = rePlayer.controllers.Joysticks[0];
		}
		else 
		{
			assignedJoystick = null;
		}
	}

	#endregion

	#region Joystick Configuration

	/// <summary>
	/// Returns the "Default" category and layout map of the first joystick, or null without one.
	/// </summary>
	public ControllerMap GetCurrJoystickControllerMap()
	{
		int jsID = GetCurrJoystickID();
		if (jsID >= 0)
			return rePlayer.controllers.maps.GetMap(ControllerType.Joystick, jsID, "Default", "Default");

		return null;
	}

	public CalibrationMap GetCurrJoystickCalibrationMap()
	{
		int jsID = GetCurrJoystickID();
		if (jsID >= 0)
		{
			ControllerWithAxes cwAxes = rePlayer.controllers.GetController(ControllerType.Joystick, jsID) as Joystick;
			return cwAxes.calibrationMap;
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when player 0 has no joystick, which the map getters treat as none.
	/// </summary>
	private int GetCurrJoystickID()
	{
		if (rePlayer.controllers.joystickCount > 0)
			return rePlayer.controllers.Joysticks[0].id;

		return -1;
	}

	private void AssignJoystickToSystemPlayer()
	{
		// assign joystick to system player, so Menu button works while paused
		if (rePlayer.controllers.joystickCount > 0)
		{
			// The false argument leaves the joystick assigned to player 0 as well.
			reSysPlayer.controllers.AddController(ControllerType.Joystick, this.rePlayer.controllers.Joysticks[0].id, false);
		}
	}

	/// <summary>
	/// Names not listed here, such as accept and cancel actions, map to NONE.
	/// </summary>
	private eButtonType GetGameButtonForActionName(string name)
	{
		switch (name)
		{
			case "Move Up": return eButtonType.UP;
			case "Move Down": return eButtonType.DOWN;
			case "Move Left": return eButtonType.LEFT;
			case "Move Right": return eButtonType.RIGHT;
			case "Jump": return eButtonType.JUMP;
			case "Jetpack": return eButtonType.JETPACK;
			case "Fire 1": return eButtonType.FIRE1;
			case "Fire 2": return eButtonType.FIRE2;
			case "Action": return eButtonType.ACTION;
			case "Map": return eButtonType.MAP;
			case "Pause": return eButtonType.PAUSE;
			default: return eButtonType.NONE;
		}
	}

	/// <summary>
	/// Converts the conflicting binding's action name to a button, then searches the conflict table
	/// for the source button.
	/// </summary>
	public bool CheckActionsConflicts(eButtonType srcButtonType, ActionElementMap conflict)
	{
		eButtonType gameButton = GetGameButtonForActionName(conflict.actionDescriptiveName);
		return CheckButtonConflict(srcButtonType, gameButton);
	}

	private bool CheckButtonConflict(eButtonType srcBtn, eButtonType cnfBtn)
	{
		GameButtonConflictsData conflicts = GetGameButtonConflictData(srcBtn);
		foreach (eButtonType conflict in conflicts.conflicts)
		{
			if (conflict == cnfBtn)
			{
				return true;
			}
		}
		return false;
	}

	private GameButtonConflictsData GetGameButtonConflictData(eButtonType button)
	{
		foreach (GameButtonConflictsData conflicts in buttonsConflicts)
		{
			if (conflicts.button == button)
				return conflicts;
		}
		return null;
	}
	
	#endregion

	public void SetJoystickVibration(float level, float duration)
	{
		// Does nothing when the vibration option is off.
		if (!GameState.instance.gameOptions.vibration)
			return;
		
		Controller controller = rePlayer.controllers.GetLastActiveController();
		if (controller != null && controller.type == ControllerType.Joystick)
		{
			Joystick joystick = (Joystick)controller;
			if (joystick.supportsVibration)
			{
				// Drives up to two motors, both at the same level and duration.
				if (joystick.vibrationMotorCount > 0)
					joystick.SetVibration(0, level, duration);
				
				if (joystick.vibrationMotorCount > 1)
					joystick.SetVibration(1, level, duration);
			}
		}
	}
}
