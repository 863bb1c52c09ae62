/*
 * A transit that, when open, shows the Vortex child, enables its circle collider and the optional
 * sector text, and hides the quick note; closed reverses this. Start hides the note, then restores
 * a saved OPEN or CLOSED state or falls back to the inspector state.
 */
using UnityEngine;

public class Teleport : MapTransit
{
	public GameObject quickNote;
	public GameObject textSector;


	private void Start()
	{
		quickNote.SetActive(false);

		if(myPersistentState != null)
		{
			SetupPersistentState();
		}
		else
		{
			SetTransitState(currentState);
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
		// Other states are logged and ignored, so the note stays as Start left it, hidden.
		if(state != Global.eItemState.OPEN && state != Global.eItemState.CLOSED)
		{
			Debug.LogError("*** TELEPORT: Se ha intentado establecer un estado no válido (" + state + "). ***");
			return;
		}

		currentState = state;

		bool isOpen = (state == Global.eItemState.OPEN);
		transform.Find("Vortex").gameObject.SetActive(isOpen);
		GetComponent<CircleCollider2D>().enabled = isOpen;
		quickNote.SetActive(!isOpen);

        if (textSector)
        {
            textSector.SetActive(isOpen);
        }

        if (myPersistentState != null)
		{
			myPersistentState.SetPersistentState(currentState);
		}
	}
}
