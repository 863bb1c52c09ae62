/*
 * Base pickup for collectible items. Start can launch a random drop impulse, schedule a repeating
 * shader flash and arm a lifetime countdown, and Update then drives the sine hover and the
 * countdown. The first collider whose tag starts with "Character" to touch an enabled item marks
 * it collected, notifies its chest, sends the pick effect to PlayersManager, records persistent
 * state and calls the virtual StartItemCollected, which plays the feedback and destroys the
 * object. OnPauseGame and OnResumeGame freeze and restore the rigidbody. InitializeStaticData must
 * run before any magnet pull, because the magnet filter is static.
 */
using UnityEngine;
using System;

//
// BaseItem
//
public class BaseItem : MonoBehaviour {

	//LOGIC
	//----------------------------
	protected bool collected = false;

	//BASE_COMPONENTS
	//----------------------------
	public tk2dSprite mySprite;
	public Renderer myRenderer;
	public Rigidbody2D myRigidbody;

	//DROP_ANIM_FIELDS
	//-----------------------------
	[Header("Drop Anim")]
	public bool showDropAnimation;

	//FLASH_FX_FIELDS
	//-----------------------------
	[Header("Flash FX")]
	public bool showFlashFX;
	/// <summary>
	/// Seconds between flashes for InvokeRepeating. It is read only in Start, so changing it later
	/// has no effect.
	/// </summary>
	public float flashPeriod = 1.5f;
	private bool flashActive = false;
	/// <summary>
	/// Written to the shader's _FlashAmount. StartFlashFX sets it to 1, and LateUpdate lowers it by
	/// 3 per second, so each flash fades in about a third of a second.
	/// </summary>
	private float flashAmount = 0f;

	//HOVER_ANIM
	//----------------------------
	[Header("Hover Animation")]
	public bool hoverAnimActive = false;
	/// <summary>
	/// Captured once in Start. Hover writes the whole currPosition, including the x and z taken in
	/// Start, so a hovering item stays pinned to its start x.
	/// </summary>
	private float startYPos;
	/// <summary>
	/// Hover amplitude: y swings between startYPos - 0.1 and startYPos + 0.1.
	/// </summary>
	private const float MAX_Y_OFFSET = 0.1f;
	private Vector3 currPosition;
	/// <summary>
	/// Hover phase in radians. It advances 1.5 per second, so one full bob takes 2π/1.5 ≈ 4.2 s.
	/// </summary>
	private float sinValue;
	
	//LIFE_TIME_CONTROL
	//----------------------------
	[Header("Life Time")]
	public float lifeTime = 0.0f;
	/// <summary>
	/// Set only in Start when lifeTime &gt; 0, so a lifeTime of 0 means the item never expires.
	/// </summary>
	private bool useLifeTime = false;
	/// <summary>
	/// Guards the blink InvokeRepeating so it is scheduled only once.
	/// </summary>
	private bool blinkActive = false;

	//MAGNET
	//----------------------------
	private static ContactFilter2D magnetContactFilter;
	/// <summary>
	/// A one-slot buffer, because the magnet test only needs to know whether anything blocks the
	/// path.
	/// </summary>
	private RaycastHit2D[] magnetRaycastResults;

	//SOUND_FX
	//----------------------------
	[Header("SFX")]
	public AudioClip collectSound;

	//PARTICLE_FX
	//---------------------------
	[Header("Particles FX")]
	public FXManager.eFXType collectFX;

	//ITEM_VALUES
	//---------------------------
	[Header("Item Values")]
	public string collectTextMsg;

	//PERSISTENT_STATE
	//---------------------------
	[Header("Others")]
	public bool useMagnet = false;
	/// <summary>
	/// Checked in Awake, so it must already be true in the inspector for myPersistentState to be
	/// fetched. SetupForChest and SetupAsSpawnedLoot clear it.
	/// </summary>
	public bool persistentStateEnabled = false;

	//PRIVATE FIELDS
	//---------------------------
	private AlienChest myAlienChest;
	protected PersistentState myPersistentState;
	/// <summary>
	/// Holds velocity, angular velocity and the kinematic flag from OnPauseGame until OnResumeGame.
	/// </summary>
	private Global.BasicRigidbodyBackup rigidbodyBackup;
	/// <summary>
	/// When false, collection and magnet pull are both ignored. SetupForChest sets it.
	/// </summary>
	protected bool isEnabled = true;
	public ItemInfo itemInfo;

	//FLAGS
	//--------------------------
	protected bool isPaused;

	//[Structures Members]
	//========================================================
	[Serializable]
	public class ItemInfo
	{
		public eItemType itemType;
		public BaseWeapon.eWeaponType weaponType;
		public BaseGear.eGearType gearType;
		public Character.ePowerUpType powerupType;
		/// <summary>
		/// intValue is shown for MINE_AMMO and as the count text in gem subclasses. floatValue is
		/// shown for EXP_POINTS, rounded with format "0".
		/// </summary>
		public int intValue;
		public float floatValue;
	}

