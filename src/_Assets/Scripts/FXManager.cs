/*
 * Keeps one hidden template per visual effect and clones it on request. InitializeStaticData must
 * run first: it loads each effect prefab from Resources by name, keeps an inactive clone of it
 * alive across scene loads, and only then sets the initialized flag. Until then every Spawn method
 * returns without doing anything. The Spawn methods clone a template at a position, usually parent
 * it under SceneContainer.instance, and activate it; for text and laser effects they then fill in
 * the clone's component fields. Those fields are set after SetActive but still take effect,
 * because Unity runs Start later, before the clone's first Update, and the components read their
 * fields there.
 */
using UnityEngine;
using static Global;

public class FXManager : MonoBehaviour
{
	/// <summary>
	/// Each value indexes fxArrayGO. FX_TYPE_MAX is a count, not an effect: it sizes the array (82
	/// slots, values 0 to 81). New values must go before it and need a matching PreloadFX line, or
	/// their slot stays null.
	/// </summary>
	public enum eFXType
	{
		SPARKS_SMALL,
		SMOKE_CLOUD_BIG,
		SMOKE_CLOUD_MEDIUM,
		LEAVES_BROWN,
		LEAVES_VIOLET,
		LEAVES_BLUE,
		PLANT_LIGHT_YELLOW,
		PLANT_LIGHT_VIOLET,
		PLANT_LIGHT_RED,
		SHOT_SPARK_BLUE_STAR,
		SHOT_SPARK_RED_STAR,
		SHOT_SPARK_YELLOW_STAR,
		STAR_3_SMALL,
		STAR_6_SMALL,
		STAR_20_MEDIUM,
		BUBBLES_BURST_BLUE,
		BUBBLES_BURST_RED,
		STONE_BURST_SMALL_BROWN,
		STONE_BURST_MEDIUM_BROWN,
		STONE_BURST_SMALL_GREY,
		STONE_BURST_MEDIUM_GREY,
		TEXT_UP,
		MAIN_MENU_ENTER_CLOUD,
		MAIN_MENU_EXIT_CLOUD,
		SPLASH_ACID,
		SPLASH_LAVA,
		SPLASH_WATER,
		SPLASH_ACID_WIDE,
		SPLASH_LAVA_WIDE,
		SPLASH_WATER_WIDE,
		STAR_CIRCLE_BLUE,
		STAR_CIRCLE_BLUE_MINI,
		STAR_CIRCLE_YELLOW_MINI,
		STAR_CIRCLE_YELLOW_HUGE,
		FIRE_BURST_SMALL,
		FIRE_BURST_MEDIUM,
		LEVEL_UP_AURA,
		HIDDEN_ZONE_DUST,
		JETPACK_BURST,
		GROUND_STEP,
		SPAWN_STARS_BLUE,
		SPAWN_STARS_RED,
		SPAWN_STARS_YELLOW,
		BUBBLES_BURST_GREEN,
		TEXT_UP_PARAB,
		PALMTREE_BLOW,
		IMPACT_WHITE_MINI,
		SHIELD_BREAKDOWN_SMALL,
		GLASS_BREAKDOWN,
		WOOD_BURST_SMALL,
		WOOD_BURST_MEDIUM,
		CRYSTAL_BURST_SMALL,
		CRYSTAL_BURST_MEDIUM,
		BUBBLES_BURST_WHITE,
		SHELL_BURST_SMALL,
		SHELL_BURST_MEDIUM,
		FIRE_BURST_BIG,
		LASER_BEAM,
		SHOT_EXPLO_YELLOW,
		SHOT_EXPLO_BLUE,
		SHOT_EXPLO_RED,
		SMOKE_BURST_MED,
		LEVELUP_HUDFX,
		STAR_CIRCLE_YELLOW_BIG,
		LEAVES_GREEN,
		PLANT_LIGHT_ORANGE,
		GOLEM_DEATH_STONES,
		CLAY_BURST_BLUE,
		CLAY_BURST_BROWN,
		JETPACK_BURST_BUBBLES,
		STAR_CIRCLE_YELLOW_MED,
		CLAY_BURST_GREY,
		TEXT_UP_HPICON,
		SHOT_SPARK_RED_STAR_MED,
		CLOUD_BURST,
		TEXT_ROLLING,
		SHOT_SPARK_BLUE_STAR_MED,
		SHOT_SPARK_YELLOW_STAR_MED,
		SHOT_SPARK_YELLOW_BALL,
		SHOT_SPARK_YELLOW_BALL_MED,
		BREAKING_TRASH,
		GLASS_BREAK_MEDIUM,
		FX_TYPE_MAX
	}

