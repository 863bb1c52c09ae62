/*
 * Controls one radar arrow's visibility and its entry animation. Show either starts a one-second
 * animation or jumps straight to the end state. During the animation, Update samples a gradient
 * for colour, one curve for y scale, and another curve that scales the offset given to
 * SetAnimOffset. ScreenRadar reads currentAnimOffset each frame to place the arrow. Pausing
 * freezes only the animation timer.
 */
using UnityEngine;

public class RadarArrow : MonoBehaviour 
{
	public tk2dSprite mySprite;
	public Renderer myRenderer;
	public Gradient fadeGradient;
	public AnimationCurve scaleCurve;
	public AnimationCurve positionCurve;

	[HideInInspector]
	public Vector2 currentAnimOffset;
	Vector2 originalAnimOffset;

	[HideInInspector]
	public bool isVisible;

	float enterAnimTimer;
	bool enterAnimActive;

	bool isPaused;

	Vector3 currLocalScale = Vector3.one;

	// Update is called once per frame
	void Update () 
	{
		if(isPaused)
			return;
		
		if(enterAnimActive)
		{
			ManageEnterAnim();
		}
	}

	void ManageEnterAnim()
	{
		enterAnimTimer += Time.deltaTime;

		// Clamped to 1, so the final frame samples the gradient and curves exactly at their end.
		if(enterAnimTimer >= 1.0f)
		{
			enterAnimTimer = 1.0f;
			enterAnimActive = false;
		}

		mySprite.color = fadeGradient.Evaluate(enterAnimTimer);

		currLocalScale.y = scaleCurve.Evaluate(enterAnimTimer);
		transform.localScale = currLocalScale;

		// The stored offset is multiplied by the curve value; for example, a value of 0.5 halves
		// it.
		currentAnimOffset = originalAnimOffset * positionCurve.Evaluate(enterAnimTimer);
	}

	public void Show(bool playEnterAnim)
	{	
		// Arrows that are already visible ignore Show, so the entry animation is not restarted
		// each frame.
		if(isVisible)
			return;
		
		isVisible = true;

		if(playEnterAnim)
		{
			mySprite.color = Color.clear;
			enterAnimTimer = 0.0f;
			enterAnimActive = true;
		}
		else
		{
			mySprite.color = fadeGradient.Evaluate(1.0f);
			enterAnimActive = false;
			// Only y is animated, so x and z keep their value of 1.
			currLocalScale.y = 1.0f;
			transform.localScale = currLocalScale;
		}

		myRenderer.enabled = true;
	}

	public void Hide()
	{
		isVisible = false;
		myRenderer.enabled = false;
		enterAnimActive = false;
	}

	public void SetAnimOffset(Vector2 offset)
	{
		originalAnimOffset = offset;
		currentAnimOffset = offset;
	}

	void OnPauseGame()
	{
		// Pausing leaves visibility and renderer state unchanged and only stops the animation from
		// advancing.
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}
}