	//[Enumerations Members]
	//========================================================
	public enum eItemType{NONE=0, CREDIT_POINTS=1, HP_RESTORE, HP_MAX_UPGRADE, JET_MAX_UPGRADE, EXP_POINTS, LEVELUP, 
						  /// <summary>
						  /// Members after CREDIT_POINTS=1 count up by one, so TREASURE_KEY is 13.
						  /// Unity serializes enum fields as integers, so inserting a member in the
						  /// middle changes what saved assets mean.
						  /// </summary>
						  WEAPON_COUPON, GEAR_COUPON, POWER_UP, JET_RESTORE, MINE_AMMO, MINE_MAX_UPGRADE, TREASURE_KEY};

	//---------------------------
	public static void InitializeStaticData()
	{
		//Setup magnet contact filter
		string[] magnetLayers = new string[] {"Ground", "MapObjects", "QuestItems"};
		// GetMask combines the bits of the named layers.
		LayerMask magnetLayerMask = new LayerMask(){ value = LayerMask.GetMask(magnetLayers)};

		// One filter is shared by every item and set nowhere else here, so this must run before
		// any magnet raycast.
		magnetContactFilter.SetLayerMask(magnetLayerMask);
		// Trigger colliders on the path never count as obstacles.
		magnetContactFilter.useTriggers = false;
	}

	//==================================================
	protected virtual void Awake()
	{
		// Allocated once per instance and reused by every magnet raycast.
		magnetRaycastResults = new RaycastHit2D[1];

		if(persistentStateEnabled)
		{
			myPersistentState = GetComponent<PersistentState>();
		}
	}

	//==================================================
	protected virtual void Start()
	{
		if(showDropAnimation)
		{
			SetupDropAnimation();
		}

		if(showFlashFX)
		{
			// The first flash comes 0.5 s after Start, then one every flashPeriod seconds.
			InvokeRepeating("StartFlashFX", 0.5f, flashPeriod);
		}

		if(lifeTime > 0.0f)
		{
			useLifeTime = true;
		}

		startYPos = transform.position.y;
		currPosition = transform.position;
		sinValue = 0.0f;
	}

	//==================================================
	protected virtual void Update() 
	{
		// While paused, hover and the lifetime countdown both stop.
		if(isPaused) return;

		if(hoverAnimActive)
		{//Hover anim 
			sinValue += Time.deltaTime * 1.5f;
			// Example: when sinValue reaches π/2, y = startYPos + 0.1.
			currPosition.y = (startYPos + (Mathf.Sin(sinValue) * MAX_Y_OFFSET));
			transform.position = currPosition;
		}

		if(useLifeTime)
		{
			lifeTime -= Time.deltaTime;

			// In the last 3 seconds, the renderer toggles every 0.15 s, starting after 0.05 s.
			if(lifeTime < 3.0f)
			{
				if(!blinkActive)
				{
					blinkActive = true;
					InvokeRepeating("ManageBlink", 0.05f, 0.15f);
				}
			}

			// Example: with lifeTime 10, blinking starts after 7 s and the object is destroyed
			// just after 10 s.
			if(lifeTime < 0.0f)
			{
				Destroy(gameObject);
			}
		}		
	}

	//----------------------------------------------------------
	private void LateUpdate()
	{
		if(flashActive)
		{
			// Applied before decaying, so the first frame of a flash shows the full 1.0.
			myRenderer.material.SetFloat("_FlashAmount", flashAmount);
			flashAmount -= Time.deltaTime * 3.0f;

			if(flashAmount < 0.0f)
			{
				flashAmount = 0.0f;
				flashActive = false;
			} 
		}
	}

	//-------------------------
	private void ManageBlink()
	{
		myRenderer.enabled = !myRenderer.enabled;
	}

	//==================================================
	private void StartFlashFX()
	{
		flashAmount = 1.0f;
		flashActive = true;
	}

	//--------------------------
	protected void StopFlashing()
	{
		// Stops future flashes only. A flash already running still decays in LateUpdate.
		CancelInvoke("StartFlashFX");
	}

	//==============================================================
	public void SetupForChest(bool state, AlienChest chest)
	{
		// False keeps an item inside a chest from being collected. Magnet, hover and persistent
		// state are switched off for chest items either way.
		this.isEnabled = state;
		this.myAlienChest = chest;
		useMagnet = false;
		hoverAnimActive = false;
		persistentStateEnabled = false;

		if(!state)
		{
			// A disabled item loses its rigidbody so it no longer falls.
			Rigidbody2D myRB = GetComponent<Rigidbody2D>();

			if(myRB != null) Destroy(myRB);

			Collider2D myCollider = GetComponent<Collider2D>();

			// The collider becomes a trigger so the item stops physically blocking.
			if(myCollider != null) myCollider.isTrigger = true;
		}
	}

	//-------------------------------------
	public void SetupAsSpawnedLoot()
	{
		// Spawned loot does not record a persistent state.
		persistentStateEnabled = false;
	}

