/*
 * Spawns copies of objPrefab under SceneContainer over a timed cycle of length duration. Spawning
 * comes from two sources: a steady rate (constantRate per second) and a list of bursts, each
 * starting at a cycle time. Update advances cycleTime, feeds both sources, and at the end of the
 * cycle either restarts it (looping) or stops. Pause and resume messages freeze everything, and
 * mapZoneID is a public, inspector-hidden value. Subclasses can override InstantiateObject to
 * change how each object is created.
 */
using UnityEngine;


public class Generator_Objects : MonoBehaviour
{
	#region ATTRIBUTES

	public GameObject objPrefab;

	
	//-------------------------
	// CYCLE TIMING
	
	public float duration;
	public bool looping = true;         //restart when duration is exceded
	public bool autoPlay = true;
	//-------------------------


	//-------------------------
	// CONSTANT INSTANTIATION
	public float width = 0;
	public float constantRate;        //objects per second
	//-------------------------

	//-------------------------
	// BURST INSTANTIATION
	public GeneratorBurst[] bursts;

	private GeneratorBurst currentBurst;      //current active burst
	private GeneratorBurst nextBurst;
	//-------------------------

	private float cycleTime;                  //time elapsed since the start of the cycle

	private float nextConstantTimer;          
	private float constantLapse;

	private bool isBurstActive;

	private int burstIndex;                   //Index of the next burst in the array
	private int burstObjCount;

	private float nextBurstObjTimer;
	private float burstObjLapse;

	[HideInInspector]
	public int mapZoneID;
	private bool isPaused;
	public bool isPlaying	{	get; private set;					}


	[System.Serializable]
	public class GeneratorBurst
	{
		public float time;				//Time since the cycle start
		public float objects;			//Number of objects of this burst
		public float rate;				//Objects per second
	}

	#endregion

	#region METHODS

	private void Start()
	{
		// Seconds between constant spawns; for example, a rate of 4 gives 0.25.
		constantLapse = 1 / constantRate;

		isBurstActive = false;

		if (autoPlay)
		{
			Play();
		}
	}

	private void Update()
	{
		// Nothing happens while paused, stopped, or with no prefab assigned.
		if (isPaused || !isPlaying || objPrefab == false)
		{
			return;
		}

		cycleTime += Time.deltaTime;

		//Constant instantiation
		if (constantRate > 0)
		{
			ManageConstantEmission();
		}

		//Bursts instantiation
		if (nextBurst != null && cycleTime >= nextBurst.time)
		{
			StartNextBurst();
		}
    
		// A started burst keeps spawning on its own clock, even if the cycle restarts meanwhile.
		if (isBurstActive)
		{
			ManageCurrentBurst();
		}

		//Cycle restart
		if (cycleTime > duration)
		{
			// Restarting resets only the cycle clock and the burst pointer; the constant-emission
			// timer carries on.
			if (looping)
			{
				RestartCycle();
			}
			else
			{
				Stop();
			}
		}
	}

	public void Play()
	{
		cycleTime = 0;

		if (constantRate > 0)
		{
			// The timer is primed to a full lapse so that Play spawns one object at once.
			nextConstantTimer = constantLapse;
			ManageConstantEmission();
		}

		//Bursts
		burstIndex = 0;
		if (bursts.Length > 0)
		{
			nextBurst = bursts[0];	
		}

    
		isPlaying = true;
	}

	public void Stop()
	{
		isBurstActive = false;
		isPlaying = false;
	}

	private void RestartCycle()
	{
		cycleTime = 0;
		burstIndex = 0;
		if (bursts.Length > 0)
		{
			nextBurst = bursts[0];	
		}
    
	}

	private void ManageConstantEmission()
	{
		nextConstantTimer += Time.deltaTime;

		if (nextConstantTimer >= constantLapse)
		{
			// The timer resets to zero rather than subtracting the lapse, so any overshoot is
			// dropped and the real rate can run slightly below constantRate.
			nextConstantTimer = 0;
			InstantiateObject();
		}
	}

	private void StartNextBurst()
	{
		currentBurst = nextBurst;
		burstObjCount = 0;

		burstObjLapse = 1 / currentBurst.rate;
		// Burst timing uses absolute Time.time, unlike the cycle, which uses the accumulated
		// cycleTime.
		nextBurstObjTimer = Time.time + burstObjLapse;

		isBurstActive = true;

		//Get next burst
		burstIndex++;
		if (burstIndex >= bursts.Length)
		{
			nextBurst = null;
		}
		else
		{
			nextBurst = bursts[burstIndex];
		}
	}

	private void ManageCurrentBurst()
	{
		if (Time.time >= nextBurstObjTimer)
		{
			// The count is raised before the check. With objects = 3, spawns happen at counts 1, 2
			// and 3, and the burst ends on the next tick, at count 4, with no spawn.
			burstObjCount++;

			if (burstObjCount > currentBurst.objects)
			{
				isBurstActive = false;
			}
			else
			{

				InstantiateObject();
				nextBurstObjTimer = Time.time + burstObjLapse;
			}
		}
	}

	protected virtual void InstantiateObject()
	{
		Vector3 pos = transform.position;

		if (width > 0)
		{
			// This gives a uniform random x offset in [-width/2, width/2) around the generator.
			pos.x += Random.value * width - width / 2;
		}
		GameObject newObj = (GameObject) Instantiate(objPrefab, pos, 
			objPrefab.transform.rotation, SceneContainer.instance.transform);
		
		// After parenting, the local z is forced to the prefab's own local z, so the draw depth
		// does not depend on the generator's z.
		pos = newObj.transform.localPosition;
		pos.z = objPrefab.transform.localPosition.z;
		newObj.transform.localPosition = pos;
	}
	

	 void OnPauseGame ()
	{
		isPaused = true;
	}
	
	void OnResumeGame()
	{
		isPaused = false;
	}
	
	void OnDrawGizmos()
	{
		string name = objPrefab.ToString();

		if (width > 0)
		{
			Gizmos.DrawWireCube(transform.position, new Vector3(width, 0.01f, 0));
		}
		
		// The editor icon is chosen by the prefab name's prefix.
		if (name.StartsWith("RockBall"))
		{
			Gizmos.DrawIcon(transform.position, "Rockball.png");
		}
		else if (name.StartsWith("LavaBomb"))
		{
			Gizmos.DrawIcon(transform.position, "LavaBomb.png");
		}
		else
		{
			Gizmos.DrawIcon(transform.position, "BaseGizmo.png");
		}
    
	}

	#endregion
}
