/*
 * Registers itself with GameState, then every 0.1 seconds starts the wave of each listed generator
 * that is in the player's current map zone and near the camera.
 */
using UnityEngine;

public class GeneratorsManager : MonoBehaviour 
{
	public Generator[] generators;

	private Transform mainCameraTrf;
	private Character character;
	
	/// <summary>
	/// The horizontal reach is 16 × 1.2 = 19.2 units; the vertical reach is just under 10.8 units.
	/// Both are measured from the camera position.
	/// </summary>
	private const float hMaxThreshold = 16*1.2f;
	private const float vMaxThreshold = 10.799999f;
	
	private Vector2 genDistance;
	
	void Awake()
	{
		GameState.instance.generatorsManager = this;
	}
	
	void Start()
	{
		mainCameraTrf = GameCameraControl.instance.transform;
		character = PlayersManager.instance.character1;
		InvokeRepeating("ManageGenerators", 0.1f, 0.1f);
	}
	
	void ManageGenerators()
	{
		// If the camera was not ready, the transform is fetched again and this tick is skipped.
		if(mainCameraTrf == null)
		{
			mainCameraTrf = GameCameraControl.instance.transform;
			return;
		}
		
		foreach(Generator gen in generators)
		{
			if(gen == null){ Debug.LogError("is need to refresh the generators list!"); continue; }
			
			if(character.currentMapZoneID == gen.mapZoneID)
			{
				genDistance = gen.transform.position - mainCameraTrf.position;
				genDistance.x = Mathf.Abs(genDistance.x);
				genDistance.y = Mathf.Abs(genDistance.y);

				// StartWave is called on every tick while the generator stays in range, not just
				// once on entry.
				if (genDistance.x < hMaxThreshold && genDistance.y < vMaxThreshold)
				{
					gen.StartWave();
				}
			}	
		}
	}
}
