/*
 * Spawns floaters and copies the movement type and every movement modifier, including chase
 * distance and free-move speed, into each one. Its gizmos show the movement range for the
 * horizontal sine, vertical sine and random modes.
 */
using UnityEngine;

public class Generator_Floater : Generator
{
    public Enemy.eMovementType movementType;
    public EnemyFloater.FloaterMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);
        EnemyFloater floater = newGameObj.GetComponent<EnemyFloater>();

        if (floater != null)
        {
            // Links the floater back to this generator object and passes on the wave flag and map
            // zone.
            floater.generator = gameObject;
            floater.isWave = isWave;
            floater.mapZoneID = mapZoneID;
            floater.movementType = movementType;
            floater.movementMods.speed = movementModifiers.speed;
            floater.movementMods.compSpeed = movementModifiers.compSpeed;
            floater.movementMods.rotationSpeed = movementModifiers.rotationSpeed;
            floater.movementMods.freeMoveSpeed = movementModifiers.freeMoveSpeed;
            floater.movementMods.maxDistance = movementModifiers.maxDistance;
            floater.movementMods.maxChaseDistance = movementModifiers.maxChaseDistance;
            floater.movementMods.HInvert = movementModifiers.HInvert;
            floater.movementMods.VInvert = movementModifiers.VInvert;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Horizontal sine: a line twice maxDistance long through the generator. Example:
        // maxDistance 5 at x 0 spans -5 to 5.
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
            // Vertical sine: the same span laid along y.
            Vector3 a = transform.position;
            Vector3 b = transform.position;
            a.y -= movementModifiers.maxDistance;
            b.y += movementModifiers.maxDistance;

            Gizmos.DrawLine(a, b);
        }
        else if (movementType == Enemy.eMovementType.RANDOM)
        {
            // RANDOM draws both spans as a cross; any other movement type shows only the base
            // icon.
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
