/*
 * Extends the base door so the bar sprite is clipped horizontally as it slides, with the clip
 * width tied to elapsed time rather than to position. Update shrinks the width from 1 to 0 while
 * opening and grows it from 0 to 1 while closing. SetDoorState sets the end values: 0 for OPEN and
 * 1 for CLOSED.
 */
using UnityEngine;

public class TempleDoor : Door
{
	private tk2dClippedSprite barsSpr;
	private Rect currClipRect;


	protected override void Awake()
	{
		base.Awake ();

		barsSpr = transform.Find("Bars").GetComponent<tk2dClippedSprite>();
		currClipRect = barsSpr.ClipRect;
	}


	protected override void Update()
	{
		if(isPaused)return;

		switch(currentState)
		{
			case Global.eItemState.CLOSING:

				moveTimer += Time.deltaTime;

				// The last step does not lerp; SetDoorState snaps the position and the clip to the
				// closed values.
				if(moveTimer >= 1.0f)
				{
					SetDoorState(Global.eItemState.CLOSED);
				}
				else
				{
					barsTrf.localPosition = Vector3.Lerp(barsOpenPos, barsClosedPos, moveTimer);
					currClipRect.width = moveTimer;
					barsSpr.ClipRect = currClipRect;
				}
			break;

			case Global.eItemState.OPENING:

				moveTimer += Time.deltaTime;

				if(moveTimer >= 1.0f)
				{
					SetDoorState(Global.eItemState.OPEN);
				}
				else
				{
					barsTrf.localPosition = Vector3.Lerp(barsClosedPos, barsOpenPos, moveTimer);
					// The width falls with time: 0.25 s into opening, 0.75 of the bars' width is
					// visible.
					currClipRect.width = 1.0f - moveTimer;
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
			case Global.eItemState.OPENING:

                moveTimer = 0;

            break;

			case Global.eItemState.OPEN:
			
				barsTrf.localPosition = barsOpenPos;
				myInteractTrigger.enabled = true;
				currClipRect.width = 0.0f;
				barsSpr.ClipRect = currClipRect;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;

			case Global.eItemState.CLOSING:

                moveTimer = 0;

            break;

            case Global.eItemState.CLOSED:
			
				barsTrf.localPosition = barsClosedPos;
				myInteractTrigger.enabled = false;
				currClipRect.width = 1.0f;
				barsSpr.ClipRect = currClipRect;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;
		}
	}
}
