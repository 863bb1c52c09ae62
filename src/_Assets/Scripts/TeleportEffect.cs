/*
 * Grows a circle collider's radius from initRadious to finiRadious over the star particle system's
 * duration, or over one second if there is none, then destroys the object. Mathf.Lerp clamps its
 * factor, so the radius stops at finiRadious. Without a collider nothing grows and the object is
 * not destroyed here. Pause and resume messages stop and restart the timer and the particles, and
 * repeated calls are ignored.
 */
using UnityEngine;

public class TeleportEffect : MonoBehaviour {

	public ParticleSystem starEffect;
	public CircleCollider2D circleColl;
	public float initRadious;
	public float finiRadious;

    private float timeToMove = 1f;
    private float timePassed = 0f;
	
	private bool isPaused = false;
	
	// Use this for initialization
	protected void Start () {

        if (starEffect)
        {
            timeToMove = starEffect.main.duration; 
        }
	}
	
	// Update is called once per frame
	protected void Update () {
		
		if (isPaused) return;

		if (circleColl)
        {
			timePassed+= Time.deltaTime;
			
            float percentDone = timePassed/timeToMove;
			circleColl.radius = Mathf.Lerp(initRadious, finiRadious, percentDone);

            if (percentDone >= 1f)
            {
                Object.Destroy(this.gameObject);
            }
        }

	}	
	
	protected void OnPauseGame(){		
		if (isPaused) return;
		
		isPaused = true;
		
		if (starEffect && starEffect.isPlaying){			
			starEffect.Pause();			
		}
		
	} //end OnPauseGame
	
	protected void OnResumeGame(){		
		if (isPaused == false) return;
		
		isPaused = false;
		
		if (starEffect && starEffect.gameObject.activeSelf){			
			starEffect.Play();			
		}
		
	} //end OnResumeGame
}
