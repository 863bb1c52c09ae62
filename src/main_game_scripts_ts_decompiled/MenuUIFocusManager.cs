/*
 * Holds the one focused menu item. While enabled, it turns confirm buttons into clicks on that
 * item and records a cancel press for the current frame. SetFocusedItem unfocuses the previous
 * item before it focuses the new one.
 */
using UnityEngine;

public class MenuUIFocusManager : MonoBehaviour
{
	[HideInInspector]
	public MenuUIItem currentMenuItem;

	private bool isEnabled;

	public bool cancelButtonDown { get; private set; }

	private void Update()
	{
		// Cleared every frame, so the flag reports a cancel press only during the frame it was
		// seen.
		cancelButtonDown = false;
		if (!isEnabled)
		{
			return;
		}
		if (currentMenuItem != null)
		{
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.FIRE1))
			{
				currentMenuItem.SendClick(true);
				return;
			}
			// FIRE1 and FIRE2 return early and take priority. ACCEPT and CANCEL can both act in
			// the same frame.
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.FIRE2))
			{
				cancelButtonDown = true;
				return;
			}
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT))
			{
				currentMenuItem.SendClick(true);
			}
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL))
			{
				cancelButtonDown = true;
			}
		}
	}

	public void SetEnabled(bool state)
	{
		isEnabled = state;
	}

	public void SetFocusedItem(MenuUIItem menuItem, bool sendFocusedMsg = true)
	{
		if (currentMenuItem != null)
		{
			currentMenuItem.SetFocus(false, true);
		}
		currentMenuItem = menuItem;
		currentMenuItem.SetFocus(true, sendFocusedMsg);
	}

	public void ClearFocus()
	{
		if (currentMenuItem != null)
		{
			currentMenuItem.SetFocus(false, true);
		}
		currentMenuItem = null;
	}
}
