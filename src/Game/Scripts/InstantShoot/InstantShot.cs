/*
 * A hitscan beam shot that resolves in a few frames rather than travelling. Start takes moveVector
 * once from startPosition to finalPosition, so finalPosition must be set before Start runs. On the
 * first ACTIVE frame the shot jumps to finalPosition, draws a laser along moveVector and spawns
 * the impact effect. About 0.02 s later it switches to DYING, and the next frame calls
 * StartShotDeath.
 */
using UnityEngine;

public class InstantShot : BaseShot
{
	public Global.eColor			beamColor;
    public int                     beamThickness;
    public float                    beamDuration;
    [HideInInspector]public Vector2              finalPosition;
	
	protected Vector2				moveVector;
	protected int					stepCount = 0;
	protected float 				currentStepTimer = 0;



	//-- Start -------------------------------------
	protected override void Start()
	{
		moveVector = finalPosition - startPosition;
	}

	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true) return;

		// The timer only counts down while positive, so it can end slightly below zero; every
		// check uses <= 0 to accept that.
		if(currentStepTimer > 0)
			currentStepTimer -= Time.deltaTime;
			
		switch(currentShotState)
		{
			case eState.ACTIVE:
				switch(stepCount)
				{
					case 0:
						Vector3 fixPosition = transform.position;
						fixPosition.x = finalPosition.x;
						fixPosition.y = finalPosition.y;
						transform.position = fixPosition;

						FXManager.SpawnLaserBeam(startPosition, moveVector, moveVector.magnitude, beamDuration, beamThickness, beamColor);

						 // Only the effect's copy gets this z, so the impact draws at a fixed
						 // depth while the shot keeps its own.
						 fixPosition.z = -0.15f;
						FXManager.SpawnFX(impactFX, fixPosition);
						
						currentStepTimer = 0.02f;
						
						stepCount ++;
					break;
						
					case 1:
						if(currentStepTimer <= 0)
						{
							currentShotState = eState.DYING;
							stepCount ++;
						}
					break;
				}
			break;
				
			case eState.DYING:
				if(currentStepTimer <= 0)
					StartShotDeath();
			break;
		}
	}

	private void FixedUpdate()
	{
		
	}
}
