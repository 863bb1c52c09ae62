/*
 * Plays one of three fixed screen clips by type, or hides the animator's GameObject for NONE. The
 * starting type comes from the Inspector, and SetCurrentAnim switches it at runtime.
 */
using UnityEngine;

public class ScreenAnimator_small : MonoBehaviour {
	public enum eScreenAnimType {
		NONE = 0,
		TEXT,
		LOGO,
		BROKEN
	};
	public eScreenAnimType currentAnimType;

	public tk2dSpriteAnimator myAnimation;


	void Start () {
		PlayAnim(currentAnimType);
	}
	
	public void SetCurrentAnim(eScreenAnimType type) {
		PlayAnim(type);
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
			case eScreenAnimType.TEXT:
				myAnimation.Play("Screen_Text");
				break;
				
			case eScreenAnimType.LOGO:
				myAnimation.Play("Screen_Logo");
				break;
				
			case eScreenAnimType.BROKEN:
				myAnimation.Play("Screen_Noise");
				break;
		}
	}
}
