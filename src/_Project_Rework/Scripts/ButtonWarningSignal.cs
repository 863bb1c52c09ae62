/*
 * Fades a sprite through a color gradient and destroys the object once the gradient has been run
 * through. At speed 2 that takes about 0.5 s.
 */
using UnityEngine;

public class ButtonWarningSignal : MonoBehaviour
{
	public tk2dSprite mySprite;
	public Gradient colorGradient;
	public float speed;

	float gradientTimer;

    void Update()
    {
		gradientTimer += Time.deltaTime * speed;
		mySprite.color = colorGradient.Evaluate (gradientTimer);

		if (gradientTimer > 1f)
			Destroy (gameObject);         
    }
}
