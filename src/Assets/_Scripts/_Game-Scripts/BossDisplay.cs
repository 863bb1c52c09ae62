/*
 * Draws a boss health bar whose width follows the boss's health. The bar flashes white each time
 * the value changes. The bar's base colour is taken once per boss from a static gradient, chosen
 * by the boss's maximum health. StartDisplay links the status object and must run after
 * InitializeStaticData has built the gradient. Until StartDisplay runs, Update does nothing.
 */
using UnityEngine;

public class BossDisplay : MonoBehaviour
{
	#region ATTRIBUTES

	private Enemy.StatusData enemyStatus;
	private float lastHP;

	public tk2dSlicedSprite hpBar;

	private static Gradient hpBarGradient;
	private Color hpBarColor;
	private Color lightBarColor = Color.white;
	private float hpBarLightAmount;

	private Vector2 barSize = new Vector2(1000, 10);

	private const float MAX_HP_FOR_GRADIENT = 10000;

	#endregion

	#region METHODS

	/// <summary>
	/// Builds the shared gradient, running red, yellow, green, cyan, blue, then magenta, fully
	/// opaque. StartDisplay evaluates it, so this must run first.
	/// </summary>
	public static void InitializeStaticData()
	{
		GradientColorKey[] colorKeys;
		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];

		alphaKeys[0].alpha = 1;
		alphaKeys[0].time = 0;
		alphaKeys[1].alpha = 1;
		alphaKeys[1].time = 1;

		colorKeys = new GradientColorKey[6];
		colorKeys[0].color = Color.red;
		colorKeys[0].time = 0;
		colorKeys[1].color = Color.yellow;
		colorKeys[1].time = 0.2f;
		colorKeys[2].color = Color.green;
		colorKeys[2].time = 0.3f;
		colorKeys[3].color = Color.cyan;
		colorKeys[3].time = 0.5f;
		colorKeys[4].color = Color.blue;
		colorKeys[4].time = 0.7f;
		colorKeys[5].color = Color.magenta;
		colorKeys[5].time = 0.9f;

		hpBarGradient = new Gradient();
		hpBarGradient.SetKeys(colorKeys, alphaKeys);
	}

	private void Awake()
	{
		hpBarColor = Color.red;
		hpBar.color = hpBarColor;
		hpBarLightAmount = 0;
	}

	private void Update()
	{
		if (enemyStatus == null)
		{
			return;
		}

		// Redraws only when health differs from the last value drawn, so the flash fires once per
		// change.
		if (enemyStatus.health != lastHP)
		{
			ShowHP();
		}

		ManageBarLightning();
	}

	private void ManageBarLightning()
	{
		if (hpBarLightAmount > 0)
		{
			// The flash fades at 2.5 per second, so a full flash returns to the base colour in 0.4
			// seconds.
			hpBarLightAmount -= Time.deltaTime * 2.5f;

			if (hpBarLightAmount < 0)
			{
				hpBarLightAmount = 0;
			}

			hpBar.color = Color.Lerp(hpBarColor, lightBarColor, hpBarLightAmount);
		}
	}

	private void ShowHP()
	{
		lastHP = enemyStatus.health;

		// The width scales health against a 1000-unit full bar; for example, 250 of 1000 HP gives
		// a bar 250 wide and 10 high.
		barSize.x = enemyStatus.health / enemyStatus.healthMax * 1000;
		hpBar.dimensions = barSize;

		hpBarLightAmount = 1;
	}

	public void StartDisplay(Enemy.StatusData status, string bossName)
	{
		enemyStatus = status;

		float gradientPos;
		float maxHP = status.healthMax;

		// Max HP at or below 1000 maps to red, 10000 or more to magenta, and values in between to
		// (maxHP - 1000) / 10000. For example, 5500 gives 0.45, which lies between cyan and blue.
		if (maxHP <= 1000)
		{
			gradientPos = 0;
		}
		else if (maxHP >= MAX_HP_FOR_GRADIENT)
		{
			gradientPos = 1;
		}
		else
		{
			gradientPos = (maxHP - 1000) / MAX_HP_FOR_GRADIENT;
		}

		hpBarColor = hpBarGradient.Evaluate(gradientPos);

		transform.Find("Text").GetComponent<tk2dTextMesh>().text = bossName;

		ShowHP();
	}

	#endregion
}
