/*
 * Throws one shuriken per shot from shotStartPoint, only while facing left or right, at 0 or 180
 * degrees with up to 3 degrees of random spread. Right-facing throws negate the shuriken's spin
 * speed. Every throw plays the sound and shows an alternating muzzle flare that Update hides after
 * 0.1 seconds. SetCurrentAnimation mirrors the weapon with a negative X scale when it faces left.
 */
using UnityEngine;

public class WeaponShurikens : BaseWeapon
{
	public tk2dSprite fireFxSprite;
	public Renderer fireFXRenderer;
	public Light fireFXLight;
	private bool fireFxVisible;
	private float fireFXTimer;
	private bool fireSprImage;
	public Transform shotStartPoint;
	private GameObject go;
	private Shuriken shot;

	public override void Initialize()
	{
		if (initialized)
		{
			return;
		}
		base.Initialize();
		ClearFlareFX();
		fireSprImage = false;
	}

	protected override void Update()
	{
		base.Update();
		if (!isDropping && !isPaused)
		{
			if (fireFxVisible && fireFXTimer <= Time.time)
			{
				ClearFlareFX();
			}
		}
	}

	protected override void Shoot()
	{
		if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
		{
			return;
		}
		shotSourcePosition = shotStartPoint.position;
		// Levels 0-1 use prefab 0, 2-3 prefab 1, 4-5 prefab 2.
		int prefabIndex = currentLevel / 2;
		// Keeps the prefab's own rotation; the direction of travel comes only from velocity.
		go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, shotPrefabs[prefabIndex].transform.rotation, SceneContainer.instance.transform);
		shot = go.GetComponent<Shuriken>();
		shot.playerId = character.currentStatus.playerId;
		shot.damage = GetCurrentShotDamage();
		shot.range = currentProperties.range;
		if (lookDirection == Global.eDirection.RIGHT)
		{
			shot.velocity = Global.GetVectorForAngle(0f + Random.Range(-3f, 3f)) * currentProperties.shotSpeed;
			// Negates the prefab's spin for right throws, so left and right throws spin in
			// opposite directions.
			shot.rotationSpeed = 0f - shot.rotationSpeed;
		}
		else
		{
			shot.velocity = Global.GetVectorForAngle(180f + Random.Range(-3f, 3f)) * currentProperties.shotSpeed;
		}
		myAudioSource.PlayOneShot(shotSound, shotVolume * SoundManager.instance.fxMasterVolume);
		fireFXTimer = Time.time + 0.1f;
		fireFXRenderer.enabled = true;
		fireFXLight.enabled = true;
		fireFxVisible = true;
		// Alternates flare frames: frame 0 at intensity 8, then frame 1 at intensity 4.
		fireSprImage = !fireSprImage;
		if (fireSprImage)
		{
			fireFxSprite.SetSprite("Shurikens_Flare/0");
			fireFXLight.intensity = 8f;
		}
		else
		{
			fireFxSprite.SetSprite("Shurikens_Flare/1");
			fireFXLight.intensity = 4f;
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
				spriteAnim.Play("Shurikens");
				base.transform.localScale = Vector3.one;
				break;
			case Global.eDirection.LEFT:
				spriteAnim.Play("Shurikens");
				base.transform.localScale = new Vector3(-1f, 1f, 1f);
				break;
			case Global.eDirection.FRONT:
			case Global.eDirection.FRONT_SHAW:
				spriteAnim.Play("Shurikens_front");
				base.transform.localScale = Vector3.one;
				break;
			}
		}
	}

	protected override void ClearFlareFX()
	{
		// Clearing fireFxVisible stops Update from calling this again until the next shot.
		fireFXRenderer.enabled = false;
		fireFXLight.enabled = false;
		fireFxVisible = false;
	}
}
