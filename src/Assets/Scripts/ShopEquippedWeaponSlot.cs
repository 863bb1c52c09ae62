/*
 * Shop slot that displays the currently equipped weapon and forwards clicks to the shop manager.
 * Clicks can arrive through the tk2d OnClick event, subscribed while enabled, or through UIItem's
 * click delegate. The first ShowWeapon call lazily wires the UIItem and its "FocusGraphic" child.
 * After that, each call refreshes the info card.
 */
using UnityEngine;

public class ShopEquippedWeaponSlot : MonoBehaviour
{
    public tk2dUIItem tkUIItem;
    public WeaponInfoCard infoCard;
    public UIItem uiItem;
    
    public WeaponsManager.WeaponData weaponStatus { get; private set; }

    private bool initialized = false;

    private void Initialize()
    {
        initialized = true;

        // Requires a child named "FocusGraphic" with a tk2d sprite; otherwise Find returns null
        // and GetComponent throws.
        uiItem.focusSpr = transform.Find("FocusGraphic").GetComponent<tk2dBaseSprite>();
        uiItem.SetFocus(false);
        uiItem.uiItemInfo.isUIEnabled = false;
        uiItem.itemClickedDelegate = new UIItem.UIItemClickedDelegate(SlotClicked);
        uiItem.uiItemInfo.isUIEnabled = true;
    }

    private void OnEnable()
    {
        tkUIItem.OnClick += new System.Action(SlotClicked);
    }

    private void OnDisable()
    {
        // Removing a freshly created delegate works because delegate equality compares target and
        // method; focus is dropped so a hidden slot does not keep blinking.
        tkUIItem.OnClick -= new System.Action(SlotClicked);

        if (uiItem)
            uiItem.SetFocus(false);
    }

    public void ShowWeapon(WeaponsManager.WeaponData status)
    {
        if (initialized == false)
            Initialize();

        weaponStatus = status;
        UpdateWeaponInfo();

        // With no weapon, infoCard.ShowWeapon has already deactivated the card, so no state is
        // applied.
        if (weaponStatus.baseWeapon != null)
        {
            infoCard.SetCardState(ShopManager.eItemShopState.AVAILABLE);
        }
    }

    private void UpdateWeaponInfo()
    {
        infoCard.ShowWeapon(weaponStatus.baseWeapon);
    }

    private void SlotClicked()
    {
        // Ignored while UIItem is running its simulated press, which holds isClicking true for 0.1
        // s.
        if (uiItem.uiItemInfo.isClicking)
            return;

        ShopManager.instance.ManageEquippedWeaponSlotClick();
    }
}
