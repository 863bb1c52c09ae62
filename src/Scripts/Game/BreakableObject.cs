/*
 * Breakable scenery base. Hits arrive through the HitInterface callback set up in Awake. They are
 * routed by damage type into one shared path that subtracts health, and they trigger a short
 * shader flash and a throttled hit sound. When health reaches zero, the object moves from ALIVE to
 * BREAKING, turns off hit detection, plays a break sound and rolls for loot. Subclasses override
 * the hit and break steps to add particles and destroy the object.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour {
	[System.Serializable]
	public struct LootProbabilities {
		/// <summary>
		/// Percent chances that GenerateLoot checks in order. Their sum sets the share of rolls
		/// that drop nothing: 30 and 20 leave rolls 51 to 100 empty.
		/// </summary>
		public int credit;		// 0 - 100
		public int mines;		// 0 - 100
	}

	public enum eObjectState {
		NONE = 0,
		SPAWNING,
		ALIVE,
		BREAKING,
		DEAD,
	};
	[HideInInspector]
	public int mapZoneID;

	/// <summary>
	/// Only ALIVE accepts damage and can break. Breaking sets BREAKING.
	/// </summary>
	public eObjectState currentState;
	
	public float health;
	public int lootGems;
	
	public AudioClip hitSound;
	public AudioClip breakSound;

	public bool showDamage;

	public LootProbabilities lootProbabilities;
	public Renderer myRenderer;
	public HitInterface myHitInterface;

	public float hitFlashIntensity;
	public Color flashColor;
	protected const float FLASH_FX_TIME = 0.25f;
	protected bool isFlashing;
	protected float flashTimer;
	/// <summary>
	/// Peak flash strength, copied from hitFlashIntensity when a flash starts. LateUpdate scales it
	/// down as flashTimer runs out.
	/// </summary>
	protected float flashAmount;
	// Damage Txt
	private Vector3 dmgTxtPosition;
	private Color dmgTextColor = new Color(1, 0.8f, 0, 1);
	private float dmgTxtOffsetX;

	public FXManager.eFXType hitParticles;
	public FXManager.eFXType breakParticles;
	/// <summary>
	/// Time.time before which any further hit sound is suppressed.
	/// </summary>
	protected float hitSoundTimer;
	//-------------------------------------------------------------------------------------

	#region PUBLIC-METHODS
	protected virtual void Awake () {
		if (myHitInterface != null) {
			myHitInterface.sendDamageDelegate = new HitInterface.SendDamageDelegate(this.ManageDamage);
		} else {
			Debug.LogError("ERROR! El BreakableObject ("+gameObject.name+") NO tiene la HitInterface.");
		}
	}

	void LateUpdate() {
		if (isFlashing) {
			// Fades linearly from full strength to zero over FLASH_FX_TIME. With hitFlashIntensity
			// 0.8, after 0.1 s the timer is 0.15 and the shader gets 0.15/0.25*0.8 = 0.48.
			myRenderer.material.SetFloat("_FlashAmount", (flashTimer/FLASH_FX_TIME)*flashAmount );
			myRenderer.material.SetColor("_FlashColor", flashColor);
			
			flashTimer -= Time.deltaTime;
			if (flashTimer <= 0) {
				isFlashing = false;
			}
		} 
	}
	#endregion

	#region PRIVATE-METHODS
	/// <summary>
	/// Entry point for all hits, ignored unless ALIVE. GENERIC damage relies on the player id,
	/// NORMAL and HARPOON on the shot, and every other type goes to the elemental path, which
	/// accepts either.
	/// </summary>
	private void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId) {
		if (currentState != eObjectState.ALIVE) {
			return;
		}

		switch (damageType) {
			case Global.eDamageType.GENERIC:
				ApplyGenericDamage(damageValue, playerId);
				break;
			
			case Global.eDamageType.NORMAL:
			case Global.eDamageType.HARPOON:
				ApplyShotDamage(damageValue, shot);
				break;
				
			case Global.eDamageType.POISON:
			case Global.eDamageType.FIRE:
			case Global.eDamageType.ICE:
			default:
				ApplyElementalDamage(damageValue, damageType, shot, playerId);
				break;
		}
	}

	private void ApplyGenericDamage(float damageValue, Global.ePlayerId playerId) {
		// Damage without an owning player changes nothing: no health loss, no text and no break
		// check.
		if (playerId == Global.ePlayerId.NONE)
			return;
		
		health -= damageValue;

		// Text FX
		if (showDamage) {
			// Random horizontal jitter in [-0.15, 0.15]. The text starts three quarters of it to
			// the side (0.1 gives +0.075), and the full value is passed on to the text effect.
			dmgTxtOffsetX = UnityEngine.Random.Range(-0.15f, 0.15f);
			dmgTxtPosition = transform.position;
			dmgTxtPosition.x += dmgTxtOffsetX * 0.75f;
			FXManager.SpawnTextUPParab("-"+damageValue.ToString("0"), dmgTextColor, dmgTxtPosition, dmgTxtOffsetX, 2f);
		}

		// Break
		if (health <= 0) {
			StartObjectBroken();
		}
	}
	
	private void ApplyShotDamage(float damageValue, BaseShot shot) {
		// The shot receives the health from before this hit, even when damageValue is zero and
		// nothing was subtracted.
		float oldHealth = health;
		if (damageValue > 0) {
			ApplyGenericDamage(damageValue, shot.playerId);
			// Skips flash and hit sound when this hit has just broken the object.
			if (currentState != eObjectState.BREAKING) {
				StartObjectHit(shot.gameObject);
			}
		}

		shot.ManageHit(oldHealth);
	}

	private void ApplyElementalDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId=Global.ePlayerId.NONE) {
		float oldHealth = health;
		if (damageValue > 0) {
			if (shot) {
				ApplyGenericDamage(damageValue, shot.playerId);
				if (currentState != eObjectState.BREAKING) {
					StartObjectHit(shot.gameObject);
				}
				
				shot.ManageHit(oldHealth);
			} else {
				// Without a shot, the caller's playerId decides. With NONE, no health is lost, but
				// the flash and hit sound below still run.
				ApplyGenericDamage(damageValue, playerId);
				if (currentState != eObjectState.BREAKING) {
					StartObjectHit(null);
				}
			}
		}
	}

	protected virtual void StartObjectHit(GameObject shot) {
		StartFlashFX();
		// Spaces hit sounds at least 0.1 s apart, however many hits land.
		if (hitSound != null && hitSoundTimer < Time.time) {
			hitSoundTimer = Time.time + 0.1f;
			SoundManager.instance.PlaySoundAtPosition(hitSound, transform.position, mapZoneID);
		}
	}
	
	protected void StartFlashFX() {
		flashTimer = FLASH_FX_TIME;
		flashAmount = hitFlashIntensity;
		isFlashing = true;
	}

	protected virtual void StartObjectBroken() {
		// Makes breaking happen once, even if several hits drop health to zero.
		if (currentState != eObjectState.ALIVE)
			return;

		currentState = eObjectState.BREAKING;

		// Desactivamos el collider
		myHitInterface.SetObjectDestroyed(true);

		// Play Sound
		if (breakSound) {
			SoundManager.instance.PlaySoundAtPosition(breakSound, transform.position, mapZoneID);
		}

		// Generamos el loot
		GenerateLoot();
	}

	protected void GenerateLoot() {
		// Integer Range excludes the upper bound, so roll is 1 to 100. With credit 30 and mines
		// 20, rolls 1-30 spawn lootGems gems, 31-50 spawn one mine and 51-100 spawn nothing.
		int roll = Random.Range(1, 101);
		int sum = lootProbabilities.credit;

		// Credits
		if (roll <= sum) {
			LootManager.SpawnLoot(LootManager.eLootType.GEMS, lootGems, transform.position, 0.07f);
			return;
		}
		
		sum += lootProbabilities.mines;
		
		// Mines
		if (roll <= sum) {
			LootManager.SpawnLoot(LootManager.eLootType.MINES, 1, transform.position, 0.1f);
			return;
		}
	}
	#endregion
}
