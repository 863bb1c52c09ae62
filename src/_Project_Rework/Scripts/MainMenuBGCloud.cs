/*
 * Scrolls a background cloud leftward. Once it has fully left the menu background's left bound, it
 * wraps to just beyond the right bound at a new random height.
 */
using UnityEngine;

public class MainMenuBGCloud : MonoBehaviour
{
	public float speed;
	public float maxYOffset;

	Vector3 startPosition;
	Vector3 currentPostition;
	float sprWidth;

	void Start()
	{
		startPosition = transform.position;

		currentPostition = transform.position;

		tk2dSprite mySpr = GetComponent<tk2dSprite> ();
		sprWidth = mySpr.GetBounds ().size.x;

		// The height varies within maxYOffset around the placed position, both at start and on
		// each wrap.
		currentPostition.y = startPosition.y + Random.Range (-maxYOffset, maxYOffset);
		transform.position = currentPostition;
	}

    void Update()
    {
		currentPostition.x -= speed * Time.deltaTime;

		// Compared with half the sprite width, so the cloud is fully off screen before wrapping.
		// It reenters 0.2 beyond the right edge.
		if (currentPostition.x < (MenuBGManager.instance.leftBound-sprWidth*0.5f)) {
			currentPostition.x = MenuBGManager.instance.rightBound + sprWidth * 0.5f + 0.2f;
			currentPostition.y = startPosition.y + Random.Range (-maxYOffset, maxYOffset);
		}

		transform.position = currentPostition;
    }
}
