/*
 * Screen for choosing a save slot: three cartridge slots, a Back item and a delete-confirmation
 * window. Options 0–2 are the slots, 3 is Back, and 4–5 are the confirmation's YES and NO. Picking
 * a slot plays its cartridge animation, then a fade, and then assigns the chosen character and
 * loads that slot's save; Update advances through the eScreenState values to do this. The action
 * button on a focused slot opens the confirmation, and YES deletes the save and refreshes the slot
 * summaries. Up and down cycle the character skin on slots whose selector is active.
 */
using UnityEngine;

public class ScreenGameSlots : MenuScreen
{
	// Enumeraciones

	enum eScreenState
	{
		ACTIVE,
		CARTRIDGE_ANIM,
		FADING_OUT,
		DELETE_CONFIRMATION,
		LOADING_GAME,
		EXITING
	}

	// Variables

	private eScreenState currentState;

	/// <summary>
	/// The slot targeted for deletion. Focus also returns to it when the confirmation closes.
	/// </summary>
	int currentSelectedSlot;

	public GameObject confirmWindow;

	/// <summary>
	/// One renderer per slot. The renderer of the focused or chosen slot is turned off, and when
	/// Back has focus all three stay on.
	/// </summary>
	public Renderer[] slotRedRenderer;
	public Animation myAnimation;

	/// <summary>
	/// Set by a slot click and read only after the animation and the fade have finished.
	/// </summary>
	int slotIndexToLoad;

	/// <summary>
	/// Indexed by slot 0–2, in step with miniAvatars.
	/// </summary>
	public CharacterSelector[] charSelectors;
	public tk2dSprite[] miniAvatars;

	public AudioClip closeCartridge;
	public AudioClip insertCartridge;
	public AudioClip charChangeSound;


	// ----------------------------------
	// Start
	// ----------------------------------
	protected override void Start ()
	{
		base.Start();
		
		lastSelectedOptionIndex = 0;
		
		// The order of these handlers must match the option layout: 0–2 are slots, 3 is Back, 4–5
		// are YES and NO in the confirmation window.
		options[0].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(Slot1Clicked);
		options[1].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(Slot2Clicked);
		options[2].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(Slot3Clicked);
		options[3].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(BackClicked);
		
		options[4].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(ConfirmYESClicked);
		options[5].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(ConfirmNOClicked);
		
		myFocusManager.SetFocusedItem ( options[0], true );

		currentSelectedSlot = 0;
	}
	
	// ----------------------------------
	// Update
	// ----------------------------------
	protected override void Update ()
	{
		base.Update ();
		
		switch(currentState)
		{
		case eScreenState.ACTIVE:
			// The highlight follows focus only in ACTIVE. After a click, SetGreenSlot keeps the
			// chosen slot lit while the animation plays.
			slotRedRenderer[0].enabled = (myFocusManager.currentMenuItem.menuUIItemInfo.index != 0);
			slotRedRenderer[1].enabled = (myFocusManager.currentMenuItem.menuUIItemInfo.index != 1);
			slotRedRenderer[2].enabled = (myFocusManager.currentMenuItem.menuUIItemInfo.index != 2);
			break;
			
		case eScreenState.CARTRIDGE_ANIM:
			// The animation is waited out before the fade starts. FADING_OUT then waits for the
			// fade, and StartGame moves the state to LOADING_GAME, so the load is triggered once.
			if(!myAnimation.isPlaying)
			{
				currentState = eScreenState.FADING_OUT;
				GlobalFader.instance.StartFadeIn(0.25f);
			}
			break;
		
		case eScreenState.FADING_OUT:
			if(!GlobalFader.instance.isFadeActive)
			{
				StartGame();
			}
			break;
		
		case eScreenState.DELETE_CONFIRMATION:
			break;
		}
	}
	
