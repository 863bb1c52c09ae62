/*
 * Loads the big door keeper's open conversation once the map 18 sky temple key event is completed,
 * otherwise the closed one.
 */
using UnityEngine;

public class NPC_BigDoor_Keeper : Npc
{
    public TextAsset xmlBigDoorKeeper_Closed;
    public TextAsset xmlBigDoorKeeper_Open;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP18_GET_SKYTEMPLE_KEY))
            dialog.reLoadXMLConversation(xmlBigDoorKeeper_Open);
        else
            dialog.reLoadXMLConversation(xmlBigDoorKeeper_Closed);
    }
}
