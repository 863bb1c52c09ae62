/*
 * Connects the player's gear inventory to the character. GearsManagerStatus, shared through
 * Player.StatusData, holds one GearData per gear type plus six equip slots, and SetupForPlayer
 * must run first so that gmStatus and the shield's status are set. Equip and unequip calls edit
 * the slots and then apply or undo each gear's effect on the character, drone, magnet or shield.
 * SetGearAvailable and BuyOrUpgradeGear move gears through shop states and levels and charge
 * credit.
 */
using UnityEngine;

public class GearsManager : MonoBehaviour 
{
	private const int MAX_EQUIP_SLOTS = 6;

	public class GearsManagerStatus 
	{
		public GearData[] 		gearsData;
		public BaseGear.eGearType[]  equippedSlots;

		public GearsManagerStatus() {
			// One entry per enum value including NONE, so gearsData can be indexed directly by
			// (int)type; the NONE entry is the extra last one.
			gearsData = new GearData[(int)BaseGear.eGearType.NONE+1];
			equippedSlots = new BaseGear.eGearType[MAX_EQUIP_SLOTS];

			for(int i = 0; i < MAX_EQUIP_SLOTS; i++)
				equippedSlots[i] = BaseGear.eGearType.NONE;
		}
		
		public void Reset () {
			// Length - 1 skips the trailing NONE entry.
			for(int i = 0; i < gearsData.Length - 1; i++) {
				gearsData[i].baseGear.ResetLevel();
				gearsData[i].shopState = ShopManager.eItemShopState.LOCKED;
			}
			
			for(int i = 0; i < equippedSlots.Length; i++)
				equippedSlots[i] = BaseGear.eGearType.NONE;
		}
		
		public void RefreshAllGearsProperties () {
			for(int i = 0; i < gearsData.Length - 1; i++)
				gearsData[i].baseGear.SetupLevel(gearsData[i].baseGear.currentLevel);
		}
		
		public bool IsGearAvailable (BaseGear.eGearType type) {
			return gearsData[(int)type].shopState != ShopManager.eItemShopState.LOCKED;
		}
		
		public bool IsGearEquipped (BaseGear.eGearType type) {
			// Mine ammo counts as always equipped, so it never takes a slot.
			if (type == BaseGear.eGearType.MINES_AMMO)
				return true;
			for(int i = 0; i < MAX_EQUIP_SLOTS; i++)
				if(equippedSlots[i] == type)
					return true;
			return false;
		}
	}

	public struct GearData
	{
		public GameObject 			gearObject;
		public BaseGear				baseGear;
		public ShopManager.eItemShopState	shopState;
	}

	public GearsManagerStatus		gmStatus;

	public Character				character;

	public GameObject 				magnetGO;
	public GameObject 				scubaGO;
	
	public GameObject 				droneGO;

	public CharacterShield			shieldObj;
	
	/////// ---------------  MAIN METHODS  --------------- ///////
	
	public void SetupForPlayer (Player.StatusData plStatus) {
		
		gmStatus = plStatus.allGearsStatus;
		shieldObj.plStatus = plStatus;
		// The shield maximum comes from the shield gear's current level and is set before gears
		// are reapplied.
		plStatus.shieldMaxValue = gmStatus.gearsData[(int)BaseGear.eGearType.SHIELD].baseGear.currentProperties.capacity;
		RefreshAllGearsToCharacter();
	}



	public bool EquipGearToCharacter(BaseGear.eGearType type) {
		// When the gear is not equipped it takes the first free slot; with all six slots filled
		// the loop ends and the method returns false.
		if (gmStatus.IsGearEquipped(type) == false) {		// Gear not yet equipped
			for (int i = 0; i < MAX_EQUIP_SLOTS; i++) {
				if (gmStatus.equippedSlots[i] == BaseGear.eGearType.NONE) {
					gmStatus.equippedSlots[i] = type;
					ActivateGear(type);
					return true;
				}
			}
		} else {
			// When the gear is already equipped, only the shield is reactivated, and only mines
			// and shield report success; other gears return false.
			switch (type) {
				case BaseGear.eGearType.MINES_AMMO:		// Mine Ammo always return true
					return true;
				case BaseGear.eGearType.SHIELD:
					ActivateGear(type);
					return true;
			}
		}
		return false;
	}