	// ----------------------------------
	// ManageInput
	// ----------------------------------
	protected override bool ManageInput()
	{
		// No input is handled while a control click is in progress.
		if (isControlClicking) {
			return false;
		}

		bool inputProcessed = false;
		
		switch(currentState)
		{
		case eScreenState.ACTIVE:
			// The base focus handling runs first. The extra buttons are checked only if it
			// consumed nothing, and at most one of them acts per frame, in this else-if order.
			inputProcessed = base.ManageInput();
			if(!inputProcessed)
			{
				// StartDeleteConfirmation itself does nothing when Back has focus.
				if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACTION)) {
					StartDeleteConfirmation();
				} else if(myFocusManager.cancelButtonDown) {
					BackClicked ();
				} else if ( GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_UP) ) {
					ChangeCharacterSkin(1);
				} else if ( GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_DOWN) ) {
					ChangeCharacterSkin(-1);
				}
			}
			break;
		case eScreenState.DELETE_CONFIRMATION:
			// In the confirmation, cancel behaves like NO. The animation, fade, loading and
			// exiting states consume no input at all.
			inputProcessed = base.ManageInput();
			if(!inputProcessed)
			{
				if(myFocusManager.cancelButtonDown)
				{
					EndDeleteConfirmation();
					inputProcessed = true;
				}
			}
			break;
		}
		
		return inputProcessed;
	}
	
	// ----------------------------------
	// StartGame
	// ----------------------------------
	private void StartGame()
	{
		currentState = eScreenState.LOADING_GAME;

		// The character picked in this slot's selector is applied before the save is loaded.
		PlayersManager.instance.SetCharacterToPlayer(charSelectors[slotIndexToLoad].charID, false);

		GameState.instance.LoadSavedGame(slotIndexToLoad, false);
	}

	// ----------------------------------
	// SetControlsActive
	// ----------------------------------
	protected override void SetControlsActive(bool state) {
		// Toggles all six items, including the confirmation pair. The slot clicks use this to lock
		// the screen during the cartridge sequence.
		controlsActive = state;

		int i;
		for (i = 0; i < 6; i++) {
			options[i].SetEnabled(state);
		}
	}
	
	// ----------------------------------
	// SetSlotsActive
	// ----------------------------------
	private void SetSlotsActive(bool state)
	{
		int i;
		// Covers the three slots and Back (0–3) but not YES and NO, so while the confirmation is
		// open only its buttons are usable.
		for(i = 0; i < 4; i++)
		{
			options[i].SetEnabled(state);
		}
	}
	
	// ----------------------------------
	// OnScreenEnter
	// ----------------------------------
	protected override void OnScreenEnter ()
	{
		base.OnScreenEnter ();


		// Focus is restored only to a slot. A remembered index for Back or a confirmation item
		// falls back to slot 0.
		if(lastSelectedOptionIndex > 2)
		{
			lastSelectedOptionIndex = 0;
		}

		myFocusManager.SetFocusedItem ( options[lastSelectedOptionIndex], true );


		// The summaries must be refreshed first, because SetCharacterSelectVisible reads the
		// isActive flags that UpdateBriefingData sets.
		UpdateBriefingData();
		SetCharacterSelectVisible(GameState.instance.IsCharacterChangeEnabled());

		currentState = eScreenState.ACTIVE;
	}
	
	// ----------------------------------
	// SetGreenSlot
	// ----------------------------------
	private void SetGreenSlot(int index)
	{
		// Same rule as the ACTIVE branch in Update, but for a given index instead of the focused
		// item.
		slotRedRenderer[0].enabled = (index != 0);
		slotRedRenderer[1].enabled = (index != 1);
		slotRedRenderer[2].enabled = (index != 2);
	}
	
	// ----------------------------------
	// Slot1Clicked
	// ----------------------------------
	private void Slot1Clicked()
	{
		// Clicks outside ACTIVE are ignored, so a second click cannot restart the sequence.
		if(currentState != eScreenState.ACTIVE)
		{
			return;
		}

		slotIndexToLoad = 0;
		
		SetGreenSlot(0);
		myAnimation.Play("SlotsScreen_Cartridge1");
		currentState = eScreenState.CARTRIDGE_ANIM;

		SetControlsActive(false);
	}
	
	// ----------------------------------
	// Slot2Clicked
	// ----------------------------------
	private void Slot2Clicked()
	{
		if(currentState != eScreenState.ACTIVE)
		{
			return;
		}

		// Same sequence as Slot1Clicked, with slot index 1 and the second cartridge clip.
		slotIndexToLoad = 1;

		SetGreenSlot(1);
		myAnimation.Play("SlotsScreen_Cartridge2");
		currentState = eScreenState.CARTRIDGE_ANIM;

		SetControlsActive(false);
	}
	
	// ----------------------------------
	// Slot3Clicked
	// ----------------------------------
	private void Slot3Clicked()
	{
		if(currentState != eScreenState.ACTIVE)
		{
			return;
		}

		// Same sequence as Slot1Clicked, with slot index 2 and the third cartridge clip.
		slotIndexToLoad = 2;

		SetGreenSlot(2);
		myAnimation.Play("SlotsScreen_Cartridge3");
		currentState = eScreenState.CARTRIDGE_ANIM;

		SetControlsActive(false);
	}

	// ----------------------------------
	// BackClicked
	// ----------------------------------
	private void BackClicked()
	{
		if (isControlClicking || (currentState != eScreenState.ACTIVE)) {
			return;
		}

		// EXITING blocks further clicks and input until the menu manager changes screen on the
		// next frame.
		currentState = eScreenState.EXITING;
		myMenuManager.GoToScreenNextFrame ( MenuManager.eMenuScreenType.TITLE );
	}

	// ----------------------------------
	// ConfirmYESClicked
	// ----------------------------------
	private void ConfirmYESClicked()
	{
		// Deletes the slot recorded when the confirmation opened. The focused item at this point
		// is YES, not a slot.
		GameDataSaver.instance.DeleteGameData(currentSelectedSlot);
		EndDeleteConfirmation();
		// The slot summaries and selector visibility are rebuilt so the display matches the saved
		// data after the deletion.
		UpdateBriefingData();
		SetCharacterSelectVisible(GameState.instance.IsCharacterChangeEnabled());
	}
	
	// ----------------------------------
	// ConfirmNOClicked
	// ----------------------------------
	private void ConfirmNOClicked()
	{
		EndDeleteConfirmation();
	}
	
	// ----------------------------------
	// StartDeleteConfirmation
	// ----------------------------------
	private void StartDeleteConfirmation()
	{
		// If the focused index is 3 (Back) or higher, the method returns without changing state,
		// but currentSelectedSlot has already been overwritten.
		currentSelectedSlot = myFocusManager.currentMenuItem.menuUIItemInfo.index;
		if(currentSelectedSlot > 2)
		{
			return;
		}
		
		currentState = eScreenState.DELETE_CONFIRMATION;

		SetSlotsActive(false);

		confirmWindow.SetActive(true);
		Transform textTransform = confirmWindow.transform.Find("TxtConfirm");
		// The slot number shown is 1-based, so slot index 0 reads as "DELETE GAME 1.".
		textTransform.GetComponent<tk2dTextMesh>().text = Langs._tr("DELETE GAME") + " " + (currentSelectedSlot + 1) + ".\n" + Langs._tr("Are you sure?");

		textTransform = confirmWindow.transform.Find("OptYES").Find("Text");
		textTransform.GetComponent<tk2dTextMesh>().text = Langs._tr("YES");

		// Focus starts on YES (option 4).
		myFocusManager.SetFocusedItem ( options[4], true );
	}
	
	// ----------------------------------
	// EndDeleteConfirmation
	// ----------------------------------
	private void EndDeleteConfirmation()
	{
		// Focus goes back to the targeted slot, which relies on currentSelectedSlot still being
		// 0–2.
		currentState = eScreenState.ACTIVE;
		
		SetSlotsActive(true);
		
		myFocusManager.SetFocusedItem ( options[currentSelectedSlot], true );

		confirmWindow.SetActive(false);
	}
	
	// ----------------------------------
	// UpdateBriefingData
	// ----------------------------------
	private void UpdateBriefingData()
	{
		Transform graph;
		
		//======================================
		// DATA FOR 3 SLOTS
		//======================================
		
		for(int i = 0; i < 3; i++)
		{
			graph = options[i].transform.Find("FocusGraphic");
			
			// Each slot falls into one of three cases. A save whose version field is 18 fills in
			// level, sector, date and time, play time and avatar. A save with any other version
			// shows only the bad-format text. A slot with no loadable save shows the new-game
			// text. Only this last case can leave the character selector active.
			if(GameDataSaver.instance.LoadGameBriefData(i))
			{
				// currentBriefData lives on the saver and is overwritten by each LoadGameBriefData
				// call, so it is read only within the same loop iteration.
				if(GameDataSaver.instance.currentBriefData.savegameFileVersion == 18) 
				{
					// ICONS
					graph.Find("Icons").gameObject.SetActive(true);

					// LEVEL
					graph.Find("TxtLevel").GetComponent<tk2dTextMesh>().text = Langs._tr("LEVEL") + " " + GameDataSaver.instance.currentBriefData.currentLevel;
					
					// SECTOR
					graph.Find("TxtSector").GetComponent<tk2dTextMesh>().text = Langs._tr(GameDataSaver.instance.currentBriefData.sectorName);
					
					// SAVE DATE AND TIME
					graph.Find("TxtSaveTime").GetComponent<tk2dTextMesh>().text = GameDataSaver.instance.currentBriefData.dateSaved + "\n " + GameDataSaver.instance.currentBriefData.timeSaved;
					
					// PLAYED TIME
					graph.Find("TxtPlayedTime").GetComponent<tk2dTextMesh>().text = "(" + GameDataSaver.instance.currentBriefData.playtime + " " + Langs._tr("played") + ")";
					
					// NEW GAME
					graph.Find("TxtNewGame").gameObject.SetActive(false);
					
					// BAD FORMAT
					graph.Find("TxtBadFormat").gameObject.SetActive(false);
					
					// PLAYER SKIN STUFF
					if (GameState.instance.IsCharacterChangeEnabled()) {
						// The saved character is shown only when character change is enabled;
						// otherwise character 0 is used. Selectors on existing saves are set
						// inactive, so a saved game's character cannot be switched here.
						charSelectors[i].charID = GameDataSaver.instance.currentBriefData.characterID;
					} else {
						charSelectors[i].charID = 0;
					}
					charSelectors[i].isActive = false;


					// show player avatar
					switch (charSelectors[i].charID)
					{
						case 0:
						{
							miniAvatars[i].SetSprite("Avatar_Willy");
						}
						break;
						case 1:
						{
							miniAvatars[i].SetSprite("Avatar_Bat-Willy");
						}
						break;
					}
					
					
				}else{
					// ICONS
					graph.Find("Icons").gameObject.SetActive(false);
					
					// LEVEL
					graph.Find("TxtLevel").GetComponent<tk2dTextMesh>().text = "";
					
					// SECTOR
					graph.Find("TxtSector").GetComponent<tk2dTextMesh>().text = "";
					
					// SAVE DATE AND TIME
					graph.Find("TxtSaveTime").GetComponent<tk2dTextMesh>().text = "";
					
					// PLAYED TIME
					graph.Find("TxtPlayedTime").GetComponent<tk2dTextMesh>().text = "";
					
					// NEW GAME
					graph.Find("TxtNewGame").gameObject.SetActive(false);
					
					// BAD FORMAT
					graph.Find("TxtBadFormat").gameObject.SetActive(true);
					
					// PLAYER SKIN STUFF
					charSelectors[i].charID = 0;
					charSelectors[i].isActive = false;
				}
			}else{
				// ICONS
				graph.Find("Icons").gameObject.SetActive(false);
				
				// LEVEL
				graph.Find("TxtLevel").GetComponent<tk2dTextMesh>().text = "";
				
				// SECTOR
				graph.Find("TxtSector").GetComponent<tk2dTextMesh>().text = "";
				
				// SAVE DATE AND TIME
				graph.Find("TxtSaveTime").GetComponent<tk2dTextMesh>().text = "";
				
				// PLAYED TIME
				graph.Find("TxtPlayedTime").GetComponent<tk2dTextMesh>().text = "";
				
				// NEW GAME
				graph.Find("TxtNewGame").gameObject.SetActive(true);
				
				// BAD FORMAT
				graph.Find("TxtBadFormat").gameObject.SetActive(false);
				
				// PLAYER SKIN STUFF
				charSelectors[i].charID = 0;

				// An empty slot allows picking a character only when character change is enabled.
				charSelectors [i].isActive = GameState.instance.IsCharacterChangeEnabled();
			}
		}
	}

	// from animation event
	public void OnAnimationEvent(int eventID)
	{
		// Called by the cartridge animation's events: ID 0 plays the close sound, ID 1 the insert
		// sound, and any other ID does nothing.
		switch (eventID)
		{
			case 0:
			{
				SoundManager.instance.PlaySound (closeCartridge);
			}
			break;
			case 1:
			{
				SoundManager.instance.PlaySound (insertCartridge);
			}
			break;
		}
	}

	// ----------------------------------
	// SetCharacterSelectVisible
	// ----------------------------------
	void SetCharacterSelectVisible (bool state)
	{
		for (int i = 0; i < 3; i++) {

			Transform t = options[i].transform.Find ("FocusGraphic");
			t = t.Find ("TxtNewGame");
			Vector3 pos = t.localPosition;
			// When selection is visible, the new-game text moves up to 0.7 to make room for the
			// selector; otherwise it goes back to 0.
			pos.y = state ? 0.7f : 0;
			t.localPosition = pos;

			// A selector is shown only when its slot allows it and selection is enabled overall.
			if (charSelectors [i].isActive && state) {
				charSelectors [i].gameObject.SetActive (true);
			} else {
				charSelectors [i].gameObject.SetActive (false);
			}
		}
	}
	
	// ----------------------------------
	// ChangeCharacterSkin
	// ----------------------------------
	void ChangeCharacterSkin (int sense)
	{
		// The slot is taken from lastSelectedOptionIndex, not from the focus manager, and any
		// index outside 0–2 is ignored.
		int curIndex = lastSelectedOptionIndex;
		if (curIndex < 0 || curIndex > 2) {
			return;
		}
		if (charSelectors[curIndex].isActive == false) {
			return;
		}
		charSelectors [curIndex].SwitchCharacter (sense);
		// The sound plays only after a switch on an active selector.
		SoundManager.instance.PlaySound (charChangeSound);
	}
}
