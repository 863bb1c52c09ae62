/*
 * Spawns objPrefab in turn at spawnPoints after startDelay, one every spawnRate seconds. The mode
 * decides when spawning pauses and how child deaths restart it. Activator events switch it on or
 * off, and pause messages freeze Update. Counts are reset by StartGenerator and at the end of each
 * wave cooldown.
 */
using UnityEngine;

public class MultiGenerator : MonoBehaviour
{
	#region ATTRIBUTES
	
	/// <summary>
	/// Update acts only on STARTING, ACTIVE and WAVE_COOLDOWN. NONE, STOPPED and SWITCHED_OFF are
	/// idle until StartGenerator or a child death moves the generator on.
	/// </summary>
	private enum eMultiGeneratorState
	{
		NONE,
		STARTING,
		ACTIVE,
		WAVE_COOLDOWN,
		STOPPED,
		SWITCHED_OFF
	}
	
	/// <summary>
	/// CONSTANT_RATE never stops by itself. The other modes stop once numberOfObjects are alive and
	/// differ only in how OnChildDead resumes.
	/// </summary>
	public enum eGeneratorMode
	{
		FIXED_NUMBER,
		CONSTANT_RATE,
		KEEP_MAX_OBJECTS,
		WAVES
	}
	
	private eMultiGeneratorState currentState;
	
	//-------------------------
	//	CONFIGURATION
	
	public GameObject objPrefab;
	public float startDelay;
	public float spawnRate;
	public float waveCooldown;
	public int numberOfObjects;
	public bool activateOnStart;
	
	public eGeneratorMode generatorMode;
	
	[HideInInspector]
	public int mapZoneID;
	//-------------------------
	
	
	//-------------------------
	//	VARIABLES
	
	private int objectsCount;
	private int deadChildrenCount;
	
	private int currentObjNumber;
	
	//-------------------------
	
	public Transform[] spawnPoints;
	protected int spawnPointIndex;
	
	private bool isPaused;
	
	//-------------------------
	
	#endregion
	
	#region METHODS
	
	private float currentStepTimer;
	
	private void Awake ()
	{
		currentState = eMultiGeneratorState.NONE;
	}
	
	private void Start ()
	{
		if (activateOnStart)
		{
			StartGenerator();
		}
	}

	private void Update ()
	{
		if (isPaused)
		{
			return;
		}
		
		switch(currentState)
		{
			case eMultiGeneratorState.STARTING:

				currentStepTimer -= Time.deltaTime;

				// The timer is left at or below zero here, so ACTIVE spawns its first object on
				// the very next frame.
				if (currentStepTimer <= 0)
				{
					currentState = eMultiGeneratorState.ACTIVE;
				}
				break;
			
			
			case eMultiGeneratorState.ACTIVE:
				
				currentStepTimer -= Time.deltaTime;

				// The timer is reset to a full spawnRate, so any overshoot is dropped.
				if (currentStepTimer <= 0)
				{
					ManageSpawning();
					currentStepTimer = spawnRate;
				}
				break;			
			
			
			case eMultiGeneratorState.WAVE_COOLDOWN:
				
				currentStepTimer -= Time.deltaTime;

				// After the cooldown, all counters are reset and spawning resumes at the first
				// spawn point. As in STARTING, the first spawn comes on the next frame.
				if (currentStepTimer <= 0)
				{
					spawnPointIndex = 0;
					objectsCount = 0;
					deadChildrenCount = 0;
					currentObjNumber = 0;
					
					currentState = eMultiGeneratorState.ACTIVE;
				}
				break;
		}
	}
	
	public void StartGenerator()
	{
		// A second start while active is ignored. From any other state, including STARTING or
		// STOPPED, counts are reset and startDelay is waited again.
		if(currentState == eMultiGeneratorState.ACTIVE)
		{
			return;
		}
	
		
		spawnPointIndex = 0;
		objectsCount = 0;
		deadChildrenCount = 0;
		currentObjNumber = 0;
		
		currentStepTimer = startDelay;

		currentState = eMultiGeneratorState.STARTING;
	}
	
	public void StopGenerator()
	{
		currentState = eMultiGeneratorState.SWITCHED_OFF;
	}

