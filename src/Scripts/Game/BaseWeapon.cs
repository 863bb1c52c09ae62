/*
 * Base for the player's weapons: holds the per-level stats, and each unpaused Update reads the
 * character's look direction, lets the subclass set its animation and, while shooting, calls the
 * subclass Shoot at intervals of fireRate scaled by the player's bonus. Update dereferences
 * character and playerLevelBonusValues, so they must be set before its first unpaused run. Drop
 * detaches the weapon and animates a fall that stops early if it is re-parented; ResetLevel and
 * SetupLevel choose which levelsProperties entry feeds currentProperties.
 */
using System;
using System.Collections;
using UnityEngine;

public class BaseWeapon : MonoBehaviour
{
	// Mismo orden que los prefabs de Player ("Weapon_MGun", "Weapon_MineLauncher", ...)
	public enum eWeaponType
	{
		MGUN,
		MINE_LAUNCHER,
		SHURIKENS,
		FLAMER,
		PULSE,
		MULTI_WAY,
		BOUNCER,
		RAYGUN,
		MINI_NUKER,
		DEFLEKTOR,
		THE_BROOM,
		TRACKER,
		NONE
	}

	public eWeaponType weaponType;
	public string weaponName;
	[TextArea(3,8)] public string techInfo;

	[HideInInspector] public int currentLevel;

	[Serializable]
	public struct WeaponLevelProperties
	{
		public int upgradePrice;
		public float shotSpeed;
		public float range;
		public float damage;
		public float fireRate;		// Segundos entre disparos
	}

	public WeaponLevelProperties[] levelsProperties;

	/// <summary>
	/// A struct copy of one levelsProperties entry; editing the array afterwards has no effect
	/// until the next ResetLevel or SetupLevel.
	/// </summary>
	[HideInInspector] public WeaponLevelProperties currentProperties;

	public GameObject[] shotPrefabs;
	public AudioClip shotSound;
	public float shotVolume = 1f;

	// Los pone WeaponsManager al equipar el arma
	[HideInInspector] public Character character;
	[HideInInspector] public Rigidbody2D characterRigidbody;
	[HideInInspector] public Player.LevelBonusValues playerLevelBonusValues;

	protected bool initialized;

	protected tk2dSpriteAnimator spriteAnim;
	protected AudioSource myAudioSource;
	protected Renderer myRenderer;

	protected Global.eDirection lookDirection;
	protected Global.eDirection lastLookDirection;

	protected Vector3 shotSourcePosition;

	protected bool isShooting;
	protected bool firstShot;
	protected bool isPaused;
	protected bool isDropping;
	protected float nextShotTimer;

	/////// ---------------  MAIN METHODS  --------------- ///////

	protected virtual void Awake() {
		Initialize();
	}

	/// <summary>
	/// Sets initialized so overrides can skip a second run; this base version does not check it and
	/// resets all state each call.
	/// </summary>
	public virtual void Initialize() {
		initialized = true;

		spriteAnim = GetComponent<tk2dSpriteAnimator>();
		myAudioSource = GetComponent<AudioSource>();
		myRenderer = GetComponent<Renderer>();

		lookDirection = lastLookDirection = Global.eDirection.NONE;
		shotSourcePosition = transform.position;

		isShooting = false;
		firstShot = false;
		isPaused = false;
		isDropping = false;
		nextShotTimer = 0f;
	}

	protected virtual void Update() {
		// A null level manager counts as unpaused; the flag is also read by the falling coroutine
		// in Drop.
		isPaused = GameState.instance.levelManager != null && GameState.instance.levelManager.isPaused;
		if (isDropping || isPaused)
			return;

		lookDirection = character.lookDirection;
		SetCurrentAnimation();

		// A shot fires once Time.time reaches nextShotTimer, so restarting within the cooldown
		// still waits; firstShot stays true during the first Shoot after StartShooting.
		if (isShooting && Time.time >= nextShotTimer) {
			// Las armas ponen su propio punto de salida en Shoot()
			shotSourcePosition = transform.position;
			Shoot();
			firstShot = false;
			// Example: fireRate 0.2 and fireRateMultiplier 0.5 schedule the next shot 0.1 s later.
			nextShotTimer = Time.time + currentProperties.fireRate * playerLevelBonusValues.fireRateMultiplier;
		}
	}

	protected virtual void Shoot() {
	}

	protected virtual void SetCurrentAnimation() {
	}

	protected virtual void ClearFlareFX() {
	}

	public void StartShooting() {
		if (isShooting || isDropping)
			return;
		isShooting = true;
		firstShot = true;
	}

	public void StopShooting() {
		isShooting = false;
	}

	// El personaje muere: el arma se suelta, cae y se desactiva (WeaponsManager la vuelve a equipar)
	public void Drop() {
		if (isDropping)
			return;

		StopShooting();
		ClearFlareFX();
		if (myAudioSource)
			myAudioSource.Stop();
		isDropping = true;
		transform.parent = null;

		// A coroutine cannot start on an inactive object, so in that case the drop state is
		// cleared at once.
		if (gameObject.activeInHierarchy) {
			StartCoroutine(Falling());
		} else {
			isDropping = false;
		}

		IEnumerator Falling() {
			float fallSpeed = 0f;
			float fallTimer = 1.5f;
			// Ends after 1.5 s of unpaused time or as soon as the weapon gets a parent again;
			// falling from rest at 6 units/s² covers about 6.75 units.
			while (fallTimer > 0f && transform.parent == null) {
				if (!isPaused) {
					fallTimer -= Time.deltaTime;
					fallSpeed += 6f * Time.deltaTime;
					transform.position += new Vector3(0f, -fallSpeed * Time.deltaTime, 0f);
				}
				yield return null;
			}
			isDropping = false;
			if (transform.parent == null)
				gameObject.SetActive(false);
		}
	}

	///// ---------------  LEVELS  --------------- /////

	public void ResetLevel() {
		currentLevel = 0;
		// Requires at least one entry in levelsProperties.
		currentProperties = levelsProperties [0];
	}

	public void SetupLevel(int level) {
		// Out-of-range levels are ignored and the current level stays.
		if (level < 0 || level >= levelsProperties.Length)
			return;
		currentLevel = level;
		currentProperties = levelsProperties [currentLevel];
	}

	public virtual int GetBuyPrice() {
		return levelsProperties [currentLevel].upgradePrice;
	}

	public float GetCurrentShotDamage() {
		// extraDamagePercent is a fraction: damage 10 with 0.25 gives 12.5.
		return currentProperties.damage * (1f + playerLevelBonusValues.extraDamagePercent);
	}
}
