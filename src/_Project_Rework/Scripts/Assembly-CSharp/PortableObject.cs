/*
 * Lets an object be picked up, carried and dropped. StartCarrying works only from FREE. It saves
 * the Rigidbody2D settings and destroys the body so the object follows its parent's transform. It
 * also swaps the normal collider for the carry collider. START_CARRY eases the object onto its
 * parent's origin and its target angle, then CARRYING is set. StopCarrying rebuilds the body from
 * the saved settings and frees the object. Both transitions send messages to the object's other
 * components, such as RockBall.
 */
using UnityEngine;

public class PortableObject : MonoBehaviour {

	/// <summary>
	/// Only these settings survive carrying. Velocity and other body properties are not saved and
	/// take the new component's defaults.
	/// </summary>
	struct RigidbodyBackup
	{
		public float mass;
		public float linearDrag;
		public float angularDrag;
		public float gravityScale;
		public RigidbodyConstraints2D constraints;
	}
	
	//STATES
	public bool canThrowNow {get{return (portableState == Global.eItemState.CARRYING);}}
	public bool canPickUpNow {get{return (portableState == Global.eItemState.FREE);}}
	Global.eItemState portableState;
	RigidbodyBackup rigidbodyBackup;
	Vector3 positionDampVelocity;

	float targetCarryAngle;
	float currentCarryAngle;
	float rotationDampVelocity;

	//PAUSE DATA
	bool isPaused;

	//COLLIDERS
	public Collider2D normalCollider;
	public Collider2D carryCollider;
	CircleCollider2D interactCollider;


	void Awake()
	{
		// A child named "InteractTrigger" with a CircleCollider2D is required. Otherwise Awake
		// throws.
		interactCollider = transform.Find ("InteractTrigger").GetComponent<CircleCollider2D>();
		targetCarryAngle = 0;
		portableState = Global.eItemState.FREE;
	}

	void Update()
	{
		if (isPaused)
			return;

		switch (portableState) {
		case Global.eItemState.START_CARRY:
			ManageStartCarryState ();
			break;
		}
	}

	void ManageStartCarryState()
	{
		// Both eases use a 0.04 s smooth time, so the snap into the carry pose happens within a
		// few frames.
		currentCarryAngle = Mathf.SmoothDampAngle (currentCarryAngle, targetCarryAngle, ref rotationDampVelocity, 0.04f);
		transform.rotation = Quaternion.AngleAxis (currentCarryAngle, Vector3.forward);
		transform.localPosition = Vector3.SmoothDamp (transform.localPosition, Vector3.zero, ref positionDampVelocity, 0.04f);

		// Within 0.02 of the parent's origin, the object snaps exactly into place and becomes
		// throwable.
		if (transform.localPosition.magnitude < 0.02f) {
			transform.localPosition = Vector3.zero;
			transform.rotation = Quaternion.AngleAxis (targetCarryAngle, Vector3.forward);
			SetPortableState(Global.eItemState.CARRYING);
		}
	}

	void SetPortableState(Global.eItemState state)
	{
		portableState = state;
	}

	public void StartCarrying()
	{
		if (portableState == Global.eItemState.FREE) {
			Rigidbody2D rig = GetComponent<Rigidbody2D> ();
			rigidbodyBackup.mass = rig.mass;
			rigidbodyBackup.linearDrag = rig.drag;
			rigidbodyBackup.angularDrag = rig.angularDrag;
			rigidbodyBackup.gravityScale = rig.gravityScale;
			rigidbodyBackup.constraints = rig.constraints;
			// Destroying the body removes physics so the carrier's transform alone moves the
			// object. Its settings must be saved first because StopCarrying builds a fresh
			// component.
			Destroy (rig);

			interactCollider.enabled = false;
			if (normalCollider)
				normalCollider.enabled = false;
			if (carryCollider) {
				carryCollider.enabled = true;
			}

			// Starts the rotation ease from the current z angle, so the object turns smoothly to
			// targetCarryAngle (0).
			currentCarryAngle = transform.rotation.eulerAngles.z;

			SetPortableState(Global.eItemState.START_CARRY);

			SendMessage ("OnStartCarrying", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void StopCarrying()
	{
		// No state check here: a new Rigidbody2D is added and FREE is set whatever the current
		// state.
		Rigidbody2D rig = gameObject.AddComponent<Rigidbody2D> ();
		rig.mass = rigidbodyBackup.mass;
		rig.drag = rigidbodyBackup.linearDrag;
		rig.angularDrag = rigidbodyBackup.angularDrag;
		rig.gravityScale = rigidbodyBackup.gravityScale;
		rig.constraints = rigidbodyBackup.constraints;

		interactCollider.enabled = true;
		if (normalCollider)
			normalCollider.enabled = true;
		if (carryCollider) {
			carryCollider.enabled = false;
		}

		SetPortableState (Global.eItemState.FREE);

		SendMessage ("OnStopCarrying", SendMessageOptions.DontRequireReceiver);
	}

	public void FlipX()
	{
		Vector3 pos = transform.localScale;
		pos.x = -pos.x;
		transform.localScale = pos;
	}
}
