/*
 * Shop navigation element that shows a blinking focus sprite and dispatches clicks. SetFocus shows
 * or hides the sprite. It turns on the blink at the end of the frame so the first Update starts
 * from full opacity. SendClick either calls the assigned delegate or plays a simulated 0.1 s tk2d
 * press. In both cases it refuses while the item is disabled or a simulated press is under way.
 */
using UnityEngine;
using System.Collections;

public class UIItem : MonoBehaviour
{
    /// <summary>
    /// Numbered identifiers for shop buttons and equipped slots; values run 0 to 7.
    /// </summary>
    public enum eUIItemType
    {
        NONE = 0,
        WEAPON_EQUIP_BTN = 1,
        WEAPON_UPGRADE_BTN = 2,
        GEAR_EQUIP_BTN = 3,
        GEAR_UPGRADE_BTN = 4,

        EQUIPPED_SLOT_0 = 5,
        EQUIPPED_SLOT_1 = 6,
        EQUIPPED_GEAR_SLOT = 7,
    }

    public delegate void UIItemClickedDelegate();

    [System.Serializable]
    public class UIItemInfo
    {
        public eUIItemType type;
        public int index;
        public bool isUIEnabled;
        /// <summary>
        /// True only during SimulateClick; SendClick and slot handlers use it to reject clicks in
        /// that window.
        /// </summary>
        public bool isClicking;
    }

    [System.Serializable]
    public class ShopNavigationInfo
    {
        public UIItem upItem;
        public UIItem downItem;
        public UIItem leftItem;
        public UIItem rightItem;
    }

    public UIItemInfo uiItemInfo;
    public ShopNavigationInfo navigationInfo;
    public UIItemClickedDelegate itemClickedDelegate;

    [HideInInspector]
    public tk2dBaseSprite focusSpr;

    public bool isFocused { get; private set; }
    private Color sprColor = Color.white;
    private float alpha = 1f;

    void Awake()
    {
        uiItemInfo.isClicking = false;
        isFocused = false;
    }

    private void Update()
    {
        if (isFocused && (focusSpr != null))
        {
            // Blink: alpha drops 2 per second, so it fades from 1 to 0 in 0.5 s and then snaps
            // back to 1.
            alpha -= Time.deltaTime * 2f;
            
            if (alpha < 0f)
                alpha = 1f;

            sprColor.a = alpha;
            focusSpr.color = sprColor;
        }
    }

    public void SetFocus(bool state)
    {
        if (focusSpr != null)
            focusSpr.GetComponent<Renderer>().enabled = state;
        
        if (state)
        {
            // Focus becomes active only after the end of the frame, through the coroutine, which
            // also resets alpha to 1.
            base.StartCoroutine("SetFocusActive");
        }
        else
        {
            isFocused = false;
        }
    }

    private IEnumerator SetFocusActive()
    {
        yield return new WaitForEndOfFrame();
        isFocused = true;
        alpha = 1f;
    }

    /// <summary>
    /// simulate plays a visible press and release on the tk2d item instead of calling
    /// itemClickedDelegate directly.
    /// </summary>
    public void SendClick(bool simulate = false)
    {
        if (!uiItemInfo.isUIEnabled)
            return;

        if (uiItemInfo.isClicking)
            return;

        if (simulate)
        {
            StartCoroutine("SimulateClick");
        }
        else if (itemClickedDelegate != null)
        {
            itemClickedDelegate();
        }
    }

    private IEnumerator SimulateClick()
    {
        // A default touch is enough to drive the tk2d press animation; requires a tk2dUIItem on
        // the same object.
        tk2dUITouch touch = default(tk2dUITouch);
        tk2dUIItem tkUIItem = this.GetComponent<tk2dUIItem>();

        uiItemInfo.isClicking = true;

        tkUIItem.Press(touch);

        // The item stays pressed, and isClicking stays true, for 0.1 s before release.
        yield return new WaitForSeconds(0.1f);
        
        uiItemInfo.isClicking = false;

        tkUIItem.Release();
    }
}
