/*
 * A coupon pickup that runs a short sequence instead of vanishing at once. On collection it moves
 * from ACTIVE to COLLECTING, plays its animation and feedback, then fades the sprite and text once
 * the animation stops, and destroys itself in FINISHED. Its own trigger and collision handlers
 * mark it collected and record persistent state, without the chest notification or pick effect the
 * base handlers send.
 */
using UnityEngine;

public class BatSuit_Coupon : BaseItem {

	//Enumrations Members
	//===========================================================
	private enum eCouponState{ACTIVE = 0, COLLECTING, FADE_OUT, FINISHED};

	/// <summary>
	/// Starts as ACTIVE because an enum field defaults to 0.
	/// </summary>
	private eCouponState currentState;
	public Animation myAnimation;
	public tk2dTextMesh myText;
	public string itemName;
	public Achievement myAchievement;

	//COMPONENTS FIELD
	//--------------------------
	private Color sprColor = Color.white;


	//=====================================================
	protected override void Update () 
	{
		if(isPaused) return;

		base.Update();

		switch (currentState)
		{
			case eCouponState.ACTIVE:
				break;
			case eCouponState.COLLECTING:
				// Waits for the collect animation to finish before fading.
				if(!myAnimation.isPlaying)
				{
					SetState(eCouponState.FADE_OUT);
				}
				break;
			case eCouponState.FADE_OUT:
				// Alpha drops 1 per second, so the fade from full white takes about one second.
				sprColor.a -= Time.deltaTime;

				if(sprColor.a < 0.0f)
				{
					sprColor.a = 0.0f;
					// Clamped to 0. The FINISHED state destroys the object on the next frame.
					SetState(eCouponState.FINISHED);
				}

				mySprite.color = sprColor;

				if(myText) myText.color = sprColor;

				break;
			case eCouponState.FINISHED:
				Destroy(gameObject);
				break;

		}
	}

	//------------------------------
	private void SetState(eCouponState state)
	{
		currentState = state;

		if(state == eCouponState.COLLECTING)
		{
			SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, 1.0f, 1.0f);
			FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE, transform.position);
			FXManager.SpawnTextUP(Langs._tr("NEW ITEM!"), transform.position, Color.white, 3.0f);
			// The collider is disabled so no further contacts reach the handlers.
			GetComponent<Collider2D>().enabled = false;
			myAnimation.Play();
			StopFlashing();
			// Moved to the Front sorting layer and to z -1.5 so the animation draws over the
			// scene.
			mySprite.GetComponent<Renderer>().sortingLayerName = "Front";
			if(myText) myText.GetComponent<Renderer>().sortingLayerName = "Front";

			transform.position = new Vector3(transform.position.x, transform.position.y, -1.5f);
			if(myAchievement) myAchievement.SendAchievement();
		}
	}

	//NOTIFY_EVENTS
	//-------------------------
	private void OnAnimationSplashEvent()
	{
		Vector3 fxPos = transform.position;
		// The splash FX sits slightly in front of the coupon.
		fxPos.z -= 0.01f;

		FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_YELLOW_HUGE, fxPos);

		// An empty itemName skips the name text, which is otherwise drawn 1 unit above.
		if(itemName != "")
		{
			fxPos.y += 1;
			FXManager.SpawnTextUP(itemName, fxPos, Color.white, 3.0f);
		}
	}

	//-----------------------------------
	protected override void StartItemCollected()
	{
		// Does not call the base, so destruction happens only through the FINISHED state.
		SetState(eCouponState.COLLECTING);

		NotifyQuestActions(Global.eItemState.NONE);
	}

	//*******************************************************************************
	void OnTriggerEnter2D(Collider2D collider)
	{
		if(isPaused || collected || !isEnabled) return;

		if(collider.tag.StartsWith("Character"))
		{
			collected = true;

			if(persistentStateEnabled)
			{
				myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
			}

			StartItemCollected();
		}
	}

	//---------------------------------------
	void OnCollisionEnter2D(Collision2D collision)
	{
		if(isPaused || collected || !isEnabled) return;

		if(collision.collider.tag.StartsWith("Character"))
		{
			collected = true;

			if(persistentStateEnabled)
			{
				myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
			}

			StartItemCollected();
		}
	}
}
