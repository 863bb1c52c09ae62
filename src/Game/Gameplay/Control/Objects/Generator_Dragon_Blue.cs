/*
 * Spawns blue dragons, copying the movement type, range, detection distance and axis inversion
 * flags into each one, and draws the movement range as gizmos.
 */
using UnityEngine;

public class Generator_Dragon_Blue : Generator
{
    public Enemy.eMovementType movementType;
    public EnemyDragon_Blue.BlueDragonMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);
        EnemyDragon_Blue enemy = newGameObj.GetComponent<EnemyDragon_Blue>();

        if (enemy != null)
        {
            enemy.generator = gameObject;
            enemy.isWave = isWave;
            enemy.mapZoneID = mapZoneID;
            enemy.movementType = movementType;
            enemy.movementMods.maxDistance = movementModifiers.maxDistance;
            enemy.movementMods.maxDetectDistance = movementModifiers.maxDetectDistance;
            enemy.movementMods.HInvert = movementModifiers.HInvert;
            enemy.movementMods.VInvert = movementModifiers.VInvert;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Horizontal sine draws one span of maxDistance on each side. Example: maxDistance 2 at x
        // 0 spans -2 to 2.
        if (movementType == Enemy.eMovementType.SIN_HORIZONTAL)
        {
            Vector3 a = transform.position;
            Vector3 b = transform.position;
            a.x -= movementModifiers.maxDistance;
            b.x += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);
        }
        else if (movementType == Enemy.eMovementType.RANDOM)
        {
            // RANDOM draws a cross of a vertical and a horizontal span, each twice maxDistance
            // long; vertical sine gets no line here.
            Vector3 a = transform.position;
            Vector3 b = transform.position;
            a.y -= movementModifiers.maxDistance;
            b.y += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);

            a = transform.position;
            b = transform.position;
            a.x -= movementModifiers.maxDistance;
            b.x += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);
        }
    }
}
