/*
 * Fills a shop info card for one gear. ShowGear writes the name and a level or amount text taken
 * from the first player's status, then picks an icon name. SetCardState either hides the content
 * for locked gear or shows it with that icon. The icon name is only stored until SetCardState
 * applies it, so ShowGear has to run first.
 */
using UnityEngine;

public class GearInfoCard : MonoBehaviour
{
	public tk2dSprite mainDisplay;
	public tk2dSprite gearIcon;

	public tk2dTextMesh txtGearName;
	public tk2dTextMesh txtGearLevel;

	private BaseGear showingGear;

	private ShopManager.eItemShopState gearShopState;
    private string gearIconName;

	public void ShowGear(BaseGear gear)
	{
		showingGear = gear;
		txtGearName.text = showingGear.gearName;

        Player.StatusData pData = PlayersManager.instance.player1.currentStatus;

        // Mine ammo and shields show the player's current and maximum amounts instead of a level.
        // The "0" format rounds shield values to whole numbers.
        if (gear.gearType == BaseGear.eGearType.MINES_AMMO)
        {
            txtGearLevel.text = pData.mineLauncherAmmo + " / " + pData.maxMineLauncherAmmo;
        }
        else if (gear.gearType == BaseGear.eGearType.SHIELD)
        {
            txtGearLevel.text = pData.shieldValue.ToString("0") + "/" + pData.shieldMaxValue.ToString("0");
        }
        else
        {
            // Levels are counted from zero, so currentLevel 2 with 5 level entries reads "Lv.
            // 3/5".
            txtGearLevel.text = Langs._tr("Lv. ") + (showingGear.currentLevel + 1) + "/" + showingGear.levelsProperties.Length;
        }

        // A gear type with no case here keeps the icon name of the gear shown before it.
        switch (showingGear.gearType)
        {
            case BaseGear.eGearType.GEMS_MAGNET:
                gearIconName = "ico_gr_GemsMagnet";
                break;
            case BaseGear.eGearType.SCUBA_GO:
                gearIconName = "ico_gr_ScubaGo";
                break;
            case BaseGear.eGearType.DRONE:
                gearIconName = "ico_gr_Drone";
                break;
            case BaseGear.eGearType.SHIELD:
                gearIconName = "ico_gr_Shield";
                break;
            case BaseGear.eGearType.FINDER:
                gearIconName = "ico_gr_Finder";
                break;
            case BaseGear.eGearType.MINES_AMMO:
                gearIconName = "ico_gr_MineLauncherAmmo";
                break;
            case BaseGear.eGearType.JET_FAST_CHARGE:
                gearIconName = "ico_gr_JetFastCharge";
                break;
        }
	}

	public void SetCardState(ShopManager.eItemShopState state)
	{
		gearShopState = state;

		switch (gearShopState)
		{
			case ShopManager.eItemShopState.LOCKED:
                mainDisplay.SetSprite("InfoCard/off");
				gearIcon.gameObject.SetActive(false);
				txtGearName.gameObject.SetActive(false);
				txtGearLevel.gameObject.SetActive(false);
				break;

        	case ShopManager.eItemShopState.AVAILABLE:
        	case ShopManager.eItemShopState.SPENDABLE:
        	case ShopManager.eItemShopState.MAX_LEVEL:
                mainDisplay.SetSprite("InfoCard/on");
                gearIcon.gameObject.SetActive(true);
                gearIcon.SetSprite(gearIconName);
				txtGearName.gameObject.SetActive(true);
				txtGearLevel.gameObject.SetActive(true);
				break;
		}	
	}
}
