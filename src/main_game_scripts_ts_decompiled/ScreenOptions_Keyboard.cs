/*
 * Lets the player rebind keyboard keys for eleven game actions through Rewired's InputMapper. On
 * entry it configures the mapper, builds the action list once, shows each action's key from the
 * player's Default keyboard map and subscribes to mapper events. Clicking one of options 6 to 16
 * starts a scan for that row. The mapped, stopped and timed-out events end the scan. A conflict is
 * resolved as Replace or Add by asking GameInputManager. Navigation and GameInputManager stay off
 * while a scan runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class ScreenOptions_Keyboard : MenuScreen
{
	/// <summary>
	/// Entry i describes the action shown on option i + 6.
	/// </summary>
	private List<GameInputManager.ActionData> actionsList = new List<GameInputManager.ActionData>();

	/// <summary>
	/// True from the start of a scan until 0.1 seconds after it ends. While true, it blocks
	/// navigation and new scans.
	/// </summary>
	private bool isScanning;

	private int currRemapKeyIndex;

	public GameObject pressKeyMsg;

	public GameObject alreadyUsedMsg;

	public GameObject warningSignal;

	private Rewired.Player rePlayer;

	private InputMapper inputMapper;

	private bool actionsListCreated;

	private ControllerMap currentControllerMap
	{
		get
		{
			// Looked up on each access and may be null, so callers check it before use.
			return rePlayer.controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default");
		}
	}

protected override void Start()
	{
		base.Start();
		isScanning = false;
		options[0].menuItemClickedDelegate = TabGame_Clicked;
		options[1].menuItemClickedDelegate = TabControls_Clicked;
		options[2].menuItemClickedDelegate = TabVideo_Clicked;
		options[3].menuItemClickedDelegate = TabLanguage_Clicked;
		options[4].menuItemClickedDelegate = null;
		options[5].menuItemClickedDelegate = TabGamepad_Clicked;
		// Options 6 to 16 are the eleven rebindable rows. Option 4, this screen's own tab, gets no
		// delegate.
		for (int i = 6; i < 17; i++)
		{
			options[i].menuItemClickedDelegate = RebindKey;
		}
		options[17].menuItemClickedDelegate = DefaultConfigClicked;
		options[18].menuItemClickedDelegate = BackClicked;
	}

	private void CreateActionsList()
	{
		if (actionsListCreated)
		{
			return;
		}
		actionsListCreated = true;
		// The three arrays are parallel: element i gives the action id, the axis half and the game
		// button for row i. Action id 0 is used twice, positive for UP and negative for DOWN.
		// Action id 1 gives LEFT (negative) and RIGHT (positive).
		int[] actionIds = new int[11] { 0, 0, 1, 1, 12, 2, 3, 4, 5, 6, 7 };
		AxisRange[] ranges = new AxisRange[11]
		{
			AxisRange.Positive,
			AxisRange.Negative,
			AxisRange.Negative,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive,
			AxisRange.Positive
		};
		GameInputManager.eButtonType[] gameButtons = new GameInputManager.eButtonType[11]
		{
			GameInputManager.eButtonType.UP,
			GameInputManager.eButtonType.DOWN,
			GameInputManager.eButtonType.LEFT,
			GameInputManager.eButtonType.RIGHT,
			GameInputManager.eButtonType.JUMP,
			GameInputManager.eButtonType.JETPACK,
			GameInputManager.eButtonType.FIRE1,
			GameInputManager.eButtonType.FIRE2,
			GameInputManager.eButtonType.ACTION,
			GameInputManager.eButtonType.MAP,
			GameInputManager.eButtonType.PAUSE
		};
		for (int i = 0; i < actionIds.Length; i++)
		{
			GameInputManager.ActionData actionData = new GameInputManager.ActionData();
			actionData.action = ReInput.mapping.GetAction(actionIds[i]);
			actionData.actionRange = ranges[i];
			actionData.elementName = "";
			actionData.actionElementMapID = -1;
			actionData.gameButton = gameButtons[i];
			actionsList.Add(actionData);
		}
		UpdateActionsListElementsData();
	}

	private void SetupRewiredObjects()
	{
		rePlayer = ReInput.players.GetPlayer(0);
		inputMapper = InputMapper.Default;
		// A scan times out after 3 seconds with no input. Mouse X and Y movement is ignored, and
		// conflicts are sent to OnInputMapperConflict.
		inputMapper.options.timeout = 3f;
		inputMapper.options.ignoreMouseXAxis = true;
		inputMapper.options.ignoreMouseYAxis = true;
		inputMapper.options.checkForConflicts = true;
		inputMapper.options.isElementAllowedCallback = OnIsElementAllowed;
	}

	private void UpdateActionsListElementsData()
	{
		if (currentControllerMap == null)
		{
			foreach (GameInputManager.ActionData actionData in actionsList)
			{
				actionData.elementName = "...";
				actionData.actionElementMapID = -1;
			}
			return;
		}
		foreach (GameInputManager.ActionData actionData in actionsList)
		{
			// The first element map of this action that ShowInField accepts for the row's axis
			// range supplies the key name and id. If none matches, the row gets the placeholder.
			ActionElementMap elementMapForAction = GetElementMapForAction(actionData.action.id, actionData.actionRange);
			if (elementMapForAction != null)
			{
				actionData.elementName = elementMapForAction.elementIdentifierName;
				actionData.actionElementMapID = elementMapForAction.id;
			}
			else
			{
				actionData.elementName = "...";
				actionData.actionElementMapID = -1;
			}
		}
	}

	private ActionElementMap GetElementMapForAction(int actionId, AxisRange actionRange)
	{
		foreach (ActionElementMap elementMap in currentControllerMap.ElementMapsWithAction(actionId))
		{
			if (elementMap.ShowInField(actionRange))
			{
				return elementMap;
			}
		}
		return null;
	}

	protected override bool ManageInput()
	{
		if (isScanning || isControlClicking)
		{
			return false;
		}
		bool handled = base.ManageInput();
		// Cancel goes back only when no direction move happened in this frame.
		if (!handled && myFocusManager.cancelButtonDown)
		{
			BackClicked();
			handled = true;
		}
		return handled;
	}

	private void RefreshKeyValues()
	{
		UpdateActionsListElementsData();
		for (int i = 0; i < actionsList.Count; i++)
		{
			// Each row's label is its child named Text. A row with no key shows the placeholder
			// and gets a warning marker, offset 0.001 in z and placed under the scene container.
			tk2dTextMesh keyText = options[i + 6].transform.Find("Text").GetComponent<tk2dTextMesh>();
			keyText.text = actionsList[i].elementName;
			if (keyText.text == "...")
			{
				Vector3 position = keyText.transform.position;
				position.z += 0.001f;
				UnityEngine.Object.Instantiate(warningSignal, position, warningSignal.transform.rotation, SceneContainer.instance.transform);
			}
		}
	}

	protected override void OnScreenEnter()
	{
		base.OnScreenEnter();
		SetupRewiredObjects();
		CreateActionsList();
		// Refocuses the option whose position equals the current item's index, without sending a
		// focus message. This requires an item to already have focus.
		myFocusManager.SetFocusedItem(options[myFocusManager.currentMenuItem.menuUIItemInfo.index], false);
		RefreshKeyValues();
		// Listeners are added on every entry and all are removed on exit, so entry and exit must
		// alternate or handlers would be added twice.
		inputMapper.InputMappedEvent += OnInputMappedEvent;
		inputMapper.ConflictFoundEvent += OnInputMapperConflict;
		inputMapper.TimedOutEvent += OnInputMapperTimeOut;
		inputMapper.StoppedEvent += OnInputMapperStopped;
	}

	protected override void OnScreenExit()
	{
		base.OnScreenExit();
		inputMapper.Stop();
		inputMapper.RemoveAllEventListeners();
	}

	private void RebindKey()
	{
		if (!isScanning)
		{
			// The row comes from the focused item. For example, option 9 gives row 3, which is
			// RIGHT. Values outside 0 to 10 start nothing.
			currRemapKeyIndex = myFocusManager.currentMenuItem.menuUIItemInfo.index - 6;
			if (currRemapKeyIndex >= 0 && currRemapKeyIndex <= 10)
			{
				ControllerMap controllerMap = currentControllerMap;
				if (controllerMap != null)
				{
					isScanning = true;
					// Game input stays off until ClearScanningStateNextFrame turns it back on.
					GameInputManager.instance.SetEnabled(false);
					pressKeyMsg.SetActive(true);
					HideAlreadyUsedMsg();
					GameInputManager.ActionData actionData = actionsList[currRemapKeyIndex];
					InputMapper.Context context = new InputMapper.Context();
					context.actionId = actionData.action.id;
					context.controllerMap = controllerMap;
					context.actionRange = actionData.actionRange;
					context.actionElementMapToReplace = controllerMap.GetElementMap(actionData.actionElementMapID);
					inputMapper.Start(context);
				}
			}
		}
	}

	private void OnInputMappedEvent(InputMapper.InputMappedEventData data)
	{
		ClearScanningState();
		RefreshKeyValues();
	}

	private void OnInputMapperStopped(InputMapper.StoppedEventData data)
	{
		ClearScanningState();
	}

	private void OnInputMapperTimeOut(InputMapper.TimedOutEventData data)
	{
		ClearScanningState();
	}

	private bool OnIsElementAllowed(ControllerPollingInfo info)
	{
		if (info.controllerType != ControllerType.Keyboard)
		{
			return false;
		}
		// Only keyboard input is accepted, and F1 to F15, Return and Escape can never be bound.
		if (info.keyboardKey >= KeyCode.F1 && info.keyboardKey <= KeyCode.F15)
		{
			return false;
		}
		if (info.keyboardKey == KeyCode.Return || info.keyboardKey == KeyCode.Escape)
		{
			return false;
		}
		return true;
	}

	private void OnInputMapperConflict(InputMapper.ConflictFoundEventData data)
	{
		GameInputManager.eButtonType gameButton = actionsList[currRemapKeyIndex].gameButton;
		bool hasConflict = false;
		// Chooses Replace if GameInputManager reports a conflict between this row's game button
		// and any conflicting element map. Otherwise the new key is added alongside the old one.
		// The mapper is stopped afterwards.
		foreach (ElementAssignmentConflictInfo conflict in data.conflicts)
		{
			if (!GameInputManager.instance.CheckActionsConflicts(gameButton, conflict.elementMap))
			{
				continue;
			}
			hasConflict = true;
			break;
		}
		if (hasConflict)
		{
			data.responseCallback.Invoke(InputMapper.ConflictResponse.Replace);
		}
		else
		{
			data.responseCallback.Invoke(InputMapper.ConflictResponse.Add);
		}
		inputMapper.Stop();
	}

	private void ClearScanningState()
	{
		pressKeyMsg.SetActive(false);
		HideAlreadyUsedMsg();
		StartCoroutine("ClearScanningStateNextFrame");
	}

	private IEnumerator ClearScanningStateNextFrame()
	{
		// Game input and isScanning stay blocked for 0.1 seconds after the scan ends.
		yield return new WaitForSeconds(0.1f);
		GameInputManager.instance.SetEnabled(true);
		isScanning = false;
	}

	private IEnumerator ShowAlreadyUsedMsg()
	{
		alreadyUsedMsg.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		HideAlreadyUsedMsg();
	}

	private void HideAlreadyUsedMsg()
	{
		alreadyUsedMsg.SetActive(false);
	}

	private void DefaultConfigClicked()
	{
		rePlayer.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
		RefreshKeyValues();
	}

	private void BackClicked()
	{
		myMenuManager.SaveAndGoToHome();
	}
}
