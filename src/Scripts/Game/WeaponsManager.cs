/*
 * Tracks which weapons the player owns, their levels and shop states, and which of two slots is in
 * use, and attaches the selected weapon to the character. The state lives in a
 * WeaponsManagerStatus shared with the player's status. SetupForPlayer must run before Update or
 * any shooting call, because those read wmStatus. Weapon objects are reused: SetWeaponToCharacter
 * detaches the old one, parents the new one here, wires it to the character and applies its stored
 * level. Level changes go through SetWeaponLevelInManager, which marks a weapon MAX_LEVEL at its
 * last level.
 */
using UnityEngine;

public class WeaponsManager : MonoBehaviour
{
	public class WeaponsManagerStatus
	{
		public WeaponData[] weaponsData;

		public BaseWeapon.eWeaponType[] equippedSlots;

		public bool weaponVisible;

		public BaseWeapon.eWeaponType currentWeaponType;

		public int currentSlotIndex;

		public WeaponsManagerStatus()
		{
			// One entry per weapon type, with NONE as the last index, so indexing by NONE stays in
			// range; the loops below stop at Length - 1 to skip that entry.
			weaponsData = new WeaponData[(int)BaseWeapon.eWeaponType.NONE + 1];
			equippedSlots = new BaseWeapon.eWeaponType[2];
			equippedSlots[0] = (equippedSlots[1] = BaseWeapon.eWeaponType.NONE);
			weaponVisible = false;
			currentWeaponType = BaseWeapon.eWeaponType.NONE;
			currentSlotIndex = 0;
		}

		public void Reset()
		{
			for (int i = 0; i < weaponsData.Length - 1; i++)
			{
				// Each weapon returns to its starting level and becomes LOCKED again.
				weaponsData[i].baseWeapon.ResetLevel();
				weaponsData[i].shopState = ShopManager.eItemShopState.LOCKED;
			}
			for (int j = 0; j < equippedSlots.Length; j++)
			{
				equippedSlots[j] = BaseWeapon.eWeaponType.NONE;
			}
			weaponVisible = false;
			currentWeaponType = BaseWeapon.eWeaponType.NONE;
			currentSlotIndex = 0;
		}

		public void RefreshAllWeaponsProperties()
		{
			for (int i = 0; i < weaponsData.Length - 1; i++)
			{
				// Reapplies each weapon's stored level through SetupLevel.
				weaponsData[i].baseWeapon.SetupLevel(weaponsData[i].baseWeapon.currentLevel);
			}
		}

		public bool IsWeaponAvailable(BaseWeapon.eWeaponType type)
		{
			return weaponsData[(int)type].shopState != ShopManager.eItemShopState.LOCKED;
		}

		/// <summary>
		/// Returns true if either slot holds type; passing NONE returns true whenever a slot is
		/// empty.
		/// </summary>
		public bool IsWeaponEquipped(BaseWeapon.eWeaponType type)
		{
			if (equippedSlots[0] != type)
			{
				return equippedSlots[1] == type;
			}
			return true;
		}
	}

	/// <summary>
	/// A struct. Code here writes through the array element, as in weaponsData[i].shopState = ...,
	/// which changes the stored entry; a copy in a local would not.
	/// </summary>
	public struct WeaponData
	{
		public GameObject weaponObject;

		public BaseWeapon baseWeapon;

		public ShopManager.eItemShopState shopState;
	}

	/// <summary>
	/// Matches the length of equippedSlots; EquipWeaponToSlot checks the literal 2.
	/// </summary>
	private const int MAX_EQUIP_SLOTS = 2;

	private Vector3 weaponLocalPosition = Vector3.zero;

	public WeaponsManagerStatus wmStatus;

	private Player.LevelBonusValues playerLevelBonusValues;

	private GameObject currentWeaponObject;

	private BaseWeapon currentWeaponScript;

	public Character character;

	public Rigidbody2D characterRigidbody;

	[HideInInspector]
	public Transform handAttachPoint;

	public void SetupForPlayer(Player.StatusData plStatus)
	{
		// WeaponsManagerStatus is a class, so this shares the player's status object, and every
		// change here also updates the player's data.
		wmStatus = plStatus.allWeaponsStatus;
		playerLevelBonusValues = plStatus.levelBonusValues;
		SetWeaponToCharacter(wmStatus.equippedSlots[wmStatus.currentSlotIndex]);
		CheckWeaponForAmmoDisplay();
	}

	private void Update()
	{
		if (wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE)
		{
			// Visibility is applied every frame; with NONE there is no attached object to touch.
			if (wmStatus.weaponVisible)
			{
				currentWeaponObject.SetActive(true);
				UpdateWeaponPosition();
			}
			else
			{
				currentWeaponObject.SetActive(false);
			}
		}
	}

	public void OnLookDirectionChanged()
	{
		if (wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE)
		{
			UpdateWeaponPosition();
		}
	}

	private void UpdateWeaponPosition()
	{
		// Copies the hand point's local X and Y into this manager's local space, with a fixed Z of
		// -0.05.
		weaponLocalPosition.Set(handAttachPoint.localPosition.x, handAttachPoint.localPosition.y, -0.05f);
		currentWeaponObject.transform.localPosition = weaponLocalPosition;
	}

