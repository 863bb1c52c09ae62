/*
 * Spawns drones, copying this generator's movement type and each movement modifier into the new
 * enemy, and sets a path start node for path-following drones. Its gizmos draw the sine range on
 * top of the base icon.
 */
using UnityEngine;

public class Generator_ACDrone : Generator
{
    public Enemy.eMovementType movementType;
    public PathNode startNode;
    public EnemyACDrone.ACDroneMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);
        EnemyACDrone enemy = newGameObj.GetComponent<EnemyACDrone>();

		if(enemy != null)
        {
            // Gives the enemy a link back to this generator object, together with the wave flag
            // and map zone.
            enemy.generator = gameObject;
			enemy.isWave = isWave;
            enemy.mapZoneID = mapZoneID;
			enemy.movementType = movementType;
            enemy.movementMods.speed = movementModifiers.speed;
            enemy.movementMods.compSpeed = movementModifiers.compSpeed;
            enemy.movementMods.rotationSpeed = movementModifiers.rotationSpeed;
            enemy.movementMods.pathFollowSpeed = movementModifiers.pathFollowSpeed;
            enemy.movementMods.maxDistance = movementModifiers.maxDistance;
            enemy.movementMods.maxAttackDistance = movementModifiers.maxAttackDistance;
            enemy.movementMods.HInvert = movementModifiers.HInvert;
            enemy.movementMods.VInvert = movementModifiers.VInvert;
        }

        // Runs even when EnemyACDrone is absent, and in path-following mode it expects a
        // PathFollower on the prefab.
        if (movementType == Enemy.eMovementType.PATH_FOLLOWER)
        {
            PathFollower follower = newGameObj.GetComponent<PathFollower>();
            follower.startNode = startNode;
        }
    }

	protected override void OnDrawGizmos()
	{
        base.OnDrawGizmos();

        // Sine modes draw a line twice maxDistance long, centred on the generator. Example:
        // maxDistance 3 at x 10 spans x 7 to 13; other modes add nothing.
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