	private void ManageSpawning ()
	{
		if (objPrefab)
		{
			InstantiateObject();

			objectsCount++;
			currentObjNumber++;
			// Spawn points are used round-robin; with three points, the order is 0, 1, 2, 0, and
			// so on.
			spawnPointIndex++;
			if(spawnPointIndex >= spawnPoints.Length)
			{
				spawnPointIndex = 0;
			}
		}

		// GENERATOR FUNCTION DEPENDING ON MODE FUNCTION
		switch(generatorMode)
		{
			// currentObjNumber goes down on deaths, so this counts live objects; deaths after
			// stopping do not restart this mode.
			case eGeneratorMode.FIXED_NUMBER:
				if (currentObjNumber >= numberOfObjects)
				{
					currentState = eMultiGeneratorState.STOPPED;
				}
				break;

			
			// No limit applies, so the generator spawns every spawnRate until it is switched off.
			case eGeneratorMode.CONSTANT_RATE:

				break;
			
			
			case eGeneratorMode.KEEP_MAX_OBJECTS:
				if (currentObjNumber >= numberOfObjects)
				{
					currentState = eMultiGeneratorState.STOPPED;
				}
				break;
			
			
			case eGeneratorMode.WAVES:
				if (currentObjNumber >= numberOfObjects)
				{
					currentState = eMultiGeneratorState.STOPPED;
				}
				break;
			default:
				break;
		}
				
	}

	protected virtual void InstantiateObject()
	{
		// The prefab is placed at the current round-robin spawn point and then re-parented under
		// SceneContainer.
		GameObject newObj = (GameObject) Instantiate(objPrefab, spawnPoints[spawnPointIndex].position, objPrefab.transform.rotation);
		newObj.transform.parent = SceneContainer.instance.transform;
	}
	
	private void OnActivatorEvent(Global.eItemState action)
	{
		switch(action)
		{
			case Global.eItemState.ON:
				StartGenerator();
				break;
			
			case Global.eItemState.OFF:
				StopGenerator();
				break;
		}
	}

	private void OnChildDead()
	{
		deadChildrenCount++;
		currentObjNumber--;
		
		// Deaths while spawning only lower the live count; a mode reacts only once the generator
		// has stopped.
		if (currentState == eMultiGeneratorState.STOPPED)
		{
			switch(generatorMode)
			{
				case eGeneratorMode.FIXED_NUMBER:

					break;
			
			
				case eGeneratorMode.CONSTANT_RATE:

					break;
			
			
				// With numberOfObjects 3, one death drops the count to 2 and resumes spawning
				// after spawnRate. The next spawn brings it back to 3 and stops again.
				case eGeneratorMode.KEEP_MAX_OBJECTS:
					currentStepTimer = spawnRate;
					currentState = eMultiGeneratorState.ACTIVE;
					break;
			
			
				case eGeneratorMode.WAVES:
				
					// A new wave waits until every object of the current wave has died, then
					// starts after waveCooldown.
					if (currentObjNumber <= 0)
					{
						currentStepTimer = waveCooldown;
						currentState = eMultiGeneratorState.WAVE_COOLDOWN;
					}
				
					break;
			}
		}
	}

	
	void OnPauseGame ()
	{
		isPaused = true;
	}
	
	void OnResumeGame()
	{
		isPaused = false;
	}
	
	protected virtual void OnDrawGizmos()
	{
		// With no prefab, a warning is logged and the empty name falls through to the base icon.
		string name = "";

		if(objPrefab != null)
		{
			name = objPrefab.name;

		}else{
			Debug.LogWarning("** MULTIGENERADOR SIN PREFAB ASIGNADO! **");
		}

		

		if (name.StartsWith("Floater"))
		{
			Gizmos.DrawIcon(transform.position, name + ".png");
		}
		else if (name.StartsWith("Dragon"))
		{
			Gizmos.DrawIcon(transform.position, name + ".png");
		}
		else if (name.StartsWith("Skully"))
		{
			Gizmos.DrawIcon(transform.position, "SkullyGizmo.png");
		}
		else if (name.StartsWith("Spinner"))
		{
			Gizmos.DrawIcon(transform.position, "Spinner.png");
		}
		else if (name.StartsWith("RhinoFrog"))
		{
			Gizmos.DrawIcon(transform.position, "RhinoFrog.png");
		}
		else if (name.StartsWith("JellySquid"))
		{
			Gizmos.DrawIcon(transform.position, "JellySquid.png");
		}
		else if(name.StartsWith("AC_Container"))
		{
			Gizmos.DrawIcon(transform.position,"ACContainer.png");
		}
		else if (name.StartsWith("AC_Drone"))
		{
			Gizmos.DrawIcon(transform.position,"ACDrone.png");
		}
		else if (name.StartsWith("AC_Supply_Drone"))
		{
			Gizmos.DrawIcon(transform.position,"ACSupplyDrone.png");
		}
		else if (name.StartsWith("AC_Tank"))
		{
			Gizmos.DrawIcon(transform.position,"ACTank.png");
		}
		else
		{
			Gizmos.DrawIcon(transform.position, "BaseGizmo.png");
		}
    
	}
	#endregion
}
