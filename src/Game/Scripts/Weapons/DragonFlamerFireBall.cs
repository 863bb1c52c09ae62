/*
 * A flamethrower fireball that grows from scale 0.07 toward maxBallScale at 1 unit per second
 * while lifeTime runs down. When lifeTime ends it shrinks at 2.5 units per second and fades its
 * sprite over 0.6 s, then is destroyed. It dies early only from an unbreakable hit, and its
 * deflector hit does nothing.
 */
using UnityEngine;

public class DragonFlamerFireBall : BaseShot 
{
	private const float			GROW_SPEED = 1.0f;
	private const float			FADE_TIME = 0.6f;

	public float				maxBallScale;
	
	private Vector3				sprScale;
	private float				scale;
	
	
	public ParticleSystem		particles;
	
	public tk2dSprite 			mySpr;
	public Transform 			mySprTrf;
	private float 				sprRot;
	private float 				fadingTimer;
	private float				alpha1;
	private float				alpha2;
	private Color				sprColor1;
	private Color				sprColor2;

	public	float				lifeTime;



	//-- Awake -------------------------------------
	protected override void Awake()
	{
		base.Awake();

		sprScale = Vector3.zero;
		scale = 0.07f;

		sprRot = UnityEngine.Random.Range(-4.0f, -2.0f);
		fadingTimer = FADE_TIME;
		
		// 180/255 ≈ 0.71 and 100/255 ≈ 0.39 are the full-strength alphas the fade scales down
		// from.
		alpha1 = 180.0f / 255.0f;
		alpha2 = 100.0f / 255.0f;
		
		sprColor1 = new Color(1.0f, 1.0f, 1.0f, alpha1);
		sprColor2 = new Color(1.0f, 1.0f, 1.0f, alpha2);
		
		currentShotState = eState.ACTIVE;
	}
	
	//-- Start -------------------------------------
	protected override void Start()
	{
		base.Start();
		
		myRigidbody.velocity = velocity;
		mySpr.color = sprColor1;
	}
	
	//-- Update -------------------------------------
	protected override void Update()
	{
		if(isPaused == true) return;

		// The rotation is a fixed amount per frame, -2 to -4 degrees, not scaled by deltaTime.
		mySprTrf.Rotate(0, 0, sprRot);

		switch(currentShotState)
		{
			case eState.ACTIVE:
				// Growth is checked before adding, so the scale can pass maxBallScale by up to one
				// frame's step.
				if(scale < maxBallScale)
					scale += GROW_SPEED * Time.deltaTime;
					
				sprScale.Set(scale, scale, 1);
				
				transform.localScale = sprScale;
				
				lifeTime -= Time.deltaTime;

				if(lifeTime <= 0)
					StartShotDeath();
			break;
			
			case eState.DYING:
				// Shrinking stops once scale drops to 0.05 or below, so it never reaches zero or
				// goes negative.
				if(scale > 0.05f)
					scale -= GROW_SPEED * 2.5f * Time.deltaTime;

				sprScale.Set(scale, scale, 1);
				
				transform.localScale = sprScale;

				fadingTimer -= Time.deltaTime;
				
				if(fadingTimer <= 0)
				{
					fadingTimer = 0;
					currentShotState = eState.DEAD;
				}
				
				// Alpha falls linearly with the remaining fade time. At fadingTimer 0.3 it is 0.3
				// / 0.6 × 0.71 ≈ 0.35, and it reaches 0 when the state turns DEAD.
				sprColor1.a = fadingTimer / FADE_TIME * alpha1;
				sprColor2.a = fadingTimer / FADE_TIME * alpha2;
				mySpr.color = sprColor1;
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
		myCollider.enabled = false;
		particles.Stop();

		currentShotState = eState.DYING;
	}
	
	//-- ManageHit -------------------------------------
	public override void ManageHit(float objectHealth, bool unbreakableObject = false)
	{
		// Breakable targets do not stop the fireball, so it keeps flying through them until
		// lifeTime ends.
		if(unbreakableObject == true)
			StartShotDeath();
	}

	//-- ManageDeflectorHit -------------------------------------
	protected override void ManageDeflectorHit()
	{

	}
}
