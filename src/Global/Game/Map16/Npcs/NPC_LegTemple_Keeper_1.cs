/*
 * Loads the open conversation once the map 16 Scolopendra key event is completed, otherwise the
 * closed one.
 */
using UnityEngine;

public class NPC_LegTemple_Keeper_1 : Npc
{
    public TextAsset xmlLTKeeper_Closed;
    public TextAsset xmlLTKeeper_Open;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP16_GET_SCOLOPENDRA_KEY))
            dialog.reLoadXMLConversation(xmlLTKeeper_Open);
        else
            dialog.reLoadXMLConversation(xmlLTKeeper_Closed);
    }
}
