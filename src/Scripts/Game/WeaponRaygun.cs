/*
 * Fires single raygun shots along a cannon that turns toward the movement input while the weapon
 * is not firing. SetCurrentAnimation drives the aiming on each call: CheckCurrentShotDirection
 * reads the input axes into a target angle, RotateCannon eases cannonAngle toward it with
 * SmoothDamp, and the result is written to cannonTrf. While shooting, any turn in progress is
 * frozen at the current angle. Shots spawn at the flare sprite with ±5 degrees of random spread.
 * The cannon is hidden when the weapon faces front.
 */
using UnityEngine;

public class WeaponRaygun : BaseWeapon
{
	private Renderer cannonRenderer;
	public Transform cannonTrf;
	private GameObject shotGO;
	private BaseShot baseShot;
	private float cannonAngle;
	private float cannonTargetAngle;
	private float lastCannonTargetAngle;
	private float cannonTransitionAngle;
	private float rotVelocity;
	private Vector2 currentMoveDirection;
	private Quaternion rotationQuat;
	private Vector3 cannonLocalPosition;
	private bool isRotating;
	public tk2dSprite fireFxSpr;
	public Renderer fireFXRenderer;
	public Light fireFXLight;
	private bool fireFxVisible;
	private float fireFXTimer;
	private bool fireSprImage;

	public override void Initialize()
	{
		if (initialized)
		{
			return;
		}
		base.Initialize();
		cannonRenderer = cannonTrf.GetComponent<Renderer>();
		currentMoveDirection = Vector2.zero;
		// Cannon offset under the weapon; SetCurrentAnimation flips the sign of X by facing.
		cannonLocalPosition = new Vector3(-0.01f, 0f, -0.01f);
		isRotating = false;
		ClearFlareFX();
		fireSprImage = false;
	}

