/*
 * Loads the open conversation once the map 16 legendary weapon quest is completed, otherwise the
 * closed one.
 */
using UnityEngine;

public class NPC_LegTemple_Keeper_2 : Npc
{
    public TextAsset xmlLTKeeper_Closed;
    public TextAsset xmlLTKeeper_Open;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON))
            dialog.reLoadXMLConversation(xmlLTKeeper_Open);
        else
            dialog.reLoadXMLConversation(xmlLTKeeper_Closed);
    }
}