	public bool UnequipGearFromCharacter(BaseGear.eGearType type) {
		for (int i = 0; i < MAX_EQUIP_SLOTS; i++) {
			if (gmStatus.equippedSlots[i] == type) {
				gmStatus.equippedSlots[i] = BaseGear.eGearType.NONE;
				DeactivateGear(type);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// slotIndex must be within 0 to 5; an empty slot returns false without touching any gear.
	/// </summary>
	public bool UnequipGearFromCharacter(int slotIndex) {
		if (gmStatus.equippedSlots[slotIndex] == BaseGear.eGearType.NONE) {
			return false;
		}
		return UnequipGearFromCharacter(gmStatus.equippedSlots[slotIndex]);
	}
	
	///// ---------------  AUXILIAR METHODS  --------------- /////
	
	private void RefreshAllGearsToCharacter () {
		// Steps through every enum value before NONE, relying on the values running consecutively
		// from MINES_AMMO.
		for (BaseGear.eGearType i = BaseGear.eGearType.MINES_AMMO; i != BaseGear.eGearType.NONE; i++) {
			if (gmStatus.IsGearEquipped(i)) {
				ActivateGear(i);
			} else {
				DeactivateGear(i);
			}
		}
	}

	private void ActivateGear (BaseGear.eGearType type) {
		BaseGear thisGear = gmStatus.gearsData[(int)type].baseGear;
		switch (type) {
		    case BaseGear.eGearType.SCUBA_GO:
			    GetComponent<FluidCheckerPlayer>().effectAttenuation = thisGear.levelsProperties[thisGear.currentLevel].capacity;
				break;
		    case BaseGear.eGearType.GEMS_MAGNET:
				magnetGO.SetActive(true);
				magnetGO.GetComponent<CircleCollider2D>().radius = thisGear.currentProperties.range;
				break;
		    case BaseGear.eGearType.DRONE:
				// The drone is created from its gearObject prefab on first activation and reused
				// after that; SendMessage reaches the drone's private SetInstantPosition, so it
				// appears beside the character instead of gliding in.
				if(!droneGO)
					droneGO = Instantiate(gmStatus.gearsData[(int)type].gearObject);
				droneGO.SetActive(true);
				droneGO.SendMessage("SetInstantPosition");
				// The drone keeps its own BaseGear levels, so its stats come from its prefab's
				// table at the same index.
				droneGO.GetComponent<Drone>().SetupLevel(thisGear.currentLevel);
				break;
		    case BaseGear.eGearType.SHIELD:
				// The maximum is updated from the current level each time the shield is activated,
				// including after upgrades.
				character.currentStatus.shieldMaxValue = thisGear.currentProperties.capacity;
				shieldObj.ActivateShield();
				break;
			case BaseGear.eGearType.JET_FAST_CHARGE:
				character.jetpackController.reloadSpeedFactor = thisGear.currentProperties.capacity;
				break;
		}
	}

	private void DeactivateGear (BaseGear.eGearType type) {
		switch (type) {
		    case BaseGear.eGearType.SCUBA_GO:
				GetComponent<FluidCheckerPlayer>().effectAttenuation = 0;
			break;
			
		    case BaseGear.eGearType.GEMS_MAGNET:
				magnetGO.SetActive(false);
			break;
			
		    case BaseGear.eGearType.DRONE:
				if(droneGO)
					droneGO.SetActive(false);
			break;
			
		    case BaseGear.eGearType.SHIELD:
				shieldObj.DeactivateShield();
			break;
			case BaseGear.eGearType.JET_FAST_CHARGE:
				// 1 is the reload factor used while the gear is off.
				character.jetpackController.reloadSpeedFactor = 1;
				break;
		}
	}

	public void SetGearAvailable (BaseGear.eGearType type) {
		if (gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.LOCKED) {
			if (gmStatus.gearsData [(int)type].baseGear.spendable) {
				gmStatus.gearsData [(int)type].shopState = ShopManager.eItemShopState.SPENDABLE;
			} else {
				gmStatus.gearsData [(int)type].shopState = ShopManager.eItemShopState.AVAILABLE;
			}
		}
		// Level 0 is applied again even when the gear was already unlocked, and the gear is
		// equipped straight away.
		SetGearLevelInManager(type, 0);
		EquipGearToCharacter(type);
		
		// Equipping the shield set its maximum, so this fills it to the new capacity.
		if(type == BaseGear.eGearType.SHIELD)
			character.currentStatus.SetShieldValue(character.currentStatus.shieldMaxValue);
	}

	private void SetGearLevelInManager (BaseGear.eGearType type, int level) {
		gmStatus.gearsData [(int)type].baseGear.SetupLevel(level);
		// Non-spendable gear at the last level becomes MAX_LEVEL; for example, with three levels,
		// reaching level 2 blocks further upgrades.
		if (gmStatus.gearsData [(int)type].baseGear.spendable == false && gmStatus.gearsData [(int)type].baseGear.currentLevel >= gmStatus.gearsData [(int)type].baseGear.levelsProperties.Length - 1) {
			gmStatus.gearsData [(int)type].shopState = ShopManager.eItemShopState.MAX_LEVEL;
		}
	}

	public void SET_ALL_GEAR_ACQUIRED () {
		for (BaseGear.eGearType i = BaseGear.eGearType.MINES_AMMO; i != BaseGear.eGearType.NONE; i++) {
			SetGearAvailable(i);
			EquipGearToCharacter(i);
		}
		character.currentStatus.SetShieldValue(character.currentStatus.shieldMaxValue);
	}

	public bool BuyOrUpgradeGear (BaseGear.eGearType type) {

		if (gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.AVAILABLE ||
		    gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.SPENDABLE) {
			// Gets button data
			BaseGear gear = gmStatus.gearsData [(int)type].baseGear;
			// The price is read before any upgrade, so the player pays the current level's price
			// to reach the next one; for example, level 0 priced at 100 costs 100 and moves the
			// gear to level 1.
			int buyPrice = gear.GetBuyPrice();
			
			// Checks if player has money
			if (character.currentStatus.credit >= buyPrice) {
				if (gear.spendable) {
					// Spendable unique cases
					if (type == BaseGear.eGearType.SHIELD) {
						// A full shield is not sold; otherwise it is set to the shield's capacity
						// at its current level.
						if (character.currentStatus.shieldValue >= character.currentStatus.shieldMaxValue)
							return false;
						character.currentStatus.SetShieldValue(gear.currentProperties.capacity);
					} else if (type == BaseGear.eGearType.MINES_AMMO) {
						if(character.currentStatus.mineLauncherAmmo >= character.currentStatus.maxMineLauncherAmmo)
							return false;
						character.currentStatus.AddMineLauncherAmmo(character.currentStatus.maxMineLauncherAmmo);
					}
					
					// Credit is taken only if equipping reports success.
					if(EquipGearToCharacter(type)) {
						character.currentStatus.DecreaseCredit(buyPrice);
						return true;
					}
				} else if(UpgradeGear(type)) {
					character.currentStatus.DecreaseCredit(buyPrice);
					return true;
				}
			}
		}
		return false;
	}

	private bool UpgradeGear (BaseGear.eGearType type) {
		// Checks if gear est lmax level or locked
		if (gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.MAX_LEVEL ||
		    gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.LOCKED)
			return false;
		
		BaseGear gear = gmStatus.gearsData [(int)type].baseGear; // gear rapper
		
		// Checks if gear is available to upgrade
		if (gmStatus.gearsData [(int)type].baseGear.currentLevel < gmStatus.gearsData [(int)type].baseGear.levelsProperties.Length - 1) {
			// Upgrade gear
			SetGearLevelInManager (gear.gearType, gear.currentLevel + 1);
			
			// Apply gear properties to character
			if (gmStatus.IsGearEquipped (type)) {
				// Every gear is reapplied so the raised level's properties reach the character.
				RefreshAllGearsToCharacter ();
			}
			if (gear.gearType == BaseGear.eGearType.DRONE &&
					gmStatus.gearsData [(int)type].shopState == ShopManager.eItemShopState.MAX_LEVEL) {
				AchievementsManager.instance.NotifyAchievement (AchievementsManager.eAchievementID.HELP_DOCTOR, 0);
			}
			return true;
		}
		return false;
	}

	/// ---------------  OTHER METHODS  --------------- ///

	public void ResetManager() {

		// Unequips each type, which also undoes its effects; mine ammo has no slot, so the search
		// finds nothing for it.
		for(BaseGear.eGearType i = BaseGear.eGearType.MINES_AMMO; i != BaseGear.eGearType.NONE; i++)
			UnequipGearFromCharacter(i);

		// Then relocks every gear and resets its level to 0.
		gmStatus.Reset();
	}

	public void Deactivate() {
		// Only hides the drone; slots and other gear effects are left as they are.
		DeactivateGear(BaseGear.eGearType.DRONE);
	}
}
