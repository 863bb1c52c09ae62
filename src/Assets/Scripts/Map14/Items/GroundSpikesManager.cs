/*
 * Moves spikes between their start position and an open position 0.5 units above it. Open and
 * Close set the direction and reset a 0-to-1 progress value that Update advances at openSpeed per
 * second. Both play the same clip 6 units to the right of the spikes. Pause and resume only toggle
 * a flag that stops Update.
 */
using UnityEngine;

public class GroundSpikesManager : MonoBehaviour
{
    private enum eSpikesState
    {
        NONE,
        OPENING,
        CLOSING
    }

    private eSpikesState currentState;
    public float openSpeed;
    private float stepTimer;
    private Vector3 closedPosition;
    private Vector3 openPosition;
    private Vector3 currPos;
    public AudioClip openSound;
    private bool isPaused;

    // Use this for initialization
    void Start()
    {
        //Márgenes
        closedPosition = this.transform.position;
        openPosition = closedPosition;
        openPosition.y += 0.5f;
        currPos = closedPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if(isPaused)
            return;

        switch(currentState)
        {
            case eSpikesState.OPENING:
                // openSpeed 2 completes the move in 0.5 s.
                stepTimer += openSpeed * Time.deltaTime;
                if (stepTimer >= 1.0f)
                {
                    stepTimer = 1.0f;
                    // In NONE, Update stops moving the object, leaving it at the end position.
                    currentState = eSpikesState.NONE;
                }
                currPos = Vector3.Lerp(closedPosition, openPosition, stepTimer);
                transform.position = currPos;
                break;

            case eSpikesState.CLOSING:
                stepTimer += openSpeed * Time.deltaTime;
                if (stepTimer >= 1.0f)
                {
                    stepTimer = 1.0f;
                    currentState = eSpikesState.NONE;
                }
                // Closing always lerps from the full open position. Calling Close mid-opening
                // therefore jumps the spikes to the top first.
                currPos = Vector3.Lerp(openPosition, closedPosition, stepTimer);
                transform.position = currPos;
                break;
        }
    }

    private void Open()
    {
        stepTimer = 0.0f;
        currPos = closedPosition;

        currentState = eSpikesState.OPENING;

        Vector3 audioPos = this.transform.position;
        audioPos.x += 6.0f;
        SoundManager.instance.PlaySoundAtPosition(openSound, audioPos, -1, 1.0f, 0.9f);
    }

    private void Close()
    {
        stepTimer = 0.0f;
        currPos = openPosition;

        currentState = eSpikesState.CLOSING;

        Vector3 audioPos = this.transform.position;
        audioPos.x += 6.0f;
        SoundManager.instance.PlaySoundAtPosition(openSound, audioPos, -1, 1.0f, 0.8f);
    }

    private void OnPauseGame()
    {
        isPaused = true;
    }

    private void OnResumeGame()
    {
        isPaused = false;
    }
}
