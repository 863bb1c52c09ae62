/*
 * Animates one decorative sprite. After startDelay seconds it fades in along a gradient over one
 * second, while spinning at `rotation` degrees per second, scaling along scaleCurve and drifting
 * at `velocity` units per second.
 */
using UnityEngine;


public class MovieTrashItem : MonoBehaviour 
{
	public Gradient fadeInGradient;
	
	public float startDelay;

	public tk2dSprite sprite;

	public float rotation;
	public AnimationCurve scaleCurve;
	public Vector2 velocity;

	private bool fadeAcive = true;
	private float fadeTimer = 0f;
	private float scaleTimer = 0f;

	Vector3 rotAngles = Vector3.zero;
	Vector3 scale = Vector3.one;

	void Update()
	{
		startDelay -= Time.deltaTime;

		if(startDelay > 0) { return; }

		// Fade
		if(fadeAcive)
		{
			ManageFading();
		}

		// MOvimiento y Rotacion
		ManageMovement();
	}

	private void ManageFading()
	{
		fadeTimer += Time.deltaTime;

		// Clamping at 1 holds the gradient's final color and stops further fading.
		if(fadeTimer >= 1)
		{
			fadeTimer = 1;
			fadeAcive = false;
		}

		sprite.color = fadeInGradient.Evaluate(fadeTimer);
	}

	private void ManageMovement()
	{
		// Rotacion
		rotAngles.z = rotation * Time.deltaTime; 
		transform.Rotate(rotAngles);

		// Tamaño
		scaleTimer += 0.2f * Time.deltaTime;
		// scaleTimer grows 0.2 per second, so the curve's 0..1 span takes 5 seconds.
		scale.x = scale.y = scaleCurve.Evaluate(scaleTimer);
		transform.localScale = scale;

		// Movimiento
		Vector3 pos = transform.position;
		pos.x += velocity.x * Time.deltaTime;
		pos.y += velocity.y * Time.deltaTime;
		transform.position = pos;
	}
}
