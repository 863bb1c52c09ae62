/*
 * Fires enemy shots in a timed pattern built from inspector-defined bursts, cycling through a
 * start delay, the firing sequence and a cooldown. At start the bursts are flattened into a
 * time-sorted array of single shots. FixedUpdate then drives one shared step timer, which counts
 * down during delay and cooldown and counts up during the sequence, where each shot whose time has
 * passed is fired. SetTurretState resets the timer and shot index on every state change, and
 * pausing freezes both the timer and the spinning vortex child.
 */
using UnityEngine;
using System.Collections;

public class Enemy8WayTurret : MonoBehaviour
{
	private enum eTurretState {START_DELAY, IN_SEQUENCE, COOLDOWN};

	[System.Serializable]
	public class TurretSequenceBurst
	{
		public float time;
		public Global.eDirection direction;
		public int shotsCount;
	}

	private struct SequenceShot
	{
		public float time;
		public Global.eDirection direction;
	}
	
	private eTurretState currentState;

	public GameObject shotPrefab;
	public AudioClip shotSound;

	public float shootRate;
	public float shotSpeed;
	public float shotRange;
	public float damage;

	public float firstStartDelay;
	public float sequenceCooldown;
	public TurretSequenceBurst[] sequenceBursts;
	private SequenceShot[] sequenceShots;
	
	private bool isPaused;
	private float currentStepTimer;
	private int currentShotIndex;
	private Transform vortexTrf;

	[HideInInspector]
	public int mapZoneID;
	
	private void Start()
	{
		vortexTrf = transform.Find("Vortex");
		CreateSequenceShotsArray();
		SetTurretState(eTurretState.START_DELAY);
	}

	public void StartSynchronized()
	{
		// Restarting from the first start delay lets turrets that are called together fire in
		// step.
		SetTurretState(eTurretState.START_DELAY);
	}

	private void FixedUpdate()
	{
		if (isPaused) return;
		vortexTrf.Rotate (0f, 0f, -200f * Time.deltaTime);

		switch (currentState)
		{
		case eTurretState.IN_SEQUENCE:
			currentStepTimer += Time.deltaTime;
			ManageSequence();
			break;
		case eTurretState.START_DELAY:
		case eTurretState.COOLDOWN:
			currentStepTimer -= Time.deltaTime;
			// Any overshoot below zero is dropped, because IN_SEQUENCE restarts the timer at 0.
			if (currentStepTimer <= 0f) SetTurretState(eTurretState.IN_SEQUENCE);
			break;
		}
	}

	private void ManageSequence()
	{
		// Fires every shot that is due by the elapsed time, so shots with equal or close times can
		// go out in the same physics step. After the last shot, the state switches to COOLDOWN,
		// which resets the timer, and the break stops the loop before it reads past the array.
		while (sequenceShots[currentShotIndex].time <= currentStepTimer)
		{
			Shoot(sequenceShots[currentShotIndex].direction);

			currentShotIndex++;
			if (currentShotIndex > sequenceShots.Length - 1)
			{
				SetTurretState (eTurretState.COOLDOWN);
				break;
			}
		}
	}

	private void Shoot(Global.eDirection direction)
	{
		Vector3 position = transform.position;
		position.z -= 0.1f;
		Vector2 dir = Global.GetVectorForDirection(direction);
		GameObject shotObj = (GameObject)GameObject.Instantiate(shotPrefab, position, transform.rotation);
		shotObj.transform.parent = SceneContainer.instance.transform;
		BaseShot shot = shotObj.GetComponent<BaseShot>();
		shot.damage = damage;
		shot.range = shotRange;
		shot.velocity = dir * shotSpeed;
		shot.playerId = Global.ePlayerId.ENEMY;

		// Create fire FX
		FXManager.SpawnFX(FXManager.eFXType.FIRE_BURST_SMALL, position);
		SoundManager.instance.PlaySoundAtPosition(shotSound, transform.position, mapZoneID, 0.3f);
	}

	private void SetTurretState(eTurretState state)
	{
		currentState = state;
		
		switch (currentState)
		{
		case eTurretState.START_DELAY:
			currentStepTimer = firstStartDelay;
			break;
		case eTurretState.IN_SEQUENCE:
			currentStepTimer = 0f;
			currentShotIndex = 0;
			break;
		case eTurretState.COOLDOWN:
			currentStepTimer = sequenceCooldown;
			break;
		}
	}

	private void CreateSequenceShotsArray()
	{
		int n;
		int totalShots = 0;
		foreach (TurretSequenceBurst burst in sequenceBursts)
		{
			totalShots += burst.shotsCount;
		}
		sequenceShots = new SequenceShot[totalShots];

		totalShots = 0;
		foreach (TurretSequenceBurst burst in sequenceBursts)
		{
			for (n = 0; n < burst.shotsCount; n++)
			{
				// Shots in a burst are spaced 1/shootRate seconds apart from the burst time. For
				// example, time 1, shootRate 4 and three shots give 1.0, 1.25 and 1.5.
				sequenceShots[totalShots].time = burst.time + (n * (1f / shootRate));
				sequenceShots[totalShots].direction = burst.direction;
				totalShots++;
			}
		}
		
		// Sorting by time interleaves shots from overlapping bursts, so ManageSequence can walk
		// them with one index.
		System.Array.Sort(sequenceShots, new ArraySorter());
	}
	
	
	private class ArraySorter : System.Collections.IComparer
	{
		public int Compare(object a, object b)
		{
			float aValue = ((SequenceShot)a).time;
			float bValue = ((SequenceShot)b).time;
			
			if (aValue > bValue) return 1;
			if (aValue < bValue) return -1;
			return 0;
		}
	}
	
	
	private void OnPauseGame()
	{
		isPaused = true;
	}
	
	private void OnResumeGame()
	{
		isPaused = false;
	}
}
