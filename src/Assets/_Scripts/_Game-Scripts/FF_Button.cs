/*
 * Blinks every listed object on and off together, switching state every half second; the first
 * switch, at 0.5 seconds, turns them on.
 */
using UnityEngine;

public class FF_Button : MonoBehaviour
{
	public GameObject[] contentObjects;

	private float timer;
	private bool visible;

	private void Update()
	{
		timer += Time.deltaTime;

		if (timer >= 0.5f)
		{
			timer = 0;
			visible = !visible;
			SetObjectsActive(visible);
		}
	}

	private void SetObjectsActive(bool state)
	{
		foreach (GameObject obj in contentObjects)
		{
			obj.SetActive(state);
		}
	}
}
