/*
 * A barrier that switches state at once. CLOSED activates the LaserAndAura child and plays its
 * audio source, and OPEN hides the child and stops the audio. Activator signals are counted before
 * opening, and OPEN or CLOSED is saved to an optional PersistentState. The audio is scaled by the
 * effects master volume, plays only while closed, and is stopped or restarted on pause, resume and
 * zone changes.
 */
using UnityEngine;

public class SideDoor_Laser : MonoBehaviour
{
	public Global.eItemState currentState;
	public AudioClip activateSound;
	[HideInInspector]public int mapZoneID;
	public int requiredActivators;	//Cuántos activadores tienen que mandarle una señal "open" para que se abra la puerta
	private int activatorsCount;	//Almacena la cantidad de activadores que le mandan una señal "open"

	private PersistentState myPersistentState;
	private GameObject lasersObj;
    public AudioSource myAudioSource;
    private float startVolume;

    void Awake()
	{
		myPersistentState = GetComponent<PersistentState>();

        lasersObj = transform.Find("LaserAndAura").gameObject;
	}
	
	
	void Start()
	{
        // This is captured before SetDoorState runs, because a closed start calls PlaySound, which
        // scales from this value.
        startVolume = myAudioSource.volume;

        if (myPersistentState != null)
		{
			myPersistentState.UpdatePersistentState();
			
			if(myPersistentState.stateValue == Global.eItemState.OPEN || myPersistentState.stateValue == Global.eItemState.CLOSED)
			{
				currentState = myPersistentState.stateValue;
			}
		}

		SetDoorState(currentState);
	}


	private void Open()
	{
		if(currentState == Global.eItemState.OPEN)return;
		
		SetDoorState(Global.eItemState.OPEN);
		// The activate sound is optional here and is skipped when it is unassigned.
		if(activateSound)SoundManager.instance.PlaySoundAtPosition(activateSound, transform.position);
	}
	
	
	private void Close()
	{
		if(currentState == Global.eItemState.CLOSED)return;
		
		SetDoorState(Global.eItemState.CLOSED);
		if(activateSound)SoundManager.instance.PlaySoundAtPosition(activateSound, transform.position);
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
				
				lasersObj.SetActive(true);
				PlaySound();
				
			break;
			
			case Global.eItemState.OPEN:

				lasersObj.SetActive(false);
                myAudioSource.Stop();

            break;
		}
	}


	private void OnActivatorEvent(Global.eItemState action)
	{
		switch(action)
		{
			case Global.eItemState.OPEN:
			case Global.eItemState.ON:

				// The door opens once the count reaches requiredActivators. CLOSE or OFF lowers
				// the count by one, never below 0, and always closes the door.
				activatorsCount ++;
				
				if(activatorsCount >= requiredActivators)
				{
					Open();
				}

			break;

			case Global.eItemState.CLOSE:
			case Global.eItemState.OFF:
				if(activatorsCount > 0) activatorsCount --;
				Close();
			break;
		}
	}


	private void PlaySound()
	{
        // The volume is recomputed on every call: a start volume of 0.5 with a master volume of
        // 0.8 gives 0.4.
        myAudioSource.volume = startVolume * SoundManager.instance.fxMasterVolume;

        if (currentState == Global.eItemState.CLOSED)
        {
            myAudioSource.Play();
        }
    }


    private void OnActiveZoneChanged()
    {
        // The sound plays only when the current zone index equals mapZoneID, and then only if the
        // door is closed; any other zone stops it.
        if(mapZoneID == GameState.instance.tilemapManager.currentZoneInfo.index)
        {
            PlaySound();
        }
        else
        {
            myAudioSource.Stop();
        }
    }


    private void OnPauseGame()
    {
        myAudioSource.Stop();
    }


    private void OnResumeGame()
    {
        PlaySound();
    }
}
