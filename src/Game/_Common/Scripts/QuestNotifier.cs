/*
 * Forwards a quest item action for questID to QuestsManager unless that quest is already
 * completed; a NONE action keeps the inspector-set actionState.
 */
using UnityEngine;

public class QuestNotifier : MonoBehaviour
{
    public QuestsManager.eQuestID questID;
    public string objectTag;
    public Global.eItemState actionState;

    public void NotifyQuestItemAction(Global.eItemState action = Global.eItemState.NONE)
    {
        if (QuestsManager.instance.IsQuestCompleted(questID))
            return;

        if (action != Global.eItemState.NONE)
            actionState = action;

        // Llamamos al QuestManager...
        QuestsManager.instance.NotifyQuestItemAction(this);
    }
}
