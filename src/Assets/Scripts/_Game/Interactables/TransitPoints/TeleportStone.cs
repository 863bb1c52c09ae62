/*
 * Bobs the object up and down by up to 0.08 units around its starting height, at 1.5 radians per
 * second (about a 4.2 s period), from a random phase.
 */
using UnityEngine;

public class TeleportStone : MonoBehaviour
{
	private float startYPos;
	private Vector3 currPosition;
	private float sinValue;
	private const float MAX_Y_OFFSET = 0.08f;


	void Start()
	{
		startYPos = transform.position.y;
		currPosition = transform.position;
		sinValue = Random.Range(0.0f, 360.0f);
	}
	
	
	void Update()
	{
		sinValue += Time.deltaTime * 1.5f;
		currPosition.y = startYPos + Mathf.Sin(sinValue) * MAX_Y_OFFSET;
		transform.position = currPosition;
	}
}
