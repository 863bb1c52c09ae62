/*
 * Does the same instant beam and impact as InstantShot, but all in one ACTIVE frame. That frame
 * also scatters a ring of child shots from the impact point. It then sits in DYING for 0.05 s
 * before StartShotDeath.
 */
using UnityEngine;

public class InstantShot_Cluster : InstantShot
{
	public GameObject clusterShot;
	
	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true) return;

		if(currentStepTimer > 0)
			currentStepTimer -= Time.deltaTime;

		eState state = currentShotState;

		switch(state)
		{
			case eState.ACTIVE:
				++stepCount;
				
				Vector3 fixPosition = transform.position;
				fixPosition.x = finalPosition.x;
				fixPosition.y = finalPosition.y;
				transform.position = fixPosition;

				FXManager.SpawnLaserBeam(startPosition, moveVector, moveVector.magnitude, beamDuration, beamThickness, beamColor);

				 fixPosition.z = -0.15f;
				FXManager.SpawnFX(impactFX, fixPosition);

				CreateClusterShots();

				currentShotState = eState.DYING;
				currentStepTimer = 0.05f;
			break;
			
			case eState.DYING:
				if(currentStepTimer <= 0)
					StartShotDeath();
			break;
		}
	}
	
	private void CreateClusterShots()
	{
		Vector2 direction = Vector2.zero;
		
		// type stays 0, so only quantity[0] is used and exactly 8 child shots are made.
		int[] quantity ={ 8, 9, 9, 8 };
		
		int type = 0;
		
		for(int i = 0; i < quantity[type]; i++)
		{
			// This is integer division: 360 / 8 = 45, giving angles 0, 45, …, 315. With 9 the
			// division would give 40 and leave the last shot at 320.
			float angleSome = 360 / quantity[type] * i;

			// Degrees are converted to radians by pi/180. Sin is used for x and Cos for y, so
			// angle 0 points straight up (0, 1).
			direction.Set(Mathf.Sin(0.017453292f * angleSome), Mathf.Cos(0.017453292f * angleSome));
			
			Vector3 nextPosition = transform.position;
			Quaternion rotation = transform.rotation;
			GameObject instShotObject = Instantiate(clusterShot, nextPosition, rotation, SceneContainer.instance.transform) as GameObject;
			
			BaseShot instShot = instShotObject.GetComponent<BaseShot>();
			// Children are always enemy-owned, whatever the parent's playerId.
			instShot.playerId = Global.ePlayerId.ENEMY;

            instShot.damage = damage;
			instShot.range = range;

			// Every child moves at speed 2, copying only damage and range from the parent.
			instShot.velocity = direction.normalized * 2;
		}
	}
}
