/*
 * Loads the ScubaGo keeper's conversation for the latest stage reached. A completed ScubaGo quest
 * wins even when the door event is also done, the door event alone selects the open dialog, and
 * with neither the closed dialog loads.
 */
using UnityEngine;

public class NPC_ScubaGoKeeper : Npc
{
    public TextAsset xmlScubaGoKeeper_Closed;
    public TextAsset xmlScubaGoKeeper_Open;
    public TextAsset xmlScubaGoKeeper_Collected;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP09_GET_SCUBAGO))
        {
            dialog.reLoadXMLConversation(xmlScubaGoKeeper_Collected);
        }
        else if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP09_OPEN_SCUBAGO_DOOR))
        {
            dialog.reLoadXMLConversation(xmlScubaGoKeeper_Open);
        }
        else
            dialog.reLoadXMLConversation(xmlScubaGoKeeper_Closed);
    }
}