	public void StartShooting(int slot)
	{
		// Selecting the other slot switches weapons first, so one call both equips and fires.
		if (wmStatus.currentSlotIndex != slot)
		{
			SwitchWeapon(slot);
		}
		// If the selected slot is empty the switch still happens, but nothing fires.
		if (wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE)
		{
			currentWeaponScript.StartShooting();
		}
	}

	public void StopShooting()
	{
		if (wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE)
		{
			currentWeaponScript.StopShooting();
		}
	}

	private void SwitchWeapon(int slotIndex)
	{
		wmStatus.currentSlotIndex = slotIndex;
		SetWeaponToCharacter(wmStatus.equippedSlots[wmStatus.currentSlotIndex]);
	}

	private void SetWeaponToCharacter(BaseWeapon.eWeaponType type)
	{
		// currentWeaponType is updated even for NONE, which leaves the character unarmed.
		wmStatus.currentWeaponType = type;
		RemoveCurrentWeaponFromCharacter();
		if (type == BaseWeapon.eWeaponType.NONE)
		{
			return;
		}
		currentWeaponObject = wmStatus.weaponsData[(int)type].weaponObject;
		currentWeaponObject.SetActive(true);
		currentWeaponObject.transform.parent = base.transform;
		UpdateWeaponPosition();
		currentWeaponScript = currentWeaponObject.GetComponent<BaseWeapon>();
		currentWeaponScript.character = character;
		currentWeaponScript.characterRigidbody = characterRigidbody;
		currentWeaponScript.playerLevelBonusValues = playerLevelBonusValues;
		// Reapplies the level stored in weaponsData so the attached script matches the shop state.
		currentWeaponScript.SetupLevel(wmStatus.weaponsData[(int)type].baseWeapon.currentLevel);
	}

	private void RemoveCurrentWeaponFromCharacter()
	{
		if (currentWeaponObject != null)
		{
			// Detaches the object, moves it to the origin and deactivates it; weaponsData keeps
			// the object for reuse.
			currentWeaponObject.transform.parent = null;
			currentWeaponObject.transform.position = Vector3.zero;
			currentWeaponObject.SetActive(false);
			currentWeaponObject = null;
			currentWeaponScript = null;
		}
	}

	public void SetWeaponAvailable(BaseWeapon.eWeaponType type)
	{
		// Only LOCKED becomes AVAILABLE. The level is reset to 0 in every case, and a weapon with
		// one level goes straight to MAX_LEVEL.
		if (wmStatus.weaponsData[(int)type].shopState == ShopManager.eItemShopState.LOCKED)
		{
			wmStatus.weaponsData[(int)type].shopState = ShopManager.eItemShopState.AVAILABLE;
		}
		SetWeaponLevelInManager(type, 0);
		// Unlocking the mine launcher also unlocks its ammo gear and fills the ammo to its
		// maximum.
		if (type == BaseWeapon.eWeaponType.MINE_LAUNCHER)
		{
			character.gearsManager.SetGearAvailable(BaseGear.eGearType.MINES_AMMO);
			character.currentStatus.AddMineLauncherAmmo(character.currentStatus.maxMineLauncherAmmo);
		}
	}

	private void SetWeaponLevelInManager(BaseWeapon.eWeaponType type, int level)
	{
		wmStatus.weaponsData[(int)type].baseWeapon.SetupLevel(level);
		// With six levels, reaching level 5 sets MAX_LEVEL. Lowering the level later does not
		// switch the state back to AVAILABLE.
		if (wmStatus.weaponsData[(int)type].baseWeapon.currentLevel >= wmStatus.weaponsData[(int)type].baseWeapon.levelsProperties.Length - 1)
		{
			wmStatus.weaponsData[(int)type].shopState = ShopManager.eItemShopState.MAX_LEVEL;
		}
	}

	public void SET_ALL_WEAPON_ACQUIRED()
	{
		// Visits every type value from MGUN up to, but not including, NONE.
		for (BaseWeapon.eWeaponType eWeaponType = BaseWeapon.eWeaponType.MGUN; eWeaponType != BaseWeapon.eWeaponType.NONE; eWeaponType++)
		{
			SetWeaponAvailable(eWeaponType);
		}
		wmStatus.equippedSlots[0] = BaseWeapon.eWeaponType.MGUN;
		wmStatus.equippedSlots[1] = BaseWeapon.eWeaponType.MINE_LAUNCHER;
		character.currentStatus.AddMineLauncherAmmo(20);
	}

	public void SELECT_NEXT_WEAPON_1()
	{
		BaseWeapon.eWeaponType eWeaponType = wmStatus.equippedSlots[0];
		// Steps slot 0 to the next type, and wraps from the last type (or from NONE) back to MGUN.
		eWeaponType = ((eWeaponType != BaseWeapon.eWeaponType.NONE) ? (eWeaponType + 1) : BaseWeapon.eWeaponType.MGUN);
		if (eWeaponType == BaseWeapon.eWeaponType.NONE)
		{
			eWeaponType = BaseWeapon.eWeaponType.MGUN;
		}
		EquipWeaponToSlot(eWeaponType, 0);
	}

