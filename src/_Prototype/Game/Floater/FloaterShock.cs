/*
 * A short-lived shock field that deals electric damage to every HitInterface it overlaps. It
 * passes no source shot and no owning player. It ignores deflectors and never dies on contact,
 * only after two seconds of unpaused time.
 */
using UnityEngine;



public class FloaterShock : BaseShot 
{
	private float shotLifeTime;
	

	//-- Start -------------------------------------
	protected override void Start()
	{
		// The lifetime is fixed at 2 seconds here, and paused frames do not count toward it.
		shotLifeTime = 2;
	}
	
	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true)
			return;

		shotLifeTime -= Time.deltaTime;
		
		if(shotLifeTime <= 0)
			Destroy(gameObject);
	}
	
	private void FixedUpdate()
	{
		
	}

	//- OnTriggerEnter2D(collider) ----------------------------
	protected override void OnTriggerEnter2D(Collider2D collider)
	{
		if(isPaused == true)
			return;

		if(collider.tag == "Deflector")
			return;
		
		var hitObject = collider.GetComponentInParent<HitInterface>();
	
		if(hitObject)
			hitObject.SendDamage(damage, Global.eDamageType.ELECTRIC, null, Global.ePlayerId.NONE);
	}
}
