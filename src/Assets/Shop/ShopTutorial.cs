/*
 * Shows tutorial signs in the shop until the player has equipped the MGUN weapon. ShopManager
 * sends OnShopOpened and OnShopExit as messages. Opening starts polling CheckTutorialSteps four
 * times a second, unless the quest objective is already complete. Exiting with the MGUN equipped
 * completes the objective and turns the tutorial off.
 */
using UnityEngine;

public class ShopTutorial : MonoBehaviour {

    public GameObject signStep1;
    public GameObject signExit;


    private bool isEnabled;
    private bool textsUpdated;



    private void OnShopOpened()
    {
        if (QuestsManager.instance.IsQuestObjectiveCompleted(QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "EQUIP_WEAPON"))
        {
            DisableTutorial();
        } else {
            EnableTutorial();
        }
    }


    private void OnShopExit()
    {
        if (PlayersManager.instance.player1.currentStatus.allWeaponsStatus.IsWeaponEquipped(BaseWeapon.eWeaponType.MGUN))
        {
            QuestsManager.instance.NotifyQuestItemAction(
                QuestsManager.eQuestID.MAP01_COMPLETE_TUTORIAL, "EQUIP_WEAPON",Global.eItemState.NONE);

            DisableTutorial();
        }
    }



    private void UpdateTranslatedTexts()
    {
        signStep1.transform.Find("TextBox").transform.Find("Text").GetComponent<tk2dTextMesh>().text=Langs._tr("SELECT WEAPON\nTO EQUIP");
        signExit.transform.Find("TextBox").transform.Find("Text").GetComponent<tk2dTextMesh>().text=Langs._tr("USE 'BACK'\nBUTTON\nTO EXIT");
    }


    private void EnableTutorial()
    {
        isEnabled=true;
        InvokeRepeating("CheckTutorialSteps", 0.1f, 0.25f);
    }


    /// <summary>
    /// Stops polling, hides both signs and disables the component.
    /// </summary>
    private void DisableTutorial()
    {
        isEnabled=false;
        CancelInvoke();

        signStep1.SetActive(false);
        signExit.SetActive(false);

        this.enabled=false;
    }


    /// <summary>
    /// In MAIN, the select sign shows until the MGUN is equipped, and then the exit sign replaces
    /// it. During EQUIP_WEAPON only the select sign is hidden. Sign texts are translated on the
    /// first poll only.
    /// </summary>
    private void CheckTutorialSteps()
    {
        if (!isEnabled) return;

        if (!textsUpdated)
        {
            UpdateTranslatedTexts();
            textsUpdated=true;
        }

        switch (ShopManager.instance.shopCurrentAction)
        {
            case ShopStatesManager.eShopActionType.MAIN:
                if (PlayersManager.instance.player1.currentStatus.allWeaponsStatus.IsWeaponEquipped(BaseWeapon.eWeaponType.MGUN))
                {
                    signStep1.SetActive(false);
                    signExit.SetActive(true);
                } else {
                    signStep1.SetActive(true);
                    signExit.SetActive(false);
                }
                break;

            case ShopStatesManager.eShopActionType.EQUIP_WEAPON:
                signStep1.SetActive(false);
                break;
        }
    }
}
