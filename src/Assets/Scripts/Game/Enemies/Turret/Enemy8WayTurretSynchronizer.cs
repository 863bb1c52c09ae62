/*
 * After startDelay seconds of unpaused time, it restarts the start delay of every listed turret at
 * the same moment so their sequences line up. It then deactivates its own object so that this
 * happens once.
 */
using UnityEngine;

public class Enemy8WayTurretSynchronizer : MonoBehaviour
{
	public float startDelay;
	public Enemy8WayTurret[] turrets;

	private float startTimer;
	private bool isPaused;

	private void Start()
	{
		startTimer = startDelay;
	}

	private void Update()
	{
		if (isPaused) return;
		startTimer -= Time.deltaTime;
		if (startTimer <= 0f)
		{
			ResetAllTurrets();
			gameObject.SetActive(false);
		}
	}

	private void ResetAllTurrets()
	{
		foreach (Enemy8WayTurret turret in turrets)
		{
			turret.StartSynchronized();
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
