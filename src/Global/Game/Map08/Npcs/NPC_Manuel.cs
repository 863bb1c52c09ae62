/*
 * Sets Manuel's behaviour and conversation from map 08 progress, checking the legendary-weapon
 * request before the workshop discovery.
 */
using UnityEngine;

public class NPC_Manuel : Npc
{
    public TextAsset xmlManuel_GladysParts;
    public TextAsset xmlManuel_LegendaryWeapon;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();

        // The later stage wins, and Manuel waits with the weapon dialog. With neither event done,
        // his behaviour and dialog are left unchanged.
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_LEGENDARY_WP_REQUESTED))
        {
            SetCurrentBehaviour(eNPCBehaviour.WAITING);
            dialog.reLoadXMLConversation(xmlManuel_LegendaryWeapon);
        }
        else if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_WORKSHOP))
        {
            SetCurrentBehaviour(eNPCBehaviour.IDLE_WALK);
            dialog.reLoadXMLConversation(xmlManuel_GladysParts);
        }
    }
}
