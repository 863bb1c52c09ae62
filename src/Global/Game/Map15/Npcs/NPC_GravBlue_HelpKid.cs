/*
 * Loads the Gravonite kid's thanks once the map 15 rescue quest is completed, otherwise the plea
 * for help.
 */
using UnityEngine;

public class NPC_GravBlue_HelpKid : Npc
{
    public TextAsset xmlGravonite_Kid_Ask_Help;
    public TextAsset xmlGravonite_Kid_Thanks;

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES))
            dialog.reLoadXMLConversation(xmlGravonite_Kid_Thanks);
        else
            dialog.reLoadXMLConversation(xmlGravonite_Kid_Ask_Help);
    }
}
