/*
 * Runs the shop window as a single persistent instance. Show refreshes every weapon and gear slot
 * from the managers' status data, resets scrolling and puts focus on the first equipped weapon
 * slot. While the player is in game, Update then turns menu input into focus moves. Buying,
 * upgrading and equipping go through the weapons and gears managers, and afterwards only the
 * affected slot, the equipped slots and the cash text are redrawn. Equipping a weapon is a
 * two-step action kept on the ShopStatesManager stack, which remembers where focus was so that
 * finishing or cancelling returns it there.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{

    /// <summary>
    /// How an item slot is presented; UpdateTechInfoText tests for LOCKED to show the coupon hint
    /// instead of the item's tech info.
    /// </summary>
    public enum eItemShopState
    {
        LOCKED,
        AVAILABLE,
        MAX_LEVEL,
        SPENDABLE
    }


    // Shop window
    public const float SLOT_HEIGHT = 1.06f;
    public const float SLOT_WIDTH = 2.44f;
    /// <summary>
    /// Margin applied on both sides of every slot: UpdateShopInfo adds SLOT_MARGIN * 2 per slot to
    /// the scrollable content length.
    /// </summary>
    public const float SLOT_MARGIN = 0.05f;

    /// <summary>
    /// True from the end of Show until Hide; Update does nothing while it is false.
    /// </summary>
    public bool isVisible { get; private set; }
    /// <summary>
    /// Raised by RequestExit when cancel is pressed in the main state. The window stays shown, and
    /// Update ignores everything until Hide or Show clears the flag.
    /// </summary>
    public bool exitRequested { get; private set; }


    // Internal references
    [HideInInspector]
    public Player.StatusData playerStatus;

    /// <summary>
    /// playerStatus, weaponsManager and gearsManager are hidden from the inspector and must be
    /// assigned before Show, which refuses to open while any of them is null.
    /// </summary>
    [HideInInspector]
    public WeaponsManager weaponsManager;

    [HideInInspector]
    public GearsManager gearsManager;

    /// <summary>
    /// Owns the focused item and the accept and cancel buttons; every focus change in this class
    /// goes to it through MoveFocus.
    /// </summary>
    public UIFocusManager focusManager;
    /// <summary>
    /// Stack of nested actions; its top decides which input rules ManageInput applies.
    /// </summary>
    public ShopStatesManager shopStatesManager;

    public AudioClip upgradeSound;
    public AudioClip failedSound;

    // Title
    public CrushNGoTitle crushNGoTitle;

    // Weapons
    public GameObject selectSlotMessage;

    // Texts
    public tk2dTextMesh txtCash;
    public tk2dTextMesh txtTechInfo;
    public tk2dTextMesh txtHelp;

    /// <summary>
    /// Shown instead of buying when credit is below the item's buy price.
    /// </summary>
    public PopUpMessage noCreditPopup;

    public GameObject weaponSlotTemplate;

    /// <summary>
    /// Slot n displays weaponsData[n], so slot order follows the weapon type values that
    /// BuyOrUpgradeWeapon uses as indexes.
    /// </summary>
    public ShopWeaponSlot[] weaponSlots;
    public tk2dUIScrollableArea weaponScrollArea;

    /// <summary>
    /// Exactly two entries are read, one for each equipped weapon slot.
    /// </summary>
    public ShopEquippedWeaponSlot[] equippedWeaponsSlots;
    /// <summary>
    /// Weapon chosen by StartEquipWeaponAction, kept until an equipped slot is clicked in
    /// ManageEquippedWeaponSlotClick.
    /// </summary>
    private BaseWeapon.eWeaponType weaponTypeToEquip;

    // Gears
    public GameObject gearSlotTemplate;

    /// <summary>
    /// Slot n displays gearsData[n]; gears are indexed by their type value, the same way weapons
    /// are.
    /// </summary>
    public ShopGearSlot[] gearSlots;
    public tk2dUIScrollableArea gearScrollArea;

    /// <summary>
    /// Six entries are read. Index 0 is the slot reached from the weapons side and index 5 the one
    /// leading to the gear list.
    /// </summary>
    public ShopEquippedGearSlot[] equippedGearSlots;


    // Focus
    private UIItem lastUIItemWithFocus;
    /// <summary>
    /// Last player main state seen. Comparing against it lets Update switch input only on a change,
    /// not every frame. lastUIItemWithFocus above does the same job for the tech info text.
    /// </summary>
    private Player.ePlayerState lastPlayerState;


    public Translator myTranslator;

    /// <summary>
    /// Set by Initialize; Show calls Initialize the first time if nothing else has.
    /// </summary>
    private bool initialized;

    private static ShopManager _instance;

    public ShopStatesManager.eShopActionType shopCurrentAction {
        get { return shopStatesManager.currentActionType; }
    }

    /// <summary>
    /// Lazily creates the shop from the Shop prefab in a Resources folder and keeps it across scene
    /// loads, so every later access returns the same object.
    /// </summary>
    public static ShopManager instance {
        get {
            // Create the shop instance if one doesn't already exist
            if (_instance == null) {
                // Need to create a new GameObject to attach the singleton to
                _instance = (Instantiate(Resources.Load("Shop")) as GameObject).GetComponent<ShopManager>();

                // Without this, the shop and the state it holds would be destroyed on the next
                // scene load and recreated from the prefab.
                DontDestroyOnLoad(_instance.gameObject);
            }
            // Return the instance
            return _instance;
        }
    }


    /// <summary>
    /// Wires the focus manager's auto-scrollers to the two scroll areas and routes cancel input to
    /// OnCancelButtonEvent. It then hides the window, so the shop starts closed.
    /// </summary>
    public void Initialize()
    {

        initialized = true;

        focusManager.autoScrollWeapons.scrollArea = weaponScrollArea;
        focusManager.autoScrollGear.scrollArea = gearScrollArea;

        lastUIItemWithFocus = null;

        focusManager.cancelButtonEventDelegate = OnCancelButtonEvent;

        // Hide also deactivates the GameObject and clears focus, so the shop stays inactive until
        // Show.
        Hide();
    }

    /// <summary>
    /// Per-frame driver while shown: enables or disables input by player state, and rebuilds the
    /// tech info text when focus moves.
    /// </summary>
    private void Update()
    {
        if (!isVisible) return;
        if (exitRequested) return;

        if (playerStatus.mainState!=lastPlayerState)	// Detect player state changes
        {
            lastPlayerState=playerStatus.mainState;
            if (playerStatus.mainState!=Player.ePlayerState.INGAME)
            {
                focusManager.SetInputEnabled(false); // Disable input when not ingame (for new wave warnings)
            }
            else
            {
                focusManager.SetInputEnabled(true); // Enable input when ingame
            }
        }

        // Navigation and the text refresh run only in game; in other states input stays disabled
        // and focus is left alone.
        if (playerStatus.mainState==Player.ePlayerState.INGAME)
        {
            ManageInput();

            // Tech info text update
            if (focusManager.currentUIItem!=lastUIItemWithFocus)
            {
                // The text is rebuilt only when the focused item changes.
                lastUIItemWithFocus=focusManager.currentUIItem;
                UpdateTechInfoText();
            }
        }
    }


    /// <summary>
    /// Reads one direction per frame, in the order up, down, left, right, and moves focus to that
    /// neighbour in the item's navigation info. It returns false when no direction is held or the
    /// first held direction has no neighbour. That leaves ManageInput free to apply its own jumps
    /// between panels.
    /// </summary>
    private bool ManageBasicNavigation()
    {
        bool navigSucceed=false;
        UIItem targetItem = null;

        if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_UP))
        {
            targetItem=focusManager.currentUIItem.navigationInfo.upItem;
        }
        else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_DOWN))
        {
            targetItem=focusManager.currentUIItem.navigationInfo.downItem;
        }
        else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_LEFT))
        {
            targetItem=focusManager.currentUIItem.navigationInfo.leftItem;
        }
        else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_RIGHT))
        {
            targetItem=focusManager.currentUIItem.navigationInfo.rightItem;
        }

        if (targetItem!=null)
        {
            MoveFocus(targetItem);
            navigSucceed=true;
        }

        return navigSucceed;
    }


    /// <summary>
    /// Applies the input rules for the action on top of the stack. In MAIN, plain neighbour
    /// navigation wins. Only when it fails do the equipped slots jump across panels: back to that
    /// panel's last focused item or, if none was recorded, to a fixed default.
    /// </summary>
    private void ManageInput()
    {
        switch (shopStatesManager.currentActionType)
        {
            case ShopStatesManager.eShopActionType.MAIN:
                if (ManageBasicNavigation()) return;

                // Read after navigation, because a successful move would already have changed the
                // focused item.
                UIItem.eUIItemType uiItemType=focusManager.currentUIItem.uiItemInfo.type;

                switch (uiItemType)
                {
                    // Equipped weapon slot 0: left goes to the weapon list, and down goes to the
                    // equipped gear row.
                    case  UIItem.eUIItemType.EQUIPPED_SLOT_0:
                        if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_LEFT))
                        {
                            if (focusManager.lastWeaponUIItem==null) { // To first upgrade button
                                MoveFocus(weaponSlots[0].upgradeButton.uiItem);
                            } else {
                                MoveFocus(focusManager.lastWeaponUIItem);
                            }
                        } else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_DOWN)) {
                            if (focusManager.lastEquippedGearItem==null) { // To first gear slot
                                MoveFocus(equippedGearSlots[0].uiItem);
                            } else {
                                MoveFocus(focusManager.lastEquippedGearItem);
                            }
                        }
                        break;

                    // Equipped weapon slot 1: right goes to the gear list, and down goes to the
                    // equipped gear row, defaulting to its last slot at index 5.
                    case  UIItem.eUIItemType.EQUIPPED_SLOT_1:
                        if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_RIGHT))
                        {
                            if (focusManager.lastGearUIItem==null) { // To first gear equip button
                                MoveFocus(gearSlots[0].equipButton.uiItem);
                            } else {
                                MoveFocus(focusManager.lastGearUIItem);
                            }
                        } else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_DOWN)) {
                            if (focusManager.lastEquippedGearItem==null) { // To last gear slot
                                MoveFocus(equippedGearSlots[5].uiItem);
                            } else {
                                MoveFocus(focusManager.lastEquippedGearItem);
                            }
                        }
                        break;

                    case UIItem.eUIItemType.EQUIPPED_GEAR_SLOT:
                        // Only the ends of the row leave it: index 0 with left reaches the weapon
                        // list, and index 5 with right reaches the gear list. Other indexes rely
                        // on basic navigation alone.
                        int index=focusManager.currentUIItem.uiItemInfo.index;
                        if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_LEFT) && index<=0) {
                            if (focusManager.lastWeaponUIItem==null) { // To first upgrade button
                                MoveFocus(weaponSlots[0].upgradeButton.uiItem);
                            } else {
                                MoveFocus(focusManager.lastWeaponUIItem);
                            }
                        }
                        if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_RIGHT) && index>=5) {
                            if (focusManager.lastGearUIItem==null) { // To first gear upgrade button
                                MoveFocus(gearSlots[0].upgradeButton.uiItem);
                            } else {
                                MoveFocus(focusManager.lastGearUIItem);
                            }
                        }
                        break;
                }
                break;

            // While a slot is being chosen for a weapon, only the two equipped weapon slots can
            // take focus: left picks slot 0, right picks slot 1, and other directions are ignored.
            case ShopStatesManager.eShopActionType.EQUIP_WEAPON:
                if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_LEFT)) {
                    MoveFocus(equippedWeaponsSlots[0].uiItem);
                } else if (GameInputManager.instance.GetButtonRepeating(GameInputManager.eButtonType.MENU_RIGHT)) {
                    MoveFocus(equippedWeaponsSlots[1].uiItem);
                }
                break;
        }
    }


    /// <summary>
    /// Called by the focus manager on cancel. In the main state it starts exiting; otherwise it
    /// leaves the current action and returns focus to where the action began.
    /// </summary>
    private void OnCancelButtonEvent()
    {
        if (shopStatesManager.currentActionType==ShopStatesManager.eShopActionType.MAIN)
        {
            RequestExit();
        } else {
            FinishCurrentAction();
        }
    }


    /// <summary>
    /// Opens the shop. The three references are checked first because every slot refresh reads
    /// them.
    /// </summary>
    public void Show()
    {
        if (playerStatus==null || weaponsManager==null || gearsManager==null)
        {
            Debug.LogError("ShopManager ERROR : playerStatus o weaponsManager es NULL!");
            return;
        }

        // Initialize ends with Hide, so it must run before the GameObject is activated below.
        if (!initialized) Initialize();

        gameObject.SetActive(true);

        // Must come before SetSlotsCount, which divides by the ContentLength set here.
        UpdateShopInfo();

        focusManager.autoScrollWeapons.SetSlotsCount(weaponSlots.Length);
        focusManager.autoScrollGear.SetSlotsCount(gearSlots.Length);

        focusManager.SetInputEnabled(true);

        // Positions are reset without events, so reopening always starts both lists at the top.
        weaponScrollArea.SetScrollPercentWithoutEvent(0);
        gearScrollArea.SetScrollPercentWithoutEvent(0);

        // Focus starts on equipped weapon slot 0; MoveFocus also scrolls a list when the item
        // needs it.
        MoveFocus(equippedWeaponsSlots[0].uiItem);

        // Title
        crushNGoTitle.StartTitle();

        // Opening the shop counts as having seen any new item.
        playerStatus.newItemInShop=false;

        // Check tutorial steps
        GetComponent<ShopTutorial>().SendMessage("OnShopOpened", SendMessageOptions.DontRequireReceiver);

        // Clearing exitRequested here lets Update handle input again after an earlier exit
        // request.
        isVisible=true;
        exitRequested=false;
    }


    /// <summary>
    /// Redraws the cash text, every list slot and the equipped slots from the managers' status
    /// data.
    /// </summary>
    private void UpdateShopInfo()
    {
        UpdateCashValue();

        // Weapons ---------
        weaponScrollArea.ContentLength=weaponSlots.Length * SLOT_HEIGHT + (weaponSlots.Length * SLOT_MARGIN * 2);

        // Update weapon slots
        for (int n=0; n<weaponSlots.Length; n++)
        {
            // Above, ContentLength is the slot count times SLOT_HEIGHT plus both margins: 8 slots
            // give 8 * 1.06 + 8 * 0.1 = 9.28 units. Each slot n shows weaponsData[n], so
            // weaponsData needs at least as many entries as weaponSlots.
            weaponSlots[n].ShowWeapon(weaponsManager.wmStatus.weaponsData[n]);
        }

        UpdateEquippedWeaponsSlots();

        // Gears ---------
        gearScrollArea.ContentLength=gearSlots.Length * SLOT_HEIGHT + (gearSlots.Length * SLOT_MARGIN * 2);

        // Update gear slots
        for (int n=0; n<gearSlots.Length; n++)
        {
            gearSlots[n].ShowGear(gearsManager.gmStatus.gearsData[n]);
        }

        UpdateEquippedGearSlots();
    }


    /// <summary>
    /// Each equipped slot holds a weapon type whose integer value indexes weaponsData. An empty
    /// slot holds NONE, which is cast the same way, so weaponsData needs an entry at that position
    /// too.
    /// </summary>
    private void UpdateEquippedWeaponsSlots()
    {
        for (int n=0; n<2; n++)
        {
            equippedWeaponsSlots[n].ShowWeapon(weaponsManager.wmStatus.weaponsData[(int)weaponsManager.wmStatus.equippedSlots[n]]);
        }
    }


    /// <summary>
    /// Same lookup for the six equipped gear slots, indexing gearsData by each equipped gear type.
    /// </summary>
    private void UpdateEquippedGearSlots()
    {
        for (int n=0; n<6; n++)
        {
            equippedGearSlots[n].ShowGear(gearsManager.gmStatus.gearsData[(int)gearsManager.gmStatus.equippedSlots[n]]);
        }
    }


    private void UpdateCashValue()
    {
        // The format "#,##0" groups thousands and always prints at least one digit. For example,
        // 1234567 becomes 1,234,567 (with the current culture's separator), and 0 stays 0.
        txtCash.text = playerStatus.credit.ToString("#,##0");
    }


    /// <summary>
    /// Sets the tech info text for the focused item. Both buttons of a list slot share that slot's
    /// text, and uiItemInfo.index picks the slot. Locked slots show the coupon hint instead.
    /// </summary>
    private void UpdateTechInfoText()
    {
        if (focusManager.currentUIItem==null) return;

        int index = focusManager.currentUIItem.uiItemInfo.index;

        switch (focusManager.currentUIItem.uiItemInfo.type)
        {
            case UIItem.eUIItemType.WEAPON_EQUIP_BTN :
            case UIItem.eUIItemType.WEAPON_UPGRADE_BTN :
                if (weaponSlots[index].slotShopState==ShopManager.eItemShopState.LOCKED)
                    txtTechInfo.text = Langs._tr("ITEM NOT AVAILABLE\n\nFIND THE STORE COUPON TO UNLOCK IT!");
                else
                    txtTechInfo.text = Langs._tr(weaponSlots[index].weaponData.baseWeapon.techInfo);
                break;

            case UIItem.eUIItemType.GEAR_EQUIP_BTN :
            case UIItem.eUIItemType.GEAR_UPGRADE_BTN :
                if (gearSlots[index].slotShopState==ShopManager.eItemShopState.LOCKED)
                    txtTechInfo.text = Langs._tr("ITEM NOT AVAILABLE\n\nFIND THE STORE COUPON TO UNLOCK IT!");
                else
                    txtTechInfo.text = Langs._tr(gearSlots[index].gearData.baseGear.techInfo);
                break;

            case UIItem.eUIItemType.EQUIPPED_SLOT_0 : // Weapon equip slot
                // An equipped slot whose weapon entry has a null baseWeapon gets an empty text.
                if (equippedWeaponsSlots[0].weaponStatus.baseWeapon!=null) {
                    txtTechInfo.text = Langs._tr(equippedWeaponsSlots[0].weaponStatus.baseWeapon.techInfo);
                } else {
                    txtTechInfo.text = "";
                }
                break;
            case UIItem.eUIItemType.EQUIPPED_SLOT_1 : // Weapon equip slot
                if (equippedWeaponsSlots[1].weaponStatus.baseWeapon!=null) {
                    txtTechInfo.text = Langs._tr(equippedWeaponsSlots[1].weaponStatus.baseWeapon.techInfo);
                } else {
                    txtTechInfo.text = "";
                }
                break;

            case UIItem.eUIItemType.EQUIPPED_GEAR_SLOT : // Gear equip slot
                if (equippedGearSlots[index].gearStatus.baseGear!=null) {
                    txtTechInfo.text = Langs._tr(equippedGearSlots[index].gearStatus.baseGear.techInfo);
                } else {
                    txtTechInfo.text = "";
                }
                break;
        }
    }


    private void ShowSelectSlotMessage(bool state)
    {
        selectSlotMessage.SetActive(state);
    }


    /// <summary>
    /// Only flags the exit and disables input; the window stays visible. ShopTutorial's OnShopExit
    /// runs first and may complete the tutorial objective.
    /// </summary>
    private void RequestExit()
    {
        GetComponent<ShopTutorial>().SendMessage("OnShopExit", SendMessageOptions.DontRequireReceiver);

        focusManager.SetInputEnabled(false);

        exitRequested=true;
    }


    /// <summary>
    /// Clears both flags, so the next Show starts fresh. Focus is cleared after the GameObject is
    /// deactivated, and the action stack is not touched here.
    /// </summary>
    public void Hide()
    {
        crushNGoTitle.StopTitle();

        ShowSelectSlotMessage(false);
        noCreditPopup.Hide();

        isVisible=false;
        exitRequested=false;

        gameObject.SetActive(false);

        focusManager.ClearFocus();
    }



    /// <summary>
    /// Buys or upgrades the weapon of the given type. A pending EQUIP_WEAPON action is closed
    /// first, which returns focus to where it started. The price check reads
    /// playerStatus.allWeaponsStatus; if credit is short, the popup shows and nothing else happens,
    /// with no sound.
    /// </summary>
    public void BuyOrUpgradeWeapon(BaseWeapon.eWeaponType type)
    {
        if (shopStatesManager.currentActionType==ShopStatesManager.eShopActionType.EQUIP_WEAPON)
        {
            FinishCurrentAction();
        }

        if (playerStatus.credit<playerStatus.allWeaponsStatus.weaponsData[(int)type].baseWeapon.GetBuyPrice())
        {
            noCreditPopup.Show();
            return;
        }

        // The weapons manager performs the purchase. On success the slot, the equipped slots and
        // the cash are redrawn; on failure only the failed sound plays.
        if (weaponsManager.BuyOrUpgradeWeapon(type))
        {
            if (upgradeSound)
            {
                SoundManager.instance.PlaySound(upgradeSound, 0.7f);
            }
            weaponSlots[(int)type].ShowWeapon(weaponsManager.wmStatus.weaponsData[(int)type]);
            // Must run before UpdateEquippedWeaponsSlots so the redraw shows the new equipment.
            AutoEquipWeapon(type);
            UpdateEquippedWeaponsSlots();
            UpdateCashValue();
        } else {
            if (failedSound != null)
            {
                SoundManager.instance.PlaySound(failedSound, 1);
            }
        }
    }


    /// <summary>
    /// Same flow as BuyOrUpgradeWeapon, but for gear and without auto-equipping; the equipped gear
    /// slots are still redrawn after a successful purchase.
    /// </summary>
    public void BuyOrUpgradeGear(BaseGear.eGearType type)
    {
        if (shopStatesManager.currentActionType==ShopStatesManager.eShopActionType.EQUIP_WEAPON)
        {
            FinishCurrentAction();
        }

        // The price comes from playerStatus.allGearsStatus; credit below it opens the popup and
        // returns.
        int costo = playerStatus.allGearsStatus.gearsData[(int)type].baseGear.GetBuyPrice();

        if (playerStatus.credit<costo)
        {
            noCreditPopup.Show();
            return;
        }

        if (gearsManager.BuyOrUpgradeGear(type))
        {
            if (upgradeSound)
            {
                SoundManager.instance.PlaySound(upgradeSound, 0.7f);
            }

            gearSlots[(int)type].ShowGear(gearsManager.gmStatus.gearsData[(int)type]);
            UpdateEquippedGearSlots();
            UpdateCashValue();
        } else {
            if (failedSound != null)
            {
                SoundManager.instance.PlaySound(failedSound,1);
            }
        }
    }


    /// <summary>
    /// Only EQUIP_WEAPON is handled. Any nested action is unwound first, keeping the stack one
    /// level deep. The current focus is pushed with the new state so it can be restored later.
    /// </summary>
    private void StartAction(ShopStatesManager.eShopActionType type)
    {
        if (type==ShopStatesManager.eShopActionType.EQUIP_WEAPON)
        {
            if (shopStatesManager.currentActionType!=ShopStatesManager.eShopActionType.MAIN)
            {
                FinishAllActions();
            }
            shopStatesManager.PushState(type, focusManager.currentUIItem);

            // Focus moves to equipped slot 0 only after the push, so the saved item is the one
            // that started the action.
            MoveFocus(equippedWeaponsSlots[0].uiItem);
            ShowSelectSlotMessage(true);
        }
    }


    /// <summary>
    /// Pops EQUIP_WEAPON and returns focus to the item saved at push time, which the states manager
    /// now reports as current. In MAIN nothing happens.
    /// </summary>
    private void FinishCurrentAction()
    {
        ShopStatesManager.eShopActionType type = shopStatesManager.currentActionType;

        if (type==ShopStatesManager.eShopActionType.EQUIP_WEAPON)
        {
            shopStatesManager.PopState();

            MoveFocus(shopStatesManager.currentUIItem);
            ShowSelectSlotMessage(false);
        }
    }


    /// <summary>
    /// Relies on FinishCurrentAction popping every non-MAIN state; EQUIP_WEAPON is the only other
    /// type, so the loop ends.
    /// </summary>
    private void FinishAllActions()
    {
        while (shopStatesManager.currentActionType!=ShopStatesManager.eShopActionType.MAIN)
        {
            FinishCurrentAction();
        }
    }


    /// <summary>
    /// Puts a weapon that is not yet equipped into slot 0 if it is empty, otherwise into slot 1 if
    /// that is empty. With both slots taken, the equipment is left unchanged.
    /// </summary>
    private void AutoEquipWeapon(BaseWeapon.eWeaponType type)
    {
        if (!weaponsManager.IsWeaponEquipped(type))
        {
            if (weaponsManager.wmStatus.equippedSlots[0]==BaseWeapon.eWeaponType.NONE)
            {
                weaponsManager.EquipWeaponToSlot(type, 0);
            }
            else if (weaponsManager.wmStatus.equippedSlots[1]==BaseWeapon.eWeaponType.NONE)
            {
                weaponsManager.EquipWeaponToSlot(type, 1);
            }
        }
    }


    /// <summary>
    /// Stores the weapon first, so ManageEquippedWeaponSlotClick can equip it once a slot is
    /// clicked.
    /// </summary>
    public void StartEquipWeaponAction(BaseWeapon.eWeaponType weaponType)
    {
        weaponTypeToEquip=weaponType;
        StartAction(ShopStatesManager.eShopActionType.EQUIP_WEAPON);
    }


    /// <summary>
    /// Equips gear at once, without any action state. NONE is ignored, and SHIELD is equipped only
    /// when shieldValue is above zero. The equipped slots are redrawn only if the gears manager
    /// reports success.
    /// </summary>
    public void StartEquipGearAction(BaseGear.eGearType gearType)
    {
        if (gearType==BaseGear.eGearType.NONE) return;

        if (gearType==BaseGear.eGearType.SHIELD && playerStatus.shieldValue<=0) return;

        if (gearsManager.EquipGearToCharacter(gearType))
        {
            UpdateEquippedGearSlots();
        }
    }


    /// <summary>
    /// Handles a click on an equipped weapon slot, but only while EQUIP_WEAPON is active. It equips
    /// the stored weapon to slot 0 or slot 1, chosen by the focused item's type.
    /// </summary>
    public void ManageEquippedWeaponSlotClick()
    {
        if (shopStatesManager.currentActionType==ShopStatesManager.eShopActionType.EQUIP_WEAPON)
        {
            UIItem.eUIItemType itemType=focusManager.currentUIItem.uiItemInfo.type;
            if (itemType==UIItem.eUIItemType.EQUIPPED_SLOT_0)
            {
                if (weaponsManager.EquipWeaponToSlot(weaponTypeToEquip, 0))
                {
                    UpdateEquippedWeaponsSlots();
                }
            } else if (itemType==UIItem.eUIItemType.EQUIPPED_SLOT_1)
            {
                if (weaponsManager.EquipWeaponToSlot(weaponTypeToEquip, 1))
                {
                    UpdateEquippedWeaponsSlots();
                }
            }
            // Runs whether or not equipping succeeded, ending the action and returning focus.
            FinishAllActions();
        }
    }


    /// <summary>
    /// Unequips the gear in the focused equipped gear slot, using the item's index as the slot, in
    /// any action state. It then redraws the slots and unwinds any actions.
    /// </summary>
    public void ManageEquippedGearSlotClick()
    {
        int index = focusManager.currentUIItem.uiItemInfo.index;

        gearsManager.UnequipGearFromCharacter(index);

        UpdateEquippedGearSlots();

        FinishAllActions();
    }


    /// <summary>
    /// Single entry point for focus. The focus manager records the last item of each panel and
    /// scrolls lists so the item stays in view.
    /// </summary>
    public void MoveFocus(UIItem uiItem)
    {
        focusManager.SetFocusedItem(uiItem);
    }


    /// <summary>
    /// Re-translates the texts bound to myTranslator. The tech info text is rebuilt through Langs
    /// on the next focus change.
    /// </summary>
    public void OnLanguageChanged()
    {
        myTranslator.Translate();
    }
}
