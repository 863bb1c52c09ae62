/*
 * Animates a circular light: each unpaused frame it grows, rotates and fades in. It can destroy
 * itself when a timer runs out. It works on either a tk2dSprite or, when that is absent, a
 * SpriteRenderer on the same object, with the same logic in both branches. Pausing is toggled by
 * OnPauseGame and OnResumeGame.
 */
using UnityEngine;

public class CircleLightEffect : MonoBehaviour {

	public float time = 1f;
	public float speedFx = 1f;
	public float speedRotFx = 1f;
	public float speedAlphaColor = 1f;
	public float minScale = 1f;
	public float maxScale = 1f;
	public bool activeTimer = false;

	/// <summary>
	/// This is a growth rate that keeps accumulating, so the scale speeds up over time. At speedFx
	/// 1 and 60 fps, accelFx reaches 1 after a second, and the scale has grown by about 30.5 in
	/// that second.
	/// </summary>
	private float accelFx;
	private tk2dSprite circleLightEffect;
	private SpriteRenderer circleLightEffect_Spr;
	private float currentTimer;
	private Color color;
	private bool isPaused;
	//-- Awake -------------------------------------
	private void Awake()
	{
		circleLightEffect = GetComponent<tk2dSprite>();
		if(!circleLightEffect) {
			circleLightEffect_Spr = GetComponent<SpriteRenderer>();
			// The fade starts from the alpha the sprite already has.
			color = circleLightEffect_Spr.color;
		} else {
			color = circleLightEffect.color;
		}
		isPaused = false;

	}

	//-- Start -------------------------------------
	private void Start()
	{
		accelFx = 0;
		// The countdown starts at Start, so time is measured from the object's first frame.
		currentTimer = time;

	}
	
	//-- Update -------------------------------------
	private void Update () 
	{
		if(isPaused == true)
			return;

		// With activeTimer false the countdown never runs and the effect lives until something
		// else destroys it.
		if(activeTimer == true)
			currentTimer -= Time.deltaTime;

		if(currentTimer <= 0 && activeTimer == true)
		{
			Destroy(gameObject);
		}
		else
		{	
			accelFx += speedFx * Time.deltaTime;
			if(circleLightEffect_Spr) {
				circleLightEffect_Spr.transform.localScale += new Vector3(accelFx, accelFx, 0);
				circleLightEffect_Spr.transform.eulerAngles = new Vector3((circleLightEffect_Spr.transform.eulerAngles.x), (circleLightEffect_Spr.transform.eulerAngles.y), 
				                                                          (circleLightEffect_Spr.transform.eulerAngles.z + speedRotFx * Time.deltaTime));
				// Only x is checked. Once growth passes maxScale, both x and y snap to it and z is
				// set to 0. A scale starting below minScale is raised to minScale on the first
				// frame.
				if(circleLightEffect_Spr.transform.localScale.x >= maxScale) {
					circleLightEffect_Spr.transform.localScale = new Vector3(maxScale, maxScale, 0);
				}else if(circleLightEffect_Spr.transform.localScale.x <= minScale) {
					circleLightEffect_Spr.transform.localScale = new Vector3(minScale, minScale, 0);
				}

				// Alpha rises by speedAlphaColor per second and is capped at 1, so the light fades
				// in rather than out.
				color.a += speedAlphaColor * Time.deltaTime;
				if(color.a >= 1) {
					color.a = 1;
				}
				circleLightEffect_Spr.color = color;
			} else {
				transform.localScale += new Vector3(accelFx, accelFx, 0);
				transform.eulerAngles = new Vector3((transform.eulerAngles.x), (transform.eulerAngles.y), 
				                                    (transform.eulerAngles.z + speedRotFx * Time.deltaTime));
				if(transform.localScale.x >= maxScale) {
					transform.localScale = new Vector3(maxScale, maxScale, 0);
				}else if(transform.localScale.x <= minScale) {
					transform.localScale = new Vector3(minScale, minScale, 0);
				}
				
				color.a += speedAlphaColor * Time.deltaTime;
				if(color.a >= 1) {
					color.a = 1;
				}
				circleLightEffect.color = color;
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
