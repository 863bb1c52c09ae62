/*
 * Keeps a fixed-size stack of shop actions with MAIN at the bottom. Each entry remembers the item
 * that had focus when the next action was pushed, so popping restores both the previous action and
 * its focus.
 */
using UnityEngine;

public class ShopStatesManager : MonoBehaviour
{
    public enum eShopActionType
    {
        MAIN,
        EQUIP_WEAPON
    }

    const int MAX_STATES = 5;

    private struct ShopActionState
    {
        public eShopActionType type;
        public UIItem uiItem;
    }

    private ShopActionState[] actionStates;
    private int actionStatesCount;

    public ShopStatesManager.eShopActionType currentActionType {
        get { return actionStates[actionStatesCount].type; }
    }

    public UIItem currentUIItem {
        get { return actionStates[actionStatesCount].uiItem; }
    }


    private void Awake()
    {
        actionStates = new ShopActionState[MAX_STATES];
        actionStatesCount=0;

        actionStates[0].type=eShopActionType.MAIN;
    }


    public bool PushState(eShopActionType type, UIItem uiItem)
    {
        // Index 4 is the highest top, so at most four actions can sit above MAIN; further pushes
        // return false.
        if (actionStatesCount >= MAX_STATES-1) return false;

        // The focus is stored in the entry being covered, not in the new one.
        actionStates[actionStatesCount].uiItem = uiItem;
        actionStatesCount++;
        actionStates[actionStatesCount].type = type;
        return true;
    }


    public void PopState()
    {
        if (actionStatesCount <= 0) return;
        actionStatesCount--;
    }


    public void ClearStates()
    {
        actionStatesCount=0;
        actionStates[0].uiItem=null;
    }
}
