/*
 * Shows the icon of the equipped gear and sends clicks to the shop manager. The first ShowGear
 * call sets up focus and the UIItem click delegate. After that, clicks arrive both from the tk2d
 * item while enabled and from UIItem, and both pass through SlotClicked.
 */
using UnityEngine;

public class ShopEquippedGearSlot : MonoBehaviour 
{
	public tk2dUIItem tkUIItem;
	public tk2dSprite iconSpr;
    public UIItem uiItem;

	public GearsManager.GearData gearStatus
	{
		get;
		private set;
	}

    private bool initialized;

	private void Initialize()
	{
		initialized = true;
		// Looks only for a direct child named FocusGraphic.
		uiItem.focusSpr = transform.Find("FocusGraphic").GetComponent<tk2dBaseSprite>();
        uiItem.SetFocus(false);
		uiItem.uiItemInfo.isUIEnabled = false;
        uiItem.itemClickedDelegate = SlotClicked;
        uiItem.uiItemInfo.isUIEnabled = true;
	}

	void OnEnable()
	{
		tkUIItem.OnClick += SlotClicked;
	}

	void OnDisable()
	{
		tkUIItem.OnClick -= SlotClicked;
        if (uiItem)
            uiItem.SetFocus(false);
	}

	public void ShowGear(GearsManager.GearData status)
	{
        if (!initialized)
            Initialize();

		gearStatus = status;
		UpdateGearInfo();
	}

    private void UpdateGearInfo()
    {
        // The icon is hidden for no gear, locked gear or type NONE. Types without a case below,
        // such as mine ammo, keep whatever sprite was set before.
        if (gearStatus.baseGear == null || gearStatus.shopState == ShopManager.eItemShopState.LOCKED || 
            gearStatus.baseGear.gearType == BaseGear.eGearType.NONE)
        {
            iconSpr.gameObject.SetActive(false);
        }
        else
        {
            iconSpr.gameObject.SetActive(true);
            switch(gearStatus.baseGear.gearType)
            {
                case BaseGear.eGearType.GEMS_MAGNET:
                    iconSpr.SetSprite("ico_gr_GemsMagnet");
                    break;
                case BaseGear.eGearType.SCUBA_GO:
                    iconSpr.SetSprite("ico_gr_ScubaGo");
                    break;
                case BaseGear.eGearType.DRONE:
                    iconSpr.SetSprite("ico_gr_Drone");
                    break;
                case BaseGear.eGearType.SHIELD:
                    iconSpr.SetSprite("ico_gr_Shield");
                    break;
                case BaseGear.eGearType.FINDER:
                    iconSpr.SetSprite("ico_gr_Finder");
                    break;
                case BaseGear.eGearType.JET_FAST_CHARGE:
                    iconSpr.SetSprite("ico_gr_JetFastCharge");
                    break;
            }
        }
    }

	private void SlotClicked()
	{
        // Drops a click while the UIItem reports one already in progress.
        if (uiItem.uiItemInfo.isClicking)
            return;

		ShopManager.instance.ManageEquippedGearSlotClick();
	}
}
