/*
 * Animates a target marker that shrinks and fades in, then blinks until maxLifeTime runs out and
 * it destroys itself. Awake enters ENTERING, and Update advances ManageScaling or ManageBlinking.
 * The pause messages freeze both the animation and the life countdown.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour {

	enum eMarkerState {
		NONE = 0,
		ENTERING,
		BLINKING
	}

	//--------------------------------------------------------------------------
	private eMarkerState currentState;
	public AudioClip enterSound;
	public float maxLifeTime;

	public Renderer myRenderer;
	public tk2dSprite mySprite;
	private Vector3 scale;
	private float normFactor;
	private float blinkTimer;
	private float lifeTimer;
	private Color sprColor = new Color(1, 1, 1, 0);
	private bool isPaused;

	//------------------------------------------------
	void Awake() {
		
		// The life countdown starts at creation and covers both the entering and the blinking
		// phases.
		lifeTimer = maxLifeTime;
		SetCurrentState(eMarkerState.ENTERING);
	}

	//------------------------------------------------
	void Update() {
		if(isPaused) {
			return;
		}

		switch(currentState) {
			case eMarkerState.ENTERING:
				if(ManageScaling()) {
					SetCurrentState(eMarkerState.BLINKING);
				}
				break;
			case eMarkerState.BLINKING:
				ManageBlinking();
				break;
		}

		lifeTimer -= Time.deltaTime;
		if(lifeTimer < 0) {
			Destroy(gameObject);
		}
	}

	//------------------------------------------------
	bool ManageScaling() {
		// normFactor rises at 2 per second, so the entering phase lasts 0.5 s.
		normFactor += Time.deltaTime * 2;
		if(normFactor >= 1) {
			SetCurrentState(eMarkerState.BLINKING);
			return(true);
		}

		// Scale goes from 2.5 down to 1 as normFactor rises; at normFactor 0.5 the scale is 1.75
		// and the alpha is 0.5.
		scale.x = scale.y = 2.5f - ((normFactor)*1.5f);
		transform.localScale = scale;

		sprColor.a = normFactor;
		mySprite.color = sprColor;

		return(false);
	}

	//------------------------------------------------
	void ManageBlinking() {
		blinkTimer -= Time.deltaTime;
		if(blinkTimer <= 0) {
			blinkTimer = 0.1f;
			// Toggles the renderer every 0.1 s, giving five on-off cycles per second.
			myRenderer.enabled = !myRenderer.enabled;
		}
	}

	//------------------------------------------------
	void SetCurrentState(eMarkerState state) {
		currentState = state;
		switch(state) {
			case eMarkerState.ENTERING:
				// Starts large and fully transparent, so ManageScaling can shrink it and fade it
				// in from there.
				scale = new Vector3(2.5f, 2.5f, 1);
				transform.localScale = scale;
				mySprite.color = Color.clear;
				SoundManager.instance.PlaySoundAtPosition(enterSound, transform.position, -1, 0.85f, 1);
				break;
			case eMarkerState.BLINKING:
				transform.localScale = Vector3.one;
				mySprite.color = Color.white;
				break;
		}
	}

	#region PAUSE
	//--------------------------------------------------------------
	void OnPauseGame() {
		isPaused = true;
	}

	//--------------------------------------------------------------
	void OnResumeGame() {
		isPaused = false;
	}
	#endregion PAUSE

}