	//*******************************************************************************
	private void OnTriggerEnter2D(Collider2D collider)
	{
		if(isPaused || collected || !isEnabled) return;

		if(collider.tag.StartsWith("Character"))
		{
			// Set first so that later contacts in the same or following frames are rejected by the
			// guard.
			collected = true;

			if(myAlienChest != null)
			{
				myAlienChest.NotifyContentCollected();
			}

			// The player id comes from the Character found on the collider or its parents.
			Global.ePlayerId playerID = collider.GetComponentInParent<Character>().currentStatus.playerId;
			PlayersManager.instance.SendItemPickEffect(playerID, itemInfo);

			if(persistentStateEnabled)
			{
				myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
			}

			// Virtual: subclasses replace or extend the collect feedback.
			StartItemCollected();
		}
	}

	//---------------------------------------
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if(isPaused || collected || !isEnabled) return;

		if(collision.collider.tag.StartsWith("Character"))
		{
			collected = true;

			if(myAlienChest != null)
			{
				myAlienChest.NotifyContentCollected();
			}

			// This path always reports PLAYER1, while the trigger path reads the id from the
			// touching Character.
			PlayersManager.instance.SendItemPickEffect(Global.ePlayerId.PLAYER1, itemInfo);

			if(persistentStateEnabled)
			{
				myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
			}
			
			StartItemCollected();
		}
	}

	//--------------------------------
	private void OnTriggerStay2D(Collider2D collider)
    {
		if(isPaused || collected || !isEnabled) return;

		if(collider.tag == "Magnet" && useMagnet)
		{
			Vector2 direction = (collider.transform.position - transform.position);
			
			// Casts only as far as the magnet, against Ground, MapObjects and QuestItems. Zero
			// hits means a clear line to the magnet.
			if(Physics2D.Raycast(transform.position, direction, magnetContactFilter, magnetRaycastResults, direction.magnitude) == 0)
			{
				// Reset on every stay callback to 4 units per second toward the magnet. Example:
				// with the magnet 2 units to the right, velocity becomes (4, 0).
				myRigidbody.velocity = direction.normalized * 4.0f;
			}
		}		
    }


    //==================================================
    protected virtual void StartItemCollected()
	{
		if(collectSound != null)
		{
			SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, 1.0f, 1.0f);
		}

		FXManager.SpawnFX(collectFX, transform.position);

		NotifyQuestActions(Global.eItemState.NONE);

		switch (itemInfo.itemType)
		{
			case eItemType.EXP_POINTS:
			// Example: floatValue 12.6 shows "+13 XP".
			FXManager.SpawnTextUP("+" + itemInfo.floatValue.ToString("0") + " XP", this.transform.position, Color.white, 2.0f);
			break;
			case eItemType.MINE_AMMO:
			FXManager.SpawnTextUP("+" + itemInfo.intValue + " MINE", this.transform.position, Color.white, 2.0f);
			break;
			default:
			// All other types show the translated collectTextMsg.
			FXManager.SpawnTextUP(Langs._tr(collectTextMsg), this.transform.position, Color.white, 2.0f);
			break;

		}

		Destroy(gameObject);
	}

	//------------------------------
	protected void NotifyQuestActions(Global.eItemState action = Global.eItemState.NONE)
	{
		// Every QuestNotifier on this GameObject receives the action.
		QuestNotifier[] actions = GetComponents<QuestNotifier>();

		for(int i = 0; i < actions.Length; i++)
		{
			actions[i].NotifyQuestItemAction(action);
		}
	}

	//---------------------------
	private void SetupDropAnimation()
	{
		// Random launch: x in [-1, 1] and an upward y in [1.5, 2.5].
		Vector2 impulseVector = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(1.5f, 2.5f));

		Rigidbody2D myRb = GetComponent<Rigidbody2D>();

		myRb.velocity = impulseVector;
		myRb.AddTorque(UnityEngine.Random.Range(-2.0f, 2.0f));
	}

	//--------------------
	void OnPauseGame()
	{
		isPaused = true;

		Rigidbody2D myRb = GetComponent<Rigidbody2D>();

	    if(myRb)
	    {
	    	// Saves the motion, then zeroes it and makes the body kinematic so nothing moves
	    	// during the pause.
	    	rigidbodyBackup.velocity = myRb.velocity;
	    	rigidbodyBackup.angularVelocity = myRb.angularVelocity;
	    	rigidbodyBackup.isKinematic = myRb.isKinematic;

	    	myRb.velocity = Vector2.zero;
    		myRb.angularVelocity = 0;
				
			myRb.isKinematic = true;
	    }		
	}

	//---------------------
	void OnResumeGame()
	{
		isPaused = false;

		Rigidbody2D myRb = GetComponent<Rigidbody2D>();

	    if(myRb)
	    {
	    	// Restores the exact values saved in OnPauseGame.
	    	myRb.velocity = rigidbodyBackup.velocity;
	    	myRb.angularVelocity = rigidbodyBackup.angularVelocity;
	    	myRb.isKinematic = rigidbodyBackup.isKinematic;
	    }		
	}	
}
