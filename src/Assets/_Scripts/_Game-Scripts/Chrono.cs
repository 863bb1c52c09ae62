/*
 * Runs a countdown timer shown as minutes and seconds, frozen while the level is paused. When it
 * reaches zero, it stops and sends CHRONO_ENDED to the scene control. After any stop, it asks the
 * HUD to hide it once 3 seconds have passed.
 */
using UnityEngine;

public class Chrono : MonoBehaviour
{
	#region ATTRIBUTES

	public Global.eItemState currentState;
	public tk2dTextMesh txtTime;

	private float currTime;
	private float currStepTimer;

	#endregion

	#region METHODS

	private void Update()
	{
		if (GameState.instance.levelManager.isPaused)
		{
			return;
		}

		switch(currentState)
		{
			case Global.eItemState.ON:
				currTime -= Time.deltaTime;

				if (currTime <= 0)
				{
					currTime = 0;
					StopChrono();
					GameState.instance.levelManager.sceneControl.OnSceneEvent("CHRONO_ENDED", "");
				}

				UpdateTimeDisplay();
				break;

			case Global.eItemState.OFF:
				currStepTimer -= Time.deltaTime;

				if (currStepTimer < 0)
				{
					// This keeps calling HideChrono on every frame after the 3-second grace, as
					// long as the state stays OFF.
					HUDManager.instance.HideChrono();
				}
				break;
		}
	}

	private void UpdateTimeDisplay()
	{
		// The value is truncated, not rounded; for example, 75.3 seconds gives 1 and 15, shown as
		// "1:15".
		int minutes = (int)(currTime / 60);
		int seconds = (int)(currTime % 60);

		txtTime.text = minutes.ToString() + ":" + seconds.ToString("00");
	}

	public void StartChrono(float seconds)
	{
		// The extra half second makes the starting value show for half a second before the display
		// drops, so StartChrono(10) shows "0:10" first.
		currTime = seconds + 0.5f;
		currentState = Global.eItemState.ON;
	}

	public void StopChrono()
	{
		currStepTimer = 3;
		currentState = Global.eItemState.OFF;
	}

	#endregion
}
