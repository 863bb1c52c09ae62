using System.Collections.Generic;
using UnityEngine;

public static class ExplosionCaster
{
	// A quién daña la explosión (como las capas de los disparos)
	public enum eExplosionLayer
	{
		COMMON_SHOT,		// Al personaje, a los enemigos y a los objetos
		ENEMY_SHOT,			// Sólo al personaje
		CHARACTER_SHOT,		// Sólo a los enemigos y a los objetos
		NODAMAGE			// Sólo el efecto
	}

	private const int MAX_HITS = 64;

	private static Collider2D[] hitColliders;
	private static int[] explosionLayerMasks;

	public static void InitializeStaticData()
	{
		hitColliders = new Collider2D[MAX_HITS];

		int characterMask = LayerMask.GetMask("CharacterBody");
		int enemiesMask = LayerMask.GetMask("Enemies", "Enemies2", "MapObjects", "QuestItems");

		explosionLayerMasks = new int[(int)eExplosionLayer.NODAMAGE + 1];
		explosionLayerMasks[(int)eExplosionLayer.COMMON_SHOT] = characterMask | enemiesMask;
		explosionLayerMasks[(int)eExplosionLayer.ENEMY_SHOT] = characterMask;
		explosionLayerMasks[(int)eExplosionLayer.CHARACTER_SHOT] = enemiesMask;
		explosionLayerMasks[(int)eExplosionLayer.NODAMAGE] = 0;
	}

	// Explosión de fuego; fxScale ajusta el tamaño del efecto respecto al radio
	public static void CastExplosion(Vector3 pos, float range, float damage, Global.ePlayerId playerId, eExplosionLayer layer, float fxScale = 1f)
	{
		float fxSize = range * fxScale;
		if (fxSize >= 1.5f) {
			FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_BIG, pos);
		} else if (fxSize >= 0.6f) {
			FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_MEDIUM, pos);
		} else {
			FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, pos);
		}
		FXManager.SpawnFX(FXManager.eFXType.SMOKE_BURST_MED, pos);

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.EXPLOSIVE, playerId, layer);
	}

	// Explosión azul; fxSize (12, 24, 48) es el tamaño del efecto
	public static void CastExplosion_Blue(Vector3 pos, float range, float damage, int fxSize, Global.ePlayerId playerId, eExplosionLayer layer = eExplosionLayer.COMMON_SHOT)
	{
		if (fxSize <= 12) {
			FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE_MINI, pos);
		} else if (fxSize <= 24) {
			FXManager.SpawnFX(FXManager.eFXType.SHOT_EXPLO_BLUE, pos);
		} else {
			FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE, pos);
		}

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.EXPLOSIVE, playerId, layer);
	}

	public static void CastExplosion_GreenStar(Vector3 pos, float range, float damage, Global.ePlayerId playerId, eExplosionLayer layer)
	{
		FXManager.SpawnFX(FXManager.eFXType.BUBBLES_BURST_GREEN, pos);
		FXManager.SpawnFX(FXManager.eFXType.STAR_6_SMALL, pos);

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.EXPLOSIVE, playerId, layer);
	}

	public static void CastExplosion_Disrupter(Vector3 pos, float range, float damage, Global.ePlayerId playerId, eExplosionLayer layer)
	{
		FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_YELLOW_BIG, pos);

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.DISRUPTER, playerId, layer);
	}

	public static void CastExplosion_CreepyBot(Vector3 pos, float range, float damage, Global.ePlayerId playerId, eExplosionLayer layer)
	{
		FXManager.SpawnFX(FXManager.eFXType.SHOT_EXPLO_RED, pos);

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.EXPLOSIVE, playerId, layer);
	}

	// Onda pequeña del color del disparo (azulada o amarilla); showWave muestra la onda
	public static void CastExplosion_MiniWave(Vector3 pos, float range, float damage, Color color, bool showWave, Global.ePlayerId playerId, eExplosionLayer layer)
	{
		if (showWave) {
			FXManager.SpawnFX((color.b > color.r) ? FXManager.eFXType.STAR_CIRCLE_BLUE_MINI : FXManager.eFXType.STAR_CIRCLE_YELLOW_MINI, pos);
		}

		ApplyExplosionDamage(pos, range, damage, Global.eDamageType.EXPLOSIVE, playerId, layer);
	}

	// Daña una vez a cada HitInterface dentro del radio, en las capas de la explosión
	private static void ApplyExplosionDamage(Vector3 pos, float range, float damage, Global.eDamageType damageType, Global.ePlayerId playerId, eExplosionLayer layer)
	{
		if (layer == eExplosionLayer.NODAMAGE || damage <= 0f)
			return;

		if (hitColliders == null)
			InitializeStaticData();

		// Se copian antes de dañar: un objeto que explota al recibir daño vuelve a usar el buffer
		List<HitInterface> targets = new List<HitInterface>();
		int count = Physics2D.OverlapCircleNonAlloc(pos, range, hitColliders, explosionLayerMasks[(int)layer]);
		for (int i = 0; i < count; i++) {
			HitInterface target = hitColliders[i].GetComponentInParent<HitInterface>();
			hitColliders[i] = null;
			if (target && !targets.Contains(target)) {
				targets.Add(target);
			}
		}

		foreach (HitInterface target in targets) {
			if (!target)
				continue;
			// Como con los disparos enemigos: sólo dañan a quien los permite
			if (playerId == Global.ePlayerId.ENEMY && target.enemyDamageManagement != HitInterface.eDamageManagement.ALLOW)
				continue;
			target.SendDamage(damage, damageType, null, playerId);
		}
	}
}
