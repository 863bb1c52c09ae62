/*
 * Spawns supply drones at an offset from the wave position and copies the movement type and
 * modifiers into each one; its gizmos show the sine range.
 */
using UnityEngine;

public class Generator_ACSupplyDrone : Generator
{
    public Enemy.eMovementType movementType;
    public Vector2 startPosOffset;
    public EnemyACSupplyDrone.ACSupplyDroneMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        // The Vector2 offset becomes a Vector3 with z 0, so the depth stays that of spawnPosition.
        Vector3 modifiedStartPos = spawnPosition + (Vector3)startPosOffset;
        EnemyACSupplyDrone enemy = ((GameObject)Instantiate(objPrefab, modifiedStartPos, objPrefab.transform.rotation, SceneContainer.instance.transform)).GetComponent<EnemyACSupplyDrone>();

        if (enemy != null)
        {
            enemy.generator = gameObject;
            enemy.isWave = isWave;
            enemy.mapZoneID = mapZoneID;
            enemy.movementType = movementType;
            enemy.movementMods.speed = movementModifiers.speed;
            enemy.movementMods.rotationSpeed = movementModifiers.rotationSpeed;
            enemy.movementMods.maxDistance = movementModifiers.maxDistance;
            enemy.movementMods.HInvert = movementModifiers.HInvert;
            enemy.movementMods.VInvert = movementModifiers.VInvert;

            // With a non-zero offset the drone appears at the offset point but gets the unoffset
            // spawnPosition as its start. Example: spawnPosition (5, 2) and offset (0, 4)
            // instantiate at (5, 6) and pass (5, 2).
            if (startPosOffset.magnitude != 0)
                enemy.SetStartPosition(spawnPosition);
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Horizontal and vertical sine modes draw a span of maxDistance on each side of the
        // generator; other modes draw only the base icon.
        if (movementType == Enemy.eMovementType.SIN_HORIZONTAL)
        {
            Vector3 a = transform.position;
            Vector3 b = transform.position;
            a.x -= movementModifiers.maxDistance;
            b.x += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);
        }
        else if (movementType == Enemy.eMovementType.SIN_VERTICAL)
        {
            Vector3 a = transform.position;
            Vector3 b = transform.position;
            a.y -= movementModifiers.maxDistance;
            b.y += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);
        }
    }
}
