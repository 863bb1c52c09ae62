using UnityEngine;

//
// LootManager: genera el botín (gemas, orbes de vida y minas) de enemigos, objetos rompibles y cofres.
// Los prefabs se cargan de Resources en InitializeStaticData: "Loot_Gem" (Gem), "Loot_PowerOrb" (BaseItem HP_RESTORE)
// y "Loot_MineAmmo" (BaseItem MINE_AMMO).
//
public class LootManager
{
	public enum eLootType {GEMS = 0, POWER, MINES};

	private static GameObject[] lootPrefabs;
	private static readonly string[] lootPrefabNames = {"Loot_Gem", "Loot_PowerOrb", "Loot_MineAmmo"};

	// Valor de cada tamaño de gema (Gem.eGemSize: SMALL, MEDIUM, BIG, BIGGEST)
	private static readonly int[] gemValues = {10, 50, 100, 500};

	// Puntos de vida máximos de cada orbe de vida
	private const float POWER_ORB_VALUE = 5f;

	//---------------------------
	public static void InitializeStaticData()
	{
		lootPrefabs = new GameObject[lootPrefabNames.Length];

		for(int i = 0; i < lootPrefabNames.Length; i++)
		{
			lootPrefabs[i] = Resources.Load(lootPrefabNames[i]) as GameObject;
		}
	}

	//==================================================
	public static void SpawnLoot(eLootType type, int amount, Vector3 pos, float spread = 0f)
	{
		switch(type)
		{
			case eLootType.GEMS:
				// Repartimos el valor en gemas, de la mayor a la menor
				while(amount > 0)
				{
					amount -= SpawnGem(amount, pos, spread, spread);
				}
				break;

			case eLootType.POWER:
				// Orbes de vida de POWER_ORB_VALUE puntos como mucho
				float points = amount;
				while(points > 0f)
				{
					float orbValue = (points < POWER_ORB_VALUE) ? points : POWER_ORB_VALUE;
					BaseItem orb = SpawnItem(eLootType.POWER, pos, spread, spread);
					if(orb != null && orb.itemInfo != null) orb.itemInfo.floatValue = orbValue;
					points -= orbValue;
				}
				break;

			case eLootType.MINES:
				// Una mina por unidad
				for(int i = 0; i < amount; i++)
				{
					BaseItem mine = SpawnItem(eLootType.MINES, pos, spread, spread);
					if(mine != null && mine.itemInfo != null) mine.itemInfo.intValue = 1;
				}
				break;
		}
	}

	//---------------------------------------------------------
	// Genera una sola gema (la mayor que cabe en value) y devuelve el valor generado
	public static int SpawnSingleGem(int value, Vector3 pos, float maxYOffset)
	{
		return SpawnGem(value, pos, 0f, maxYOffset);
	}

	//---------------------------------------------------------
	private static int SpawnGem(int value, Vector3 pos, float maxXOffset, float maxYOffset)
	{
		if(value <= 0) return 0;

		Gem.eGemSize size = Gem.eGemSize.SMALL;
		for(int i = gemValues.Length - 1; i >= 0; i--)
		{
			if(value >= gemValues[i])
			{
				size = (Gem.eGemSize)i;
				break;
			}
		}

		// Las gemas pequeñas se llevan el resto que no llega al menor valor
		int gemValue = (value < gemValues[(int)size]) ? value : gemValues[(int)size];

		Gem gem = SpawnItem(eLootType.GEMS, pos, maxXOffset, maxYOffset) as Gem;
		if(gem != null) gem.SetupGemItem(size, gemValue);

		return gemValue;
	}

	//---------------------------------------------------------
	private static BaseItem SpawnItem(eLootType type, Vector3 pos, float maxXOffset, float maxYOffset)
	{
		if(lootPrefabs == null || lootPrefabs[(int)type] == null)
		{
			InitializeStaticData();
		}

		GameObject prefab = lootPrefabs[(int)type];
		if(prefab == null) return null;

		pos.x += Random.Range(-maxXOffset, maxXOffset);
		pos.y += Random.Range(-maxYOffset, maxYOffset);

		GameObject go = Object.Instantiate(prefab, pos, prefab.transform.rotation, SceneContainer.instance.transform) as GameObject;

		BaseItem item = go.GetComponent<BaseItem>();
		if(item != null) item.SetupAsSpawnedLoot();

		// Impulso aleatorio hacia arriba para que el botín salte
		Rigidbody2D myRb = go.GetComponent<Rigidbody2D>();
		if(myRb != null)
		{
			myRb.velocity = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(1.5f, 2.5f));
		}

		return item;
	}
}
