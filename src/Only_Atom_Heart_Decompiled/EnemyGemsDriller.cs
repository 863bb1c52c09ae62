/*
 * Replaces the enemy death with an immediate one. The state becomes DEAD; death events, loot and
 * points are sent; the optional quest item is dropped; and the death sound plays. Three blue
 * explosions then go off, the persistent state, if present, is marked destroyed, and the object is
 * destroyed in the same call.
 */
using System;
using UnityEngine;

public class EnemyGemsDriller : Enemy
{
    public GameObject lootQuestItem;

    protected override void StartEnemyDeath(Global.ePlayerId playerId = Global.ePlayerId.NONE)
    {
        currentState = eState.DEAD;
        SendDeathEvents();
        GenerateLoot();
        if ((bool)lootQuestItem)
        {
            UnityEngine.Object.Instantiate(lootQuestItem, base.transform.position, lootQuestItem.transform.rotation, SceneContainer.instance.transform);
        }
        PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);
        if ((bool)soundDeath)
        {
            SoundManager.instance.PlaySoundAtPosition(soundDeath, base.transform.position, mapZoneID);
        }
        Vector3 position = base.transform.position;
        // The central blast has a radius of 1.2; the two side blasts use 0.75.
        ExplosionCaster.CastExplosion_Blue(position, 1.2f, currentStatus.meleeDamage, 48, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);
        // The side blasts sit one unit to each side along the driller's own right axis: position
        // minus right, and that point plus twice right as its mirror.
        Vector3 leftPosition = position - base.transform.right;
        ExplosionCaster.CastExplosion_Blue(leftPosition, 0.75f, currentStatus.meleeDamage, 24, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);
        ExplosionCaster.CastExplosion_Blue(leftPosition + base.transform.right * 2f, 0.75f, currentStatus.meleeDamage, 24, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);
        if ((bool)myPersistentState)
        {
            myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
