/*
 * Runs the base Npc start once, then destroys this Astromonkey if the map 03 free-Astromonkey
 * quest is already completed.
 */
using UnityEngine;

public class Astromonkey_map03 : Astromonkey
{
    protected override void Start()
    {
        if (started) return;

        base.Start();

        if (QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP03_FREE_ASTROMONKEY))
            Destroy(this.gameObject);
    }
}
