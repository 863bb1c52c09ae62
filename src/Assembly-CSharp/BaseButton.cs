/*
 * Base for the shop buttons. Awake finds the focus sprite at BtnGraphic/FocusGraphic, clears focus
 * and starts the button disabled. While the object is enabled, tk2d clicks go to the UIItem.
 */
using UnityEngine;

public class BaseButton : MonoBehaviour
{
	public tk2dUIItem tkUIItem;
    public tk2dSprite bodySpr;
    public UIItem uiItem;

	protected virtual void Awake()
	{
        uiItem.focusSpr = transform.Find("BtnGraphic").Find("FocusGraphic").GetComponent<tk2dBaseSprite>();
        uiItem.SetFocus(false);
        uiItem.uiItemInfo.isUIEnabled = false;
	}

	void OnEnable()
	{
		tkUIItem.OnClick += ButtonClicked;
	}

	void OnDisable()
	{
		tkUIItem.OnClick -= ButtonClicked;
        uiItem.SetFocus(false);
	}

    public virtual void SetButtonState(ShopManager.eItemShopState state)
    {
        
    }

	private void ButtonClicked()
	{
        // Drops a click while the UIItem reports one already in progress.
        if (!uiItem.uiItemInfo.isClicking)
        {
            uiItem.SendClick(false);
            tkUIItem.Exit();
        }
	}
}
