/*
 * Plays a screen clip chosen by type, and NONE hides the animator's GameObject. In BROKEN mode,
 * Update waits a random pause after each clip finishes, then picks one of two clips at even odds,
 * so the screen flickers at irregular intervals.
 */
using UnityEngine;

public class ScreenAnimator : MonoBehaviour {
	public enum eScreenAnimType {
		NONE = 0,
		GRAPHICS,
		HUEBOT_STATUS,
		SURVEILLANCE_1,
		SURVEILLANCE_2,
		BROKEN
	};
	public eScreenAnimType currentAnimType;

	public tk2dSpriteAnimator myAnimation;
	private float pauseTimer;


	void Start () {
		// Assigned rather than added, so it replaces any completion handler already set on this
		// animator.
		myAnimation.AnimationCompleted = this.OnAnimationFinished;
		PlayAnim(currentAnimType);
	}

	void Update () {
		if(currentAnimType == eScreenAnimType.BROKEN) {
			ManageBrokenState();
		}
	}
	
	public void SetCurrentAnim(eScreenAnimType type) {
		PlayAnim(type);
	}

	private void ManageBrokenState() {
		if(myAnimation.Playing)
			return;

		pauseTimer -= Time.deltaTime;
		// Does nothing until the pause set by OnAnimationFinished runs out.
		if(pauseTimer > 0)
			return;

		if(Random.value > 0.5f) {
			myAnimation.Play("BigScreen_4-A");
		}
		else {
			myAnimation.Play("BigScreen_4-B");
		}
	}
	
	private void PlayAnim(eScreenAnimType type) {
		currentAnimType = type;
		
		if(type == eScreenAnimType.NONE) {
			myAnimation.gameObject.SetActive(false);
		}
		else {
			myAnimation.gameObject.SetActive(true);
		}

		switch(type) {
			case eScreenAnimType.GRAPHICS:
				myAnimation.Play("BigScreen_1");
				break;
				
			case eScreenAnimType.HUEBOT_STATUS:
				myAnimation.Play("BigScreen_2");
				break;
				
			case eScreenAnimType.SURVEILLANCE_1:
				myAnimation.Play("BigScreen_3-A");
				break;
				
			case eScreenAnimType.SURVEILLANCE_2:
				myAnimation.Play("BigScreen_3-B");
				break;
				
			case eScreenAnimType.BROKEN:
				myAnimation.Play("BigScreen_4-A");
				break;
		}
	}

	private void OnAnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		// Pause of 0.75 to 2.55 s.
		pauseTimer = 0.75f + Random.Range(0f, 1.8f);
	}
}
