using UnityEngine;
using System;

public class AchievementsManager : MonoBehaviour
{
	// Orden de la lista de logros (ScreenAchievements empieza por SELECTIVE_FISHING y recorre los 22)
	public enum eAchievementID
	{
		SELECTIVE_FISHING = 0,
		BAT_WILLY,
		SCROOGE_MCDUCK,
		MAX_POWER,
		SLOW_DOWN,
		HELP_DOCTOR,
		BBQ_MAN,
		RAMBO,
		SWEEP_THEM_ALL,
		MONKEYNOID,
		HURRY_UP,
		GRAVOS_HERO,
		DRAGON_SLAYER,
		ICE_BREAKER,
		WORM_FOOD,
		NO_MORE_LEGS,
		COLOUR_BLIND,
		SHIP_WRECKER,
		PEST_CONTROL,
		EXTERMINATOR,
		LAWN_MOWER,
		COUPON_HUNTER
	}

	// Datos de un logro (se guardan con BinaryFormatter en GameDataSaver)
	[Serializable]
	public class AchievementData
	{
		public eAchievementID id;
		public string name;			// Clave de Langs._tr
		public string description;	// Clave de Langs._tr
		public string iconName;
		public int count;
		public int max;
		public bool progressive;
		public bool completed;

		// Pasa el progreso leído del fichero al logro del juego
		public void CopyTo(AchievementData dest)
		{
			dest.count = count < dest.max ? count : dest.max;
			dest.completed = completed;
		}

		public void Reset()
		{
			count = 0;
			completed = false;
		}
	}

	public AchievementData[] achievements;

	private bool achievementsEnabled = true;

	private static AchievementsManager _instance;

	public static AchievementsManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("AchievementsManager");
				_instance = go.AddComponent<AchievementsManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		int count = Enum.GetValues(typeof(eAchievementID)).Length;
		achievements = new AchievementData[count];

		for (int i = 0; i < count; i++)
		{
			eAchievementID id = (eAchievementID)i;
			AchievementData ach = new AchievementData();
			ach.id = id;
			ach.name = "ACH_NAME_" + id;
			ach.description = "ACH_DESC_" + id;
			ach.iconName = "Achievements_Icons/" + i;

			// Los progresivos llevan la cuenta hasta su máximo; los demás se completan con una sola notificación
			switch (id)
			{
				case eAchievementID.RAMBO:			ach.max = 10; break;
				case eAchievementID.EXTERMINATOR:	ach.max = 1000; break;
				case eAchievementID.LAWN_MOWER:		ach.max = 50; break;
				case eAchievementID.COUPON_HUNTER:	ach.max = 16; break;
				default:							ach.max = 1; break;
			}
			ach.progressive = ach.max > 1;

			achievements[i] = ach;
		}
	}

	// value: avance de los logros progresivos (los demás se completan directamente)
	public void NotifyAchievement(eAchievementID id, int value = 1)
	{
		if (!achievementsEnabled)
			return;

		AchievementData ach = achievements[(int)id];
		if (ach.completed)
			return;

		if (ach.progressive)
		{
			ach.count += value;
			if (ach.count > ach.max)
				ach.count = ach.max;
		}
		else
		{
			ach.count = ach.max;
		}

		if (ach.count < ach.max)
		{
			if (value > 0)
				GameDataSaver.instance.IndicateAchievementProgress(id.ToString(), (uint)ach.count, (uint)ach.max);
			return;
		}

		ach.completed = true;

		GameDataSaver.instance.UnlockCloudAchievement(id.ToString());
		GameDataSaver.instance.SaveAchievementsAsync();

		// La escena lo muestra en el HUD (Map_20 lo trata a su manera)
		LevelManager levelManager = GameState.instance.levelManager;
		if (levelManager != null && levelManager.sceneControl != null)
			levelManager.sceneControl.OnAchievementCompleted(id);
		else
			HUDManager.instance.ShowAchievement(id);
	}

	public bool IsAchievementCompleted(eAchievementID id)
	{
		return achievements[(int)id].completed;
	}

	public void SetAchievementsEnabled(bool state)
	{
		achievementsEnabled = state;
	}
}
