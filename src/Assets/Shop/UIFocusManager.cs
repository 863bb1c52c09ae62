/*
 * Holds the focused shop item and turns the accept and cancel buttons into clicks on it or calls
 * to the cancel delegate. Moving focus remembers the last weapon, gear and equipped gear item, so
 * ShopManager can jump back to them. It also scrolls the weapon or gear list to show the new item.
 */
using UnityEngine;

public class UIFocusManager : MonoBehaviour
{
	[HideInInspector]
	public UIItem currentUIItem;

	[HideInInspector]
	public UIItem lastWeaponUIItem;
	[HideInInspector]
	public UIItem lastGearUIItem;
	[HideInInspector]
	public UIItem lastEquippedGearItem;

	public UIAutoScroll autoScrollWeapons;
	public UIAutoScroll autoScrollGear;

	public delegate void CancelButtonEventDelegate();
	public CancelButtonEventDelegate cancelButtonEventDelegate;


	private bool inputEnabled;


	/// <summary>
	/// FIRE1 and FIRE2 return at once, so each takes priority for its frame. ACCEPT and CANCEL are
	/// checked together and can both fire in one frame.
	/// </summary>
	private void Update()
	{
		if (currentUIItem!=null && inputEnabled)
		{
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.FIRE1))
			{
				currentUIItem.SendClick(true);
				return;
			}
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.FIRE2))
			{
				if (cancelButtonEventDelegate!=null)
				{
					cancelButtonEventDelegate();
				}
				return;
			}
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT))
			{
				currentUIItem.SendClick(true);
			}

			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL))
			{
				if (cancelButtonEventDelegate!=null)
				{
					cancelButtonEventDelegate();
				}
			}
		}
	}


	public void SetInputEnabled(bool state)
	{
		inputEnabled=state;
	}


	/// <summary>
	/// uiItem must not be null, since focus is set on it directly. The outgoing item is filed by
	/// its type before being replaced.
	/// </summary>
	public void SetFocusedItem(UIItem uiItem)
	{
		if (currentUIItem!=null)
		{
			currentUIItem.SetFocus(false);

			if (currentUIItem.uiItemInfo.type==UIItem.eUIItemType.WEAPON_EQUIP_BTN ||
				currentUIItem.uiItemInfo.type==UIItem.eUIItemType.WEAPON_UPGRADE_BTN)
			{ // Save last weapon item focused
				lastWeaponUIItem=currentUIItem;
			} else if (currentUIItem.uiItemInfo.type==UIItem.eUIItemType.GEAR_EQUIP_BTN ||
						currentUIItem.uiItemInfo.type==UIItem.eUIItemType.GEAR_UPGRADE_BTN)
			{ // Save last gear item focused
				lastGearUIItem=currentUIItem;
			} else if (currentUIItem.uiItemInfo.type==UIItem.eUIItemType.EQUIPPED_GEAR_SLOT)
			{ // Save last equipped gear slot focused
				lastEquippedGearItem=currentUIItem;
			}
				
		}

		currentUIItem=uiItem;

		currentUIItem.SetFocus(true);
		
		EnsureFocusVisible();
	}


	/// <summary>
	/// lastEquippedGearItem is kept, so after reopening the equipped gear row still returns to its
	/// last slot.
	/// </summary>
	public void ClearFocus()
	{
		if (currentUIItem!=null)
		{
			currentUIItem.SetFocus(false);
		}
		currentUIItem=null;
		lastWeaponUIItem=null;
		lastGearUIItem=null;
	}


	/// <summary>
	/// Only list buttons trigger scrolling; the item's index is its slot index in that list.
	/// </summary>
	public void EnsureFocusVisible()
	{
		if (currentUIItem.uiItemInfo.type==UIItem.eUIItemType.WEAPON_EQUIP_BTN || currentUIItem.uiItemInfo.type==UIItem.eUIItemType.WEAPON_UPGRADE_BTN)
		{
			autoScrollWeapons.SetSlotVisible(currentUIItem.uiItemInfo.index);
		} else if (currentUIItem.uiItemInfo.type==UIItem.eUIItemType.GEAR_EQUIP_BTN || currentUIItem.uiItemInfo.type==UIItem.eUIItemType.GEAR_UPGRADE_BTN)
		{
			autoScrollGear.SetSlotVisible(currentUIItem.uiItemInfo.index);
		}
	}
}
