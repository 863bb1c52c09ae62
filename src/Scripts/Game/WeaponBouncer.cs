/*
 * Fires a fan of Bouncer shots to the left or right from shotStartPoint, with the number of shots
 * and the prefab chosen by currentLevel. Shoot lights the flash renderer and light and sets a
 * 0.1-second timer, and Update switches them off through ClearFlareFX once it expires.
 * SetCurrentAnimation picks the sprite animation and mirrors the weapon when the look direction
 * changes.
 */
using UnityEngine;

public class WeaponBouncer : BaseWeapon
{
	public tk2dSprite fireFxSprite;
	public Renderer fireFXRenderer;
	public Light fireFXLight;
	private bool fireFxVisible;
	private float fireFXTimer;
	public Transform shotStartPoint;
	private GameObject go;
	private Bouncer shot;
	private Quaternion rotationQuat;

	// Abanico de disparos según el nivel (grados respecto a la dirección del arma)
	private static float[] shotAngles1 = new float[] { 0f };
	private static float[] shotAngles2 = new float[] { 8f, -8f };
	private static float[] shotAngles3 = new float[] { 15f, 0f, -15f };

	public override void Initialize()
	{
		// Later calls return early, so base setup and the flash reset run only once.
		if (initialized)
		{
			return;
		}
		base.Initialize();
		ClearFlareFX();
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
		// FRONT and FRONT_SHAW fire nothing.
		if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
		{
			return;
		}
		shotSourcePosition = shotStartPoint.position;
		float baseAngle = (lookDirection == Global.eDirection.LEFT) ? 180f : 0f;
		// Level 0 fires one shot, levels 1 and 2 fire two, and level 3 or higher fires three.
		float[] shotAngles = (currentLevel < 1) ? shotAngles1 : ((currentLevel < 3) ? shotAngles2 : shotAngles3);
		// Integer division shares prefabs between levels; for example, level 3 gives index 1.
		int prefabIndex = currentLevel / 2;
		for (int i = 0; i < shotAngles.Length; i++)
		{
			// Las pelotas rebotan en paredes y suelo hasta que se acaba su tiempo (range)
			rotationQuat = Quaternion.AngleAxis(baseAngle + shotAngles[i], Vector3.forward);
			go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
			shot = go.GetComponent<Bouncer>();
			shot.playerId = character.currentStatus.playerId;
			shot.damage = GetCurrentShotDamage();
			shot.range = currentProperties.range;
			// Facing left with a +8 offset turns Vector2.right by 188 degrees before scaling by
			// shotSpeed.
			shot.velocity = rotationQuat * Vector2.right * currentProperties.shotSpeed;
		}
		myAudioSource.PlayOneShot(shotSound, shotVolume * SoundManager.instance.fxMasterVolume);
		fireFXTimer = Time.time + 0.1f;
		fireFXRenderer.enabled = true;
		fireFXLight.enabled = true;
		fireFxVisible = true;
	}

	protected override void SetCurrentAnimation()
	{
		if (lookDirection != lastLookDirection)
		{
			lastLookDirection = lookDirection;
			switch (lookDirection)
			{
			case Global.eDirection.RIGHT:
				spriteAnim.Play("Bouncer");
				base.transform.localScale = Vector3.one;
				break;
			case Global.eDirection.LEFT:
				spriteAnim.Play("Bouncer");
				// A negative X scale mirrors the weapon sprite to face left.
				base.transform.localScale = new Vector3(-1f, 1f, 1f);
				break;
			case Global.eDirection.FRONT:
			case Global.eDirection.FRONT_SHAW:
				spriteAnim.Play("Bouncer_front");
				base.transform.localScale = Vector3.one;
				break;
			}
		}
	}

	protected override void ClearFlareFX()
	{
		fireFXRenderer.enabled = false;
		fireFXLight.enabled = false;
		fireFxVisible = false;
	}
}
