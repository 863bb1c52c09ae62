/*
 * Extends the base door so the bar sprite is also clipped as it slides, and tells a list of linked
 * objects when a move finishes. Awake caches the bar sprite, its full height and its clip
 * rectangle. Update and SetDoorState both derive the clip height from the bars' local y, so the
 * visible part tracks their position. OPEN and CLOSED messages go out only from Update when an
 * animation completes, so the state restored in Start sends none.
 */
using UnityEngine;

public class CellDoor : Door
{
	/// <summary>
	/// Each non-null entry gets an OnCellDoorEvent message when an open or close animation ends;
	/// null slots are skipped.
	/// </summary>
	public GameObject[] lockedObjects;

	private tk2dClippedSprite barsSpr;
	private float originalBarsHeight;
	private Rect currClipRect;
	


	protected override void Awake()
	{
		base.Awake ();

		barsSpr = transform.Find("Bars").GetComponent<tk2dClippedSprite>();
		// Full untrimmed height of the bars sprite at rest, used as the divisor for every clip
		// height below.
		originalBarsHeight = barsSpr.GetUntrimmedBounds().size.y;
		currClipRect = barsSpr.ClipRect;
	}


	protected override void Update()
	{
		if(isPaused)return;

		switch(currentState)
		{
			case Global.eItemState.CLOSING:

				moveTimer += Time.deltaTime;

				// The last step does not lerp; SetDoorState snaps the bars to the end, and then
				// the locked objects are notified.
				if(moveTimer >= 1.0f)
				{
					SetDoorState(Global.eItemState.CLOSED);
					SendCloseMessageToObjects();
				}
				else
				{
					barsTrf.localPosition = Vector3.Lerp(barsOpenPos, barsClosedPos, moveTimer);
                    // Clip height is the share of the bars still above the closed line. With a
                    // height of 2 and the bars raised 0.5, (2 - 0.5) / 2 = 0.75. The clamp keeps
                    // the value in 0..1 when the bars travel farther than their own height.
                    currClipRect.height = (originalBarsHeight - (barsTrf.localPosition.y - barsClosedPos.y)) / originalBarsHeight;

                    if(currClipRect.height < 0.0f)currClipRect.height = 0;
                    else if(currClipRect.height > 1.0f)currClipRect.height = 1;

                    barsSpr.ClipRect = currClipRect;
				}
			break;

			case Global.eItemState.OPENING:

				moveTimer += Time.deltaTime;

				if(moveTimer >= 1.0f)
				{
					SetDoorState(Global.eItemState.OPEN);
					SendOpenMessageToObjects();
				}
				else
				{
					barsTrf.localPosition = Vector3.Lerp(barsClosedPos, barsOpenPos, moveTimer);
                    currClipRect.height = (originalBarsHeight - (barsTrf.localPosition.y - barsClosedPos.y)) / originalBarsHeight;

                    if(currClipRect.height < 0.0f)currClipRect.height = 0;
                    else if(currClipRect.height > 1.0f)currClipRect.height = 1;

                    barsSpr.ClipRect = currClipRect;
				}
			break;
		}
	}


	protected override void SetDoorState(Global.eItemState state)
	{
		currentState = state;

		switch(state)
		{
			case Global.eItemState.CLOSING:

                moveTimer = 0;

			break;

			case Global.eItemState.CLOSED:

				barsTrf.localPosition = barsClosedPos;
				myInteractTrigger.enabled = false;

                // At the closed position the offset is 0, so the height comes out as 1 and the
                // bars show in full.
                currClipRect.height = (originalBarsHeight - (barsTrf.localPosition.y - barsClosedPos.y)) / originalBarsHeight;

                if (currClipRect.height < 0.0f) currClipRect.height = 0;
                else if (currClipRect.height > 1.0f) currClipRect.height = 1;

                barsSpr.ClipRect = currClipRect;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;

			case Global.eItemState.OPENING:

                moveTimer = 0;

			break;

			case Global.eItemState.OPEN:
			
				barsTrf.localPosition = barsOpenPos;
				myInteractTrigger.enabled = true;

                currClipRect.height = (originalBarsHeight - (barsTrf.localPosition.y - barsClosedPos.y)) / originalBarsHeight;

                if (currClipRect.height < 0.0f) currClipRect.height = 0;
                else if (currClipRect.height > 1.0f) currClipRect.height = 1;

                barsSpr.ClipRect = currClipRect;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;
		}
	}


	private void SendOpenMessageToObjects()
	{
		for(int i = 0; i < lockedObjects.Length; i++)
		{
			if(lockedObjects[i] != null)lockedObjects[i].SendMessage("OnCellDoorEvent", Global.eItemState.OPEN);
		}
	}


	private void SendCloseMessageToObjects()
	{
		for(int i = 0; i < lockedObjects.Length; i++)
		{
			if(lockedObjects[i] != null)lockedObjects[i].SendMessage("OnCellDoorEvent", Global.eItemState.CLOSED);
		}
	}
}
