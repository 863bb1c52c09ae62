/*
 * Deals a fixed amount of damage to what this object touches, through Unity's 2D collision and
 * trigger callbacks. Each callback ignores colliders tagged "Deflector", looks for a HitInterface
 * on the collider or its parents, and picks the target group from the tag. Enter callbacks hit
 * once when contact begins. Stay callbacks share one cooldown, so ongoing contact deals damage at
 * most once every 0.1 seconds.
 */
using UnityEngine;

public class ContactDamage : MonoBehaviour {
	public Global.eDamageType damageType;
	public float damage;
	public bool damagePlayer;
	public bool damageEnemies;
	public bool damageObjects;

	/// <summary>
	/// Holds the game time before which stay damage is skipped. It starts at 0, so the first stay
	/// call always passes.
	/// </summary>
	private float collisionStayTimer;    // SE USA PARA PARAR EL ON COLLISION STAY

	private void OnCollisionEnter2D(Collision2D collision) {
		if (collision.collider.tag == "Deflector") {
			return;
		}

		HitInterface hitInterface = collision.collider.GetComponentInParent<HitInterface>();
		if (hitInterface) {
			// Tags starting with "Character" are checked first and the objects branch leaves out
			// both Character and Enemy, so each contact takes at most one branch.
			if (damagePlayer && collision.collider.tag.StartsWith("Character")) {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageEnemies && collision.collider.tag == "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageObjects && !collision.collider.tag.StartsWith("Character") && collision.collider.tag != "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			}
		}
	}

	// ON COLLISION STAY POR PROBLEMAS DE REBOTE CON PARED
	private void OnCollisionStay2D(Collision2D collision) {
		if (collisionStayTimer > Time.time)
			return;

		// Example: a stay at t=2.00 sets the timer to 2.10, calls at 2.05 return early, and a call
		// at 2.10 passes again. The timer is set before the Deflector check, so deflector contact
		// also uses up the window.
		collisionStayTimer = Time.time + 0.1f;

		if (collision.collider.tag == "Deflector") {
			return;
		}
		
		HitInterface hitInterface = collision.collider.GetComponentInParent<HitInterface>();
		if (hitInterface) {
			if (damagePlayer && collision.collider.tag.StartsWith("Character")) {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageEnemies && collision.collider.tag == "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageObjects && !collision.collider.tag.StartsWith("Character") && collision.collider.tag != "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		if (collider.tag == "Deflector") {
			return;
		}

		HitInterface hitInterface = collider.GetComponentInParent<HitInterface>();
		if (hitInterface) {
			if (damagePlayer && collider.tag.StartsWith("Character")) {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageEnemies && collider.tag == "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageObjects && !collider.tag.StartsWith("Character") && collider.tag != "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			}
		}
	}

	// ON TRIGGER STAY
	private void OnTriggerStay2D(Collider2D collider) {
		if (collisionStayTimer > Time.time)
			return;

		// Shares the timer with OnCollisionStay2D, so collision and trigger contacts together deal
		// at most one hit per 0.1 seconds.
		collisionStayTimer = Time.time + 0.1f;

		if (collider.tag == "Deflector") {
			return;
		}
		
		HitInterface hitInterface = collider.GetComponentInParent<HitInterface>();
		if (hitInterface) {
			if (damagePlayer && collider.tag.StartsWith("Character")) {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageEnemies && collider.tag == "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			} else if (damageObjects && !collider.tag.StartsWith("Character") && collider.tag != "Enemy") {
				hitInterface.SendDamage(damage, damageType, null, Global.ePlayerId.NONE);
			}
		}
	}
}
