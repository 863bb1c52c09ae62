/*
 * Spear trap cycling ACTIVE, LAUNCHING, OUT_WAITING, RETRACTING and back to ACTIVE, with stepTimer
 * timing each phase. The collider on the Body child is enabled from launch until the trap returns
 * to ACTIVE. In auto mode it fires whenever the cooldown ends. Otherwise, a Character entering its
 * trigger fires it, but only once the cooldown is over. Pausing stops both the timer and the
 * Animation component.
 */
using UnityEngine;

public class Spears : MonoBehaviour {
	private enum eState {
		ACTIVE = 0,
		LAUNCHING,
		OUT_WAITING,
		RETRACTING,
		INACTIVE
	}
	private eState currentState;

	private const float ANIM_DURATION = 0.5f;
	
	public AudioClip deploySound;
	
	public float launchCooldown = 3.0f;
	public float outspreadWait = 1.0f;

	public float startDelay;
	public bool auto = false;
	private float stepTimer;
	[HideInInspector]
	public int mapZoneID;
	
	private Animation myAnim;
	private PolygonCollider2D myCollider;
	private bool isPaused;
	//-------------------------------------------------------------------

	#region UNITY-CALLS
	private void Awake() {
		myAnim = GetComponent<Animation>();
		// Requires a child named Body with a PolygonCollider2D.
		myCollider = transform.Find("Body").GetComponent<PolygonCollider2D>();
		
		if (auto) myCollider.enabled = false;
	}

	// Use this for initialization
	private void Start () {
		SetState(eState.ACTIVE);
		// Must follow SetState, which sets the cooldown, so that startDelay replaces it as the
		// first wait.
		stepTimer = startDelay;
	}
	
	// Update is called once per frame
	private void Update () {
		if (isPaused)
			return;
		
		// Decremented before the state is checked. Each SetState overwrites it, so any overshoot
		// is dropped.
		stepTimer -= Time.deltaTime;
		
		switch(currentState) {
			// Auto cycle example: launchCooldown 3 and outspreadWait 1 give 3 + 0.5 + 1 + 0.5 = 5
			// s per launch.
			case eState.ACTIVE:
				if (auto) {
					if (stepTimer <= 0) {
						SetState(eState.LAUNCHING);
					}
				}
				break;
				
			case eState.LAUNCHING:
				if (stepTimer <= 0) {
					SetState(eState.OUT_WAITING);
				}
				break;
				
			case eState.OUT_WAITING:
				if (stepTimer <= 0) {
					SetState(eState.RETRACTING);
				}
				break;
				
			case eState.RETRACTING:
				if (stepTimer <= 0) {
					SetState(eState.ACTIVE);
				}
				break;
		}
	}
	#endregion

	#region PRIVATE-METHODS-FRIENDS
	private void SetState(eState state) {
		switch(state) {
		case eState.ACTIVE:
			myCollider.enabled = false;
			stepTimer = launchCooldown;
			break;
			
		case eState.LAUNCHING:
			SoundManager.instance.PlaySoundAtPosition(deploySound, transform.position, mapZoneID, 0.6f);
			myCollider.enabled = true;
			myAnim.Play("SpearsOut");
			stepTimer = ANIM_DURATION;
			break;
			
		case eState.OUT_WAITING:
			stepTimer = outspreadWait;
			break;
			
		case eState.RETRACTING:
			myAnim.Play("SpearsIn");
			stepTimer = ANIM_DURATION;
			break;
			
		// Sets no timer, and Update has no case for this state, so the trap stays idle.
		case eState.INACTIVE:
			myCollider.enabled = false;
			break;
		}
		
		currentState = state;
	}
	#endregion

	#region EVENT-CALLBACKS
	private void OnPauseGame() {
		isPaused = true;
		myAnim.enabled = false;
	}
	
	private void OnResumeGame() {
		isPaused = false;
		myAnim.enabled = true;
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		// A timer at or below zero means the cooldown is over. Without auto, ACTIVE waits here for
		// a character.
		if (collider.tag.StartsWith("Character") && currentState == eState.ACTIVE && stepTimer <= 0) {
			SetState(eState.LAUNCHING);
		}
	}
	#endregion
}
