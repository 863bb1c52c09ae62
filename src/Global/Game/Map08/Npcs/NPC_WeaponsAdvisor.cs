/*
 * Weapons advisor NPC that shows a question emoticon after its base start and hints at the next
 * weapon player 1's character lacks.
 */
using UnityEngine;

public class NPC_WeaponsAdvisor : Npc
{
    public TextAsset[] xmlWeaponsAdvisor;

    protected override void Start()
    {
        if (started) return;

        base.Start();

        SetEmoticon("QUESTION");
    }

    void SetupByQuestState()
    {
        Dialog dialog = GetComponent<Dialog>();

        // Only player 1's character is consulted; no other character's weapons affect the hint.
        WeaponsManager.WeaponsManagerStatus status = PlayersManager.instance.character1.weaponsManager.wmStatus;

        // Weapons are tested in a fixed order, and the first missing one picks the index. For
        // example, with shurikens and pulse owned but not multi-way, index 2 loads even if later
        // weapons are owned. Index 8 is used only when all eight are available, so the array needs
        // nine entries.
        if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.SHURIKENS))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[0]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.PULSE))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[1]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.MULTI_WAY))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[2]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.BOUNCER))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[3]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.RAYGUN))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[4]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.MINI_NUKER))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[5]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.DEFLEKTOR))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[6]);

        else if (!status.IsWeaponAvailable(BaseWeapon.eWeaponType.THE_BROOM))
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[7]);
        else
            dialog.reLoadXMLConversation(xmlWeaponsAdvisor[8]);
    }
}
