/*
 * A spinning fireball that dies on its first contact. On contact with an object that has no
 * HitInterface it first leaves a persistent fire object. Death stops movement, disables the
 * collider, hides the sprite, stops the particles and spawns the impact effect. It then waits 0.5
 * s in DYING before being destroyed, which lets the particles finish. The sprite's transform spins
 * at sprRot degrees per second throughout, -280 by default.
 */
using UnityEngine;

public class TurretFireball : BaseShot
{
	public	GameObject		persistentFireObject;
	public	ParticleSystem	particles;
	public	tk2dSprite 		mySpr;
	public	Transform 		mySprTrf;
	
	private float			sprRot;
	private float			deathTimer;
	
	


	//-- Awake -------------------------------------
	protected override void Awake()
	{
		base.Awake();

		sprRot = -280;
		
		// The fireball starts ACTIVE from Awake, so it can react to triggers from its first frame.
		currentShotState = eState.ACTIVE;
	}
	
	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true) return;

		base.Update();
		
		mySprTrf.Rotate(0, 0, sprRot * Time.deltaTime);
		
		switch(currentShotState)
		{
			case eState.DYING:
				// deathTimer is an absolute Time.time value set in StartShotDeath, not a
				// countdown.
				if(deathTimer < Time.time)
					currentShotState = eState.DEAD;
			break;
			
			case eState.DEAD:
				Destroy(gameObject);
			break;
		}
	}
	
	//-- SetPersistentFire -------------------------------------
	private void SetPersistentFire()
	{
		// The fire is placed at the fireball's position but with the prefab's own rotation, under
		// the scene container.
		if(persistentFireObject) Instantiate(persistentFireObject, transform.position, persistentFireObject.transform.rotation, SceneContainer.instance.transform);
	}
	
	
	//-- StartShotDeath -------------------------------------
	protected override void StartShotDeath()
	{
		currentShotState = eState.DYING;
		
		myRigidbody.velocity = Vector2.zero;
		myCollider.enabled = false;
		
		mySpr.GetComponent<Renderer>().enabled = false;
		particles.Stop();
		
		deathTimer = Time.time + 0.5f;

		FXManager.SpawnFX(impactFX, transform.position);
	}
	
	//-- ManageHit -------------------------------------
	public override void ManageHit(float objectHealth, bool unbreakableObject = false)
	{
		// Any reported hit kills the fireball, regardless of the target's health or breakability.
		StartShotDeath();
	}
	
	
	//- OnTriggerEnter2D(collider) ----------------------------
	protected override void OnTriggerEnter2D(Collider2D collider)
	{
		// Only ACTIVE fireballs react, so a dying one cannot die or spawn fire a second time.
		if(isPaused == true || currentShotState != eState.ACTIVE)
			return;

		if(useDeflector == true)
		{
			if(collider.tag == "Deflector")
			{
				ManageDeflectorHit();
				return;
			}
			else if(collider.tag == "TheBroom")
			{
				ManageTheBroomHit();
				return;
			}
		}
		
		var hitObject = collider.GetComponentInParent<HitInterface>();
	
		// Damageable targets take damage without ending the fireball here. Fire and death in this
		// method come only from non-damageable contacts.
		if(hitObject)
			hitObject.SendDamage(damage, damageType, this, playerId);
		else
		{
			SetPersistentFire();
			StartShotDeath();
		}
	}
}
