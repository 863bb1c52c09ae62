/*
 * Loads the water zone keeper's conversation: open once the ScubaGo quest is completed, the
 * ScubaGo request after the map 08 workshop is found, otherwise closed. The quest check comes
 * first, so it wins when both are done.
 */
using UnityEngine;

public class NPC_WaterZoneKeeper : Npc
{
    public TextAsset xmlWaterZoneKeeper_Closed;
    public TextAsset xmlWaterZoneKeeper_ReqScubaGo;
    public TextAsset xmlWaterZoneKeeper_Open;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP09_GET_SCUBAGO))
        {
            dialog.reLoadXMLConversation(xmlWaterZoneKeeper_Open);
        }
        else if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_WORKSHOP))
        {
            dialog.reLoadXMLConversation(xmlWaterZoneKeeper_ReqScubaGo);
        }
        else
            dialog.reLoadXMLConversation(xmlWaterZoneKeeper_Closed);
    }
}