	/// <summary>
	/// Inactive template clones, one slot per eFXType value, filled only by InitializeStaticData.
	/// </summary>
	private static GameObject[] fxArrayGO;

	/// <summary>
	/// Identity rotation (x, y and z 0, w 1) given to the text effects, so they ignore the
	/// template's own rotation.
	/// </summary>
	private static Quaternion rot = new Quaternion(0f, 0f, 0f, 1f);
	/// <summary>
	/// Gate for every Spawn method; it becomes true only after all templates have loaded.
	/// </summary>
	private static bool initialized = false;

	public static void InitializeStaticData()
	{
		// Slots are assigned by enum index, so the loading order below need not follow the enum
		// order (PLANT_LIGHT_VIOLET loads before PLANT_LIGHT_YELLOW).
		fxArrayGO = new GameObject[(int)eFXType.FX_TYPE_MAX];

		fxArrayGO[(int)eFXType.SPARKS_SMALL] = PreloadFX("Sparks_small");
		fxArrayGO[(int)eFXType.SMOKE_CLOUD_BIG] = PreloadFX("Smoke_Cloud_big");
		fxArrayGO[(int)eFXType.SMOKE_CLOUD_MEDIUM] = PreloadFX("Smoke_Cloud_medium");
		fxArrayGO[(int)eFXType.LEAVES_BROWN] = PreloadFX("Leaves_brown");
		fxArrayGO[(int)eFXType.LEAVES_VIOLET] = PreloadFX("Leaves_violet");
		fxArrayGO[(int)eFXType.LEAVES_BLUE] = PreloadFX("Leaves_blue");
		fxArrayGO[(int)eFXType.PLANT_LIGHT_VIOLET] = PreloadFX("PlantLight_violet");
		fxArrayGO[(int)eFXType.PLANT_LIGHT_YELLOW] = PreloadFX("PlantLight_yellow");
		fxArrayGO[(int)eFXType.PLANT_LIGHT_RED] = PreloadFX("PlantLight_red");
		fxArrayGO[(int)eFXType.SHOT_SPARK_BLUE_STAR] = PreloadFX("Shot_Spark_Blue_star");
		fxArrayGO[(int)eFXType.SHOT_SPARK_RED_STAR] = PreloadFX("Shot_Spark_Red_star");
		fxArrayGO[(int)eFXType.SHOT_SPARK_YELLOW_STAR] = PreloadFX("Shot_Spark_Yellow_star");
		fxArrayGO[(int)eFXType.STAR_3_SMALL] = PreloadFX("Star_3_small");
		fxArrayGO[(int)eFXType.STAR_6_SMALL] = PreloadFX("Star_6_small");
		fxArrayGO[(int)eFXType.STAR_20_MEDIUM] = PreloadFX("Star_20_medium");
		fxArrayGO[(int)eFXType.BUBBLES_BURST_BLUE] = PreloadFX("BubblesBurst_blue");
		fxArrayGO[(int)eFXType.BUBBLES_BURST_RED] = PreloadFX("BubblesBurst_red");
		fxArrayGO[(int)eFXType.STONE_BURST_SMALL_BROWN] = PreloadFX("Stone_Burst_small");
		fxArrayGO[(int)eFXType.STONE_BURST_MEDIUM_BROWN] = PreloadFX("Stone_Burst_medium");
		fxArrayGO[(int)eFXType.STONE_BURST_SMALL_GREY] = PreloadFX("Stone_Burst_small_grey");
		fxArrayGO[(int)eFXType.STONE_BURST_MEDIUM_GREY] = PreloadFX("Stone_Burst_medium_grey");
		fxArrayGO[(int)eFXType.TEXT_UP] = PreloadFX("Text_Up");
		fxArrayGO[(int)eFXType.MAIN_MENU_ENTER_CLOUD] = PreloadFX("MainMenu_EnterCloud");
		fxArrayGO[(int)eFXType.MAIN_MENU_EXIT_CLOUD] = PreloadFX("MainMenu_ExitCloud");
		fxArrayGO[(int)eFXType.SPLASH_ACID] = PreloadFX("Splash_Acid");
		fxArrayGO[(int)eFXType.SPLASH_LAVA] = PreloadFX("Splash_Lava");
		fxArrayGO[(int)eFXType.SPLASH_WATER] = PreloadFX("Splash_Water");
		fxArrayGO[(int)eFXType.SPLASH_ACID_WIDE] = PreloadFX("Splash_Acid_wide");
		fxArrayGO[(int)eFXType.SPLASH_LAVA_WIDE] = PreloadFX("Splash_Lava_wide");
		fxArrayGO[(int)eFXType.SPLASH_WATER_WIDE] = PreloadFX("Splash_Water_wide");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_BLUE] = PreloadFX("Star_Circle_blue");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_BLUE_MINI] = PreloadFX("Star_Circle_blue_mini");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_YELLOW_MINI] = PreloadFX("Star_Circle_yellow_mini");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_YELLOW_HUGE] = PreloadFX("Star_Circle_yellow_huge");
		fxArrayGO[(int)eFXType.FIRE_BURST_SMALL] = PreloadFX("Fire_Burst_small");
		fxArrayGO[(int)eFXType.FIRE_BURST_MEDIUM] = PreloadFX("Fire_Burst_medium");
		fxArrayGO[(int)eFXType.LEVEL_UP_AURA] = PreloadFX("LevelUpAura");
		fxArrayGO[(int)eFXType.HIDDEN_ZONE_DUST] = PreloadFX("HiddenZone_dust");
		fxArrayGO[(int)eFXType.JETPACK_BURST] = PreloadFX("Jetpack_burst");
		fxArrayGO[(int)eFXType.GROUND_STEP] = PreloadFX("Ground_step");
		fxArrayGO[(int)eFXType.SPAWN_STARS_BLUE] = PreloadFX("Spawn_Stars_blue");
		fxArrayGO[(int)eFXType.SPAWN_STARS_RED] = PreloadFX("Spawn_Stars_red");
		fxArrayGO[(int)eFXType.SPAWN_STARS_YELLOW] = PreloadFX("Spawn_Stars_yellow");
		fxArrayGO[(int)eFXType.BUBBLES_BURST_GREEN] = PreloadFX("BubblesBurst_green");
		fxArrayGO[(int)eFXType.TEXT_UP_PARAB] = PreloadFX("Text_Up_Parab");
		fxArrayGO[(int)eFXType.PALMTREE_BLOW] = PreloadFX("Palmtree_blow");
		fxArrayGO[(int)eFXType.IMPACT_WHITE_MINI] = PreloadFX("Impact_white_mini");
		fxArrayGO[(int)eFXType.SHIELD_BREAKDOWN_SMALL] = PreloadFX("Shield_Breakdown_small");
		fxArrayGO[(int)eFXType.GLASS_BREAKDOWN] = PreloadFX("Glass_Breakdown");
		fxArrayGO[(int)eFXType.WOOD_BURST_SMALL] = PreloadFX("Wood_Burst_small");
		fxArrayGO[(int)eFXType.WOOD_BURST_MEDIUM] = PreloadFX("Wood_Burst_medium");
		fxArrayGO[(int)eFXType.CRYSTAL_BURST_SMALL] = PreloadFX("Crystal_Burst_small");
		fxArrayGO[(int)eFXType.CRYSTAL_BURST_MEDIUM] = PreloadFX("Crystal_Burst_medium");
		fxArrayGO[(int)eFXType.BUBBLES_BURST_WHITE] = PreloadFX("BubblesBurst_white");
		fxArrayGO[(int)eFXType.SHELL_BURST_SMALL] = PreloadFX("Shell_Burst_small");
		fxArrayGO[(int)eFXType.SHELL_BURST_MEDIUM] = PreloadFX("Shell_Burst_medium");
		fxArrayGO[(int)eFXType.FIRE_BURST_BIG] = PreloadFX("Fire_Burst_big");
		fxArrayGO[(int)eFXType.LASER_BEAM] = PreloadFX("LaserBeam");
		fxArrayGO[(int)eFXType.SHOT_EXPLO_YELLOW] = PreloadFX("ShotExploYellow");
		fxArrayGO[(int)eFXType.SHOT_EXPLO_BLUE] = PreloadFX("ShotExploBlue");
		fxArrayGO[(int)eFXType.SHOT_EXPLO_RED] = PreloadFX("ShotExploRed");
		fxArrayGO[(int)eFXType.SMOKE_BURST_MED] = PreloadFX("Smoke_Burst_med");
		fxArrayGO[(int)eFXType.LEVELUP_HUDFX] = PreloadFX("LevelUp_HUDFx");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_YELLOW_BIG] = PreloadFX("Star_Circle_yellow_big");
		fxArrayGO[(int)eFXType.LEAVES_GREEN] = PreloadFX("Leaves_green");
		fxArrayGO[(int)eFXType.PLANT_LIGHT_ORANGE] = PreloadFX("PlantLight_orange");
		fxArrayGO[(int)eFXType.GOLEM_DEATH_STONES] = PreloadFX("Golem_Death_stones");
		fxArrayGO[(int)eFXType.CLAY_BURST_BLUE] = PreloadFX("Clay_Burst_blue");
		fxArrayGO[(int)eFXType.CLAY_BURST_BROWN] = PreloadFX("Clay_Burst_brown");
		fxArrayGO[(int)eFXType.JETPACK_BURST_BUBBLES] = PreloadFX("Jetpack_burst_bubbles");
		fxArrayGO[(int)eFXType.STAR_CIRCLE_YELLOW_MED] = PreloadFX("Star_Circle_yellow_med");
		fxArrayGO[(int)eFXType.CLAY_BURST_GREY] = PreloadFX("Clay_Burst_grey");
		fxArrayGO[(int)eFXType.TEXT_UP_HPICON] = PreloadFX("Text_Up_HPIcon");
		fxArrayGO[(int)eFXType.SHOT_SPARK_RED_STAR_MED] = PreloadFX("Shot_Spark_Red_star_med");
		fxArrayGO[(int)eFXType.CLOUD_BURST] = PreloadFX("Cloud_Burst");
		fxArrayGO[(int)eFXType.TEXT_ROLLING] = PreloadFX("Text_Rolling");
		fxArrayGO[(int)eFXType.SHOT_SPARK_BLUE_STAR_MED] = PreloadFX("Shot_Spark_Blue_star_med");
		fxArrayGO[(int)eFXType.SHOT_SPARK_YELLOW_STAR_MED] = PreloadFX("Shot_Spark_Yellow_star_med");
		fxArrayGO[(int)eFXType.SHOT_SPARK_YELLOW_BALL] = PreloadFX("Shot_Spark_Yellow_ball");
		fxArrayGO[(int)eFXType.SHOT_SPARK_YELLOW_BALL_MED] = PreloadFX("Shot_Spark_Yellow_ball_med");
		fxArrayGO[(int)eFXType.BREAKING_TRASH] = PreloadFX("Breaking_Trash");
		fxArrayGO[(int)eFXType.GLASS_BREAK_MEDIUM] = PreloadFX("Glass_Break_medium");

		// Set last, so if a resource name is missing, Instantiate throws on the null asset before
		// this line and spawns keep returning early.
		initialized = true;
	}

	/// <summary>
	/// Clones the loaded asset instead of using it directly, so deactivating the template leaves
	/// the asset untouched. DontDestroyOnLoad keeps the clone, a root object, across scene changes
	/// so the static array keeps pointing at live objects. SetActive(false) hides it, so only
	/// spawned copies appear.
	/// </summary>
	static private GameObject PreloadFX(string fxName)
	{
		GameObject go = Instantiate(Resources.Load(fxName)) as GameObject;

		DontDestroyOnLoad(go);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Clones the template at pos with the template's own rotation, puts it under
	/// SceneContainer.instance and activates the clone; the template itself stays inactive for
	/// later calls.
	/// </summary>
	public static void SpawnFX(eFXType fxType, Vector3 pos)
	{
		if (initialized == false)
		{
			return;
		}

		// Values at or past FX_TYPE_MAX would index past the end of the array, so they are
		// ignored.
		if (fxType < eFXType.FX_TYPE_MAX)
		{
			GameObject.Instantiate(fxArrayGO[(int)fxType], pos, fxArrayGO[(int)fxType].transform.rotation, SceneContainer.instance.transform).SetActive(true);
		}
	}

	/// <summary>
	/// Spawns floating text driven by TextUp; scale defaults to 2, which TextUp applies to the text
	/// mesh's x and y.
	/// </summary>
	public static void SpawnTextUP(string text, Vector3 pos, Color textColor, float scale = 2.0f)
	{
		if (initialized == false)
		{
			return;
		}

		// pos is a copy, so the caller's vector is unchanged; the clone is placed one unit lower
		// on z than the given point.
		pos.z -= 1.0f;
		GameObject go = GameObject.Instantiate(fxArrayGO[(int)eFXType.TEXT_UP], pos, rot, SceneContainer.instance.transform);
		go.SetActive(true);

		// Assigned after activation but before TextUp.Start runs, and Start is where these values
		// are copied into the text mesh.
		TextUp textUpScript = go.GetComponent<TextUp>();
		textUpScript.Text = text;
		textUpScript.textColor = textColor;
		textUpScript.textScale = scale;
	}

	/// <summary>
	/// Like SpawnTextUP but uses the TEXT_UP_PARAB template and passes offsetX to
	/// TextUpParab.maxOffsetX; here the color argument comes before pos.
	/// </summary>
	public static void SpawnTextUPParab(string text, Color textColor, Vector3 pos, float offsetX, float scale = 2.0f)
	{
		if (initialized == false)
		{
			return;
		}

		pos.z -= 1.0f;
		GameObject go = GameObject.Instantiate(fxArrayGO[(int)eFXType.TEXT_UP_PARAB], pos, rot, SceneContainer.instance.transform);
		go.SetActive(true);

		TextUpParab textUpScript = go.GetComponent<TextUpParab>();
		textUpScript.Text = text;
		textUpScript.textColor = textColor;
		textUpScript.maxOffsetX = offsetX;
		textUpScript.textScale = scale;
	}

	/// <summary>
	/// Spawns text with an HP icon through TextUp_HPIcon, which applies scale to the x, y and z of
	/// the text mesh.
	/// </summary>
	public static void SpawnTextUP_HPIcon(string text, Color textColor, Vector3 pos, float scale = 2.0f)
	{
		if (initialized == false)
		{
			return;
		}

		pos.z -= 1.0f;
		GameObject go = GameObject.Instantiate(fxArrayGO[(int)eFXType.TEXT_UP_HPICON], pos, rot, SceneContainer.instance.transform);
		go.SetActive(true);

		TextUp_HPIcon textUpScript = go.GetComponent<TextUp_HPIcon>();
		textUpScript.Text = text;
		textUpScript.textColor = textColor;
		textUpScript.textScale = scale;
	}

	/// <summary>
	/// Rolling text can follow a given parent transform; with a null parent it goes under
	/// SceneContainer.instance like the other spawns.
	/// </summary>
	public static void SpawnTextRolling(string text, Vector3 pos, Color textColor, float scale = 2.0f, Transform parent = null)
	{
		if (initialized == false)
		{
			return;
		}

		pos.z -= 1.0f;

		// Instantiated without a parent and then reparented; setting transform.parent keeps the
		// world position, so the clone stays at pos.
		GameObject go = GameObject.Instantiate(fxArrayGO[(int)eFXType.TEXT_ROLLING], pos, rot);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		else
		{
			go.transform.parent = SceneContainer.instance.transform;
		}
		go.SetActive(true);

		TextRolling roll = go.GetComponent<TextRolling>();
		roll.Text = text;
		roll.textColor = textColor;
		roll.textScale = scale;
	}

	/// <summary>
	/// Same as SpawnFX but parented under the caller's transform instead of
	/// SceneContainer.instance, so the effect moves with that transform.
	/// </summary>
	public static void SpawnFXWithParent(eFXType fxType, Vector3 pos, Transform parent)
	{
		if (initialized == false)
		{
			return;
		}
		if (fxType < eFXType.FX_TYPE_MAX)
		{
			GameObject.Instantiate(fxArrayGO[(int)fxType], pos, fxArrayGO[(int)fxType].transform.rotation, parent).SetActive(true);
		}
	}

	/// <summary>
	/// Clones the laser template, places it at origin and passes the settings to LaserBeam.
	/// Global.Angle360 turns angleVector into the angle that UpdateBeam uses as a z euler angle, in
	/// degrees. constant and showImpactPoint are not set here, so they keep the template's values.
	/// LaserBeam has sprites only for thickness 3, 5, 7 and 20.
	/// </summary>
	public static void SpawnLaserBeam(Vector3 origin, Vector2 angleVector, float distance, float duration = 0.75f, int thickness = 3, eColor color = eColor.RED)
	{
		if (initialized == false)
		{
			return;
		}

		GameObject go = GameObject.Instantiate(fxArrayGO[(int)eFXType.LASER_BEAM]);
		go.transform.position = origin;
		go.transform.parent = SceneContainer.instance.transform;
		// Activated before the fields below are set; LaserBeam reads them in Start, which runs
		// later.
		go.SetActive(true);

		LaserBeam beam = go.GetComponent<LaserBeam>();
		beam.angle = Global.Angle360(angleVector);
		beam.distance = distance;
		beam.duration = duration;
		beam.thickness = thickness;
		beam.color = color;
	} //end SpawnLaserBeam
}
