/*
 * Animates a ripple circle on the MeshRenderer's transform. It grows with an accumulating rate and
 * rotates at speedRotFx degrees per second. Growth is capped at maxScale, and the effect
 * optionally destroys itself after time seconds. There is no fading or minimum scale, and pausing
 * is toggled by OnPauseGame and OnResumeGame.
 */
using UnityEngine;

public class CircleRippleEffect : MonoBehaviour {

	public float time = 1f;
	public float speedFx = 1f;
	public float speedRotFx = 1f;
	public float maxScale = 1f;
	public bool activeTimer = false;
	
	private float accelFx;
	private MeshRenderer circleRippleEffect;
	private float currentTimer;
	private Color color;
	private bool isPaused;
	//-- Awake -------------------------------------
	private void Awake()
	{
		circleRippleEffect = GetComponent<MeshRenderer>();
		isPaused = false;
	}
	
	//-- Start -------------------------------------
	private void Start()
	{
		accelFx = 0;
		currentTimer = time;
	}
	
	//-- Update -------------------------------------
	private void Update () 
	{
		if(isPaused == true)
			return;
		
		if(activeTimer == true)
			currentTimer -= Time.deltaTime;
		
		if(currentTimer <= 0 && activeTimer == true)
		{
			Destroy(gameObject);
		}
		else
		{	
			// The rate grows by speedFx per second and is added to the scale each frame, so the
			// expansion speeds up until it hits maxScale.
			accelFx += speedFx * Time.deltaTime;

			circleRippleEffect.transform.localScale += new Vector3(accelFx, accelFx, 0);
			circleRippleEffect.transform.eulerAngles = new Vector3((circleRippleEffect.transform.eulerAngles.x), (circleRippleEffect.transform.eulerAngles.y), 
			                                                          (circleRippleEffect.transform.eulerAngles.z + speedRotFx * Time.deltaTime));
			// Only x is tested. Once it passes maxScale, the scale locks at maxScale with z 0 for
			// all later frames.
			if(circleRippleEffect.transform.localScale.x >= maxScale) {
				circleRippleEffect.transform.localScale = new Vector3(maxScale, maxScale, 0);
			}
		}
	}
	
	private void OnPauseGame()
	{
		isPaused = true;
	}
	
	private void OnResumeGame()
	{
		isPaused = false;
	}
}
