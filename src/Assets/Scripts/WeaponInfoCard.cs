/*
 * Shows a weapon's name, level and icon on a shop card. The card is hidden when there is no
 * weapon. ShowWeapon fills the texts and picks the icon sprite name from the weapon type.
 * SetCardState then switches between locked and unlocked looks. Only SetCardState applies the icon
 * name, so it must run after ShowWeapon for a new weapon.
 */
using UnityEngine;

public class WeaponInfoCard : MonoBehaviour
{
    private BaseWeapon showingWeapon;

    public tk2dSprite mainDisplay;
    public tk2dSprite weaponIcon;
    public tk2dTextMesh txtWeaponName;
    public tk2dTextMesh txtWeaponLevel;

    private ShopManager.eItemShopState weaponShopState;
    private string weaponIconName;

    public void ShowWeapon(BaseWeapon weapon)
    {
        showingWeapon = weapon;

        // A null weapon deactivates the whole card and leaves the previous texts and icon name in
        // place.
        gameObject.SetActive(showingWeapon != null);

        if (showingWeapon == null)
            return;

        txtWeaponName.text = showingWeapon.weaponName;
        // Level is shown one-based against the number of level entries: currentLevel 0 with 5
        // levelsProperties gives "Lv. 1/5", after "Lv. " is translated.
        txtWeaponLevel.text = Langs._tr("Lv. ") + (showingWeapon.currentLevel + 1).ToString() + "/" + showingWeapon.levelsProperties.Length.ToString();

        // Only stores the sprite name; a type missing from the cases keeps the previous weapon's
        // icon name.
        switch (showingWeapon.weaponType)
        {
            case BaseWeapon.eWeaponType.MGUN:
                weaponIconName = "ico_wp_MGun";
                break;
            case BaseWeapon.eWeaponType.MINE_LAUNCHER:
                weaponIconName = "ico_wp_MineLauncher";
                break;
            case BaseWeapon.eWeaponType.FLAMER:
                weaponIconName = "ico_wp_Flamer";
                break;
            case BaseWeapon.eWeaponType.PULSE:
                weaponIconName = "ico_wp_Pulse";
                break;
            case BaseWeapon.eWeaponType.MULTI_WAY:
                weaponIconName = "ico_wp_MultiWay";
                break;
            case BaseWeapon.eWeaponType.RAYGUN:
                weaponIconName = "ico_wp_Raygun";
                break;
            case BaseWeapon.eWeaponType.MINI_NUKER:
                weaponIconName = "ico_wp_MiniNuker";
                break;
            case BaseWeapon.eWeaponType.DEFLEKTOR:
                weaponIconName = "ico_wp_Deflektor";
                break;
            case BaseWeapon.eWeaponType.BOUNCER:
                weaponIconName = "ico_wp_Bouncer";
                break;
            case BaseWeapon.eWeaponType.SHURIKENS:
                weaponIconName = "ico_wp_Shurikens";
                break;
            case BaseWeapon.eWeaponType.THE_BROOM:
                weaponIconName = "ico_wp_TheBroom";
                break;
            case BaseWeapon.eWeaponType.TRACKER:
                weaponIconName = "ico_wp_Tracker";
                break;
        }
    }

    /// <summary>
    /// AVAILABLE and MAX_LEVEL share the unlocked look; other states leave the card unchanged.
    /// </summary>
    public void SetCardState(ShopManager.eItemShopState state)
    {
        weaponShopState = state;

        switch (weaponShopState)
        {
            case ShopManager.eItemShopState.LOCKED:
                {
                    mainDisplay.SetSprite("InfoCard/off");

                    weaponIcon.gameObject.SetActive(false);
                    txtWeaponName.gameObject.SetActive(false);
                    txtWeaponLevel.gameObject.SetActive(false);
                }
                break;
            case ShopManager.eItemShopState.AVAILABLE:
            case ShopManager.eItemShopState.MAX_LEVEL:
                {
                    mainDisplay.SetSprite("InfoCard/on");

                    weaponIcon.gameObject.SetActive(true);
                    // Uses the name chosen by the last ShowWeapon call.
                    weaponIcon.SetSprite(weaponIconName);
                    txtWeaponName.gameObject.SetActive(true);
                    txtWeaponLevel.gameObject.SetActive(true);
                }
                break;
        }
    }
}
