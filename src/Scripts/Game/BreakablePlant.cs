/*
 * Single-hit decorative plant: any damage from its HitInterface, or any trigger contact tagged
 * Shot, breaks it at once. Breaking runs only once, guarded by the internal state. In order, it
 * rolls for gem loot, disables the collider, spawns leaf and light effects chosen by plantType,
 * plays a sound, records DESTROYED in the optional PersistentState, sends the optional achievement
 * and destroys the GameObject. An optional sprite animator is replayed after random idle pauses.
 */
using UnityEngine;

public class BreakablePlant : MonoBehaviour {
	
	public enum eBreakableDecoPlantType {
		BLUE = 0,
		ORANGE,
		RED_FLOWER,
		RED_BALLS,
		VIOLET,
		EYE_TRUMPET
	};
	
	private enum eState {
		ALIVE = 0,
		BREAKING,
	};

	[HideInInspector]
	public int mapZoneID;
	public AudioClip breakSound;

	public int lootValue;
	/// <summary>
	/// Chance from 0 to 1, compared against Random.value. A value of 0.25 drops gems about one
	/// break in four, and 1 always drops.
	/// </summary>
	public float lootProbability;

	public eBreakableDecoPlantType plantType;
	private eState currentState;

	public HitInterface myHitInterface;
	public PersistentState myPersistentState;
	public Achievement myAchievement;
	public tk2dSpriteAnimator myAnim;   // UTILIZADA PARA UNA PEQUEÑA ANIMACIÓN DE LA BOLA ROJA DE PLANTA
	/// <summary>
	/// Seconds left before the idle animation replays. It counts down only while the clip is
	/// stopped.
	/// </summary>
	private float pauseTimer;
	
	void Awake () {
		// No null check here, so the HitInterface reference must be assigned.
		myHitInterface.sendDamageDelegate = new HitInterface.SendDamageDelegate(this.ManageDamage);
		SetNewPauseTime();
	}

	void Update() {
		// UTILIZADA PARA UNA PEQUEÑA ANIMACIÓN DE LA BOLA ROJA DE PLANTA
		if (myAnim && !myAnim.Playing) {
			// Each stop is followed by a fresh 1 to 6 s wait before Play restarts the clip.
			pauseTimer -= Time.deltaTime;
			if (pauseTimer < 0f) {
				SetNewPauseTime();
				myAnim.Play();
			}
		}
	}

	void SetNewPauseTime() {
		// 1 s plus up to 5 s, giving a pause between 1 and 6 s.
		pauseTimer = 1f + UnityEngine.Random.Range(0f, 5f);
	}
	
	/// <summary>
	/// Value, type, shot and player are all ignored: any hit breaks the plant.
	/// </summary>
	void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId) {
		StartObjectBroken();
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.tag == "Shot") {
			StartObjectBroken();
		}
	}
	
	void StartObjectBroken() {
		if (currentState != eState.ALIVE) {
			return;
		}
		
		// Set before anything else, so a second hit or trigger returns at the guard above.
		currentState = eState.BREAKING;

		// Generamos el loot
		if (UnityEngine.Random.value <= lootProbability) {
			LootManager.SpawnLoot(LootManager.eLootType.GEMS, lootValue, transform.position);
		}
		
		// Desactivamos el colider
		GetComponent<Collider2D>().enabled = false;
		
		// Lanzamos las particulas
		switch(plantType) {

		case eBreakableDecoPlantType.BLUE:
			StartBreakFX_Blue();
			break;

		case eBreakableDecoPlantType.ORANGE:
			StartBreakFX_Orange();
			break;

		case eBreakableDecoPlantType.RED_FLOWER:
			StartBreakFX_RedFlower();
			break;

		case eBreakableDecoPlantType.RED_BALLS:
			StartBreakFX_RedBalls();
			break;

		case eBreakableDecoPlantType.VIOLET:
			StartBreakFX_Violet();
			break;

		case eBreakableDecoPlantType.EYE_TRUMPET:
			StartBreakFX_EyeTrumpet();
			break;
		}
		
		// Play SFX
		if (breakSound) {
			SoundManager.instance.PlaySoundAtPosition(breakSound, transform.position, mapZoneID, 0.3f);
		}
		
		// Save state
		if (myPersistentState) {
			// Marked DESTROYED only when a PersistentState is assigned.
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}
		
		// Send Achievement
		if (myAchievement) {
			myAchievement.SendAchievement();
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Effects stack upward: leaves at +0.05, then the light 0.3 higher at +0.35.
	/// </summary>
	private void StartBreakFX_Blue() {
		Vector3 pos = transform.position;
		pos.y += 0.05f;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_BLUE, pos);
		
		pos.y += 0.3f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_VIOLET, pos);
	}
	
	private void StartBreakFX_Orange() {
		Vector3 pos = transform.position;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_GREEN, pos);
		
		pos.y += 0.1f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_ORANGE, pos);
	}
	
	private void StartBreakFX_RedFlower() {
		Vector3 pos = transform.position;
		pos.y += 0.05f;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_BLUE, pos);
		
		pos.y += 0.25f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_RED, pos);
	}
	
	private void StartBreakFX_RedBalls() {
		Vector3 pos = transform.position;
		pos.y += 0.05f;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_VIOLET, pos);
		
		pos.y += 0.25f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_RED, pos);
	}
	
	private void StartBreakFX_Violet() {
		Vector3 pos = transform.position;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_VIOLET, pos);
		
		pos.y += 0.1f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_VIOLET, pos);
	}

	/// <summary>
	/// Leaves at the base, then two yellow lights at +0.2 and +0.4.
	/// </summary>
	private void StartBreakFX_EyeTrumpet() {
		Vector3 pos = transform.position;
		FXManager.SpawnFX(FXManager.eFXType.LEAVES_BROWN, pos);
		
		pos.y += 0.2f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_YELLOW, pos);

		pos.y += 0.2f;
		FXManager.SpawnFX(FXManager.eFXType.PLANT_LIGHT_YELLOW, pos);
	}
}
