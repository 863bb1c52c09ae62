using UnityEngine;

//
// Lever: palanca o cerradura (tag "Lever", capa "InteractItems"). Al accionarla, si está habilitada y no se había
// accionado antes, envía OnActivatorEvent(OPEN) a los objetos enlazados (puertas, cofres...).
//
public class Lever : MonoBehaviour
{
	public GameObject[] linkedObjects = new GameObject[0];
	public AudioClip switchSound;

	private bool isLeverEnabled = true;
	private bool isSwitchedOn;
	private Collider2D myInteractTrigger;
	private Animation myAnimation;
	private PersistentState myPersistentState;


	void Awake()
	{
		myInteractTrigger = GetComponent<Collider2D>();
		myAnimation = GetComponent<Animation>();
		myPersistentState = GetComponent<PersistentState>();
	}


	void Start()
	{
		if(myPersistentState != null)
		{
			myPersistentState.UpdatePersistentState();

			// Ya accionada en otra visita: los objetos enlazados guardan su propio estado
			if(myPersistentState.stateValue == Global.eItemState.ON)
			{
				isSwitchedOn = true;
				if(myAnimation != null) myAnimation.Play("Lever_on");
			}
		}

		UpdateInteractTrigger();
	}


	public void SetLeverEnabled(bool state)
	{
		isLeverEnabled = state;
		UpdateInteractTrigger();
	}


	public void SwitchOnLever()
	{
		if(!isLeverEnabled || isSwitchedOn) return;

		isSwitchedOn = true;
		UpdateInteractTrigger();

		if(myAnimation != null) myAnimation.Play("Lever_on");

		if(switchSound != null)
		{
			SoundManager.instance.PlaySoundAtPosition(switchSound, transform.position);
		}

		if(myPersistentState != null)
		{
			myPersistentState.SetPersistentState(Global.eItemState.ON);
		}

		for(int i = 0; i < linkedObjects.Length; i++)
		{
			if(linkedObjects[i] != null) linkedObjects[i].SendMessage("OnActivatorEvent", Global.eItemState.OPEN, SendMessageOptions.DontRequireReceiver);
		}
	}


	// El icono de acción sólo aparece si la palanca se puede accionar
	private void UpdateInteractTrigger()
	{
		if(myInteractTrigger != null) myInteractTrigger.enabled = isLeverEnabled && !isSwitchedOn;
	}
}
