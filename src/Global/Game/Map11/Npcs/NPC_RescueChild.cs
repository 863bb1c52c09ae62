/*
 * Loads the rescue child's second conversation once the map 11 Gravonite rescue quest is
 * completed, otherwise the first.
 */
using UnityEngine;

public class NPC_RescueChild : Npc
{
    public TextAsset xmlRescueChild_part1;
    public TextAsset xmlRescueChild_part2;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP11_RESCUE_GRAVONITES))
            dialog.reLoadXMLConversation(xmlRescueChild_part2);
        else
            dialog.reLoadXMLConversation(xmlRescueChild_part1);
    }
}
