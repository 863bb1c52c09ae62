/*
 * Spawns an object at the current spawn point under the scene container. If it has an EnemyACTank,
 * copies this generator's zone, movement type and movement settings to it.
 */
using UnityEngine;

public class MultiACTankGenerator : MultiGenerator
{
    public Enemy.eMovementType movementType;
    public EnemyACTank.ACTankMovementModifiers movementModifiers;

    protected override void InstantiateObject()
    {
        //Creamos el objeto
        GameObject prefabObj = Instantiate(objPrefab, spawnPoints[spawnPointIndex].position, objPrefab.transform.rotation);
        prefabObj.transform.parent = SceneContainer.instance.transform;

        //Gestionamos el movimiento del tanque
        EnemyACTank tank = prefabObj.GetComponent<EnemyACTank>();
        // Objects without an EnemyACTank are still spawned but get no settings.
        if (tank != null)
        {
            //Valores por defecto
            tank.generator = this.gameObject;
            tank.mapZoneID = this.mapZoneID;
            tank.movementType = movementType;

            //Valores por las variables pública del generador
            tank.movementMods.moveForce = movementModifiers.moveForce;
            tank.movementMods.maxDistance = movementModifiers.maxDistance;
            tank.movementMods.maxAttackDistance = movementModifiers.maxAttackDistance;
            tank.movementMods.startAction = movementModifiers.startAction;
            // Spawn point 0 starts moving LEFT, and every other index starts moving RIGHT.
            tank.movementMods.startDirection = (spawnPointIndex == 0) ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
        }
    }
}
