/*
 * Loads the mine zone keeper's conversation for the furthest map 08 stage reached: door open, then
 * legendary-weapon request, else forbidden. Testing the open door first keeps that dialog once
 * both events are done.
 */
using UnityEngine;

public class NPC_MineZoneKeeper : Npc
{
    public TextAsset xmlMineZoneKeeper_Forbidden;
    public TextAsset xmlMineZoneKeeper_OpenRequest;
    public TextAsset xmlMineZoneKeeper_DoorOpen;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_MINE_DOOR_OPEN))
        {
            dialog.reLoadXMLConversation(xmlMineZoneKeeper_DoorOpen);
        }
        else if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_LEGENDARY_WP_REQUESTED))
        {
            dialog.reLoadXMLConversation(xmlMineZoneKeeper_OpenRequest);
        }
        else
            dialog.reLoadXMLConversation(xmlMineZoneKeeper_Forbidden);
    }
}
