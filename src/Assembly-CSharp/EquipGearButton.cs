/*
 * Shows the equip button as off and unclickable for locked gear, and as on and clickable for every
 * other handled shop state.
 */
using UnityEngine;

public class EquipGearButton : BaseButton
{
	protected override void Awake() 
	{
		base.Awake();
	}

	public override void SetButtonState(ShopManager.eItemShopState state)
	{
		switch (state)
		{
            case ShopManager.eItemShopState.LOCKED:
                // The body sprite is optional, but the enabled flag is set either way.
                if (bodySpr)
                    bodySpr.SetSprite("Button_Equip/off");
                uiItem.uiItemInfo.isUIEnabled = false;
                break;

        	case ShopManager.eItemShopState.AVAILABLE:
        	case ShopManager.eItemShopState.SPENDABLE:
        	case ShopManager.eItemShopState.MAX_LEVEL:
                if (bodySpr)
                    bodySpr.SetSprite("Button_Equip/on");
                uiItem.uiItemInfo.isUIEnabled = true;
				break;
		}
	}
}
