/*
 * Spawns containers that follow a path, passing each one its generator, wave flag, zone, entering
 * animation, credit value, path start node and speed.
 */
using UnityEngine;

public class Generator_ACContainer : Generator
{
	public PathNode startPathNode;
	public float speed;
	public bool showEnteringAnim;
    public int creditValue;

	protected override void InstantiateObject()
	{
		GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation, SceneContainer.instance.transform);
		EnemyACContainer container = newGameObj.GetComponent<EnemyACContainer>();

		if(container != null)
		{
			container.generator = gameObject;
			container.isWave = isWave;
            container.mapZoneID = mapZoneID;
			container.showEnteringAnim = showEnteringAnim;
            container.currentStatus.creditPoints = creditValue;

			// Expects a PathFollower on every prefab that carries EnemyACContainer.
			PathFollower f = container.GetComponent<PathFollower>();
			f.startNode = startPathNode;
			f.speed = speed;
		}
	}

	/// <summary>
	/// Declared with new, so it hides the base method only for calls typed as
	/// Generator_ACContainer.
	/// </summary>
	protected new void OnChildDead()
	{
		// Do nothing
	}
}
