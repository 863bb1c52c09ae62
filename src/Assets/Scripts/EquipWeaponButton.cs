/*
 * Sets the equip button's sprite and clickability from a shop state. AVAILABLE and MAX_LEVEL both
 * enable it, and LOCKED disables it. Any other state leaves the button unchanged.
 */
using UnityEngine;

public class EquipWeaponButton : BaseButton
{
    public override void SetButtonState(ShopManager.eItemShopState state)
    {
        switch (state)
        {
            case ShopManager.eItemShopState.AVAILABLE:
            case ShopManager.eItemShopState.MAX_LEVEL:
                {
                    if (bodySpr) bodySpr.SetSprite("Button_Equip/on");
                    // isUIEnabled is what UIItem.SendClick checks before accepting a click.
                    uiItem.uiItemInfo.isUIEnabled = true;
                }
                break;
            case ShopManager.eItemShopState.LOCKED:
                {
                    if (bodySpr) bodySpr.SetSprite("Button_Equip/off");
                    uiItem.uiItemInfo.isUIEnabled = false;
                }
                break;
        }
    }
}
