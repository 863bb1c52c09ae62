/*
 * Moves the whole door object in world space between where it was placed and an OpenPosition
 * marker, at a rate set by openSpeed, and opens only after enough activator signals. SetDoorState
 * saves OPEN or CLOSED to an optional PersistentState, enables the damage collider only while
 * CLOSING, and starts the particles when OPENING begins. Update lerps the position and, when an
 * opening finishes, plays the stop sound and can shake the camera. Its sound throttle is separate
 * from the one in Door.
 */
using UnityEngine;

public class SideDoor : MonoBehaviour
{
	public Global.eItemState currentState;
	public AudioClip activateSound;
	public AudioClip stopSound;
	public ParticleSystem activateParticles;
	public bool shakeScreenOnStop;
	public int requiredActivators;	//Cuántos activadores tienen que mandarle una señal "open" para que se abra la puerta
	private int activatorsCount;	//Almacena la cantidad de activadores que le mandan una señal "open"

	private PersistentState myPersistentState;
	public BoxCollider2D myDamageCollider;

	public float openSpeed;
	private Vector3 closedPosition;
	private Vector3 openPosition;
	private Vector3 currentPosition;
	private float moveTimer;
	private bool isPaused;

	private static float activateSoundTimer;
	private static int activateSoundsCount;
	
	
	
	void Awake()
	{
		myPersistentState = GetComponent<PersistentState>();

		currentPosition = transform.position;
		closedPosition = transform.position;
        Transform openPos = transform.Find("OpenPosition");
        // The world position is read while the marker is still a child and before the door has
        // moved; the marker is then destroyed.
        openPosition = openPos.position;
        Destroy(openPos.gameObject);
	}
	
	
	void Start()
	{
		if(myPersistentState != null)
		{
			myPersistentState.UpdatePersistentState();
			
			if(myPersistentState.stateValue == Global.eItemState.OPEN || myPersistentState.stateValue == Global.eItemState.CLOSED)
			{
				currentState = myPersistentState.stateValue;
			}
		}

		SetDoorState(currentState);
	}
	
	
	void Update()
	{
        if (isPaused) return;

		switch(currentState)
		{
			case Global.eItemState.CLOSING:

				// The move lasts 1 / openSpeed seconds, so openSpeed 2 takes half a second. With
				// openSpeed 0 the timer never reaches 1, and the door stays mid-move.
				moveTimer += Time.deltaTime * openSpeed;
				currentPosition = Vector3.Lerp(openPosition, closedPosition, moveTimer);

				if(moveTimer >= 1.0f)
				{
					SetDoorState(Global.eItemState.CLOSED);
				}

				transform.position = currentPosition;
				
			break;
			
			case Global.eItemState.OPENING:

				moveTimer += Time.deltaTime * openSpeed;
				currentPosition = Vector3.Lerp(closedPosition, openPosition, moveTimer);

				if(moveTimer >= 1.0f)
				{
					// Stop effects run only when an opening completes; a finished closing has
					// none.
					if(stopSound)SoundManager.instance.PlaySoundAtPosition(stopSound, transform.position);
                    if (shakeScreenOnStop)
                    {
                        GameCameraControl.instance.Shake(0.2f);
                        GameInputManager.instance.SetJoystickVibration(0.7f, 0.2f);
                    }
                    SetDoorState(Global.eItemState.OPEN);
				}

				transform.position = currentPosition;

			break;
		}
	}


	private void SetDoorState(Global.eItemState state)
	{
		currentState = state;
		
		if(state == Global.eItemState.OPEN || state == Global.eItemState.CLOSED)
		{
			if(myPersistentState != null)
			{
				myPersistentState.SetPersistentState(state);
			}
		}
		
		switch(state)
		{
			case Global.eItemState.CLOSED:
				
				currentPosition = closedPosition;
				transform.position = currentPosition;
				myDamageCollider.enabled = false;
				
			break;
			
			case Global.eItemState.CLOSING:
				
				moveTimer = 0f;
				// The damage collider is live only while the door is closing.
				myDamageCollider.enabled = true;

            break;
			
			case Global.eItemState.OPEN:
				
				currentPosition = openPosition;
				transform.position = currentPosition;
				myDamageCollider.enabled = false;
				
			break;
			
			case Global.eItemState.OPENING:
				
				moveTimer = 0f;
				myDamageCollider.enabled = false;

                if (activateParticles)
                {
                    activateParticles.Play();
                }
				
			break;
		}
	}


	private void Open()
	{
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


    private void OnPauseGame()
    {
        isPaused = true;
    }


    private void OnResumeGame()
    {
        isPaused = false;
    }


    private void OnActivatorEvent(Global.eItemState action)
	{
		switch(action)
		{
			case Global.eItemState.OPEN:
			case Global.eItemState.ON:

				// Every OPEN or ON adds one, including repeats from the same activator. With
				// requiredActivators 2, the first signal only counts and the second opens the
				// door; a value of 0 or 1 opens on the first signal.
				activatorsCount ++;

				if(activatorsCount >= requiredActivators)
				{
					Open();
				}
			break;

			case Global.eItemState.CLOSE:
			case Global.eItemState.OFF:
				// The count never drops below 0, and any CLOSE or OFF closes the door even if the
				// count still meets the requirement. With 1 required and two ONs counted, one OFF
				// leaves a count of 1 but closes the door.
				if(activatorsCount > 0) activatorsCount --;
				Close();
			break;
		}
	}
}
