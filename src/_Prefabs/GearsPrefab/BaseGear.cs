/*
 * Holds a gear's type, display data and per-level stats. SetupLevel or ResetLevel copies one entry
 * of levelsProperties into currentProperties, which the rest of the game reads.
 */
using System;
using UnityEngine;

public class BaseGear : MonoBehaviour {
	public enum eGearType {
		MINES_AMMO,
		SCUBA_GO,
		GEMS_MAGNET,
		DRONE,
		SHIELD,
		FINDER,
		JET_FAST_CHARGE,
		NONE
	}

	public eGearType gearType;
	public string gearName;
	[TextArea(3,8)] public string techInfo;

	[HideInInspector] public int currentLevel;
	public bool spendable;

	[Serializable]
	public struct GearLevelProperties {
		public int upgradePrice;
		public float capacity;
		public float range;
		public float fireRate;   
	}

	public GearLevelProperties[] levelsProperties;

	[HideInInspector] public GearLevelProperties currentProperties;

	protected virtual void Awake() {
	}

	public void ResetLevel() {
		currentLevel = 0;
		currentProperties = levelsProperties [0];
	}

	public void SetupLevel(int level) {
		// Out-of-range levels are ignored, which leaves the current level and properties
		// unchanged.
		if (level < 0 || level >= levelsProperties.Length)
			return;
		currentLevel = level;
		currentProperties = levelsProperties [currentLevel];
	}

	public virtual int GetBuyPrice() {
		// The price is read at the current level, and GearsManager charges it before moving the
		// gear past that level.
		return levelsProperties [currentLevel].upgradePrice;
	}
}