	private void Start()
	{
		// cannonAngle defaults to 0 (pointing right), so a character that starts facing left has
		// its cannon turned to 180 before any input.
		if (character.lookDirection == Global.eDirection.LEFT)
		{
			cannonAngle = 180f;
			cannonTrf.rotation = Quaternion.AngleAxis(cannonAngle, Vector3.forward);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (!isDropping && !isPaused && fireFxVisible && fireFXTimer <= Time.time)
		{
			ClearFlareFX();
		}
	}

	protected override void Shoot()
	{
		if (lookDirection == Global.eDirection.LEFT || lookDirection == Global.eDirection.RIGHT)
		{
			// Spawns at the flare sprite's position with Z moved back by 0.07.
			shotSourcePosition.Set(fireFxSpr.transform.position.x, fireFxSpr.transform.position.y, fireFxSpr.transform.position.z + 0.07f);
			// The spread falls within [-5, 5] degrees; with cannonAngle 90 the shot leaves between
			// 85 and 95 degrees, roughly straight up.
			rotationQuat = Quaternion.AngleAxis(cannonAngle + Random.Range(-5f, 5f), Vector3.forward);
			// Levels 0-1 use prefab 0, 2-3 prefab 1, 4-5 prefab 2.
			int prefabIndex = currentLevel / 2;
			shotGO = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
			baseShot = shotGO.GetComponent<BaseShot>();
			baseShot.playerId = character.currentStatus.playerId;
			baseShot.damage = GetCurrentShotDamage();
			baseShot.range = currentProperties.range;
			baseShot.velocity = rotationQuat * Vector2.right.normalized * currentProperties.shotSpeed;
			myAudioSource.PlayOneShot(shotSound, shotVolume * SoundManager.instance.fxMasterVolume);
			fireFXTimer = Time.time + 0.1f;
			fireFXRenderer.enabled = true;
			fireFXLight.enabled = true;
			fireFxVisible = true;
			// Alternates flare frames: frame 0 at intensity 8, then frame 1 at intensity 4.
			fireSprImage = !fireSprImage;
			if (fireSprImage)
			{
				fireFxSpr.SetSprite("Raygun_fire/0");
				fireFXLight.intensity = 8f;
			}
			else
			{
				fireFxSpr.SetSprite("Raygun_fire/1");
				fireFXLight.intensity = 4f;
			}
		}
	}

	protected override void SetCurrentAnimation()
	{
		if (lookDirection != lastLookDirection)
		{
			lastLookDirection = lookDirection;
			switch (lookDirection)
			{
			case Global.eDirection.RIGHT:
				spriteAnim.Play("Raygun_R");
				// The cannon's X offset mirrors with facing: -0.01 facing right, 0.01 facing left.
				cannonLocalPosition.x = -0.01f;
				cannonTrf.localPosition = cannonLocalPosition;
				break;
			case Global.eDirection.LEFT:
				spriteAnim.Play("Raygun_L");
				cannonLocalPosition.x = 0.01f;
				cannonTrf.localPosition = cannonLocalPosition;
				break;
			case Global.eDirection.FRONT:
			case Global.eDirection.FRONT_SHAW:
				// Only the body animation changes; the cannon renderer is turned off in the else
				// branch below.
				spriteAnim.Play("Raygun_front");
				break;
			}
		}
		if (lookDirection == Global.eDirection.LEFT || lookDirection == Global.eDirection.RIGHT)
		{
			// When side-facing, the cannon is visible exactly when the weapon body is.
			cannonRenderer.enabled = myRenderer.enabled;
			// Aim follows input only while not shooting, so the cannon holds its angle while
			// firing.
			if (!isShooting)
			{
				CheckCurrentShotDirection();
				if (isRotating)
				{
					RotateCannon();
				}
				// Written on every call, even with no turn in progress.
				cannonTrf.rotation = Quaternion.AngleAxis(cannonAngle, Vector3.forward);
			}
			else if (isRotating)
			{
				StopCannonRotation();
			}
		}
		else
		{
			cannonRenderer.enabled = false;
		}
	}

	private void RotateCannon()
	{
		// The turn finishes within 0.01 degree of the transition angle, then snaps to the 0-360
		// target. For example, a transition angle of -90 snaps to 270, which is the same
		// orientation.
		if (Mathf.Abs(cannonAngle - cannonTransitionAngle) < 0.01f)
		{
			cannonAngle = cannonTargetAngle;
			isRotating = false;
		}
		else
		{
			// rotVelocity is carried between calls by reference; the 0.1 smooth time makes each
			// turn settle in roughly a tenth of a second.
			cannonAngle = Mathf.SmoothDamp(cannonAngle, cannonTransitionAngle, ref rotVelocity, 0.1f);
		}
	}

	private void StopCannonRotation()
	{
		// Setting lastCannonTargetAngle to the current angle means that, after shooting, the input
		// direction counts as new, so aiming resumes even if the stick never moved.
		cannonTargetAngle = cannonAngle;
		lastCannonTargetAngle = cannonAngle;
		isRotating = false;
	}

	private void CheckCurrentShotDirection()
	{
		currentMoveDirection.Set(GameInputManager.instance.hAxisValue, GameInputManager.instance.vAxisValue);
		if (currentMoveDirection.x != 0f || currentMoveDirection.y != 0f)
		{
			// 57.29578 converts radians to degrees. Atan2 returns -180 to 180, and negatives are
			// shifted into 0-360; input (0,-1) gives -90, which becomes 270.
			cannonTargetAngle = Mathf.Atan2(currentMoveDirection.y, currentMoveDirection.x) * 57.29578f;
			if (cannonTargetAngle < 0f)
			{
				cannonTargetAngle += 360f;
			}
			// Only a changed target starts a turn, so holding the same input does not restart
			// SmoothDamp.
			if (cannonTargetAngle != lastCannonTargetAngle)
			{
				lastCannonTargetAngle = cannonTargetAngle;
				// Between straight up and straight down the difference is exactly 180 degrees, so
				// the nudge decides the sweep direction. Facing right, 90 becomes 89.99;
				// DeltaAngle returns -179.99 and the transition angle is -90, so the cannon sweeps
				// through 0 on the right side. Facing left, 90.01 leads to 270 through 180.
				if (cannonAngle == 90f && cannonTargetAngle == 270f)
				{
					cannonAngle += ((lookDirection != Global.eDirection.RIGHT) ? 0.01f : (-0.01f));
				}
				else if (cannonAngle == 270f && cannonTargetAngle == 90f)
				{
					cannonAngle += ((lookDirection != Global.eDirection.RIGHT) ? (-0.01f) : 0.01f);
				}
				// Adding the shortest signed difference can leave 0-360. For example, from 350
				// toward 10, DeltaAngle is 20 and the transition angle is 370, so the cannon turns
				// 20 degrees instead of 340.
				cannonTransitionAngle = cannonAngle + Mathf.DeltaAngle(cannonAngle, cannonTargetAngle);
				isRotating = true;
			}
		}
	}

	/// <summary>
	/// Clearing fireFxVisible stops Update from calling this again until the next shot.
	/// </summary>
	protected override void ClearFlareFX()
	{
		fireFXRenderer.enabled = false;
		fireFXLight.enabled = false;
		fireFxVisible = false;
	}
}
