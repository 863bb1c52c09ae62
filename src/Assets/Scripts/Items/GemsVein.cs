/*
 * A breakable gem vein. A hit flashes it, spawns a rock or crystal burst when it is visible and
 * plays a throttled hit sound. Breaking runs once from ALIVE: it plays the break sound, spawns two
 * FX, generates loot, records the DESTROYED persistent state and destroys the object.
 */
using UnityEngine;

public class GemsVein : BreakableObject {

	//########################################################
	//Enumrations Members
	//and Internal Data Structures
	//########################################################

	public enum eGemsVeinType{ROCK, CRYSTAL};

	//########################################################
	//Public Members
	//########################################################
	public eGemsVeinType veinType;

    //########################################################
	//Private Members
	//########################################################

    private PersistentState myPersistentState;

    //[MAIN_METHODS]
	//========================================================
	protected override void Awake()
	{
		base.Awake();
        // Optional. It is null-checked before use at break time.
        myPersistentState = GetComponent<PersistentState>();
	}

	//--------------------------------------------
	protected override void StartObjectHit(GameObject shot)
	{
		StartFlashFX();

		// FX spawn only while the renderer is visible to some camera.
		if(myRenderer.isVisible)
		{
			switch (veinType)
			{
				case eGemsVeinType.ROCK:
					// At the shot's position when a shot is given, otherwise at the vein's own
					// position.
					FXManager.SpawnFX(FXManager.eFXType.STONE_BURST_SMALL_BROWN, shot ? shot.transform.position : transform.position);
					break;
				case eGemsVeinType.CRYSTAL:
					FXManager.SpawnFX(FXManager.eFXType.CRYSTAL_BURST_SMALL, shot ? shot.transform.position : transform.position);
					break;
			}
		}
        
		if(hitSound != null)
		{
			// Throttles the hit sound to one per 0.1 s.
			if(hitSoundTimer < Time.time)
		    {
				hitSoundTimer = (Time.time + 0.1f);
				SoundManager.instance.PlaySoundAtPosition(hitSound, transform.position, mapZoneID, 1.0f, 1.0f);
			}
		}
	}

	//-----------------------------------------------
	protected override void StartObjectBroken()
	{
        // Guards against breaking twice.
        if(currentState != eObjectState.ALIVE) return;
        
      	currentState = eObjectState.BREAKING;
               	
       	FXManager.eFXType fxID = ((veinType == eGemsVeinType.ROCK) ? FXManager.eFXType.BREAKING_TRASH : FXManager.eFXType.GLASS_BREAK_MEDIUM);
       	Vector3 fxPosition = transform.position;

       	if(breakSound)
       	{
			SoundManager.instance.PlaySoundAtPosition(breakSound, transform.position, mapZoneID, 1.0f, 1.0f);
		}

		if(myRenderer.isVisible)
		{
			// The first FX is shifted left by FLASH_FX_TIME, and the second sits 0.5 to the right
			// of it.
			fxPosition.x -= FLASH_FX_TIME;
			FXManager.SpawnFX(fxID, fxPosition);
			fxPosition.x += 0.5f;
			FXManager.SpawnFX(fxID, fxPosition);
		}

       	// Loot is generated before the object is destroyed.
       	GenerateLoot();

        if(myPersistentState)
        {
            myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
        }

		Destroy(gameObject);
	}
}
