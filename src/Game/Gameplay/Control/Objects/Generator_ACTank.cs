/*
 * Spawns tanks and copies the movement type and modifiers, including start direction and start
 * action, into each one.
 */
using UnityEngine;

public class Generator_ACTank : Generator
{
    public Enemy.eMovementType movementType;
    public EnemyACTank.ACTankMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        // Spawns at the generator's own position rather than spawnPosition, so spawnOffset does
        // not move tanks.
        EnemyACTank enemy = ((GameObject)Instantiate(objPrefab, transform.position, objPrefab.transform.rotation, SceneContainer.instance.transform)).GetComponent<EnemyACTank>();

        if (enemy != null)
        {
            enemy.generator = gameObject;
            enemy.isWave = isWave;
            enemy.mapZoneID = mapZoneID;
            enemy.movementType = movementType;
            enemy.movementMods.moveForce = movementModifiers.moveForce;
            enemy.movementMods.maxDistance = movementModifiers.maxDistance;
            enemy.movementMods.startDirection = movementModifiers.startDirection;
            enemy.movementMods.maxAttackDistance = movementModifiers.maxAttackDistance;
            enemy.movementMods.startAction = movementModifiers.startAction;
        }
    }
}
