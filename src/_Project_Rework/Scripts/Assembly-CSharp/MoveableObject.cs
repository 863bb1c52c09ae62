/*
 * Caps the speed of the Rigidbody2D on the same object each physics step. It also lets other code
 * push the body or set its velocity. Every call does nothing while no body is found.
 */
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
	public float maxVelocity;

	Rigidbody2D myRigidbody;

	void Awake()
	{
		UpdateRigidbodyReference ();
	}

	void FixedUpdate()
	{
		if (myRigidbody) {
			//clamp max velocity
			if (myRigidbody.velocity.magnitude > maxVelocity)
				myRigidbody.velocity = Vector2.ClampMagnitude (myRigidbody.velocity, maxVelocity);
		}
	}

	/// <summary>
	/// Call again after the Rigidbody2D is removed and re-added, as PortableObject does while
	/// carrying. Until then the old reference compares as null and the methods return early.
	/// </summary>
	public void UpdateRigidbodyReference()
	{
		myRigidbody = GetComponent<Rigidbody2D> ();
	}

	public void AddImpulseForce(Vector2 force)
	{
		if (myRigidbody == null)
			return;

		myRigidbody.AddForce (force, ForceMode2D.Impulse);
	}

	public void SetVelocity(Vector2 velocity)
	{
		if (myRigidbody == null)
			return;

		myRigidbody.velocity = velocity;
	}
}
