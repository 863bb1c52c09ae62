/*
 * One shop slot, showing a gear's info card with equip and upgrade buttons. ShowGear stores the
 * data, refreshes the card and price, then passes the state to the card and both buttons. Button
 * clicks go to the shop manager with the gear's type.
 */
using UnityEngine;

public class ShopGearSlot : ShopBaseSlot 
{
	public GearInfoCard infoCard;
	public EquipGearButton equipButton;
	public UpgradeGearButton upgradeButton;

	public GearsManager.GearData gearData
	{
		get;
		private set;
	}

    bool initialized;

	private void Initialize()
	{
		initialized = true;

		upgradeButton.uiItem.itemClickedDelegate = UpgradeButtonClicked;
		equipButton.uiItem.itemClickedDelegate = EquipButtonClicked;
        // Tags both buttons with this slot's index, so slotIndex has to be set before the first
        // ShowGear.
        upgradeButton.uiItem.uiItemInfo.index = slotIndex;
        equipButton.uiItem.uiItemInfo.index = slotIndex;
	}

	public void ShowGear(GearsManager.GearData data)
	{
        if (!initialized)
            Initialize();

		gearData = data;
        // The state is stored before UpdateGearInfo because the price is set only for AVAILABLE or
        // SPENDABLE.
        slotShopState = gearData.shopState;
		UpdateGearInfo();
		SetSlotState(gearData.shopState);
	}

	protected override void SetSlotState(ShopManager.eItemShopState state)
	{
		slotShopState = state;
		infoCard.SetCardState(slotShopState);
		equipButton.SetButtonState(slotShopState);
		upgradeButton.SetButtonState(slotShopState);
	}

	private void UpdateGearInfo()
	{
		infoCard.ShowGear(gearData.baseGear);

		if (slotShopState == ShopManager.eItemShopState.AVAILABLE || slotShopState == ShopManager.eItemShopState.SPENDABLE)
			upgradeButton.SetPrice(gearData.baseGear.GetBuyPrice());
	}

    protected override void UpgradeButtonClicked()
    {
        ShopManager.instance.BuyOrUpgradeGear(gearData.baseGear.gearType);
    }

    protected override void EquipButtonClicked()
    {
        ShopManager.instance.StartEquipGearAction(gearData.baseGear.gearType);
    }
}
