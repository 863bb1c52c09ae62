/*
 * Scrolls the camera down over the end credits and then moves to the beach epilogue. StartScene
 * shows the Willy matching the chosen skin and starts the END_CREDITS sequence, which places the
 * camera at camStartPoint and enters STARTING. Update advances the states: STARTING holds for
 * cameraHoldTime, MOVING scrolls until camEndPoint is reached, STOPPED holds again, and FADING
 * starts a 3 s fade and loads the epilogue 4 s later.
 */
using UnityEngine;

public class End_Credits : SceneControl 
{
	private	enum eSequenceState
	{
		NONE	= 0,
		STARTING,
		MOVING,
		STOPPED,
		FADING
	};

	public Transform	camStartPoint;
	public Transform	camEndPoint;
	public float		cameraSpeed;
	public float		cameraHoldTime;
	public GameObject	npcWilly;
	public GameObject	npcBatWilly;

	private Transform	cameraTrf;
	private eSequenceState	currSeqState;
	private float		currStepTimer;
	
	//	========================================================================
	// Monobehaviour 

	protected override void Start () 
	{
		base.Start();
		cameraTrf = GameCameraControl.instance.transform;
	}
	//------------------------------------------------------------------------
	protected override void Update() 
	{
		base.Update();

		switch (currSeqState)
		{

			case eSequenceState.STARTING	:
				currStepTimer -= Time.deltaTime;
				if (currStepTimer <= 0)
					SetSequenceState(eSequenceState.MOVING);
					break;
				
			case eSequenceState.MOVING		:
				if (MoveCamera())
					SetSequenceState(eSequenceState.STOPPED);

				// CANCEL skips the rest of the scroll; it is only checked while MOVING, so it
				// cannot cut either hold short.
				if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL))						
					SetSequenceState(eSequenceState.FADING);

				break;

			case eSequenceState.STOPPED	:
				currStepTimer -= Time.deltaTime;
				if (currStepTimer <= 0)
					SetSequenceState(eSequenceState.FADING);
					break;
					
		}

	}

	//	========================================================================
	// SceneControl

	public override void StartScene()
	{
		base.StartScene();

		GlobalFader.instance.StartFadeOut (1f);
		if (GameState.instance.gameOptions.characterSkin == 0)
			npcWilly.SetActive(true);
		else	
			npcBatWilly.SetActive(true);

		StartSequence("END_CREDITS");
	}

	//------------------------------------------------------------------------
	public override void StartSequence(string sequenceTag)  
	{
		if (isSequenceActive)
			return;

		isSequenceActive = true;
		GameState.instance.levelManager.SetLevelInSequence(true);

		if (sequenceTag == "END_CREDITS")
		{
			SetSequenceState(eSequenceState.STARTING);
			GameCameraControl.instance.SetupStartPosition(camStartPoint.position);
		}
	}

	//	========================================================================
	// Local Funcs

	private void SetSequenceState(eSequenceState state)
	{
		currSeqState = state;

		switch (state)
		{

			case eSequenceState.STARTING	:
				currStepTimer = cameraHoldTime;
				break;
				
			case eSequenceState.MOVING		:
				break;

			case eSequenceState.STOPPED	:
				currStepTimer = cameraHoldTime;
				break;

			case eSequenceState.FADING	:
				GlobalFader.instance.StartFadeIn(3f);
				// FADING has no Update case, so this runs once, when the state is entered.
				Invoke("GoToEpilogue", 4f);
				break;				

		}
	}
	//------------------------------------------------------------------------
	private void GoToEpilogue()
	{
		GameState.instance.GoToEpilogue_TheBeach();
	}
	//------------------------------------------------------------------------
	private bool MoveCamera()
	{
		Vector3 pos = cameraTrf.position;
		// Moves straight down at cameraSpeed units per second; from y 0 to an end point at y -50
		// at speed 5 the scroll takes 10 s. A speed of 0 or less never reaches the end point.
		pos.y -= cameraSpeed * Time.deltaTime;
		cameraTrf.position = pos;

		return (cameraTrf.position.y <= camEndPoint.position.y);
	}
}