	public void SET_CURR_WEAPON_LEVEL(int level)
	{
		// Only levels 0 to 9 are accepted.
		if (level < 0 || level > 9)
		{
			return;
		}
		// If no weapon is current, this reads the NONE entry; the Unity bool conversion below is
		// false for a null or destroyed object.
		BaseWeapon baseWeapon = wmStatus.weaponsData[(int)wmStatus.currentWeaponType].baseWeapon;
		if ((bool)baseWeapon)
		{
			SetWeaponLevelInManager(baseWeapon.weaponType, level);
			currentWeaponScript.SetupLevel(baseWeapon.currentLevel);
		}
	}

	public bool BuyOrUpgradeWeapon(BaseWeapon.eWeaponType type)
	{
		if (wmStatus.weaponsData[(int)type].shopState == ShopManager.eItemShopState.AVAILABLE)
		{
			int buyPrice = wmStatus.weaponsData[(int)type].baseWeapon.GetBuyPrice();
			// Short-circuiting means the upgrade runs only when there is enough credit, and the
			// credit is charged only if the upgrade succeeds. The price is read before the level
			// changes.
			if (character.currentStatus.credit >= buyPrice && UpgradeWeapon(type))
			{
				character.currentStatus.DecreaseCredit(buyPrice);
				return true;
			}
		}
		return false;
	}

	private bool UpgradeWeapon(BaseWeapon.eWeaponType type)
	{
		// LOCKED and MAX_LEVEL weapons cannot be upgraded.
		if (wmStatus.weaponsData[(int)type].shopState == ShopManager.eItemShopState.MAX_LEVEL || wmStatus.weaponsData[(int)type].shopState == ShopManager.eItemShopState.LOCKED)
		{
			return false;
		}
		BaseWeapon baseWeapon = wmStatus.weaponsData[(int)type].baseWeapon;
		if (baseWeapon.currentLevel < baseWeapon.levelsProperties.Length - 1)
		{
			SetWeaponLevelInManager(baseWeapon.weaponType, baseWeapon.currentLevel + 1);
			// The attached weapon script is updated too, so an equipped weapon's upgrade takes
			// effect at once.
			if (wmStatus.currentWeaponType == type)
			{
				currentWeaponScript.SetupLevel(baseWeapon.currentLevel);
			}
			// Reaching the flamer's maximum level reports the achievement.
			if (baseWeapon.weaponType == BaseWeapon.eWeaponType.FLAMER && wmStatus.weaponsData[(int)type].shopState == ShopManager.eItemShopState.MAX_LEVEL)
			{
				AchievementsManager.instance.NotifyAchievement(AchievementsManager.eAchievementID.BBQ_MAN, 0);
			}
			return true;
		}
		return false;
	}

	public bool EquipWeaponToSlot(BaseWeapon.eWeaponType type, int slot)
	{
		if (slot < 0 || slot >= 2)
		{
			return false;
		}
		// Equipping also selects that slot and attaches the weapon immediately.
		wmStatus.equippedSlots[slot] = type;
		wmStatus.currentSlotIndex = slot;
		SetWeaponToCharacter(wmStatus.equippedSlots[wmStatus.currentSlotIndex]);
		// A type never stays in both slots: equipping into one slot clears the other if it held
		// the same type, so the weapon moves between slots.
		if (wmStatus.equippedSlots[0] == wmStatus.equippedSlots[1])
		{
			if (slot == 0)
			{
				wmStatus.equippedSlots[1] = BaseWeapon.eWeaponType.NONE;
			}
			else if (slot == 1)
			{
				wmStatus.equippedSlots[0] = BaseWeapon.eWeaponType.NONE;
			}
		}
		// The mines ammo display is shown only while the mine launcher sits in one of the slots.
		CheckWeaponForAmmoDisplay();
		return true;
	}

	public bool IsWeaponEquipped(BaseWeapon.eWeaponType type)
	{
		return wmStatus.IsWeaponEquipped(type);
	}

	public void DropCurrentWeapon()
	{
		if (wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE)
		{
			// Drop is left to the weapon. The manager forgets the object without detaching it, and
			// equippedSlots is unchanged.
			currentWeaponScript.Drop();
			wmStatus.currentWeaponType = BaseWeapon.eWeaponType.NONE;
			currentWeaponObject = null;
			currentWeaponScript = null;
		}
	}

	public void ResetManager()
	{
		// Detaches before the reset so the current weapon object is left inactive and unparented.
		RemoveCurrentWeaponFromCharacter();
		wmStatus.Reset();
	}

	private void CheckWeaponForAmmoDisplay()
	{
		if (wmStatus.IsWeaponEquipped(BaseWeapon.eWeaponType.MINE_LAUNCHER))
		{
			HUDManager.instance.playerDisplay.SetMinesAmmoDisplayVisible(true);
		}
		else
		{
			HUDManager.instance.playerDisplay.SetMinesAmmoDisplayVisible(false);
		}
	}
}
