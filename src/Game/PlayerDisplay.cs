/*
 * Draws one player's HUD: health, jetpack, shield and experience bars, plus credit, level, mine
 * ammo and a new-shop-item marker. Each frame it compares the player's status with cached last*
 * copies and redraws only the fields that changed. Start draws everything once through
 * ForceDisplayUpdate. Bars are drawn by setting the sprite's x scale to a value-to-maximum ratio.
 * Changes also set a flash amount that ManageBarLightning fades back to the base colour, and a
 * level change pops the level text and spawns an effect.
 */
using UnityEngine;

public class PlayerDisplay : MonoBehaviour 
{
	public Global.ePlayerId playerId;

	/// <summary>
	/// Taken from player1 in Start. Until then it is null, and Update does nothing.
	/// </summary>
	Player.StatusData playerStatus;

	float lastHP;
	float lastJET;
	float lastShield;
	bool lastShieldActive;
	float lastEXP;
	int lastCredit;
	int lastCharacterLevel;
	float lastMaxJET;
	bool lastNewItemInShop;
	int lastMinesAmmo;

	public tk2dSprite hpBar;
	public tk2dSprite jetBar;
	public tk2dSprite shieldBar;
	public tk2dSprite expBar;
	public tk2dSprite lvlMaxTag;
	public tk2dTextMesh txtCreditVal;
	public tk2dTextMesh txtLevel;
	public tk2dTextMesh txtHpValue;
	public GameObject newItemNotifier;

	public GameObject minesAmmoDisplay;
	public tk2dTextMesh minesAmmoText;

	Color hpBarColor;
	/// <summary>
	/// Flash strength from 0 (base colour) to 1 (lightBarColor). It decays at 2.5 per second, so a
	/// full flash fades in 0.4 seconds.
	/// </summary>
	float hpBarLightAmount;

	Color jetBarColor;
	float jetBarLightAmount;

	Color expBarColor;
	float expBarLightAmount;

	Color lightBarColor = Color.white;

	bool levelUpAnimActive;
	float txtLevelScaleFactor=1f;
	Vector3 originalTxtLevelScale;

	void Awake()
	{	
		hpBarColor = new Color(255f/255f,91f/255f,91f/255f);
		hpBar.color = hpBarColor;
		hpBarLightAmount = 0.0f;

		jetBarColor = new Color(140.0f/255f,140.0f/255f,255.0f/255f);
		jetBar.color = jetBarColor;
		jetBarLightAmount = 0.0f;

		expBarColor = new Color(180.0f/255f,140.0f/255f,0);
		expBar.color = jetBarColor;
		expBarLightAmount = 0.0f;
	}

	// Use this for initialization
	void Start () 
	{
		// barScale is a shared scratch vector. Its y and z stay 1, and each Show method overwrites
		// only x before assigning it.
		barScale.x = 1.0f;

		hpBar.scale = barScale;
		jetBar.scale = barScale;
		barScale.x = 0.0f;
		shieldBar.scale = barScale;
		expBar.scale = barScale;

		originalTxtLevelScale = txtLevel.scale;

		// Awake has already set the bar colours, so the forced redraw below starts from them.
		playerStatus = PlayersManager.instance.player1.currentStatus;

		ForceDisplayUpdate();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(playerStatus == null)
		{
			return;
		}

		UpdateIngameDisplay();
	}

	void UpdateIngameDisplay()
	{
		//HP----------
		if(playerStatus.hp != lastHP)
		{
			ShowHP();
		}

		//JETPACK----------
		if(playerStatus.jetpack != lastJET)
		{
			ShowJetpack();
		}

		//SHIELD----------
		if(playerStatus.shieldValue != lastShield || playerStatus.shieldActive !=  lastShieldActive)
		{
			ShowShield();
		}
		//-------------

		//CHARACTER EXP
		if(playerStatus.exp != lastEXP)
		{
			ShowExp();
		}
		//-------------

		//CREDIT
		if(playerStatus.credit != lastCredit)
		{
			ShowCredit();
		}
		//-------------

		//CHARACTER LEVEL
		if(playerStatus.currentLevel != lastCharacterLevel)
		{
			// Fires on any change of level, including a decrease, since the check is for
			// inequality.
			StartLevelUpAnim();
			ShowCharacterLevel();
		}
		//-------------

		//NEW ITEM NOTIFICATION
		if(playerStatus.newItemInShop != lastNewItemInShop)
		{
			ShowNewItemNotifier();
		}
		//-------------

		//MAXJET
		if(playerStatus.jetpackMax != lastMaxJET)
		{
			lastMaxJET = playerStatus.jetpackMax;

			// A change in jetpack capacity only flashes the bar. The bar length is redrawn when
			// the jetpack value itself next changes.
			jetBarLightAmount = 1.0f;
		}

		if(playerStatus.mineLauncherAmmo != lastMinesAmmo)
		{
			lastMinesAmmo = playerStatus.mineLauncherAmmo;
			ShowMinesLauncherAmmo();
		}

		ManageBarLightning();
		ManageLevelUpAnim();
	}

	void ForceDisplayUpdate()
	{
		ShowHP();

		ShowJetpack();

		ShowShield();

		ShowExp();

		ShowCredit();
		
		ShowCharacterLevel();

		ShowNewItemNotifier();

		ShowMinesLauncherAmmo();
	}

