using UnityEngine;

public class Shuriken : BaseShot
{
	public float rotationSpeed;		// Grados por segundo; WeaponShurikens lo invierte hacia la derecha

	protected override void Update()
	{
		base.Update();

		if (isPaused || currentShotState != eState.ACTIVE)
			return;

		transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
	}
}
