/*
 * Fades a full-screen tk2d sprite in or out through a state machine, as one instance created on
 * first access from a Resources prefab and kept across scene loads. Initialize puts it in the
 * hidden OUT state and does nothing on later calls. Each finished fade is reported to the current
 * level's scene control as FADE_IN_COMPLETED or FADE_OUT_COMPLETED, skipped when no level manager
 * is set. CancelFadeIn turns a partial fade-in into a fade-out that starts from the current alpha.
 */
using System;
using UnityEngine;

public class GlobalFader : MonoBehaviour
{
	private enum eState
	{
		FADING_IN,
		IN,
		FADING_OUT,
		OUT,
		CANCEL_FADE_IN
	}

	private GlobalFader.eState currentState;

	public tk2dSprite faderSpr;

	public AnimationCurve autoFadeInOutCurve;

	private float totalTime;

	private float fadeTimer;

	private float normalizedTime;

	private Color sprColor;

	private bool initialized;

	private static GlobalFader _instance;

	public bool isFadeActive
	{
		get
		{
			return currentState == GlobalFader.eState.FADING_IN || currentState == GlobalFader.eState.FADING_OUT;
		}
	}

	public static GlobalFader instance
	{
		get
		{
			if (GlobalFader._instance == null)
			{
				// Instantiates the prefab and takes its GlobalFader component; DontDestroyOnLoad
				// keeps this same object for later scenes.
				GlobalFader._instance = (UnityEngine.Object.Instantiate(Resources.Load("tk2dGlobalFaderCamera")) as GameObject).GetComponent<GlobalFader>();
				UnityEngine.Object.DontDestroyOnLoad(GlobalFader._instance.gameObject);
			}
			return GlobalFader._instance;
		}
	}

	public void Initialize()
	{
		if (this.initialized)
		{
			return;
		}
		this.initialized = true;
		sprColor = Color.clear;
		currentState = GlobalFader.eState.OUT;
		this.SetFaderState(GlobalFader.eState.OUT);
	}

	private void Update()
	{
		switch (currentState)
		{
		case GlobalFader.eState.FADING_IN:
			fadeTimer += Time.deltaTime;
			if (fadeTimer >= totalTime)
			{
				this.SetFaderState(GlobalFader.eState.IN);
				if (GameState.instance.levelManager != null)
				{
					GameState.instance.levelManager.sceneControl.OnSceneEvent("FADE_IN_COMPLETED", string.Empty);
				}
			}
			else
			{
				normalizedTime = fadeTimer / totalTime;
				sprColor.a = normalizedTime;
				faderSpr.color = sprColor;
			}
			break;
		case GlobalFader.eState.FADING_OUT:
		// A cancelled fade-in shares the fade-out path, so it also ends hidden and reports
		// FADE_OUT_COMPLETED.
		case GlobalFader.eState.CANCEL_FADE_IN:
			fadeTimer += Time.deltaTime;
			if (fadeTimer >= totalTime)
			{
				this.SetFaderState(GlobalFader.eState.OUT);
				if (GameState.instance.levelManager != null)
				{
					GameState.instance.levelManager.sceneControl.OnSceneEvent("FADE_OUT_COMPLETED", string.Empty);
				}
			}
			else
			{
				normalizedTime = fadeTimer / totalTime;
				sprColor.a = 1f - normalizedTime;
				faderSpr.color = sprColor;
			}
			break;
		}
	}

	public void StartFadeIn(float time = 0.25f)
	{
		totalTime = time;
		this.SetFaderState(GlobalFader.eState.FADING_IN);
	}

	public void StartFadeOut(float time = 0.25f)
	{
		// Forces full alpha and a visible sprite, since the FADING_OUT entry only resets the
		// timer.
		this.SetFaderState(GlobalFader.eState.IN);
		totalTime = time;
		this.SetFaderState(GlobalFader.eState.FADING_OUT);
	}

	public void CancelFadeIn(float time = 0.15f)
	{
		totalTime = time;
		this.SetFaderState(GlobalFader.eState.CANCEL_FADE_IN);
	}

	public void SetFadeColor(Color color)
	{
		sprColor = color;
	}

	private void SetFaderState(GlobalFader.eState state)
	{
		currentState = state;
		switch (state)
		{
		case GlobalFader.eState.FADING_IN:
			fadeTimer = 0f;
			normalizedTime = 0f;
			sprColor.a = 0f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(true);
			break;
		case GlobalFader.eState.IN:
			sprColor.a = 1f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(true);
			break;
		case GlobalFader.eState.FADING_OUT:
			fadeTimer = 0f;
			normalizedTime = 0f;
			break;
		case GlobalFader.eState.OUT:
			sprColor.a = 0f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(false);
			break;
		case GlobalFader.eState.CANCEL_FADE_IN:
			// Mirrors the progress so the fade-out resumes at the current alpha, with the sprite
			// left visible: cancelling at normalized 0.6 with 0.15 s gives normalizedTime 0.4 and
			// fadeTimer 0.06. The next alpha is then 1 - 0.06 / 0.15 = 0.6, falling to zero over
			// the remaining 0.09 s.
			normalizedTime = 1f - normalizedTime;
			fadeTimer = totalTime * normalizedTime;
			break;
		}
	}
}
