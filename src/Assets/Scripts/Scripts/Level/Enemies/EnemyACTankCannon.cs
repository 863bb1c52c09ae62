/*
 * Turns the tank's cannon toward the current shot marker, or toward the first player's character
 * when there is no marker, and starts or stops the charge particles used during the tank's
 * warm-up.
 */
using UnityEngine;

public class EnemyACTankCannon : MonoBehaviour
{
	public float rotationSpeed;
	public Transform targetMarkTrf;
	public ParticleSystem chargeParticles1;
	public ParticleSystem chargeParticles2;
	private Transform characterTrf;
	private float cannonAngle;
	private Vector3 cannonEulerAngles;

	private void Start()
	{
		if (PlayersManager.instance.character1 != null)
		{
			this.characterTrf = PlayersManager.instance.character1.transform;
		}
	}

	public void UpdateCannonRotation()
	{
		float angleDelta;
		if (this.targetMarkTrf)
		{
			// Each call closes a fraction of the shortest angular gap: at 350 degrees aiming at 10
			// the gap is 20, so with rotationSpeed 2 and a 0.02-second frame the angle grows by
			// 0.8.
			float targetAngle = Global.Angle360(this.targetMarkTrf.position - base.transform.position);
			angleDelta = Mathf.DeltaAngle(this.cannonAngle, targetAngle);
		}
		else
		{
			float targetAngle = Global.Angle360(this.characterTrf.position - base.transform.position);
			angleDelta = Mathf.DeltaAngle(this.cannonAngle, targetAngle);
		}
		this.cannonAngle += angleDelta * this.rotationSpeed * Time.deltaTime;
		this.cannonEulerAngles.z = this.cannonAngle;
		base.transform.eulerAngles = this.cannonEulerAngles;
	}

	public bool CheckTargetInSight()
	{
		return true;
	}

	public void StartChargeParticles()
	{
		this.chargeParticles1.Play();
		this.chargeParticles2.Play();
	}

	public void StopChargeParticles()
	{
		this.chargeParticles1.Stop();
		this.chargeParticles2.Stop();
		this.chargeParticles2.Clear();
	}
}
