/*
 * Spawns jelly squids and copies impulse-based movement settings and air lifetime into each one;
 * no movement type is set. The gizmo shows the range as a sphere.
 */
using UnityEngine;

public class Generator_JellySquid : Generator
{
    public EnemyJellySquid.JellySquidMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        EnemyJellySquid enemy = ((GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform)).GetComponent<EnemyJellySquid>();

        if (enemy != null)
        {
            enemy.generator = gameObject;
            enemy.isWave = isWave;
            enemy.mapZoneID = mapZoneID;
            // Force, impulse strength and impulse timing pass unchanged from this generator's
            // modifiers.
            enemy.movementMods.moveForce = movementModifiers.moveForce;
            enemy.movementMods.impulseForce = movementModifiers.impulseForce;
            enemy.movementMods.impulseTime = movementModifiers.impulseTime;
            enemy.movementMods.maxDistance = movementModifiers.maxDistance;
            enemy.movementMods.lifeTimeOnAir = movementModifiers.lifeTimeOnAir;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Draws a wire sphere of radius maxDistance around the generator.
        Gizmos.DrawWireSphere(transform.position, movementModifiers.maxDistance);
    }
}
