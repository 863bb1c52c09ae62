/*
 * Scrolls a list so a focused slot is fully visible. SetSlotsCount turns the slot height into a
 * fraction of the scroll range. SetSlotVisible compares the slot's position with the visible
 * window and picks a target percent that aligns the slot to the top or bottom edge. Update then
 * eases the scroll area to that target.
 */
using UnityEngine;

public class UIAutoScroll : MonoBehaviour
{
    const float SCROLL_TIME = 0.05f;

    public float slotHeight;

    [HideInInspector]
    public tk2dUIScrollableArea scrollArea;

    private int fullVisibleSlots;
    private float slotScrollPercentage;
    private float slotBottomAlignOffset;

    private bool isAutoScrollActive;
    private float autoScrollTimer;
    private float targetScrollPercent;

    private float scrollVisibleTopBound;
    private float scrollVisibleBottomBound;
    private float targetSlotTopBound;
    private float targetSlotBottomBound;


    void Start()
    {
        isAutoScrollActive=false;
    }


    /// <summary>
    /// velocity starts at zero each frame, so it measures only this frame's step. Once the 0.5 s
    /// window has passed and the step is tiny, the exact target is set and scrolling stops.
    /// </summary>
    void Update()
    {
        if (isAutoScrollActive)
        {
            float output;
            float velocity = 0;

            output = Mathf.SmoothDamp(scrollArea.Value, targetScrollPercent, ref velocity, SCROLL_TIME);
            scrollArea.SetScrollPercentWithoutEvent(output);
            if (autoScrollTimer<Time.time && velocity<0.0001f)
            {
                scrollArea.SetScrollPercentWithoutEvent(targetScrollPercent);
                isAutoScrollActive=false;
            }
        }
    }


    /// <summary>
    /// Example: content 10, visible area 3.5 and slot height 1 give a range of 6.5, about 0.154 per
    /// slot. Three slots fit fully and half of a fourth shows, so the bottom offset is 0.154 * 0.5
    /// = 0.077.
    /// </summary>
    public void SetSlotsCount(int count)
    {
        float maxScrollPosition = scrollArea.ContentLength-scrollArea.VisibleAreaLength;
        slotScrollPercentage = slotHeight/maxScrollPosition;

        fullVisibleSlots = (int)(scrollArea.VisibleAreaLength/slotHeight);
        float fractionVisibleSlot = 1 - ((scrollArea.VisibleAreaLength/slotHeight) - fullVisibleSlots);

        slotBottomAlignOffset = slotScrollPercentage*fractionVisibleSlot;
    }


    public void SetSlotVisible(int slotIndex)
    {
        CalculateScrollVisibleContentBounds();
        CalculateTargetSlotBounds(slotIndex);
        
        if (targetSlotTopBound<scrollVisibleTopBound)
        {
            CalculateTargetScrollPercentTop(slotIndex);

            autoScrollTimer=Time.time + 0.5f;
            isAutoScrollActive=true;
        } else if (targetSlotBottomBound>scrollVisibleBottomBound) {
            CalculateTargetScrollPercentBottom(slotIndex);

            autoScrollTimer=Time.time + 0.5f;
            isAutoScrollActive=true;
        }
    }


    private void CalculateScrollVisibleContentBounds()
    {
        float maxScrollValue = scrollArea.ContentLength-scrollArea.VisibleAreaLength;

        scrollVisibleTopBound = maxScrollValue*scrollArea.Value;
        scrollVisibleBottomBound = scrollVisibleTopBound + scrollArea.VisibleAreaLength;
    }


    private void CalculateTargetSlotBounds(int slotIndex)
    {
        targetSlotTopBound = slotHeight*slotIndex;
        targetSlotBottomBound = targetSlotTopBound + slotHeight;
    }


    private void CalculateTargetScrollPercentTop(int slotIndex)
    {
        targetScrollPercent=slotIndex*slotScrollPercentage;
    }


    private void CalculateTargetScrollPercentBottom(int slotIndex)
    {
        // Continuing the example, slot 5 gives (5 - 3) * 0.154 + 0.077 = 0.385, a position of 2.5.
        // The window then spans 2.5 to 6, and the slot, at 5 to 6, sits on its bottom edge.
        targetScrollPercent=(slotIndex-fullVisibleSlots)*slotScrollPercentage + slotBottomAlignOffset;
    }

    
}