	Vector3 barScale = Vector3.one;


	//BAR LIGHTNING
	void ManageBarLightning()
	{
		if(hpBarLightAmount > 0)
		{
			hpBarLightAmount -= Time.deltaTime * 2.5f;
			if(hpBarLightAmount < 0)
			{
				hpBarLightAmount = 0.0f;
			}
			hpBar.color = Color.Lerp(hpBarColor, lightBarColor, hpBarLightAmount);
		}

		if(jetBarLightAmount > 0)
		{
			jetBarLightAmount -= Time.deltaTime * 2.5f;
			if(jetBarLightAmount < 0)
			{
				jetBarLightAmount = 0.0f;
			}
			jetBar.color = Color.Lerp(jetBarColor, lightBarColor, jetBarLightAmount);
		}

		if(expBarLightAmount > 0)
		{
			expBarLightAmount -= Time.deltaTime * 2.5f;
			if(expBarLightAmount < 0)
			{
				expBarLightAmount = 0.0f;
			}
			expBar.color = Color.Lerp(expBarColor, lightBarColor, expBarLightAmount);
		}
	}

	//LEVEL UP ANIM
	void StartLevelUpAnim()
	{
		levelUpAnimActive = true;

		// The text starts at twice its original scale and shrinks by 2 per second, so the pop
		// lasts half a second.
		txtLevelScaleFactor = 2.0f;

		Vector3 FXPos = transform.position;
		FXPos.x += 0.2f;
		FXPos.y -= 0.38f;
		FXPos.z -= 0.01f;
		FXManager.SpawnFX(FXManager.eFXType.LEVELUP_HUDFX, FXPos);
	}

	void ManageLevelUpAnim()
	{
		if(levelUpAnimActive)
		{
			txtLevelScaleFactor -= 2.0f * Time.deltaTime;
			if(txtLevelScaleFactor <= 1.0f)
			{
				txtLevelScaleFactor = 1.0f;
				levelUpAnimActive = false;
			}

			txtLevel.scale = originalTxtLevelScale * txtLevelScaleFactor;
		}
	}

	void ShowHP()
	{
		lastHP = playerStatus.hp;
		// Example: hp 30 of hpMax 120 gives a bar x scale of 0.25.
		barScale.x = playerStatus.hp / playerStatus.hpMax;
		
		hpBar.scale = barScale;

		txtHpValue.text = playerStatus.hp.ToString("0") + " / " + playerStatus.hpMax.ToString("0");

		hpBarLightAmount = 1.0f;
	}

	void ShowJetpack()
	{
		lastJET = playerStatus.jetpack;

		barScale.x = playerStatus.jetpack / playerStatus.jetpackMax;

		jetBar.scale = barScale;

		// Adds small steps capped at 1, so a jetpack that changes every frame builds a flash
		// gradually rather than jumping to full.
		jetBarLightAmount += 0.1f;
		if(jetBarLightAmount > 1f)
		{
			jetBarLightAmount = 1.0f;
		}
	}

	void ShowShield()
	{
		lastShield = playerStatus.shieldValue;
		lastShieldActive = playerStatus.shieldActive;

		// An inactive shield shows an empty bar, whatever value it still stores.
		if(playerStatus.shieldActive == false)
		{
			barScale.x = 0.0f;
		}
		else
		{
			barScale.x = playerStatus.shieldValue / playerStatus.shieldMaxValue;
		}
		
		shieldBar.scale = barScale;
	}

	void ShowExp()
	{
		lastEXP = playerStatus.exp;

		// At or above the maximum level, the bar is shown full regardless of exp.
		if(playerStatus.currentLevel >= playerStatus.maxLevel)
			barScale.x = 1.0f;
		else
			barScale.x = playerStatus.exp / playerStatus.expMax;

		// Clamps the ratio so extra exp never draws the bar past full length.
		if(barScale.x >+ 1f)
			barScale.x = 1f;

		expBar.scale = barScale;

		expBarLightAmount = 1.0f;
	}

	void ShowCredit()
	{
		lastCredit = playerStatus.credit;
		// Groups thousands, e.g. 12345 shows as 12,345 where the culture uses commas.
		txtCreditVal.text = lastCredit.ToString("#,##0");
	}

	void ShowCharacterLevel()
	{
		lastCharacterLevel = playerStatus.currentLevel;
		txtLevel.text = Langs._tr("Lv. ") + lastCharacterLevel.ToString();

		if(playerStatus.currentLevel >= playerStatus.maxLevel)
			lvlMaxTag.gameObject.SetActive(true);
		else
			lvlMaxTag.gameObject.SetActive(false);
	}

	void ShowMinesLauncherAmmo()
	{
		// Leaves lastMinesAmmo alone; UpdateIngameDisplay sets it before calling here.
		minesAmmoText.text = "x" + playerStatus.mineLauncherAmmo;
	}

	void ShowNewItemNotifier()
	{
		lastNewItemInShop = playerStatus.newItemInShop;
		newItemNotifier.SetActive(lastNewItemInShop);
	}



	// PUBLIC METHODS--------------

	public void SetMinesAmmoDisplayVisible(bool state)
	{
		minesAmmoDisplay.SetActive(state);
	}
}
