using UnityEngine;

public class WeaponDeflektor : BaseWeapon
{
	// El escudo: un collider con tag "Deflector" delante del arma. Los disparos enemigos que lo tocan
	// vuelven contra quien los lanzó (BaseShot.useDeflector) y el daño de contacto no pasa (ContactDamage)
	public Collider2D deflectorCollider;
	public Renderer deflectorRenderer;
	private float deflectorTimer;

	public override void Initialize()
	{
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
			if (deflectorCollider.enabled && deflectorTimer <= Time.time)
			{
				ClearFlareFX();
			}
		}
	}

	// Cada disparo levanta el escudo durante "range" segundos
	protected override void Shoot()
	{
		if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
		{
			return;
		}
		if (!deflectorCollider.enabled)
		{
			myAudioSource.PlayOneShot(shotSound, shotVolume * SoundManager.instance.fxMasterVolume);
		}
		deflectorTimer = Time.time + currentProperties.range;
		deflectorCollider.enabled = true;
		deflectorRenderer.enabled = true;
	}

	protected override void SetCurrentAnimation()
	{
		if (lookDirection != lastLookDirection)
		{
			lastLookDirection = lookDirection;
			switch (lookDirection)
			{
			case Global.eDirection.RIGHT:
				spriteAnim.Play("Deflektor");
				base.transform.localScale = Vector3.one;
				break;
			case Global.eDirection.LEFT:
				spriteAnim.Play("Deflektor");
				base.transform.localScale = new Vector3(-1f, 1f, 1f);
				break;
			case Global.eDirection.FRONT:
			case Global.eDirection.FRONT_SHAW:
				ClearFlareFX();
				spriteAnim.Play("Deflektor_front");
				base.transform.localScale = Vector3.one;
				break;
			}
		}
	}

	protected override void ClearFlareFX()
	{
		deflectorCollider.enabled = false;
		deflectorRenderer.enabled = false;
	}
}
