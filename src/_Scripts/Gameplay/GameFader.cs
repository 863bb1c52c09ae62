/*
 * Fades a full-screen tk2d sprite through a small state machine: linear fade in, linear fade out,
 * or an in-and-out driven by a curve. The Start methods set a duration and a state, SetFaderState
 * applies each state's entry effects (timer reset, alpha, sprite shown or hidden), and Update
 * advances the timer and writes alpha until it ends in IN or OUT.
 */
using UnityEngine;

public class GameFader : MonoBehaviour
{
	private enum eState
	{
		FADING_IN,
		IN,
		FADING_OUT,
		OUT,
		AUTO_FADE_IN_OUT
	}

	private GameFader.eState currentState;

	public tk2dSprite faderSpr;

	public AnimationCurve autoFadeInOutCurve;

	private float totalTime;

	private float fadeTimer;

	private float normalizedTime;

	private Color sprColor;

	/// <summary>
	/// AUTO_FADE_IN_OUT does not count as active here.
	/// </summary>
	public bool isFadeActive
	{
		get
		{
			return currentState == GameFader.eState.FADING_IN || currentState == GameFader.eState.FADING_OUT;
		}
	}

	private void Start()
	{
		sprColor = Color.clear;
		currentState = GameFader.eState.OUT;
		this.SetFaderState(GameFader.eState.OUT);
	}

	private void Update()
	{
		switch (currentState)
		{
		case GameFader.eState.FADING_IN:
			fadeTimer += Time.deltaTime;
			// A zero duration ends the fade on the first Update, because the timer is already at
			// or past it, so the division below never runs with it.
			if (fadeTimer >= totalTime)
			{
				this.SetFaderState(GameFader.eState.IN);
			}
			else
			{
				normalizedTime = fadeTimer / totalTime;
				// Alpha rises linearly: 0.1 s into a 0.25 s fade gives 0.4.
				sprColor.a = normalizedTime;
				faderSpr.color = sprColor;
			}
			break;
		case GameFader.eState.IN:
			break;
		case GameFader.eState.FADING_OUT:
			fadeTimer += Time.deltaTime;
			if (fadeTimer >= totalTime)
			{
				this.SetFaderState(GameFader.eState.OUT);
			}
			else
			{
				normalizedTime = fadeTimer / totalTime;
				sprColor.a = 1f - normalizedTime;
				faderSpr.color = sprColor;
			}
			break;
		case GameFader.eState.OUT:
			break;
		case GameFader.eState.AUTO_FADE_IN_OUT:
			fadeTimer += Time.deltaTime;
			if (fadeTimer >= totalTime)
			{
				this.SetFaderState(GameFader.eState.OUT);
			}
			else
			{
				normalizedTime = fadeTimer / totalTime;
				// The curve sets alpha directly; at the end the state jumps to OUT, which hides
				// the sprite whatever the curve's last value was.
				sprColor.a = autoFadeInOutCurve.Evaluate(normalizedTime);
				faderSpr.color = sprColor;
			}
			break;
		}
	}

	public void StartFadeIn(float time = 0.25f)
	{
		totalTime = time;
		this.SetFaderState(GameFader.eState.FADING_IN);
	}

	public void StartFadeOut(float time = 0.25f)
	{
		// Entering IN first shows the sprite at full alpha, since the FADING_OUT entry only resets
		// the timer.
		this.SetFaderState(GameFader.eState.IN);
		totalTime = time;
		this.SetFaderState(GameFader.eState.FADING_OUT);
	}

	public void StartAutoFadeInOut(float time = 1f)
	{
		// Ignored unless fully out, so it cannot interrupt another fade.
		if (this.currentState != GameFader.eState.OUT)
		{
			return;
		}
		this.SetFaderState(GameFader.eState.AUTO_FADE_IN_OUT);
		totalTime = time;
	}

	public void SetFadeColor(Color color)
	{
		// Alpha is replaced too, but the next state change or Update overwrites it; the sprite
		// only shows the new color on its next write.
		sprColor = color;
	}

	private void SetFaderState(GameFader.eState state)
	{
		currentState = state;
		switch (state)
		{
		case GameFader.eState.FADING_IN:
			fadeTimer = 0f;
			normalizedTime = 0f;
			sprColor.a = 0f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(true);
			break;
		case GameFader.eState.IN:
			sprColor.a = 1f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(true);
			break;
		case GameFader.eState.FADING_OUT:
			fadeTimer = 0f;
			normalizedTime = 0f;
			break;
		case GameFader.eState.OUT:
			sprColor.a = 0f;
			faderSpr.color = sprColor;
			faderSpr.gameObject.SetActive(false);
			break;
		case GameFader.eState.AUTO_FADE_IN_OUT:
			fadeTimer = 0f;
			normalizedTime = 0f;
			faderSpr.gameObject.SetActive(true);
			break;
		}
	}
}
