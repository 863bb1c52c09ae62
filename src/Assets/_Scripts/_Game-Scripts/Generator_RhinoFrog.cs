/*
 * A generator variant for RhinoFrog enemies. Each spawn is placed at the base class's
 * spawnPosition under SceneContainer. When the spawned object has an EnemyRhinoFrog, it receives
 * this generator, the wave flag, the map zone and the movement modifiers set here.
 */
using UnityEngine;

public class Generator_RhinoFrog : Generator 
{
	public EnemyRhinoFrog.RhinoFrogMovementModifiers movementModifiers;
	
    protected override void InstantiateObject() 
    {
        GameObject enemyObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);

        //	It's possible that the object will not have a Enemy component, so don't do stuff that is not needed.
        EnemyRhinoFrog frog = enemyObj.GetComponent<EnemyRhinoFrog>(); 
        if (frog != null) {
            frog.generator = gameObject;
            frog.isWave = isWave;

            frog.mapZoneID = mapZoneID;
			
			// Each field is copied one by one into the frog's own movementMods, so later edits
			// here do not reach frogs already spawned.
			frog.movementMods.speed = movementModifiers.speed;
			frog.movementMods.jumpForce = movementModifiers.jumpForce;
			frog.movementMods.maxDistance = movementModifiers.maxDistance;
        }
    }
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		// In the editor, a horizontal line shows the range maxDistance to either side of the
		// generator.
		if(movementModifiers.maxDistance > 0)
		{
			Vector3 maxLeft = transform.position;
			Vector3 maxRight = transform.position;
			
			maxLeft.x -= movementModifiers.maxDistance;
			maxRight.x += movementModifiers.maxDistance;
			
			Gizmos.DrawLine(maxLeft, maxRight);
		}
	}
}
