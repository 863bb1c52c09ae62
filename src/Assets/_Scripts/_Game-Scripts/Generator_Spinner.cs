using UnityEngine;

/// <summary>
/// Spawns Spinners and hands each this generator's object, wave flag, map zone and movement
/// settings.
/// </summary>
public class Generator_Spinner : Generator
{
	public EnemySpinner.SpinnerMovementModifiers movementModifiers;
	
    protected override void InstantiateObject()
    {
        GameObject enemyObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);

        //	It's possible that the object will not have a Enemy component, so don't do stuff that is not needed.
        EnemySpinner spinner = enemyObj.GetComponent<EnemySpinner>(); 
        if (spinner != null) {
            spinner.generator = gameObject;
            spinner.isWave = isWave;
            spinner.mapZoneID = mapZoneID;
			
			// Copied field by field into the spinner's own movementMods.
			spinner.movementMods.speed = movementModifiers.speed;
			spinner.movementMods.HInvert = movementModifiers.HInvert;
			
        }
    }
}
