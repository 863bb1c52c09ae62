/*
 * Slides a Bars child between its placed local position and an OpenPosition marker over one
 * second, in response to activator messages. Open and Close enter OPENING or CLOSING, Update
 * advances moveTimer and lerps the bars, and SetDoorState settles the end state. SetDoorState also
 * toggles the interaction collider and saves OPEN or CLOSED to an optional PersistentState. Start
 * restores a saved end state first, pause messages freeze the slide, and a static throttle limits
 * activate sounds across Door and its subclasses.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
	public GameObject linkedDoor;
	public Global.eItemState currentState;
	public AudioClip activateSound;
	[HideInInspector]public int mapZoneID;
	public bool showSGIcon;
	public bool hideOnMap;

	public SoundManager.MusicData musicData;    //Se asigna a las salas de los enemigos mini-boss, y se activa cuando el personaje entra en la sala
	public Transform enterPoint;                //Se utiliza para asignar la posición del enemigo mini-boss cuando entra el personaje

    protected PersistentState myPersistentState;
    protected Collider2D myInteractTrigger;
    protected Transform barsTrf;
    protected Vector3 barsOpenPos;
    protected Vector3 barsClosedPos;
    protected float moveTimer;
	protected bool isPaused;

	private static float activateSoundTimer;
	private static int activateSoundsCount;


	protected virtual void Awake()
	{
		myPersistentState = GetComponent<PersistentState>();
		myInteractTrigger = GetComponent<Collider2D>();
        barsTrf = transform.Find("Bars");

        Transform trf = transform.Find("Icon");
        if (trf) trf.gameObject.SetActive(showSGIcon);

        // Both positions are local to the door, so the bars' placed position is the closed one.
        // OpenPosition is read once and then destroyed.
        barsClosedPos = barsTrf.localPosition;

		Transform openPos = transform.Find("OpenPosition");
		barsOpenPos = openPos.localPosition;
		Destroy(openPos.gameObject);
	}


	private void Start()
	{
		if(myPersistentState != null)
		{
			myPersistentState.UpdatePersistentState();

			// Only a saved end state overrides the inspector value. Otherwise the inspector
			// currentState is applied, so an inspector OPENING or CLOSING starts animating at
			// load.
			if(myPersistentState.stateValue == Global.eItemState.OPEN || myPersistentState.stateValue == Global.eItemState.CLOSED)
			{
				currentState = myPersistentState.stateValue;
			}
		}

		SetDoorState(currentState);
	}


	protected virtual void Update()
    {
        if (isPaused) return;

        switch(currentState)
        {
            case Global.eItemState.CLOSING:

                // moveTimer counts seconds, so the slide takes one second. Lerp clamps t, so an
                // overshoot on the last frame still lands on the target.
                moveTimer += Time.deltaTime;
                barsTrf.localPosition = Vector3.Lerp(barsOpenPos, barsClosedPos, moveTimer);
                if (moveTimer >= 1.0f) SetDoorState(Global.eItemState.CLOSED);

            break;

            case Global.eItemState.OPENING:

                moveTimer += Time.deltaTime;
                barsTrf.localPosition = Vector3.Lerp(barsClosedPos, barsOpenPos, moveTimer);
                if (moveTimer >= 1.0f) SetDoorState(Global.eItemState.OPEN);

            break;
        }
    }


	/// <summary>
	/// Re-reads the saved state and applies it if it is OPEN or CLOSED, returning whether it did.
	/// </summary>
	private bool SetupPersistentState()
	{
		myPersistentState.UpdatePersistentState();
		
		if(myPersistentState.stateValue == Global.eItemState.OPEN || myPersistentState.stateValue == Global.eItemState.CLOSED)
		{
			SetDoorState(myPersistentState.stateValue);
			return true;
		}

		return false;
	}


	protected virtual void SetDoorState(Global.eItemState state)
	{
		currentState = state;

		switch(state)
        {
            case Global.eItemState.OPENING:

                moveTimer = 0f;

            break;

            case Global.eItemState.OPEN:

                barsTrf.localPosition = barsOpenPos;
                myInteractTrigger.enabled = true;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;

            case Global.eItemState.CLOSING:

                moveTimer = 0f;

            break;

            case Global.eItemState.CLOSED:
			
				barsTrf.localPosition = barsClosedPos;
                myInteractTrigger.enabled = false;

                if (myPersistentState)
				{
					myPersistentState.SetPersistentState(state);
				}

			break;
		}
	}


	private void Open()
	{
		// Only the matching end state is ignored; a repeat call during OPENING goes through and
		// resets moveTimer to 0.
		if(currentState == Global.eItemState.OPEN)return;

		SetDoorState(Global.eItemState.OPENING);
		PlayActivateSound();
	}


	private void Close()
	{
		if(currentState == Global.eItemState.CLOSED)return;

		SetDoorState(Global.eItemState.CLOSING);
		PlayActivateSound();
	}
	

	/// <summary>
	/// All Door instances share these statics. The first call after a window ends opens a new 0.06
	/// s window, and at most two sounds play inside it: three doors opened together give two
	/// sounds.
	/// </summary>
	private void PlayActivateSound()
	{
		if(activateSoundTimer < Time.time)
		{
			activateSoundTimer = Time.time + 0.06f;
			activateSoundsCount = 0;
		}

		if(activateSoundsCount < 2)
		{
			SoundManager.instance.PlaySoundAtPosition(activateSound, transform.position);
			activateSoundsCount ++;
		}
	}


	/// <summary>
	/// OPEN and ON open, CLOSE and OFF close; any other value is ignored.
	/// </summary>
	private void OnActivatorEvent(Global.eItemState action)
	{
		switch(action)
		{
			case Global.eItemState.OPEN:
			case Global.eItemState.ON:
				Open();
			break;

			case Global.eItemState.CLOSE:
			case Global.eItemState.OFF:
				Close();
			break;
		}
	}


    private void OnPauseGame()
    {
        isPaused = true;
    }


    private void OnResumeGame()
    {
        isPaused = false;
    }


	/// <summary>
	/// Draws a yellow line to linkedDoor and restores the previous gizmo color, then applies
	/// showSGIcon to the Icon child the same way Awake does.
	/// </summary>
	private void OnDrawGizmos()
	{
		Color col = Gizmos.color;
		Gizmos.color = Color.yellow;
		if(linkedDoor != null)Gizmos.DrawLine(transform.position, linkedDoor.transform.position);
		Gizmos.color = col;

        Transform trf = transform.Find("Icon");
        if(trf) trf.gameObject.SetActive(showSGIcon);
    }
}
