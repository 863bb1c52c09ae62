/*
 * Loads the teleport door keeper's conversation from map 08 events: cheers once the teleport room
 * is open, the open-door dialog once ScubaGo was requested, otherwise forbidden. The teleport-room
 * check comes first, so it wins when both events are done.
 */
using UnityEngine;

public class NPC_TPDoorKeeper : Npc
{
    public TextAsset xmlTPDoorKeeper_Forbidden;
    public TextAsset xmlTPDoorKeeper_OpenDoor;
    public TextAsset xmlTPDoorKeeper_Cheers;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_OPEN_TELEPORT_ROOM))
        {
            dialog.reLoadXMLConversation(xmlTPDoorKeeper_Cheers);
        }
        else if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED))
        {
            dialog.reLoadXMLConversation(xmlTPDoorKeeper_OpenDoor);
        }
        else
            dialog.reLoadXMLConversation(xmlTPDoorKeeper_Forbidden);
    }
}
