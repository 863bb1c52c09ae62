/*
 * Loads the open conversation into this NPC's Dialog once the map 16 legendary weapon quest is
 * completed, otherwise the closed one.
 */
using UnityEngine;

public class NPC_TempleZoneKeeper : Npc
{
    public TextAsset xmlTempleZoneKeeper_Closed;
    public TextAsset xmlTempleZoneKeeper_Open;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON))
            dialog.reLoadXMLConversation(xmlTempleZoneKeeper_Open);
        else
            dialog.reLoadXMLConversation(xmlTempleZoneKeeper_Closed);
    }
}
