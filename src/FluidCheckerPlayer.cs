/*
 * Samples the fluid at an offset point and turns its properties into finalProperties, where each
 * movement factor is pulled toward 1 by effectAttenuation and exposed through read-only getters.
 * Within this class only Start samples, and later samples come from callers of the public
 * UpdateFluidProperties, which recomputes only on a change of fluid type. While unpaused, Update
 * applies instant kill or timed acid and fire damage from the latest final properties.
 */
using UnityEngine;

public class FluidCheckerPlayer : MonoBehaviour
{
	Vector3 worldPoint = Vector3.zero;
	TileMapManager.FluidProperties finalProperties = new TileMapManager.FluidProperties();
	public Vector2 fluidDetectPoint;

	TileMapManager.eFluidType lastFluidType;
	TileMapManager.FluidProperties fluidProperties;

	public TileMapManager.eFluidType fluidType { get { return finalProperties.fluidType; } }

	public float gravityScaleFactor { get { return finalProperties.gravityScaleFactor; } }
	public float speedXLimitFactor { get { return finalProperties.speedXLimitFactor; } }
	public float jumpForceFactor { get { return finalProperties.jumpForceFactor; } }
	public float jetpackForceFactor { get { return finalProperties.jetpackForceFactor; } }
	public float upForce { get { return finalProperties.upForce; } }
	public float groundDragFactor { get { return finalProperties.groundDragFactor; } }
	public float airDragFactor { get { return finalProperties.airDragFactor; } }

	public float fluidDamage { get { return finalProperties.damage; } }
	public bool fluidInstantKill { get { return finalProperties.instantKill; } }

	public float effectAttenuation;

	public bool autoApplyDamage;
	public float damageRate;
	HitInterface myHitInterface;
	float damageTimer;

	bool isPaused;

	void Awake()
	{
		lastFluidType = TileMapManager.eFluidType.NONE;
		myHitInterface = GetComponent<HitInterface>();
	}

	void Start()
	{
		UpdateFluidProperties();
		// This call is needed even though UpdateFluidProperties just ran. Starting outside fluid
		// matches lastFluidType NONE, so no change is seen and finalProperties would keep its
		// default values.
		CalculateFinalProperties();
	}

	void Update()
	{
		if(isPaused)
			return;

		if (autoApplyDamage)
			ManageAutoApplyDamage();
	}

	public TileMapManager.eFluidType UpdateFluidProperties()
	{
		worldPoint.Set(transform.position.x + fluidDetectPoint.x, transform.position.y + fluidDetectPoint.y, transform.position.z);
		fluidProperties = GameState.instance.tilemapManager.GetFluidPropertiesAtPosition(worldPoint);

		if (fluidProperties.fluidType != lastFluidType)
		{
			lastFluidType = fluidProperties.fluidType;

			if (fluidProperties.fluidType != TileMapManager.eFluidType.NONE)
				EnterFluid();

			CalculateFinalProperties();
		}

		return fluidProperties.fluidType;
	}

	private void CalculateFinalProperties()
	{
		// Attenuation applies only inside a fluid. Example: gravityScaleFactor 0.4 with
		// effectAttenuation 0.5 gives Lerp(0.4, 1, 0.5) = 0.7. A weight of 1 cancels the fluid's
		// effect and 0 keeps it, and Mathf.Lerp clamps the weight to 0..1.
		float a = (fluidProperties.fluidType == TileMapManager.eFluidType.NONE) ? 0f : effectAttenuation;
		finalProperties.fluidType = fluidProperties.fluidType;
		finalProperties.gravityScaleFactor = Mathf.Lerp(fluidProperties.gravityScaleFactor, 1f, a);
		finalProperties.speedXLimitFactor = Mathf.Lerp(fluidProperties.speedXLimitFactor, 1f, a);
		finalProperties.jumpForceFactor = Mathf.Lerp(fluidProperties.jumpForceFactor, 1f, a);
		finalProperties.jetpackForceFactor = Mathf.Lerp(fluidProperties.jetpackForceFactor, 1f, a);
		finalProperties.upForce = Mathf.Lerp(fluidProperties.upForce, 1f, a);
		finalProperties.groundDragFactor = Mathf.Lerp(fluidProperties.groundDragFactor, 1f, a);
		finalProperties.airDragFactor = Mathf.Lerp(fluidProperties.airDragFactor, 1f, a);
		// Damage and instant kill pass through without attenuation.
		finalProperties.damage = fluidProperties.damage;
		finalProperties.instantKill = fluidProperties.instantKill;
	}

	private void ManageAutoApplyDamage()
	{
		if(fluidInstantKill)
		{
			// This fires on every unpaused frame while in such fluid, with no timer.
			myHitInterface.sendInstantKillDelegate();
		}
		else if (fluidDamage > 0f)
		{
			damageTimer -= Time.deltaTime;
			if (damageTimer < 0f)
			{
				// After the first hit, damage repeats every damageRate seconds. Other fluid types
				// with damage only restart the timer.
				damageTimer = damageRate;
				switch (fluidType)
				{
					case TileMapManager.eFluidType.ACID:
						myHitInterface.SendDamage(fluidDamage, Global.eDamageType.ACID, null, Global.ePlayerId.NONE);
						break;
					case TileMapManager.eFluidType.LAVA:
						myHitInterface.SendDamage(fluidDamage, Global.eDamageType.FIRE, null, Global.ePlayerId.NONE);
						break;
				}
			}
		}
	}

	private void EnterFluid()
	{
		damageTimer = 0f;
	}

	void OnPauseGame()
	{
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}

	/// <summary>
	/// Returns the last sampled point, or the one set by OnDrawGizmos. It is not refreshed here.
	/// </summary>
	public Vector3 worldDetectPoint { get { return worldPoint; } }

	void OnDrawGizmos()
	{
		worldPoint.Set(transform.position.x + fluidDetectPoint.x, transform.position.y + fluidDetectPoint.y, transform.position.z);
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(worldPoint, 0.02f);
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(worldPoint, 0.02f);
	}
}
