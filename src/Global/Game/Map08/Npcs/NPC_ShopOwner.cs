/*
 * Keeps the shop owner WAITING until the map 08 shop-found event is completed, then switches it to
 * IDLE_WALK.
 */
using UnityEngine;

public class NPC_ShopOwner : Npc
{
    void SetupByQuestState()
    {
        if (QuestsManager.instance.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_SHOP))
            SetCurrentBehaviour(eNPCBehaviour.IDLE_WALK);
        else
            SetCurrentBehaviour(eNPCBehaviour.WAITING);
    }
}
