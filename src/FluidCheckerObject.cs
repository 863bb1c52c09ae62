/*
 * Samples the fluid at an offset point under the object on every unpaused frame, through the
 * tilemap manager. When autoApplyProperties is set, entering a fluid scales the Rigidbody2D drag
 * and gravity from the values captured in Start, and leaving restores them, with an optional
 * splash on each change of fluid type. Separately, autoApplyDamage sends timed acid or fire damage
 * while the sampled fluid has positive damage.
 */
using UnityEngine;

public class FluidCheckerObject : MonoBehaviour
{
	Vector3 worldPoint = Vector3.zero;

	public TileMapManager.FluidProperties fluidProperties { get; private set; }

	public Rigidbody2D myRigidbody;
	public Vector2 fluidDetectPoint;

	/// <summary>
	/// Fluid type at the last handled change. Comparing against it makes enter, exit and splash
	/// happen once per transition rather than every frame.
	/// </summary>
	TileMapManager.eFluidType lastFluidType;

	public TileMapManager.eFluidType fluidType { get { return fluidProperties.fluidType; } }
	public float speedXLimitFactor { get { return fluidProperties.speedXLimitFactor; } }

	public float fluidDragScale;
	public float fluidGravityScale;

	public bool autoApplyProperties;
	public bool showSplashFX;

	float originalDrag;
	float originalGravity;

	public bool autoApplyDamage;
	public float damageRate;
	public HitInterface myHitInterface;
	float damageTimer;

	bool isPaused;


	void Start()
	{
		// Baselines are read from myRigidbody before any fluid scaling, so that ExitFluid can
		// restore them exactly.
		originalDrag = myRigidbody.drag;
		originalGravity = myRigidbody.gravityScale;

		UpdateFluidProperties();

		// Seeding with the starting fluid stops the first Update from treating that fluid as a new
		// entry and splashing.
		lastFluidType = fluidProperties.fluidType;

		if (autoApplyProperties)
		{
			if (fluidProperties.fluidType == TileMapManager.eFluidType.NONE)
				ExitFluid();
			else
				EnterFluid();
		}
	}


	void Update()
	{
		if(isPaused)
			return;

		UpdateFluidProperties();

		if(autoApplyProperties)
			AutoApplyProperties();

		if (autoApplyDamage)
			ManageAutoApplyDamage();
	}

	private void UpdateFluidProperties()
	{
		worldPoint.Set(transform.position.x + fluidDetectPoint.x, transform.position.y + fluidDetectPoint.y, transform.position.z);
		fluidProperties = GameState.instance.tilemapManager.GetFluidPropertiesAtPosition(worldPoint);
	}

	private void UpdateWorldPositionValues()
	{
		worldPoint.Set(transform.position.x + fluidDetectPoint.x, transform.position.y + fluidDetectPoint.y, transform.position.z);
	}

	private void AutoApplyProperties()
	{
		if (fluidProperties.fluidType != lastFluidType)
		{
			if (fluidProperties.fluidType == TileMapManager.eFluidType.NONE)
			{
				// The exit splash uses lastFluidType, the fluid just left, because the current
				// type is NONE.
				ExitFluid();
				if (showSplashFX)
					ShowSplashFX(lastFluidType);
			}
			else
			{
				EnterFluid();
				if (showSplashFX)
					ShowSplashFX(fluidProperties.fluidType);
			}

			lastFluidType = fluidProperties.fluidType;
		}
	}

	private void ManageAutoApplyDamage()
	{
		if (fluidProperties.damage > 0f)
		{
			// damageTimer starts at zero, so the first frame in damaging fluid drives it negative
			// and hits at once, then again every damageRate seconds. The timer is not reset on
			// leaving. Fluid types other than ACID and LAVA only restart it.
			damageTimer -= Time.deltaTime;
			if (damageTimer < 0f)
			{
				damageTimer = damageRate;
				switch (fluidProperties.fluidType)
				{
					case TileMapManager.eFluidType.ACID:
						myHitInterface.SendDamage(fluidProperties.damage, Global.eDamageType.ACID, null, Global.ePlayerId.NONE);
						break;
					case TileMapManager.eFluidType.LAVA:
						myHitInterface.SendDamage(fluidProperties.damage, Global.eDamageType.FIRE, null, Global.ePlayerId.NONE);
						break;
				}
			}
		}
	}

	private void EnterFluid()
	{
		myRigidbody = GetComponent<Rigidbody2D>();
		if (myRigidbody != null)
		{
			// Example: originalDrag 2, groundDragFactor 3 and fluidDragScale 0.5 give a drag of 3.
			myRigidbody.drag = originalDrag * fluidProperties.groundDragFactor * fluidDragScale;
			myRigidbody.gravityScale = originalGravity * fluidProperties.gravityScaleFactor * fluidGravityScale;
		}
	}

	private void ExitFluid()
	{
		myRigidbody = GetComponent<Rigidbody2D>();
		if (myRigidbody != null)
		{
			myRigidbody.drag = originalDrag;
			myRigidbody.gravityScale = originalGravity;
		}
	}

	public void RestoreRigidbodyValues()
	{
		ExitFluid();
		// Clearing lastFluidType means that, if the object is still in a fluid, the next Update
		// with autoApplyProperties sees a change and reapplies the scaling and splash.
		lastFluidType = TileMapManager.eFluidType.NONE;
		UpdateFluidProperties();
	}

	private void ShowSplashFX(TileMapManager.eFluidType fxType)
	{
		Vector3 pos = worldDetectPoint;
		pos.z -= 0.05f;
		switch (fxType)
		{
			case TileMapManager.eFluidType.WATER:
				FXManager.SpawnFX(FXManager.eFXType.SPLASH_WATER, pos);
				break;
			case TileMapManager.eFluidType.ACID:
				FXManager.SpawnFX(FXManager.eFXType.SPLASH_ACID, pos);
				break;
			case TileMapManager.eFluidType.LAVA:
				FXManager.SpawnFX(FXManager.eFXType.SPLASH_LAVA, pos);
				break;
		}
	}

	void OnPauseGame()
	{
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}

	public Vector3 worldDetectPoint
	{
		get
		{
			// A disabled component gets no Update, so worldPoint may be stale and is recomputed
			// here.
			if (enabled)
				return worldPoint;
			else
			{
				UpdateWorldPositionValues();
				return worldPoint;
			}
		}
	}

	void OnDrawGizmos()
	{
		worldPoint.Set(transform.position.x + fluidDetectPoint.x, transform.position.y + fluidDetectPoint.y, transform.position.z);
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(worldPoint, 0.03f);
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(worldPoint, 0.02f);
	}
}
