/*
 * Fades a credits page's texts through a gradient over fadeTime seconds. Then it calls
 * fadeoutCallback and hides the page. StartFade must be called to show the page.
 */
using UnityEngine;

public class CreditsFadingPage : MonoBehaviour
{	
	public tk2dTextMesh[] texts;
	public Gradient fadeGradient;
	public float fadeTime;
	float fadeTimer;

	//STATES
	Global.eItemState currentState = Global.eItemState.OFF;

	public delegate void CreditsPageFadeoutCallback ();
	public CreditsPageFadeoutCallback fadeoutCallback;

    void Update()
    {
		switch (currentState)
		{
		case Global.eItemState.ON:
			// Dividing by fadeTime makes fadeTimer go from 0 to 1: fadeTime 2 finishes after 2 s.
			fadeTimer += Time.deltaTime / fadeTime;
			if (fadeTimer >= 1)
			{
				fadeTimer = 1;
				// The callback and deactivation happen on the next Update, through the OFF branch.
				currentState = Global.eItemState.OFF;
			}

			foreach (tk2dTextMesh s in texts)
				s.color = fadeGradient.Evaluate (fadeTimer);			
			break;

		case Global.eItemState.OFF:
			if (fadeoutCallback != null)
				fadeoutCallback ();

			gameObject.SetActive (false);
			break;
		}            
    }

	public void StartFade()
	{
		fadeTimer = 0;
		currentState = Global.eItemState.ON;
		foreach (tk2dTextMesh s in texts)
			s.color = fadeGradient.Evaluate (0);

		gameObject.SetActive (true);
	}
}
