/*
 * A physics-driven shot that gets its velocity and a spin at Start, then dies once CheckRange
 * reports it out of range. Death freezes it and stops the trail. It also attaches the impact
 * effect and fades the sprite out at 4 alpha per second, so a quarter second from full. The shot
 * is destroyed on the frame after alpha reaches zero.
 */
using UnityEngine;

public class SkullyShot : BaseShot 
{
	public	tk2dSprite	mySprite;
	public	ParticleSystem	trailParticles;
	Color	shotColor = Color.white;


	//-- Start -------------------------------------
	protected override void Start()
	{
		base.Start();
		
		myRigidbody.velocity = velocity;
		
		// Add forward or backward top spin
		myRigidbody.AddTorque((velocity.x > 0) ? -400 : 400);
	}
	
	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true) return;

		base.Update();
		
		switch(currentShotState)
		{
			case eState.ACTIVE:
				// *** CHECK RANGE
				if(CheckRange() == true)
					StartShotDeath();
			break;
			
			case eState.DYING:
				shotColor.a -= Time.deltaTime * 4;
				
				if(shotColor.a <= 0)
				{
					shotColor.a = 0;
					currentShotState = eState.DEAD;
				}

				mySprite.color = shotColor;
			break;
			
			case eState.DEAD:
				Destroy(gameObject);
			break;
		}
	}
	
	private void FixedUpdate()
	{
		
	}
	
	//-- StartShotDeath -------------------------------------
	protected override void StartShotDeath()
	{
		currentShotState = eState.DYING;
		
		// Turning off the collider and making the body kinematic keeps the fading shot from
		// hitting anything or drifting.
		myCollider.enabled = false;
		myRigidbody.velocity = Vector2.zero;
		myRigidbody.isKinematic = true;		
		
		trailParticles.Stop();
		
		FXManager.SpawnFXWithParent(impactFX, transform.position, transform);
	}
}
