/*
 * Sets the upgrade button's sprite, label and clickability from the gear's shop state, and formats
 * the price text.
 */
using UnityEngine;

public class UpgradeGearButton : BaseButton
{
	public tk2dTextMesh txtPrice;
	public tk2dTextMesh txtUpgrade;

	public override void SetButtonState(ShopManager.eItemShopState state)
	{
		switch (state)
		{
            case ShopManager.eItemShopState.LOCKED:
                bodySpr.SetSprite("UpgradeButton/off");
                // Locked and max-level states blank the price, while available and spendable leave
                // it for SetPrice.
                txtPrice.text = "";
                txtUpgrade.text = "";
                uiItem.uiItemInfo.isUIEnabled = false;
                break;

            case ShopManager.eItemShopState.AVAILABLE:
                bodySpr.SetSprite("UpgradeButton/on");
                txtUpgrade.text = Langs._tr("UPGRADE");
                txtUpgrade.color = Color.white;
                uiItem.uiItemInfo.isUIEnabled = true;
                break;

            case ShopManager.eItemShopState.SPENDABLE:
                bodySpr.SetSprite("UpgradeButton/on");
                // SPENDABLE differs from AVAILABLE only in its RELOAD label.
                txtUpgrade.text = Langs._tr("RELOAD");
                txtUpgrade.color = Color.white;
                uiItem.uiItemInfo.isUIEnabled = true;
                break;

            case ShopManager.eItemShopState.MAX_LEVEL:
                bodySpr.SetSprite("UpgradeButton/off");
                txtPrice.text = "";
                txtUpgrade.text = Langs._tr("LVL MAX");
                // At max level the label stays white but at 40% alpha.
                txtUpgrade.color = new Color(1, 1, 1, 0.4f);
                uiItem.uiItemInfo.isUIEnabled = false;
                break;
		}
	}

	public void SetPrice(int price)
	{
		// Groups thousands with no decimals. For example, 12500 shows as 12,500 under a culture
		// that groups with commas.
		txtPrice.text = price.ToString("#,##0");
	}
}
