/*
 * Shop slot for one purchasable weapon, with an info card, an equip button and an upgrade button.
 * ShowWeapon stores the weapon data and fills in the card. It shows the price only for AVAILABLE
 * weapons, then pushes the shop state to all three widgets. Button clicks go to the shop manager,
 * keyed by the weapon's type.
 */
using UnityEngine;

public class ShopWeaponSlot : ShopBaseSlot
{
    public WeaponInfoCard infoCard;
    public EquipWeaponButton equipButton;
    public UpgradeWeaponButton upgradeButton;

    public WeaponsManager.WeaponData weaponData { get; private set; }

    private bool initialized = false;

    private void Initialize()
    {
        initialized = true;

        // Button delegates and slot index are set once, on the first ShowWeapon.
        upgradeButton.uiItem.itemClickedDelegate = new UIItem.UIItemClickedDelegate(UpgradeButtonClicked);
        equipButton.uiItem.itemClickedDelegate = new UIItem.UIItemClickedDelegate(EquipButtonClicked);
        upgradeButton.uiItem.uiItemInfo.index = slotIndex;
        equipButton.uiItem.uiItemInfo.index = slotIndex;
    }

    public void ShowWeapon(WeaponsManager.WeaponData data)
    {
        if (initialized == false)
            Initialize();

        weaponData = data;
        // slotShopState is set before UpdateWeaponInfo because that method reads it to decide
        // whether to show the price.
        slotShopState = weaponData.shopState;

        UpdateWeaponInfo();
        // Runs after UpdateWeaponInfo, so the card has its icon name before SetCardState applies
        // it.
        SetSlotState(weaponData.shopState);
    }

    protected override void SetSlotState(ShopManager.eItemShopState state)
    {
        slotShopState = state;

        infoCard.SetCardState(slotShopState);
        equipButton.SetButtonState(slotShopState);
        upgradeButton.SetButtonState(slotShopState);
    }

    private void UpdateWeaponInfo()
    {
        infoCard.ShowWeapon(weaponData.baseWeapon);

        // Only AVAILABLE shows a price; for LOCKED and MAX_LEVEL the upgrade button clears its
        // price text itself.
        if (slotShopState == ShopManager.eItemShopState.AVAILABLE)
        {
            upgradeButton.SetPrice(weaponData.baseWeapon.GetBuyPrice());
        }
    }

    protected override void UpgradeButtonClicked()
    {
        ShopManager.instance.BuyOrUpgradeWeapon(weaponData.baseWeapon.weaponType);
    }

    protected override void EquipButtonClicked()
    {
        ShopManager.instance.StartEquipWeaponAction(weaponData.baseWeapon.weaponType);
    }
}
