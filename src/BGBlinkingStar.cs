/*
 * Makes a background star blink at random times. It waits a random 2.5 to 6 seconds, plays one of
 * two blink animations, then restores the still sprite and waits again.
 */
using UnityEngine;

public class BGBlinkingStar : MonoBehaviour {
	private const float MIN_COOLDOWN = 2.5f;
	private const float MAX_COOLDOWN = 6.0f;

	private bool isPlaying;
	/// <summary>
	/// The Time.time at which the next blink may start, not a countdown.
	/// </summary>
	private float cooldownTimer;
	private tk2dSprite spr;
	private tk2dSpriteAnimator sprAni;

	private string[] animNames = new string[] { "StarBlink_full", "StarBlink_med" };

	private void Awake() {
		this.spr = this.GetComponent<tk2dSprite>();
		this.sprAni = this.GetComponent<tk2dSpriteAnimator>();
		this.isPlaying = false;
	}

	// Use this for initialization
	void Start () {
		this.cooldownTimer = Time.time + UnityEngine.Random.Range(MIN_COOLDOWN, MAX_COOLDOWN);
	}
	
	// Update is called once per frame
	void Update () {
		if(this.isPlaying) {
			// show animation
			if(!this.sprAni.Playing) {
				this.spr.SetSprite("Star1/0");
				this.cooldownTimer = Time.time + UnityEngine.Random.Range(MIN_COOLDOWN, MAX_COOLDOWN);
				this.isPlaying = false;
			}
		} else {
			// cooldown star
			if(this.cooldownTimer < Time.time){
				// The int overload of Random.Range excludes its max, so idx is 0 or 1.
				int idx = UnityEngine.Random.Range(0, 2);
				this.sprAni.Play(animNames[idx]);
				this.isPlaying = true;
			}
		}
	}
}
