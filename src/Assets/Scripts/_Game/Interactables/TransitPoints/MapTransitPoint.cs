/*
 * A walk-in exit that is either OPEN or CLOSED. Start restores a saved end state when one exists,
 * and SetTransitState sets the aura color and shows either the arrow or the forbidden sign. Update
 * loops an animation for whichever sign is shown. Entering while open records the character's and
 * camera's offsets from the enter point and starts the transit; entering while closed raises a
 * scene event instead.
 */
using UnityEngine;

public class MapTransitPoint : MapTransit
{
	public Color openColor;
	public Color closedColor;

	private tk2dSprite auraSpr;
	private tk2dSprite arrowSpr;
	private tk2dSprite forbiddenSpr;
	private Color arrowColor;
	private Vector3 arrowStartPos;
	private Vector3 arrowPos;
	public Gradient forbiddenColor;

	private float animTimer;


	protected override void Awake()
	{
		base.Awake ();

		auraSpr = transform.Find("Aura").GetComponent<tk2dSprite>();
		arrowSpr = transform.Find("Arrow").GetComponent<tk2dSprite>();
		forbiddenSpr = transform.Find("Forbidden").GetComponent<tk2dSprite>();

		arrowColor = arrowSpr.color;
		arrowStartPos = arrowSpr.transform.localPosition;
		arrowPos = arrowStartPos;
	}


	private void Start()
	{
		if(myPersistentState != null)
		{
			SetupPersistentState();
		}
		else
		{
			SetTransitState(currentState);
		}
	}


	private void Update()
	{
		switch(currentState)
		{
			case Global.eItemState.OPEN:
				ManageOpenAnim();
			break;

			case Global.eItemState.CLOSED:
				ManageClosedAnim();
			break;
		}
	}


	private void SetupPersistentState()
	{
		myPersistentState.UpdatePersistentState();
		
		if(myPersistentState.stateValue == Global.eItemState.OPEN || myPersistentState.stateValue == Global.eItemState.CLOSED)
		{
			SetTransitState(myPersistentState.stateValue);
		}
		else
		{
			SetTransitState(currentState);
		}
	}


	public void SetTransitState(Global.eItemState state)
	{
		// Any other state is logged and rejected, leaving the current state and visuals unchanged.
		if(state != Global.eItemState.OPEN && state != Global.eItemState.CLOSED)
		{
			Debug.LogError("*** TRANSIT POINT: Se ha intentado establecer un estado no válido (" + state + "). ***");
			return;
		}

		currentState = state;

		auraSpr.color = (state == Global.eItemState.OPEN ? openColor : closedColor);
		arrowSpr.gameObject.SetActive(state == Global.eItemState.OPEN);
		forbiddenSpr.gameObject.SetActive(state == Global.eItemState.CLOSED);

		if(myPersistentState != null)
		{
			myPersistentState.SetPersistentState(state);
		}
	}


	private void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag == "CharacterBody")
		{
            if (PlayersManager.instance.character1.currentState != Character.eCharacterState.ACTIVE) return;

            if (currentState == Global.eItemState.CLOSED)
			{
				GameState.instance.levelManager.sceneControl.OnSceneEvent("CLOSED_MAP_TRANSIT", "");
			}
			else
			{
				// Offsets are measured from this transit's enter point, so a character at x 5.3
				// with the enter point at x 5 gives 0.3. They overwrite destinationInfo on every
				// entry, and StartMapTransit receives a copy of the struct.
				destinationInfo.charOffset.x = collider.transform.position.x - enterPoint.transform.position.x;
				destinationInfo.charOffset.y = collider.transform.position.y - enterPoint.transform.position.y;

				GameCameraControl mainCamera = GameCameraControl.instance;
				destinationInfo.cameraOffset.x = mainCamera.transform.position.x - enterPoint.position.x;
				destinationInfo.cameraOffset.y = mainCamera.transform.position.y - enterPoint.position.y;

                destinationInfo.lookDirection = PlayersManager.instance.character1.lookDirection;
                GameState.instance.levelManager.StartMapTransit(destinationInfo);
			}
		}
	}


	private void ManageOpenAnim()
	{
		// animTimer falls from 1 to 0 at half a unit per second and then wraps, giving a
		// two-second cycle shared with the closed animation. It starts at 0, so the first frame
		// wraps it to 1.
		animTimer -= Time.deltaTime * 0.5f;
		if(animTimer < 0.0f)animTimer = 1.0f;

		arrowColor.a = animTimer;
		arrowSpr.color = arrowColor;

		// At animTimer 0.25 the arrow has alpha 0.25 and sits 0.75 units along local x from its
		// start, so it fades as it slides.
		arrowPos.x = arrowStartPos.x + (1.0f - animTimer);
		arrowSpr.transform.localPosition = arrowPos;
	}


	private void ManageClosedAnim()
	{
		animTimer -= Time.deltaTime * 0.5f;
		if(animTimer < 0.0f)animTimer = 1.0f;

		// As the timer falls, the gradient is read from its end back to its start.
		forbiddenSpr.color = forbiddenColor.Evaluate(animTimer);
	}
}
