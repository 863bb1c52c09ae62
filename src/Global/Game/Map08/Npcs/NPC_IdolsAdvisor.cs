/*
 * Idol advisor NPC that shows a question emoticon after its base start and loads advice for the
 * first golden idol not yet found.
 */
using UnityEngine;

public class NPC_IdolsAdvisor : Npc
{
    public TextAsset[] xmlIdolAdvise;

    protected override void Start()
    {
        if (started) return;

        base.Start();

        SetEmoticon("QUESTION");
    }

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();
        QuestsManager.eEventID currEvent = QuestsManager.eEventID.FOUND_IDOL_1;
        // Steps through 20 consecutive event IDs from FOUND_IDOL_1. For example, with idols 1–3
        // found, it stops at offset 3 and loads xmlIdolAdvise[3].
        while ((int)currEvent <= (int)QuestsManager.eEventID.FOUND_IDOL_1 + 19)
        {
            if (!QuestsManager.instance.IsEventCompleted(currEvent))
            {
                int idol = (int)currEvent - (int)QuestsManager.eEventID.FOUND_IDOL_1;
                dialog.reLoadXMLConversation(xmlIdolAdvise[idol]);
                return;
            }
            else
                currEvent++;
        }

        // Reached only when all 20 events are complete. Index 20 loads only if the quest is also
        // completed; otherwise the dialog is left as it was.
        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP08_FIND_GOLDEN_IDOLS))
            dialog.reLoadXMLConversation(xmlIdolAdvise[20]);
    }
}
