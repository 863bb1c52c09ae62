using UnityEngine;
using System.Collections;

public class MenuUIItem : MonoBehaviour {
	[System.Serializable]
	public class MenuUIItemInfo {
		public MenuUIItem.eMenuUIItemType type;
		public int index;
		public bool isUIEnabled;
		public bool sendFocusMessage;
		public bool isClicking;
	}

	[System.Serializable]
	public class NavigationInfo {
		public MenuUIItem upItem;
		public MenuUIItem downItem;
		public MenuUIItem leftItem;
		public MenuUIItem rightItem;
	}

	public enum eMenuUIItemType {
		NONE = 0,
		MENU_OPTION = 1,
		TAB_CONTROL = 2,
		CHECKBOX = 3,
		ACHIEVEMENT_PROGRESS = 4
	}

	public delegate void MenuUIItemClickedDelegate();

	public MenuUIItem.MenuUIItemInfo menuUIItemInfo;

	public MenuUIItem.NavigationInfo navigationInfo;

	public MenuUIItem.MenuUIItemClickedDelegate menuItemClickedDelegate;

	public tk2dUIItem tkUIItem;

	public tk2dSprite focusSpr;

	public Color noFocusColor;

	public MenuScreen myMenuScreen;

	public bool isFocused
	{
		get;
		private set;
	}

	private void Awake()
	{
		this.menuUIItemInfo.isClicking = false;
		this.myMenuScreen = base.gameObject.GetComponentInParent<MenuScreen>();
		// Items start unfocused and tinted with noFocusColor. Passing true here has no effect
		// because the message is only sent when gaining focus.
		this.SetFocus(false, true);
	}

	public void SetEnabled(bool state)
	{
		this.menuUIItemInfo.isUIEnabled = state;
		Collider itemCollider = base.GetComponent<Collider>();
		if (itemCollider != null)
		{
			itemCollider.enabled = state;
		}
	}

	public void SetFocus(bool state, bool sendFocusedMsg = true)
	{
		if (state)
		{
			this.focusSpr.color = Color.white;
			base.StartCoroutine("SetFocusActiveNextFrame", sendFocusedMsg);
		}
		else
		{
			this.focusSpr.color = this.noFocusColor;
			this.isFocused = false;
		}
	}

	/// <summary>
	/// Focus is set only at the end of the frame. The isFocused check means that if two of these
	/// coroutines are pending, only the first one sends OnUIItemFocused.
	/// </summary>
	private IEnumerator SetFocusActiveNextFrame(bool sendFocusedMsg)
	{
		yield return new WaitForEndOfFrame();
		if (!this.isFocused)
		{
			this.isFocused = true;
			if (this.menuUIItemInfo.sendFocusMessage && sendFocusedMsg)
			{
				base.SendMessageUpwards("OnUIItemFocused", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		yield break;
	}

	public void SendClick(bool simulate = false)
	{
		// Clicks are ignored while the item is disabled or a simulated press is still running.
		if (!this.menuUIItemInfo.isUIEnabled || this.menuUIItemInfo.isClicking)
		{
			return;
		}
		if (simulate)
		{
			base.StartCoroutine("SimulateClick");
		}
		else if (this.menuItemClickedDelegate != null)
		{
			this.menuItemClickedDelegate();
		}
	}

	/// <summary>
	/// Holds a tk2d press for 0.1 s. For that time, isClicking and the screen's control-clicking
	/// flag block input and OptionClicked. Both flags are cleared before Release, so any OnClick
	/// raised by Release reaches OptionClicked.
	/// </summary>
	private IEnumerator SimulateClick()
	{
		tk2dUIItem uiItem = base.GetComponent<tk2dUIItem>();
		tk2dUITouch touch = default(tk2dUITouch);
		this.menuUIItemInfo.isClicking = true;
		this.myMenuScreen.SetControlClicking(true);
		uiItem.Press(touch);
		yield return new WaitForSeconds(0.1f);
		this.menuUIItemInfo.isClicking = false;
		this.myMenuScreen.SetControlClicking(false);
		uiItem.Release();
		yield break;
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached across
	/// enable/disable cycles.
	/// </summary>
	private void OnEnable()
	{
		this.tkUIItem.OnClick += new System.Action(this.OptionClicked);
	}

	private void OnDisable()
	{
		this.tkUIItem.OnClick -= new System.Action(this.OptionClicked);
		this.SetFocus(false, true);
	}

	private void OptionClicked()
	{
		if (!this.menuUIItemInfo.isClicking)
		{
			this.SendClick(false);
			this.tkUIItem.Exit();
		}
	}
}
