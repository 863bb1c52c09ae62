/*
 * A floating chest that bobs while closed and opens when a character body enters a 1-unit circle
 * around its start position, or when enough activator events arrive. On opening, it reveals a
 * hidden child item and releases extra gems over time. Awake finds and hides the content item.
 * Start then reads the persistent state to decide whether the chest begins open or closed, and
 * only a closed chest without activators starts the 0.3 s proximity poll. Opening writes OPEN to
 * the persistent state; NotifyContentCollected writes COLLECTED, which makes a later load start
 * the chest already open.
 */
using UnityEngine;

public class AlienChest : MonoBehaviour {

	private Global.eItemState currentState;
	/// <summary>
	/// Single-bit mask for the character layer: layer index 8 gives 1 &lt;&lt; 8 = 256.
	/// </summary>
	private int charactersLayerMask;

	private Vector2 overlapCircleOrigin;
	private float overlapCircleRadius;

	// animation
	private Animation myAnimation;

	// floating movement
	private float startYPos;
	private Vector3 currPosition;
	private float sinValue;
	/// <summary>
	/// Amplitude of the bob, also passed to SpawnSingleGem.
	/// </summary>
	private const float MAX_Y_OFFSET = 0.1f;

	// content
	private BaseItem contentItemObject;

	// extra gems spawn
	private bool spawnExtraGems;
	private float spawnGemsTimer;
	private Vector3 spawnGemsPosition;
	/// <summary>
	/// Remaining gem value still to release; each spawn subtracts from it.
	/// </summary>
	public int extraGemsValue;

	// sound
	public AudioClip openSound;

	// activators
	public bool useActivator;
	public int activatorsCount;
	/// <summary>
	/// Counts OPEN events received from activators, compared against activatorsCount.
	/// </summary>
	private int activatorEventsCount;

	// persistent state
	private PersistentState myPersistentState;

	void Awake()
	{
		myAnimation = GetComponent<Animation>();
		myPersistentState = GetComponent<PersistentState>();
		
		// A child named "Content" holding a BaseItem must exist, or Awake fails here.
		contentItemObject = transform.Find("Content").GetComponentInChildren<BaseItem>();
		contentItemObject.SetupForChest(false, this);
		contentItemObject.gameObject.SetActive(false);

		activatorEventsCount = 0;
	}

	void Start () 
	{
		charactersLayerMask = 1 << LayerMask.NameToLayer("CharacterBody");

		overlapCircleOrigin = new Vector2(transform.position.x, transform.position.y);
		overlapCircleRadius = 1f;

		// floating movement settings
		startYPos = transform.position.y;
		currPosition = transform.position;
		sinValue = 0f;

		SetupPersistentState();
	}

	void Update () 
	{
		if (currentState == Global.eItemState.CLOSED)
		{
			// chest floating movement
			sinValue += Time.deltaTime * 1.3f;
			// sinValue grows 1.3 rad/s, so one bob takes about 4.8 s and y stays within startYPos
			// ± 0.1.
			currPosition.y = startYPos + Mathf.Sin(sinValue) * MAX_Y_OFFSET;
			transform.position = currPosition;
		}

		// Runs in any state, so gems keep spawning after the chest has opened.
		if (spawnExtraGems && spawnGemsTimer <= Time.time)
		{
			// spawn gem every 0.3 seconds
			ManageExtraGemsSpawn();
			spawnGemsTimer = Time.time + 0.3f;
		}
	}

	private void SetupPersistentState()
	{
		myPersistentState.UpdatePersistentState();
		if (myPersistentState.stateValue == Global.eItemState.COLLECTED)
		{
			// Sets the state directly instead of calling SetChestState, so there is no sound, FX,
			// save write or content reveal, and the content item stays inactive.
			currentState = Global.eItemState.OPEN;
			myAnimation.Play("AlienChest_open");
		}
		else
		{
			if (myPersistentState.stateValue == Global.eItemState.OPEN)
			{
				// An already opened chest reloads closed but without its extra gems.
				extraGemsValue = 0;
			}
			SetChestState(Global.eItemState.CLOSED);

			// Activator chests open only through OnActivatorEvent.
			if (!useActivator)
				InvokeRepeating("CheckNearPlayers", 0.3f, 0.3f);
		}
	}

	private void SetChestState(Global.eItemState state)
	{
		// Repeated requests for the current state do nothing, so the open sequence runs once.
		if (currentState == state)
			return;
		
		currentState = state;
		switch(currentState)
		{
			case Global.eItemState.CLOSED:
				break;

			case Global.eItemState.OPEN:
			{
				if (openSound != null)
					SoundManager.instance.PlaySoundAtPosition(openSound, transform.position);

				myAnimation.Play("AlienChest_open");
				myPersistentState.SetPersistentState(Global.eItemState.OPEN);

				// Spawn Star FX
				spawnGemsPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f);
				FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE, spawnGemsPosition);

				contentItemObject.gameObject.SetActive(true);
				// The item becomes visible at once but is only switched to its chest-ready setup
				// 0.5 s later.
				Invoke("ActivateContentItem", 0.5f);

				if (extraGemsValue > 0)
				{
					// First gem 0.2 s after opening, then Update spaces the rest 0.3 s apart.
					spawnGemsTimer = Time.time + 0.2f;
					spawnExtraGems = true;
				}
			}
				break;
		}
	}

	private void ActivateContentItem()
	{
		contentItemObject.SetupForChest(true, this);
	}

	private void CheckNearPlayers()
	{
		Collider2D test = Physics2D.OverlapCircle(overlapCircleOrigin, overlapCircleRadius, charactersLayerMask);
		if (test != null)
		{
			if (currentState != Global.eItemState.OPEN)
			{
				SetChestState(Global.eItemState.OPEN);
			}
		}
	}

	public void NotifyContentCollected()
	{
		myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
	}

	private void ManageExtraGemsSpawn()
	{
		// The value SpawnSingleGem returns is subtracted, and spawning stops at zero or below.
		extraGemsValue -= LootManager.SpawnSingleGem(extraGemsValue, spawnGemsPosition, MAX_Y_OFFSET);
		if (extraGemsValue <= 0)
		{
			spawnExtraGems = false;
		}
	}

	private void OnActivatorEvent(Global.eItemState state)
	{
		if (state == Global.eItemState.OPEN)
		{
			activatorEventsCount++;
			// Uses >=, so events past the count reach SetChestState, which ignores them once the
			// chest is open.
			if (activatorEventsCount >= activatorsCount)
			{
				SetChestState(Global.eItemState.OPEN);
			}
		}
	}
}
