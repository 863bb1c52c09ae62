/*
 * One centipede segment. It glides toward a target point set by the head and turns to face its
 * direction of travel. It moves only while currentAction is MOVING, at speed units per second.
 * SetTargetPosition and SetCurrentPosition change only x and y, so the z order given at spawn is
 * kept. Damage it takes is sent to the generator as OnChildDamaged before the base handling, and
 * its death sends OnChildDead with its partID.
 */
using UnityEngine;

public class Scolopendra_body : Enemy {
	public int partID;
	public float speed;

	private Vector3 targetPosition;
	private Vector2 currentDirection;
	private Vector3 bodyEulerAngles;

	protected override void Start() {
		// Targets its own position so the segment stays put until the head assigns a trail point.
		targetPosition = transform.position;
		bodyEulerAngles = Vector3.zero;
	}
	
	protected override void Update() {
		if(isPaused) return;
		
		switch(currentState) {
		case eState.ACTIVE:
			ManageAI();
			SetCurrentAnimation();
			break;
			
		case eState.HIT:
			ManageAI();
			SetCurrentAnimation();
			
			if(isFlashing == false)
				currentState = eState.ACTIVE;
			break;
		}
	}
	
	private void ManageAI() {
		switch(currentAction) {
		case eAction.MOVING:
			ManageMovement();
			break;
		}
	}

	private void ManageMovement() {
		currentDirection = (Vector2)(targetPosition - transform.position);

		float dist = speed * Time.deltaTime;
		// MoveTowards never overshoots, so the segment stops exactly on its target.
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, dist);
	}

	public void StartMoving() {
		currentAction = eAction.MOVING;

		if(bodyAni)
			bodyAni.Play(partID % 2 == 0 ? "Scolopendra_body_1" : "Scolopendra_body_2");
	}
	
	public void StopMoving() {
		currentAction = eAction.WAITING;

		if(bodyAni)
			bodyAni.Stop();
	}

	public void SetTargetPosition(Vector2 position) {
		targetPosition.x = position.x;
		targetPosition.y = position.y;
	}
	
	public void SetCurrentPosition(Vector2 position) {
		Vector3 pos = transform.position;
		pos.x = position.x;
		pos.y = position.y;
		transform.position = pos;
	}

	public void SetupForDying() {
		// The head calls this when dying so the segment no longer takes damage.
		myHitInterface.unbreakable = true;
	}

	private void SetCurrentAnimation() {
		bodyEulerAngles.z = Global.Angle360(currentDirection);
		transform.localEulerAngles = bodyEulerAngles;
	}

	protected override void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId) {
		//ignore this hit?
		if(isPaused || (currentState != eState.ACTIVE && currentState != eState.HIT) || movementType == eMovementType.WAIT_FOR_ACTION) {
			return;
		}

		//pass to parent
		if(generator != null) {
			// Forwarding first lets the head apply the damage even when this segment's own
			// handling absorbs it.
			generator.SendMessage("OnChildDamaged", damageValue, SendMessageOptions.DontRequireReceiver);
		}

		base.ManageDamage(damageValue, damageType, shot, playerId);
	}

	protected override void SendDeathEvents() {
		//pass to parent
		if(generator != null) {
			generator.SendMessage("OnChildDead", partID, SendMessageOptions.DontRequireReceiver);
		}

		ObjectActivator act = GetComponent<ObjectActivator>();
		if(act != null) act.ActivateObjects();
	}
}
