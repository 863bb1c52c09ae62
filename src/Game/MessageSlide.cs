/*
 * Fades a text message in, holds it, then fades it out and hides its renderer. ShowMessage starts
 * the cycle, and Update advances it each frame. SetMessageState applies the colour, renderer and
 * isShowing flag for each state entered. Alpha moves at FADE_SPEED per second: with 2.0, each fade
 * takes about half a second, so a one-second message is on screen for about two seconds.
 */
using UnityEngine;

public class MessageSlide : MonoBehaviour
{
	private enum eMessageState
	{
		NONE=0,
		FADE_IN,
		SHOWING,
		FADE_OUT,
		OUT,
	}
	
	const float FADE_SPEED = 2.0f; 

	public tk2dTextMesh textMesh;
	public Renderer myRenderer;

	eMessageState currentState;
	
	Color currColor;

	float currentStepTimer;
	float showingTime=1.0f;

	/// <summary>
	/// Gates Update. It is cleared only on reaching OUT, so the component idles until the next
	/// ShowMessage.
	/// </summary>
	bool isShowing;

	// Use this for initialization
	void Awake () 
	{
		currColor = new Color(1.0f,1.0f,1.0f,0.0f);

		isShowing = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!isShowing)
			return;

		switch(currentState)
		{
			case eMessageState.FADE_IN:
			{
				currColor.a += FADE_SPEED*Time.deltaTime;

				// Alpha can pass 1 for one frame. Entering SHOWING resets it to exactly 1 before
				// the colour below is applied.
				if(currColor.a >= 1.0f)
				{
					SetMessageState(eMessageState.SHOWING);
				}

				textMesh.color = currColor;

			}break;
			
			case eMessageState.SHOWING:
			{
				currentStepTimer+= Time.deltaTime;

				if(currentStepTimer >= showingTime)
				{
					SetMessageState(eMessageState.FADE_OUT);
				}

			}break;

			case eMessageState.FADE_OUT:
			{
				currColor.a -= FADE_SPEED*Time.deltaTime;

				if(currColor.a <= 0.0f )
				{
					SetMessageState(eMessageState.OUT);
				}

				textMesh.color = currColor;

			}break;
		}
	}

	public void ShowMessage(string text, float time = 1.0f)
	{
		textMesh.text = text;
		showingTime = time;
		// Calling this mid-cycle restarts from a fully transparent fade-in, because entering
		// FADE_IN resets alpha to 0.
		SetMessageState(eMessageState.FADE_IN);
	}

	void SetMessageState(eMessageState state)
	{
		currentState = state;

		switch(currentState)
		{
			case eMessageState.FADE_IN:
			{
				currColor.a = 0.0f;
				textMesh.color = currColor;

				myRenderer.enabled = true;

				isShowing = true;

			}break;
			
			case eMessageState.SHOWING:
			{
				currColor.a = 1.0f;
				textMesh.color = currColor;
				// The hold timer restarts here, so each message is held for its full showingTime.
				currentStepTimer = 0.0f;

				myRenderer.enabled = true;

				isShowing = true;

			}break;
			
			case eMessageState.FADE_OUT:
			{
				currColor.a = 1.0f;
				textMesh.color = currColor;

				myRenderer.enabled = true;

				isShowing = true;

			}break;

			case eMessageState.OUT:
			{
				myRenderer.enabled = false;

				isShowing = false;

			}break;
		}
	}

}
