using UnityEngine;

//
// SimpleSwitch: interruptor de dos posiciones (tag "SimpleSwitch", capa "InteractItems"). Al cambiar de posición
// (si sendEvent) envía OnActivatorEvent(ON u OFF) a los objetos enlazados.
//
public class SimpleSwitch : MonoBehaviour
{
	public GameObject[] linkedObjects = new GameObject[0];
	public AudioClip switchSound;

	private bool isSwitchEnabled = true;
	private bool isOn;
	private Collider2D myInteractTrigger;
	private Animation myAnimation;


	void Awake()
	{
		myInteractTrigger = GetComponent<Collider2D>();
		myAnimation = GetComponent<Animation>();
	}


	public void SetSwitchEnabled(bool state)
	{
		isSwitchEnabled = state;

		// El icono de acción sólo aparece si el interruptor se puede accionar
		if(myInteractTrigger != null) myInteractTrigger.enabled = state;
	}


	// Acción del jugador: cambia de posición si está habilitado
	public void Switch(bool sendEvent)
	{
		if(!isSwitchEnabled) return;

		if(isOn)
		{
			SwitchOff(sendEvent);
		}
		else
		{
			SwitchOn(sendEvent);
		}
	}


	public void SwitchOn(bool sendEvent)
	{
		SetSwitchState(true, sendEvent);
	}


	public void SwitchOff(bool sendEvent)
	{
		SetSwitchState(false, sendEvent);
	}


	private void SetSwitchState(bool state, bool sendEvent)
	{
		isOn = state;

		if(myAnimation != null) myAnimation.Play(isOn ? "SimpleSwitch_on" : "SimpleSwitch_off");

		if(!sendEvent) return;

		if(switchSound != null)
		{
			SoundManager.instance.PlaySoundAtPosition(switchSound, transform.position);
		}

		Global.eItemState action = isOn ? Global.eItemState.ON : Global.eItemState.OFF;
		for(int i = 0; i < linkedObjects.Length; i++)
		{
			if(linkedObjects[i] != null) linkedObjects[i].SendMessage("OnActivatorEvent", action, SendMessageOptions.DontRequireReceiver);
		}
	}
}
