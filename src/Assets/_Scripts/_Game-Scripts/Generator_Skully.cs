using UnityEngine;

/// <summary>
/// Spawns Skullies and hands each this generator's object, wave flag and map zone.
/// </summary>
public class Generator_Skully : Generator 
{
    protected override void InstantiateObject() 
    {
        GameObject skullyObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);

        //	It's possible that the object will not have a Enemy component, so don't do stuff that is not needed.
	    EnemySkully skelly = skullyObj.GetComponent<EnemySkully>(); 
	    if (skelly != null) {
	        skelly.generator = gameObject;
	        skelly.isWave = isWave;
	        skelly.mapZoneID = mapZoneID;
	    }
    }
}
