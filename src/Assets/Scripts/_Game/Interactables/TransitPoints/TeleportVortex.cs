/*
 * Spins the Twirl1 and Twirl2 children about their z axes in the negative direction, at 70 and 130
 * degrees per second.
 */
using UnityEngine;

public class TeleportVortex : MonoBehaviour
{
	private Transform twirl1;
	private Transform twirl2;
	private float twirl1Speed = -70.0f;
	private float twirl2Speed = -130.0f;


	void Start()
	{
		twirl1 = transform.Find("Twirl1");
		twirl2 = transform.Find("Twirl2");
	}
	
	
	void Update()
	{
		twirl1.Rotate(0.0f, 0.0f, twirl1Speed * Time.deltaTime);
		twirl2.Rotate(0.0f, 0.0f, twirl2Speed * Time.deltaTime);
	}
}
