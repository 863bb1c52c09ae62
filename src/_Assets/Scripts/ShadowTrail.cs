/*
 * Makes a row of shadow objects follow this object's past positions, counted in frames. A list
 * keeps the last shadows.Length × framesPerStep + 1 positions, newest first. Each frame the oldest
 * entry is dropped, the current position is inserted, and shadow i moves to the entry (i + 1) ×
 * framesPerStep frames old while keeping its own z. Pausing stops the recording, so the trail
 * freezes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowTrail : MonoBehaviour
{
	public GameObject[] shadows;
	public int framesPerStep;

	private List<Vector2> positionsTrail;
	private int maxPosFrames;
	private bool isPaused;
	
	void Start()
	{
		// Example: 3 shadows with framesPerStep 4 give 13 entries, and the shadows read indices 4,
		// 8 and 12, the last one being the final slot.
		maxPosFrames = (shadows.Length * framesPerStep) + 1;
		positionsTrail = new List<Vector2>();
		for (int i = 0; i < maxPosFrames; i++)
		{
			positionsTrail.Add(transform.position);
		}
	} //end Start
	
	// Update is called once per frame
	void Update()
	{
		if (isPaused)
		{
			return;
		}
		
		UpdateShadowsPositions();
	}

	void UpdateShadowsPositions()
	{
		positionsTrail.RemoveAt(maxPosFrames - 1);
		positionsTrail.Insert(0, transform.position);
		Vector3 newPos;
		for (int i = 0; i < shadows.Length; i++)
		{
			newPos = positionsTrail[(i + 1) * framesPerStep];
			newPos.z = shadows[i].transform.position.z;
			shadows[i].transform.position = newPos;
		}
	} //end UpdateShadowsPositions

	public void ResetTrail()
	{
		Vector3 initialPos = transform.position;
		for (int i = 0; i < maxPosFrames; i++)
		{
			positionsTrail[i] = initialPos;
		}

		for (int i = 0; i < shadows.Length; i++)
		{
			initialPos.z = shadows[i].transform.position.z;
			shadows[i].transform.position = initialPos;
		}
	} //end ResetTrail

	public void SetEnabled(bool state)
	{
		foreach (GameObject shadow in shadows)
		{
			shadow.SetActive(state);
		}
	}

	void OnPauseGame()
	{
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}
}
